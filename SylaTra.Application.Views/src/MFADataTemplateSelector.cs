/*
 * Picks a template for each item: VerificationStep items get VerificationTemplate, and any other
 * item, null included, gets CodeTemplate.
 */
using SylaTra.ViewModel.ViewModels;
using Xamarin.Forms;

namespace SylaTra.Application.Views
{
    public class MFADataTemplateSelector : DataTemplateSelector
    {
        public DataTemplate VerificationTemplate { get; set; }
        public DataTemplate CodeTemplate { get; set; }

        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {
            if (item is VerificationStep)
            {
                return VerificationTemplate;
            }
            else
            {
                return CodeTemplate;
            }
        }
    }
}
