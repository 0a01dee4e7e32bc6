/*
 * Drives a three-step sign-up wizard: account details, two security questions, and a finish step
 * that summarizes both and submits the registration. The Step property is the cursor into Steps.
 * Setting it refreshes Progress, BackVisible and StepValid. Entering the finish step rebuilds its
 * summary, with callbacks that jump back to an earlier step. On the account step NextCommand
 * checks the password against the server's blacklist, then advances; on the last step it registers
 * the parent account and tries an automatic login to choose where to go next. TextChangedCommand
 * fills Items with district search results for the region chosen in the account step.
 */
using SylaTra.Application.Common;
using SylaTra.Application.Common.Enums;
using SylaTra.Application.Common.Helpers;
using SylaTra.Application.Common.Interfaces;
using SylaTra.Application.Common.Logging;
using SylaTra.Application.Common.Models;
using SylaTra.Application.Common.ViewModels;
using SylaTra.FeatureFlags.Common;
using SylaTra.ViewModel.Helpers;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Essentials;
using Xamarin.Forms;
using Region = SylaTra.Application.Common.Models.Region;

namespace SylaTra.ViewModel.ViewModels
{
    /// <summary>
    /// Each step reports validity changes through its StepValid callback, which re-raises this
    /// model's StepValid so bindings to it follow the current step.
    /// </summary>
    public class SignUpViewModel : BaseFormsViewModel
    {
        #region Fields

        private readonly IMessageDialog _messageDialog;
        private ICommand _backCommand;
        private ICommand _nextCommand;
        private ICommand _setStepCommand;
        private bool _showDrawer;
        private int _step;
        private ICommand _textChangedCommand;
        private string _lastSearchText;
        private bool _isPasswordBlacklisted;
        /// <summary>
        /// Starts as an empty list so bindings see no results before the first search.
        /// </summary>
        private IEnumerable<ISearchValue> _items = new List<ISearchValue>();
        /// <summary>
        /// Initial value matches one of three steps done; the Step setter derives the later values.
        /// </summary>
        private double _progress = 0.33;

        #endregion Fields

        public SignUpViewModel(IMessageDialog messageDialog, IEndpointClient client)
        {
            _messageDialog = messageDialog;

            // Regions and security questions are read from the shared ParameterHelper store rather
            // than passed to the constructor.
            IEnumerable<Region> regions = ParameterHelper.Instance.GetParameter<IEnumerable<Region>>("regions");

            IDictionary<string, string> questions = ParameterHelper.Instance.GetParameter<IDictionary<string, string>>("questions");

            // The order here is relied on elsewhere: the Step setter, NextCommand and the searcher
            // read index 0 as the account step, 1 as the security step and 2 as the finish step.
            Steps = new ObservableCollection<ISignupStep>
            {
                new AccountInfoStep(Ioc.Resolve<IValidator>(), regions)
                {
                    // The account step toggles this model's ShowDrawer flag through this callback
                    // instead of holding the flag itself.
                    ShowDrawer = () => ShowDrawer = !ShowDrawer,
                    StepValid = () => RaisePropertyChanged(() => StepValid),
                    PasswordValidationMessages = ValidationHelper.GetPasswordValidationMessages()
                },
                new SecurityQuestionsStep(questions)
                {
                    StepValid = () => RaisePropertyChanged(() => StepValid)
                },
                new SignUpFinishStep()
                {
                    StepValid = () => RaisePropertyChanged(() => StepValid),
                    TermsCommand = new AsyncCommand<DisclaimerType>(async d =>
                    {
                        // Opens the disclaimer page for whichever disclaimer type the finish step
                        // passes to the command.
                        await ShowViewModel<DisclaimerViewModel>(new DisclaimerViewModelParameters
                        {
                            DisclaimerType = d
                        });
                    })
                }
            };

            // The searcher closes over the step list and the endpoint client; TextChangedCommand
            // runs it off the UI thread.
            Searcher = new DistrictSearchParameter((s) =>
            {
                AccountInfoStep account = Steps[0] as AccountInfoStep;

                // With no region chosen in the account step there is nothing to search, so no
                // client call is made.
                if (string.IsNullOrEmpty(account?.State?.Value?.RegionKey))
                    return Enumerable.Empty<District>();

                IEnumerable<District> districts = Enumerable.Empty<District>();

                try
                {
                    // Each key/value pair returned becomes a District, and a null reply becomes an
                    // empty sequence; the call uses the current session's token.
                    districts = client.GetDistricts(account.State.Value.RegionKey, s, SystemConfiguration.SessionState.SecurityContext.SessionToken)?.Select(v => new District
                    {
                        DistrictKey = v.Key,
                        DistrictName = v.Value
                    }) ?? Enumerable.Empty<District>();
                }
                catch (System.Exception e)
                {
                    // A failed call is logged and the empty default is returned, so a search error
                    // shows as no results instead of reaching the caller.
                    Log.Debug($"[SignUpViewModel] Searcher. {e.Message}");
                }

                return districts;
            });
        }

