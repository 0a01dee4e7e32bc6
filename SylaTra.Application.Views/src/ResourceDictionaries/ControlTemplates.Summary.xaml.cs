using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SylaTra.Application.Views.ResourceDictionaries;

/// <summary>
/// Control templates
/// </summary> 
public partial class ControlTemplates : ResourceDictionary
{

}
