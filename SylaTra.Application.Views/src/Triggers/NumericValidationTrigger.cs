/*
 * Puts an Entry back to its last accepted text when the new text is longer than MaxLength or is
 * not an int, and clearing the field also restores that value.
 */
using Xamarin.Essentials;
using Xamarin.Forms;

namespace SylaTra.Application.Views.Triggers
{
    public class NumericValidationTrigger : TriggerAction<Entry>
    {
        string _prevValue = string.Empty;
        public int MaxLength { get; set; }


        protected override void Invoke(Entry entry)
        {
            if (string.IsNullOrEmpty(entry.Text))
            {
                entry.Text = _prevValue;
            }

            bool isValid = int.TryParse(entry.Text, out int number);

            if (!string.IsNullOrEmpty(entry.Text))
            {
                // MaxLength 3 rejects "1234" and "1a"; left at 0, it rejects every non-empty text.
                if (entry.Text.Length > MaxLength || !isValid)
                {
                    entry.Text = _prevValue;
                }
            }
            _prevValue = entry.Text;
        }
    }
}