        /// <summary>
        /// Holds the latest district search results bound by the view; only TextChangedCommand
        /// assigns it.
        /// </summary>
        public IEnumerable<ISearchValue> Items { get => _items; set => SetProperty(ref _items, value); }

        public ObservableCollection<ISignupStep> Steps { get; }

        public int Step
        {
            get => _step;
            set
            {
                // Local callback handed to each summary result, so its edit action sets Step back
                // to that section and reruns this setter.
                void OnEdit(int step) => Step = step;

                // Everything below runs only when the value actually changes.
                if (SetProperty(ref _step, value))
                {
                    if (Steps.Count > 0)
                    {
                        // The summary is rebuilt every time the finish step is entered, so edits
                        // made after going back appear on return.
                        if (Steps[value] is SignUpFinishStep signUp)
                        {
                            // Capacity two matches the two summary sections added below.
                            List<ISignUpResult> results = new List<ISignUpResult>(2);

                            if (Steps[0] is AccountInfoStep account)
                            {
                                results.Add(new AccountInfoResult(account)
                                {
                                    OnEdit = OnEdit
                                });
                            }

                            if (Steps[1] is SecurityQuestionsStep security)
                            {
                                results.Add(new SecurityResultStep(security)
                                {
                                    OnEdit = OnEdit
                                });
                            }

                            signUp.Update(results);

                            Progress = 1;
                        }
                        else
                        {
                            // Progress is the step's own Step number times 0.33; for example, a
                            // step reporting 2 gives 0.66. The finish step instead sets 1, complete.
                            Progress = Steps[value].Step * 0.33;
                        }
                    }

                    // BackVisible and StepValid both depend on Step, so their bindings are
                    // refreshed here.
                    RaisePropertyChanged(() => BackVisible);
                    RaisePropertyChanged(() => StepValid);
                }
            }
        }

        /// <summary>
        /// Hidden on the first step, where there is no earlier step.
        /// </summary>
        public bool BackVisible => Step != 0;

        public bool IsPasswordBlacklisted { get => _isPasswordBlacklisted; set => SetProperty(ref _isPasswordBlacklisted, value); }

        /// <summary>
        /// Overrides the base back action to move to the previous step instead.
        /// </summary>
        public override ICommand BackCommand => _backCommand ?? (_backCommand = new Command(() => Step--));

