/*
 * Single call that lets shared code dismiss the on-screen keyboard.
 */
namespace SylaTra.Application.Common.Interfaces
{
    public interface IKeyboardService
    {
        void DismissKeyboard();
    }
}
