/*
 * Defines a Xamarin.Forms view that holds only a chosen banner size; the class draws nothing and
 * keeps no other state.
 */
using Xamarin.Forms;

namespace GoMaster
{
    public class AdBanner : View
    {
        public enum Sizes {
            Standardbanner,
            LargeBanner,
            MediumRectangle,
            FullBanner,
            Leaderboard,
            SmartBannerPortrait
        }

        public Sizes Size { get; set; }

        public AdBanner()
        {
        }
    }
}
