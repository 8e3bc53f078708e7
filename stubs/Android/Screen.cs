// Stand-in for what Android shows on the phone's screen for a Xamarin.Forms activity: the window
// the pages are laid out in, the alert and action-sheet dialogs (Xamarin.Forms' PopupManager), and
// the activities Device.OpenUri starts. Dialogs and opened addresses are printed and kept, so a
// test can read and answer them.
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms.Platform.Android
{
    public static class Screen
    {
        static readonly List<Dialog> dialogos = new List<Dialog>();
        static readonly List<Uri> abiertas = new List<Uri>();
        static object suscrito;

        /// <summary>The window: a phone screen of 360 x 640 dp.</summary>
        public static Rectangle Bounds { get; } = new Rectangle(0, 0, 360, 640);

        /// <summary>Dialogs shown by this activity and not yet answered, oldest first.</summary>
        public static IReadOnlyList<Dialog> Dialogs => dialogos;

        /// <summary>Addresses handed to Device.OpenUri since the activity was created, oldest first.</summary>
        public static IReadOnlyList<Uri> OpenedUris => abiertas;

        /// <summary>The last modal page, else the main page (popups are the popup plugin's).</summary>
        public static Page TopPage => FormsAppCompatActivity.Current?.Pages.LastOrDefault();

        internal static void Open(Uri uri)
        {
            Console.WriteLine($"[enlace] {uri}");
            abiertas.Add(uri);
        }

        /// <summary>A new activity gets a new window: it takes the dialog signals over, and what the
        /// previous window showed is gone.</summary>
        internal static void Subscribe(object actividad)
        {
            if (suscrito != null)
            {
                MessagingCenter.Unsubscribe<Page, AlertArguments>(suscrito, Page.AlertSignalName);
                MessagingCenter.Unsubscribe<Page, ActionSheetArguments>(suscrito, Page.ActionSheetSignalName);
            }
            suscrito = actividad;
            dialogos.Clear();
            abiertas.Clear();
            MessagingCenter.Subscribe<Page, AlertArguments>(actividad, Page.AlertSignalName, (pagina, a) =>
                Mostrar(new Dialog(pagina, a.Title, a.Message, a.Accept == null ? new[] { a.Cancel } : new[] { a.Accept, a.Cancel },
                    boton => a.SetResult(boton == a.Accept))));
            MessagingCenter.Subscribe<Page, ActionSheetArguments>(actividad, Page.ActionSheetSignalName, (pagina, a) =>
                Mostrar(new Dialog(pagina, a.Title, null, a.Buttons.Concat(new[] { a.Destruction, a.Cancel }).Where(b => b != null).ToArray(),
                    a.SetResult)));
        }

        static void Mostrar(Dialog dialogo)
        {
            Console.WriteLine($"[diálogo] {dialogo}");
            dialogos.Add(dialogo);
        }

        public sealed class Dialog
        {
            readonly Action<string> responder;

            internal Dialog(Page page, string title, string message, IReadOnlyList<string> buttons, Action<string> answer)
            {
                Page = page;
                Title = title;
                Message = message;
                Buttons = buttons;
                responder = answer;
            }

            /// <summary>The page that asked.</summary>
            public Page Page { get; }

            public string Title { get; }

            public string Message { get; }

            /// <summary>Alert: accept (if any) then cancel. Action sheet: its buttons, then destruction and cancel.</summary>
            public IReadOnlyList<string> Buttons { get; }

            /// <summary>Taps one of the buttons: the dialog closes and the page's await gets the answer.</summary>
            public void Answer(string button)
            {
                if (!Buttons.Contains(button))
                    throw new ArgumentException($"\"{button}\" is not a button of {this}");
                if (!dialogos.Remove(this))
                    throw new InvalidOperationException($"{this} is no longer open");
                Console.WriteLine($"[diálogo] {Title}: {button}");
                responder(button);
            }

            public override string ToString() =>
                $"{Title}{(Message == null ? "" : " — " + Message)} [{string.Join("] [", Buttons)}]";
        }
    }
}
