// Stands in for Telerik UI for Xamarin's ItemTapCommandContext (Telerik.XamarinForms.DataControls.ListView.Commands): the tapped item handed to an item-tap command.
namespace Telerik.XamarinForms.DataControls.ListView.Commands
{
    public class ItemTapCommandContext
    {
        public object Item { get; set; }
    }
}
