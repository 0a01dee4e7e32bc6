using System;
using SylaTra.Application.Common.Enums;
using SylaTra.Application.Common.Interfaces;

namespace SylaTra.ViewModel.Models
{
    /// <summary>
    /// What the input modal asks for and, once it returns, the value entered. OnChange runs when
    /// the value is changed.
    /// </summary>
    public abstract class InputModalValue<T> : IInputModalValue<T>
    {
        public string Title { get; set; }
        public string Header { get; set; }
        public string SubHeader { get; set; }
        public Action OnChange { get; set; }
        public EntryMask EntryMask { get; set; }
        public T Value { get; set; }
        public Func<T, bool> Validate { get; set; }
        public bool IsValid => Validate?.Invoke(Value) ?? true;
    }

    /// <summary>
    /// An amount of money between Min and Max.
    /// </summary>
    public class InputModalCurrencyValue : InputModalValue<decimal>
    {
        public InputModalCurrencyValue(decimal value)
        {
            Value = value;
            EntryMask = EntryMask.Currency;
        }

        public decimal Min { get; set; }
        public decimal Max { get; set; } = decimal.MaxValue;
    }

    /// <summary>
    /// A text, shown with the entry mask given (phone number, zip code, ...).
    /// </summary>
    public class InputModalStringValue : InputModalValue<string>
    {
    }
}
