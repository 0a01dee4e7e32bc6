/*
 * Holds the account-details step of sign-up as a set of ValidationField wrappers, each built in
 * the constructor with a rule that returns a pass flag and an error text. Most rules call
 * StepValid, and each field also gets StepValid as its third constructor argument, so the owner
 * can recheck IsValid as input changes. The password rule also updates ConfirmPassword and the
 * PasswordValidationMessages checklist, while the confirm rule reads Password, so the two fields
 * stay in step. The district is chosen through SelectedDistrictCommand from a drawer opened via
 * ShowDrawer.
 */
using SylaTra.Application.Common.Models;
using SylaTra.Localization.Interfaces;
using Newtonsoft.Json;
using Xamarin.Forms;
using Region = SylaTra.Application.Common.Models.Region;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using SylaTra.Application.Common;
using SylaTra.Application.Common.Interfaces;
using SylaTra.Application.Common.ViewModels;
using SylaTra.FeatureFlags;
using System.Collections.ObjectModel;

namespace SylaTra.ViewModel.ViewModels
{
    public class AccountInfoStep : ObservableViewModel, ISignupStep
    {
        /// <summary>
        /// Used only by the user-name rule; it is built with a length rule taking 1 and 256.
        /// </summary>
        private readonly IValidator _validator;

        private ValidationField<string> _confirmPassword;

        private ValidationField<District> _district;

        private ICommand _districtTapCommand;

        private ValidationField<string> _firstName;

        public ICommand DistrictTapCommand => _districtTapCommand ?? (_districtTapCommand = new Command(() =>
        {
            ShowDrawer?.Invoke();
        }));

        private ValidationField<string> _lastName;

        private ValidationField<string> _password;

        private ICommand _passwordHelpCommand;

        public ICommand PasswordHelpCommand => _passwordHelpCommand ?? (_passwordHelpCommand = new Command(() =>
        {
            // Toggles rather than opens, so the same command also closes the popup.
            ShowPasswordHelpPopup = !ShowPasswordHelpPopup;
        }));

        private bool _showPasswordHelpPopup;

        private ICommand _selectedDistrictCommand;

        private ValidationField<Region> _state;

        private ValidationField<string> _userName;

        private ObservableCollection<Region> _regions = new ObservableCollection<Region>();
        private List<InputErrors> _passwordValidationMessages;

        /// <summary>
        /// PasswordValidationMessages is not set here, so it must be assigned before the password
        /// rule first runs, because that rule looks up entries in it.
        /// </summary>
        public AccountInfoStep(IValidator passwordValidator, IEnumerable<Region> regions)
        {
            var textProvider = Ioc.Resolve<ITextProvider>();
            _validator = new GenericValidator(new List<IValidate>{new LengthValidation(1,256)});
            _regions = new ObservableCollection<Region>(regions);
            _confirmPassword = new ValidationField<string>(s =>
            {
                // Compares against Password.Value at the moment of validation; a later password
                // change is handled by the password rule resetting ConfirmPassword.IsValid.
                var validationResult = passwordValidator.Validate(new PasswordMatchValidation(Password.Value), s);
                StepValid?.Invoke();
                return (validationResult.Success,  validationResult.Message ?? string.Empty);
            }, string.Empty, () => StepValid?.Invoke());

            _password = new ValidationField<string>(s =>
            {
                var result = passwordValidator.Validate(s);
                // Adds a rule that the password must be non-empty and must not contain the user
                // name's part before '@', both lowercased: a user name "ab12@host" gives "ab12",
                // so "Xab12!" fails. While the user name is empty that part is empty, which every
                // string contains, so this rule fails until a user name is entered.
                var customValidationResult = new PasswordValidationResult
                {
                    Success = !string.IsNullOrEmpty(s) && !s.ToLower().Contains(_userName.Value.ToLower().Split('@').FirstOrDefault() ?? string.Empty),
                    Message = textProvider.GetText<SignUpViewModel>("PasswordContainsUsername"),
                    Group = ValidationGroup.Input
                };
                result.Add(customValidationResult);
                // Rechecks the match directly instead of through the confirm rule, so retyping the
                // password at once marks a previously matching confirmation invalid.
                ConfirmPassword.IsValid = (s ?? string.Empty).Equals(ConfirmPassword?.Value);
                ConfirmPassword.ErrorText = textProvider.GetText<PasswordMatchValidation>("yOG6uQEqFQ");
                RaisePropertyChanged(() => StepValid);
                string errorText = string.Empty;
                // Ticks each checklist entry whose ErrorMessage equals a result's message with
                // that result's pass state.
                result.ToList().ForEach( x =>  { PasswordValidationMessages.FirstOrDefault(y =>y.ErrorMessage == x.Message).IsPassed
                    = x.Success; });
                // Failure messages are joined one per line, so failures A and B give A, a newline,
                // then B; with no failure, the else branch yields an empty string.
                if (result.Count(x => !x.Success) > 0)
                {
                        errorText =  result.Where(x => !x.Success).Select(x => x.Message)
                            .Aggregate((a,b) => a + "\n" + b);
                }
                else
                {
                    errorText = result.FirstOrDefault(x => !x.Success)?.Message ?? string.Empty;
                }
                return (result.All(x=>x.Success), errorText);
            }, string.Empty, () => StepValid?.Invoke());

            _firstName = new ValidationField<string>(s => IsNotEmptyValidation(s, textProvider.GetText<SignUpViewModel>("FirstRequired")), string.Empty, () => StepValid?.Invoke());

            _lastName = new ValidationField<string>(s =>IsNotEmptyValidation(s, textProvider.GetText<SignUpViewModel>("LastRequired")), string.Empty, () => StepValid?.Invoke());

            _userName = new ValidationField<string>(s =>
            {
                var result = _validator.Validate(new EmailValidation(), s);
                StepValid?.Invoke();
                return (result.Success, result.Message);
            }, string.Empty,() => StepValid?.Invoke());

            // The region and district rules test only the key; IsValid also requires Description
            // and Value to be non-empty.
            _state = new ValidationField<Region>(s =>IsNotEmptyValidation(s?.RegionKey, textProvider.GetText<SignUpViewModel>("RegionRequired")), null, () => StepValid?.Invoke());

            _district = new ValidationField<District>(s =>IsNotEmptyValidation(s?.DistrictKey, textProvider.GetText<SignUpViewModel>("DistrictRequired")), null, () => StepValid?.Invoke());

            (bool, string) IsNotEmptyValidation(string s, string propName)
            {
                // Local helper shared by the name, region and district rules; the error text is
                // the NotEmpty template filled with the already-localized field message.
                var isValid = !string.IsNullOrEmpty(s);
                StepValid?.Invoke();
                return (isValid, textProvider.GetText<SignUpViewModel>("NotEmpty", new object[] { propName }));
            }
        }

