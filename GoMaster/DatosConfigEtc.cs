using System;
using Xamarin.Forms;

namespace GoMaster
{
    public class DatosConfigEtc
    {
        ///
        /// SI OBSERVA FALLOS EN DOBLE CLICK AUMENTE SEGUNDOSDOBLECLICK
        ///
        private const int SEGUNDOSDOBLECLICK= 3;  //OJO

        ///Evita que el boton sea pulsado de forma rapida.. más de una vez. Se bloque durantes 3 segundo.   
        public static void EvitarDobleClick(object sender)
        {
            ((Button)sender).IsEnabled = false;
            // The button stays disabled for about 3.1 seconds, because the timer adds 100 ms to
            // SEGUNDOSDOBLECLICK. The sender must be a Button or the cast throws.
            Device.StartTimer(new TimeSpan(0, 0, 0, SEGUNDOSDOBLECLICK, 100), () =>
            {
                ((Button)sender).IsEnabled = true;
                return false; // false para no repetir
            });

        }
    }
}
