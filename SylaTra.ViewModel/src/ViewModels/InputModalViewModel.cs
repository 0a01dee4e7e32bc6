using System.Threading.Tasks;
using System.Windows.Input;
using SylaTra.Application.Common;
using SylaTra.Application.Common.Interfaces;
using SylaTra.Application.Common.ViewModels;
using SylaTra.ViewModel.Models;

namespace SylaTra.ViewModel.ViewModels
{
    /// <summary>
    /// Asks for one value: an amount (InputModalCurrencyValue) or a text (InputModalStringValue).
    /// Save writes the entered value into the parameter, runs its OnChange when the value changed
    /// and returns the parameter to the page that opened the modal. A value the parameter does not
    /// accept keeps the modal open.
    /// </summary>
    public class InputModalViewModel : ParameterViewModel<IInputModalValue>
    {
        private IInputModalValue _parameter;
        private double? _amount;
        private string _text;
        private ICommand _saveCommand;

        public IInputModalValue Parameter
        {
            get => _parameter;
            set => SetProperty(ref _parameter, value);
        }

        public override string Title => Parameter?.Title;

        public bool IsCurrency => Parameter is InputModalCurrencyValue;

        public bool IsText => Parameter is InputModalStringValue;

        public double? Amount
        {
            get => _amount;
            set => SetProperty(ref _amount, value);
        }

        public string Text
        {
            get => _text;
            set => SetProperty(ref _text, value);
        }

        public ICommand SaveCommand => _saveCommand ??= new AsyncCommand(async () =>
        {
            var changed = false;
            if (Parameter is InputModalValue<decimal> currency)
            {
                var amount = (decimal)(Amount ?? 0);
                if (currency.Validate?.Invoke(amount) == false)
                    return;
                changed = currency.Value != amount;
                currency.Value = amount;
            }
            else if (Parameter is InputModalValue<string> text)
            {
                if (text.Validate?.Invoke(Text) == false)
                    return;
                changed = text.Value != Text;
                text.Value = Text;
            }

            if (changed)
                Parameter.OnChange?.Invoke();

            await PopModalViewModel(Parameter);
        });

        protected override Task OnParameterChange(IInputModalValue parameter)
        {
            Amount = (double?)(parameter as InputModalValue<decimal>)?.Value;
            Text = (parameter as InputModalValue<string>)?.Value;
            Parameter = parameter;
            RaisePropertyChanged(string.Empty);
            return Task.CompletedTask;
        }
    }
}
