// Stands in for Telerik UI for Xamarin's NumericInputEntry (Telerik.XamarinForms.Input.NumericInput): the entry a RadNumericInput template names PART_Entry.
namespace Telerik.XamarinForms.Input.NumericInput
{
    public class NumericInputEntry : RadEntry
    {
    }
}
