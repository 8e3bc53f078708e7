// Stand-in for Rg.Plugins.Popup's PopupNavigation: keeps the stack of open popups; a pushed popup
// is laid out on the screen of the current application and appears, a popped one disappears.
using System.Collections.Generic;
using System.Threading.Tasks;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;

namespace Rg.Plugins.Popup.Services
{
    public interface IPopupNavigation
    {
        IReadOnlyList<PopupPage> PopupStack { get; }

        Task PushAsync(PopupPage page, bool animate = true);

        Task PopAsync(bool animate = true);
    }

    public static class PopupNavigation
    {
        public static IPopupNavigation Instance { get; } = new PilaPopups();

        public static Task PopAsync(bool animate = true) => Instance.PopAsync(animate);

        class PilaPopups : IPopupNavigation
        {
            readonly List<PopupPage> pila = new List<PopupPage>();

            public IReadOnlyList<PopupPage> PopupStack => pila;

            public Task PushAsync(PopupPage page, bool animate = true)
            {
                var app = Application.Current;
                page.Parent = app;
                pila.Add(page);
                if (app?.MainPage != null)
                    page.Layout(app.MainPage.Bounds);
                page.SendAppearing();
                return Task.CompletedTask;
            }

            public Task PopAsync(bool animate = true)
            {
                // An empty stack gives a completed task in this stub, unlike Rg.Plugins.Popup,
                // which throws when no popup is open.
                if (pila.Count == 0)
                    return Task.CompletedTask;
                var page = pila[pila.Count - 1];
                pila.RemoveAt(pila.Count - 1);
                page.SendDisappearing();
                page.Parent = null;
                return Task.CompletedTask;
            }
        }
    }
}
