/*
 * Dialog contract for the UI: text-input modals, alerts with extra buttons, menus, toasts and an
 * awaitable confirmation, plus DismissAll to close open dialogs. Most of these methods return
 * their results through callback parameters; only ConfirmAsync returns its answer, as a
 * Task<bool>.
 */
using System;
using System.Threading.Tasks;

namespace SylaTra.Application.Common.Interfaces
{
    public interface IMessageDialog
    {
        /// <summary>
        /// Only this method can mask the typed text, through useSecureText, and it can show a third
        /// button with its own callback.
        /// </summary>
        void TextInputModal(string message, Action<string> OnSubmit, string submitButtonText = "Submit", Action OnCancel = null, string cancelButtonText = "Cancel", string title = "", bool useSecureText = false, string otherButtonText = null, Action OnOtherButton = null);
        void SendMessage(string message, string title = null, string cancelButtonText = null, Action<int> buttonClickCallback = null, string[] otherButtons = null, bool hardwareCancel = true);
        void DismissAll();
        void ShowMenu(string title, string[] items, Action<string> onSelect);
        void SendToastMessage(string message);
        Task<bool> ConfirmAsync(string message, string title = "", string okButton = "OK", string cancelButton = "Cancel");
    }
}
