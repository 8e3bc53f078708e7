// Stand-in for the interstitial ad of the free edition (an ad network on the phone): no ad is
// shown, a line is printed instead.
using System;
using GoMaster;
using Launcher;
using Xamarin.Forms;

[assembly: Dependency(typeof(AnuncioInterstitial))]
namespace Launcher
{
    public class AnuncioInterstitial : IAdInterstitial
    {
        public void ShowAd() => Console.WriteLine("[anuncio] interstitial (no ad is shown)");
    }
}
