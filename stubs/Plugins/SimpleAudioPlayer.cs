// Stand-in for Plugin.SimpleAudioPlayer: there is no audio device here, so playing prints a line
// naming the loaded file and the volume.
using System;

namespace Plugin.SimpleAudioPlayer
{
    public interface ISimpleAudioPlayer
    {
        double Volume { get; set; }

        bool Load(string fileName);

        void Play();
    }

    public static class CrossSimpleAudioPlayer
    {
        public static ISimpleAudioPlayer CreateSimpleAudioPlayer() => new ReproductorConsola();

        class ReproductorConsola : ISimpleAudioPlayer
        {
            string fichero;

            public double Volume { get; set; } = 1;

            public bool Load(string fileName)
            {
                fichero = fileName;
                return true;
            }

            public void Play() => Console.WriteLine($"[sonido] {fichero} volumen {Volume:0.##}");
        }
    }
}
