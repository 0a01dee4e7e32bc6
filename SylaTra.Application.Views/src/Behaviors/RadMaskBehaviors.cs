/*
 * Entry behaviors that reformat input as it is typed. Each subclass supplies a fixed mask, and all
 * of them share one formatter. Attaching a behavior subscribes the formatter to the entry's
 * TextChanged event, and detaching it removes the handler, so a behavior keeps reacting until it
 * is detached.
 */
using System.Linq;
using System.Text;
using Xamarin.Forms;

namespace SylaTra.Application.Views.Behaviors
{
    /// <summary>
    /// Formats the entry's text as it is typed: its digits are laid into Mask, one digit per 'X';
    /// other characters are dropped. E.g. "5551234567" with "(XXX) XXX-XXXX" reads "(555) 123-4567".
    /// </summary>
    public abstract class RadMaskBehavior : Behavior<Entry>
    {
        protected abstract string Mask { get; }

        protected override void OnAttachedTo(Entry entry)
        {
            base.OnAttachedTo(entry);
            entry.TextChanged += OnTextChanged;
        }

        protected override void OnDetachingFrom(Entry entry)
        {
            entry.TextChanged -= OnTextChanged;
            base.OnDetachingFrom(entry);
        }

        /// <summary>
        /// Output stops at the first mask position reached after the digits run out, so partial
        /// input gets no trailing separators. For example, "55512" with "(XXX) XXX-XXXX" gives
        /// "(555) 12". Digits beyond the mask's count of X are dropped, so a sixth digit typed into
        /// "XXXXX-XXXX" after nine others is lost.
        /// </summary>
        private void OnTextChanged(object sender, TextChangedEventArgs e)
        {
            var digits = new string((e.NewTextValue ?? string.Empty).Where(char.IsDigit).ToArray());
            var text = new StringBuilder();
            foreach (var m in Mask)
            {
                if (digits.Length == 0)
                    break;
                if (m == 'X')
                {
                    text.Append(digits[0]);
                    digits = digits.Substring(1);
                }
                else
                    text.Append(m);
            }

            var entry = (Entry)sender;
            // Setting Text raises TextChanged again. The second pass rebuilds the same string from
            // the same digits, so this equality check stops the handler from looping.
            if (entry.Text != text.ToString())
                entry.Text = text.ToString();
        }
    }

    public class RadPhoneNumberMaskBehavior : RadMaskBehavior
    {
        protected override string Mask => "(XXX) XXX-XXXX";
    }

    public class RadZipCodeBehavior : RadMaskBehavior
    {
        protected override string Mask => "XXXXX-XXXX";
    }

    public class RadCreditCardBehavior : RadMaskBehavior
    {
        protected override string Mask => "XXXX XXXX XXXX XXXX";
    }

    public class RadExpirationDateBehavior : RadMaskBehavior
    {
        protected override string Mask => "XX/XX";
    }
}
