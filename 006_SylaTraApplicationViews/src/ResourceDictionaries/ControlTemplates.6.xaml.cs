using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SylaTra.Application.Views.ResourceDictionaries;

/// <summary>
/// Control templates
/// </summary> 
[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class ControlTemplates : ResourceDictionary
{

}
