/*
 * Implements IMessageDialog with Xamarin.Forms alerts, prompts and action sheets shown on the
 * current page. Every display method except ConfirmAsync queues its work on the main thread
 * through OnMainThread, returns at once and reports the answer through callbacks. ConfirmAsync
 * returns the answer as a task instead. The page comes from the current Shell page, falling back
 * to the application's main page when there is no Shell.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using SylaTra.Application.Common.Interfaces;
using Xamarin.Forms;

namespace SylaTra.Application.Common.Services
{
    /// <summary>
    /// Shows messages with the current page's alerts and action sheets. Buttons are numbered as
    /// the callers expect: 0 is the cancel button, 1 and up the other buttons.
    /// </summary>
    public class MessageDialog : IMessageDialog
    {
        public void TextInputModal(string message, Action<string> OnSubmit, string submitButtonText = "Submit", Action OnCancel = null, string cancelButtonText = "Cancel", string title = "", bool useSecureText = false, string otherButtonText = null, Action OnOtherButton = null)
        {
            OnMainThread(async page =>
            {
                string text = await page.DisplayPromptAsync(title, message, submitButtonText, cancelButtonText);

                // DisplayPromptAsync returns null when the prompt is cancelled, which routes to
                // OnCancel; an empty submitted string still goes to OnSubmit.
                if (text == null)
                    OnCancel?.Invoke();
                else
                    OnSubmit?.Invoke(text);
            });
        }

        public void SendMessage(string message, string title = null, string cancelButtonText = null, Action<int> buttonClickCallback = null, string[] otherButtons = null, bool hardwareCancel = true)
        {
            OnMainThread(async page =>
            {
                // Stays 0 in the single-button case, so the callback always receives 0 after a
                // plain OK alert.
                int button = 0;

                if (otherButtons == null || otherButtons.Length == 0)
                {
                    await page.DisplayAlert(title, message, cancelButtonText ?? "OK");
                }
                else if (otherButtons.Length == 1)
                {
                    // DisplayAlert returns true for the accept button, here the only other button,
                    // which maps to 1; the cancel button maps to 0.
                    button = await page.DisplayAlert(title, message, otherButtons[0], cancelButtonText ?? "Cancel") ? 1 : 0;
                }
                else
                {
                    string choice = await page.DisplayActionSheet(message, cancelButtonText ?? "Cancel", null, otherButtons);
                    // IndexOf gives -1 for the cancel text or a null answer, so adding 1 yields 0;
                    // choosing otherButtons[1] yields 2.
                    button = Array.IndexOf(otherButtons, choice) + 1;
                }

                buttonClickCallback?.Invoke(button);
            });
        }

        /// <summary>
        /// Alerts close only through their buttons, so there is nothing to dismiss.
        /// </summary>
        public void DismissAll()
        {
        }

        public void ShowMenu(string title, string[] items, Action<string> onSelect)
        {
            OnMainThread(async page =>
            {
                string choice = await page.DisplayActionSheet(title, "Cancel", null, items);

                // The Contains check drops the Cancel answer and a null from a dismissed sheet, so
                // onSelect receives an entry from items.
                if (items.Contains(choice))
                    onSelect?.Invoke(choice);
            });
        }

        /// <summary>
        /// A toast needs no answer, so it is written to the console instead of an alert.
        /// </summary>
        public void SendToastMessage(string message)
        {
            Console.WriteLine($"[Toast] {message}");
        }

        public Task<bool> ConfirmAsync(string message, string title = "", string okButton = "OK", string cancelButton = "Cancel")
        {
            // Resolves true for the OK button and false for cancel; the page is read on the main
            // thread when the alert is shown.
            return Device.InvokeOnMainThreadAsync(() => CurrentPage.DisplayAlert(title, message, okButton, cancelButton));
        }

        private static Page CurrentPage => Shell.Current?.CurrentPage ?? Xamarin.Forms.Application.Current.MainPage;

        private static void OnMainThread(Func<Page, Task> show)
        {
            // CurrentPage is read inside the queued action, so the dialog uses the page that is
            // current when it actually shows, not when it was requested.
            Device.BeginInvokeOnMainThread(async () => await show(CurrentPage));
        }
    }
}
