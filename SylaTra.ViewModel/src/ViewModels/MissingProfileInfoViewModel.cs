/*
 * Collects the profile fields the signed-in parent lacks and saves them. OnParameterChange decides
 * from the passed profile which parts are missing. Start then loads the question list into a
 * SecurityQuestionsStep, but only when the security answers are missing; its StepValid callback
 * re-evaluates SaveCommand. SaveCommand copies only the missing parts onto the parameter's own
 * profile object, saves it and closes the modal on success. IsValid gates the command, so every
 * input that feeds it must call ChangeCanExecute when it changes.
 */
using System.Threading.Tasks;
using System.Windows.Input;
using SylaTra.Application.Common;
using SylaTra.Application.Common.ViewModels;
using SylaTra.ViewModel.Helpers;
using SylaTra.ViewModel.Models;

namespace SylaTra.ViewModel.ViewModels
{
    /// <summary>
    /// Asks the signed-in parent for what the profile lacks: the email address, or the two
    /// security questions with their answers. Home waits on FinishSource until this screen is
    /// left, saved or not.
    /// </summary>
    public class MissingProfileInfoViewModel : ParameterViewModel<MissingProfileInfoParameter>
    {
        #region Variable Declarations

        /// <summary>
        /// Holds the profile that SaveCommand edits and the FinishSource that SetTcs completes.
        /// </summary>
        private MissingProfileInfoParameter _parameter;
        private bool _isEmailMissing;
        private bool _areSecurityAnswersMissing;
        private string _emailAddress;
        private SecurityQuestionsStep _securityQuestions;
        private ICommand _saveCommand;

        #endregion

        #region Properties

        public bool IsEmailMissing
        {
            get => _isEmailMissing;
            set => SetProperty(ref _isEmailMissing, value);
        }

        /// <summary>
        /// A missing first or second answer asks for both questions again.
        /// </summary>
        public bool AreSecurityAnswersMissing
        {
            get => _areSecurityAnswersMissing;
            set => SetProperty(ref _areSecurityAnswersMissing, value);
        }

        public string EmailAddress
        {
            get => _emailAddress;
            set
            {
                // Email edits must refresh the command's enabled state, since IsValid reads
                // EmailAddress and nothing else re-evaluates it when the text changes.
                SetProperty(ref _emailAddress, value);
                ((AsyncCommand)SaveCommand).ChangeCanExecute();
            }
        }

        public SecurityQuestionsStep SecurityQuestions
        {
            get => _securityQuestions;
            set => SetProperty(ref _securityQuestions, value);
        }

        /// <summary>
        /// Each part is required only when it is missing. With the email present and the answers
        /// missing, validity rests on SecurityQuestions alone, and a null step (questions not yet
        /// loaded) counts as invalid.
        /// </summary>
        public bool IsValid => (!IsEmailMissing || !string.IsNullOrEmpty(EmailAddress)) &&
                               (!AreSecurityAnswersMissing || (SecurityQuestions?.IsValid ?? false));

        #endregion

        #region Commands

        public ICommand SaveCommand => _saveCommand ??= new AsyncCommand(async () =>
        {
            // This is the parameter's profile object itself, so the fields set below stay on it
            // even when the save fails and the modal stays open.
            var profile = _parameter.Profile;
            if (IsEmailMissing)
            {
                profile.EmailAddress = EmailAddress;
            }

            if (AreSecurityAnswersMissing)
            {
                // The command only runs while IsValid holds, so SecurityQuestions is non-null here
                // and its own validation has passed; question keys and answers are read from its
                // selections.
                profile.SecurityQuestion = SecurityQuestions.SelectedFirstQuestion.Value.Key;
                profile.SecurityAnswer = SecurityQuestions.FirstAnswer.Value;
                profile.SecurityQuestion2 = SecurityQuestions.SelectedSecondQuestion.Value.Key;
                profile.SecurityAnswer2 = SecurityQuestions.SecondAnswer.Value;
            }

            // The modal closes only on a successful save; otherwise the parent stays here to retry
            // or go back.
            if (await this.SaveProfileAsync(profile))
            {
                await PopModalViewModel();
            }
        }, () => IsValid);

        #endregion

        #region Methods

        public override async Task Start()
        {
            await base.Start();

            // Relies on OnParameterChange having set this flag before Start runs; the question
            // list is fetched only when it is needed.
            if (AreSecurityAnswersMissing)
            {
                await this.DoApiWorkAsync(client =>
                {
                    // StepValid lets the step re-evaluate SaveCommand whenever a question or
                    // answer changes, because IsValid reads the step's validity.
                    SecurityQuestions = new SecurityQuestionsStep(client.GetSecurityQuestionList())
                    {
                        StepValid = () => ((AsyncCommand)SaveCommand).ChangeCanExecute()
                    };
                });
            }
        }

        /// <summary>
        /// Lets home go on; called however the screen is left.
        /// </summary>
        public void SetTcs()
        {
            // The null-conditional calls and TrySetResult make repeated calls, or a call before
            // any parameter arrived, do nothing harmful.
            _parameter?.FinishSource?.TrySetResult(true);
        }

        public Task HandleBackPress()
        {
            return PopModalViewModel();
        }

        protected override Task OnParameterChange(MissingProfileInfoParameter parameter)
        {
            _parameter = parameter;
            IsEmailMissing = string.IsNullOrEmpty(parameter.Profile.EmailAddress);
            // Either answer missing sets the flag, and the save then writes both questions and
            // both answers.
            AreSecurityAnswersMissing = !parameter.Profile.HasSecurityAnswerOne || !parameter.Profile.HasSecurityAnswerTwo;
            ((AsyncCommand)SaveCommand).ChangeCanExecute();
            return Task.CompletedTask;
        }

        #endregion
    }
}