        public bool ShowPasswordHelpPopup
        {
            get => _showPasswordHelpPopup;
            set => SetProperty(ref _showPasswordHelpPopup, value);
        }

        public Action ShowDrawer { get; set; }

        public ValidationField<string> FirstName
        {
            get => _firstName;
            set => SetProperty(ref _firstName, value);
        }

        public ValidationField<string> LastName
        {
            get => _lastName;
            set => SetProperty(ref _lastName, value);
        }

        public ValidationField<string> UserName
        {
            get => _userName ;
            set => SetProperty(ref _userName, value);
        }

        public ValidationField<string> Password
        {
            get => _password;
            set => SetProperty(ref _password, value);
        }

        public ValidationField<string> ConfirmPassword
        {
            get => _confirmPassword;
            set => SetProperty(ref _confirmPassword, value);
        }

        public ValidationField<Region> State
        {
            get => _state;
            set => SetProperty(ref _state, value);
        }

        public ValidationField<District> District
        {
            get => _district;
            set => SetProperty(ref _district, value);
        }

        public ObservableCollection<Region> Regions
        {
            get => _regions;
            set => SetProperty(ref _regions, value);
        }

        public List<InputErrors> PasswordValidationMessages
        {
            get => _passwordValidationMessages;
            set => SetProperty(ref _passwordValidationMessages, value);
        }

        /// <summary>
        /// Falls back to the fixed label while no district is chosen.
        /// </summary>
        public  string DistrictDisplay => District?.Value?.DistrictName ?? "School District";

        public ICommand SelectedDistrictCommand => _selectedDistrictCommand ?? (_selectedDistrictCommand = new Command<ISearchValue>(
            r =>
            {
                // Payloads that are not ISearchValue are ignored; an associated object that is not
                // a District sets the value to null.
                if (r is ISearchValue result)
                {
                    District.Value = result.AssociatedObject as District;
                    RaisePropertyChanged(() => State);
                    // Calls the same callback as DistrictTapCommand, after the choice is stored.
                    ShowDrawer?.Invoke();
                }
            }));

        public Action StepValid { get; set; }

        /// <summary>
        /// String fields must be both non-empty and marked valid; the region and district must pass
        /// their rules and also carry a non-empty Description and Value.
        /// </summary>
        public bool IsValid => IsFieldValid(FirstName) && IsFieldValid(LastName) && IsFieldValid(UserName) && IsFieldValid(Password) && IsFieldValid(ConfirmPassword) && State.IsValid && !string.IsNullOrEmpty(State.Value?.Description) && District.IsValid && !string.IsNullOrEmpty(District.Value?.Value);
        public int Step => 1;
        /// <summary>
        /// Gives the first and last name separated by a space, then a comma and the district's
        /// string form.
        /// </summary>
        public string GetDescription() => $"{FirstName.Value} {LastName.Value}, {District.Value}";


        private bool IsFieldValid(ValidationField<string> field)
        {
            return !string.IsNullOrEmpty(field.Value) && field.IsValid;
        }
    }
}
