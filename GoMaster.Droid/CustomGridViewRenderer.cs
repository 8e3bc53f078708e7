/*
 * Registers CustomGridViewRenderer as the Android renderer for CustomGridView; it adds no
 * behaviour beyond the base ViewRenderer.
 */
using Android.Content;
using GoMaster;
using GoMaster.Droid;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer(typeof(CustomGridView), typeof(CustomGridViewRenderer))]
namespace GoMaster.Droid
{
    public class CustomGridViewRenderer : ViewRenderer
    {
        public CustomGridViewRenderer(Context context) : base(context)
        {
        }
    }
}