        /// <summary>
        /// The can-execute check is the current step's IsValid, so Next is enabled only once the
        /// visible step validates.
        /// </summary>
        public ICommand NextCommand => _nextCommand ?? (_nextCommand = new AsyncCommand(async () =>
        {
            ISignupStep signUpStep = Steps[Step];

            if (signUpStep is AccountInfoStep accountInfoStep)
            {
                // Starts as an empty list, so if the client call never assigns it, the check below
                // finds no Blacklisted entry.
                IList<BlacklistPasswordResult> result = new List<BlacklistPasswordResult>();

                IsBusy = true;

                // The first delegate stores the client's result and the second computes the
                // blacklist flag from it.
                await this.DoApiWorkAsync(client =>
                {
                    result = client.ValidatePassword(accountInfoStep.UserName.Value, accountInfoStep.Password.Value);
                },
                arg =>
                {
                    // Only the Blacklisted result blocks progress; other blacklist results
                    // are ignored. A null result counts as not blacklisted.
                    IsPasswordBlacklisted = result?.Contains(BlacklistPasswordResult.Blacklisted) ?? false;
                });

                IsBusy = false;

                // A blacklisted password keeps the user on the account step, and the flag stays
                // set for the view.
                if (IsPasswordBlacklisted)
                {
                    return;
                }
            }

            // Index 2 is the finish step, so each earlier step only advances and the last one
            // submits.
            if (Step != 2)
            {
                Step++;
            }
            else
            {
                IsBusy = true;

                // None stays in place if the call never assigns a response, and it falls to the
                // default branch below.
                AddParentResult response = AddParentResult.None;

                // The as-casts rely on the fixed order of Steps set in the constructor.
                AccountInfoStep step1 = Steps[0] as AccountInfoStep;
                SecurityQuestionsStep step2 = Steps[1] as SecurityQuestionsStep;
                SignUpFinishStep step3 = Steps[2] as SignUpFinishStep;

                // A continuation clears IsBusy once the whole registration task ends, whatever the
                // outcome.
                await this.DoApiWorkAsync(client =>
                {
                    // The district is optional, so a missing district sends a null key; each
                    // question field sends the key of the selected question.
                    response = client.AddParent(new ParentRegistration
                    {
                        FirstName = step1.FirstName.Value,
                        LastName = step1.LastName.Value,
                        UserLoginID = step1.UserName.Value,
                        Password = step1.Password.Value,
                        SecurityAnswer = step2.FirstAnswer.Value,
                        SecurityQuestion = step2.SelectedFirstQuestion.Value.Key,
                        SecurityAnswer2 = step2.SecondAnswer.Value,
                        SecurityQuestion2 = step2.SelectedSecondQuestion.Value.Key,
                        UserPrefEmailNews = step3.News,
                        DistrictSID = step1.District?.Value?.DistrictKey
                    });
                },
                async args =>
                {
                    switch (response)
                    {
                        case AddParentResult.Successful:
                            {
                                Log.Debug("[SignUpStep3ViewModel] ExecuteNextCommand. Account successfully created.");

                                Ioc.Resolve<IEventTracker>().TrackEvent("Account", "Added", "Account");

                                // Biometric login is switched off and its stored key removed, so
                                // no earlier biometric setting stays on the device for the new
                                // account.
                                Ioc.TryResolve(out IPlatformSettings platformSettings);

                                platformSettings?.SetBooleanValue(SystemConfiguration.IS_BIOMETRIC_ENABLED_KEY, false);

                                SecureStorage.Remove(SystemConfiguration.SECURE_BIOMETRIC_KEY);

                                // Signs in automatically with the credentials just registered; the
                                // login result picks the next page.
                                var loginResponse = await LoginHelper.Instance.Auth(step1.UserName.Value, step1.Password.Value);

                                switch (loginResponse.Result)
                                {
                                    // Successful login
                                    case LoginResult.Success:
                                        {
                                            Log.Debug("[SignUpStep3ViewModel] ExecuteNextCommand. Auto-login successful.");

                                            // Feature flags are set up with the new session token
                                            // when a requestor is registered.
                                            Ioc.TryResolve<IFeatureRequestor>(out var featureRequestor);

                                            featureRequestor?.Setup(new User { Token = loginResponse.SecurityToken });

                                            await this.DoApiWorkAsync(client =>
                                            {
                                                // Records the terms as accepted and fetches the
                                                // basket key; the key goes into platform settings
                                                // only outside demo mode but is always put on the
                                                // session.
                                                client.UpdateTosStatus(loginResponse.SecurityToken, TosStatus.Accepted);

                                                var basketKey = client.GetBasketKey(loginResponse.SecurityToken);

                                                if (!Global.Settings.IsDemoMode)
                                                    platformSettings?.SetValue(SystemConfiguration.BASKET_KEY_KEY, basketKey);

                                                SystemConfiguration.SessionState.Basket = new Basket { BasketKey = basketKey };
                                            }, useInitializingBusyIndicator: true);

                                            // The account step is handed to the completion page
                                            // through the parameter store before navigating there.
                                            ParameterHelper.Instance.SetParameter("account", step1);

                                            await Shell.Current.GoToAsync("../signupcomplete");

                                            break;
                                        }
                                    // With multi-factor sign-in still pending, the terms are
                                    // accepted but no basket is fetched, and a toast confirms the
                                    // account.
                                    case LoginResult.IncompleteMFA:
                                        {
                                            Log.Debug("[SignUpStep3ViewModel] ExecuteNextCommand. Auto-login successful.");

                                            Ioc.TryResolve<IFeatureRequestor>(out var featureRequestor);

                                            featureRequestor?.Setup(new User { Token = loginResponse.SecurityToken });

                                            await this.DoApiWorkAsync(
                                                client => { client.UpdateTosStatus(loginResponse.SecurityToken, TosStatus.Accepted); },
                                                useInitializingBusyIndicator: true);

                                            _messageDialog.SendToastMessage(TextProvider.GetText<SignUpViewModel>("AccountCreated"));

                                            ParameterHelper.Instance.SetParameter("account", step1);

                                            await Shell.Current.GoToAsync("../signupcomplete");

                                            break;
                                        }
                                    // Login failed
                                    default:
                                        // The account exists but sign-in failed, so the login page
                                        // becomes the new root.
                                        Log.Debug("[SignUpStep3ViewModel] ExecuteNextCommand. Auto-login unsuccessful. Redirecting to login screen.");

                                        _messageDialog.SendToastMessage(TextProvider.GetText<SignUpViewModel>("AccountCreated"));

                                        ShowViewModelAsRoot<LoginViewModel>();

                                        break;
                                }

                                break;
                            }
                        // Each failure below leaves the user on the finish step with a message.
                        case AddParentResult.AlreadyExists:
                            Log.Debug("[SignUpStep3ViewModel] ExecuteNextCommand. Cannot create account that already exists.");

                            _messageDialog.SendToastMessage(TextProvider.GetText<SignUpViewModel>("Assigned"));

                            break;

                        case AddParentResult.FailedValidation:
                            Log.Debug("[SignUpStep3ViewModel] ExecuteNextCommand.Failed Validation.");

                            _messageDialog.SendToastMessage(TextProvider.GetText<SignUpViewModel>("FailedValidation"));

                            break;

                        default:
                            Log.Debug("[SignUpStep3ViewModel] ExecuteNextCommand. Unable to create account. Unknown error.");

                            // Unknown outcomes use a message dialog rather than a toast.
                            _messageDialog.SendMessage(TextProvider.GetText<SignUpViewModel>("xJ1jIXmZPK"));

                            break;
                    }
                }, useInitializingBusyIndicator: true).ContinueWith(t => IsBusy = false);
            }
        }, () => Steps[Step].IsValid));

