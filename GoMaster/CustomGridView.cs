using Xamarin.Forms;

namespace GoMaster
{
    /// <summary>
    /// Grid view with a custom Android renderer (CustomGridViewRenderer); it has no behaviour of its own.
    /// </summary>
    public class CustomGridView : View
    {
    }
}
