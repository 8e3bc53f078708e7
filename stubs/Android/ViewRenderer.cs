// Stand-in for Xamarin.Forms.Platform.Android's ViewRenderer and ExportRendererAttribute: the base
// of the head's renderers and the attribute that registers them. Forms.Init registers exported
// renderers with the Registrar, but none is ever created, since nothing is drawn here.
using System;
using Android.Content;

namespace Xamarin.Forms
{
    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public sealed class ExportRendererAttribute : HandlerAttribute
    {
        public ExportRendererAttribute(Type handler, Type target) : base(handler, target)
        {
        }
    }
}

namespace Xamarin.Forms.Platform.Android
{
    public class ViewRenderer
    {
        public ViewRenderer(Context context) => Context = context;

        /// <summary>The context the native view would be created in.</summary>
        protected Context Context { get; }
    }
}
