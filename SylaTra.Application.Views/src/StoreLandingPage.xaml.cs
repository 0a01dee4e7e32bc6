/*
 * Code-behind that only loads the page's XAML layout and adds no behavior.
 */
namespace SylaTra.Application.Views
{
    public partial class StoreLandingPage : BaseContentPage
    {
        public StoreLandingPage() : base()
        {
            InitializeComponent();
        }
    }
}
