using Telerik.XamarinForms.Input;

namespace SylaTra.Application.Common.Controls
{
    /// <summary>
    /// The app's button base (StyleControls.Button derives from it): a Telerik RadButton.
    /// </summary>
    public class CustomRadButton : RadButton
    {
    }
}
