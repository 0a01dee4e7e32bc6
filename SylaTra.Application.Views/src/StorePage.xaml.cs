/*
 * Code-behind that only loads the page's XAML layout and adds no behavior.
 */
namespace SylaTra.Application.Views
{
    public partial class StorePage : BaseContentPage
    {
        public StorePage() : base()
        {
            InitializeComponent();
        }
    }
}