        /// <summary>
        /// Exposes the base back action, which the BackCommand override replaces with step
        /// navigation.
        /// </summary>
        public ICommand CloseCommand => base.BackCommand;

        public ICommand TextChangedCommand => _textChangedCommand ?? (_textChangedCommand = new AsyncCommand<TextChangedEventArgs>(async args =>
        {
            // Clearing the search text empties the list without calling the searcher. Only the
            // search for the latest text sets the list, so an earlier one that ends last is dropped.
            _lastSearchText = args.NewTextValue;
            if (string.IsNullOrEmpty(args.NewTextValue))
                Items = Enumerable.Empty<ISearchValue>();
            else
            {
                // Runs on a thread-pool thread because the searcher lambda calls GetDistricts
                // synchronously.
                var items = await Task.Run(() => Searcher.Get(args.NewTextValue));
                if (args.NewTextValue == _lastSearchText)
                    Items = items;
            }
        }));

        public ICommand SetStepCommand => _setStepCommand ?? (_setStepCommand = new Command<string>(s =>
        {
            // Text that is not a number is ignored; a number goes through the Step setter, so "1"
            // shows the security step.
            if (int.TryParse(s, out int step))
                Step = step;
        }));

        public override string Title => "SylaTra";

        public double Progress { get => _progress; set => SetProperty(ref _progress, value); }

        #region Properties

        public ISearchParameter<District> Searcher { get; }

        /// <summary>
        /// With no steps it reports invalid; otherwise the current step decides.
        /// </summary>
        public bool StepValid
        {
            get
            {
                if (Steps.Count <= 0)
                    return false;

                return Steps[Step].IsValid;
            }
        }

        public bool ShowDrawer
        {
            get => _showDrawer;
            set => SetProperty(ref _showDrawer, value);
        }

        #endregion Properties
    }
}
