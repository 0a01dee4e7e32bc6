using SylaTra.ViewModel.ViewModels;
using Xamarin.Forms;

namespace SylaTra.Application.Views
{
    public class MenuGroupTemplateSelector : DataTemplateSelector
    {
        public DataTemplate GroupTemplate { get; set; }
        public DataTemplate SeparatorTemplate { get; set; }

        /// <summary>
        /// The flyout's SeparatorGroup is drawn as a line; every other group gets its title and
        /// its menu items.
        /// </summary>
        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {
            return item is SeparatorGroup ? SeparatorTemplate : GroupTemplate;
        }
    }
}
