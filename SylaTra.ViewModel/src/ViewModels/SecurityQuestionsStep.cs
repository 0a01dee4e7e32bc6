/*
 * Holds the security-questions step: two question pickers and two required answers, each a
 * ValidationField. The first picker starts from the full question dictionary; once a valid first
 * question is picked, the second list is rebuilt without that key and the first answer is
 * rechecked. Picking a valid second question rechecks the second answer. Each picker change ends
 * in StepValid, so the owner can re-read IsValid.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using SylaTra.Application.Common;
using SylaTra.Application.Common.Interfaces;
using SylaTra.Application.Common.ViewModels;
using SylaTra.Localization.Interfaces;
using Xamarin.Forms;

namespace SylaTra.ViewModel.ViewModels
{
    public class SecurityQuestionsStep : ObservableViewModel, ISignupStep
    {
        /// <summary>
        /// Kept so the second list can be rebuilt from the full set each time the first choice
        /// changes.
        /// </summary>
        private readonly IDictionary<string, string> _questions;

        private ValidationField<string> _firstAnswer;

        private ObservableCollection<SecurityQuestion> _firstQuestionList;
        public ObservableCollection<SecurityQuestion> FirstQuestionList
        {
            get => _firstQuestionList;
            set => SetProperty(ref _firstQuestionList, value);
        }

        private ValidationField<SecurityQuestion> _selectedFirstQuestion;

        private ValidationField<string> _secondAnswer;

        /// <summary>
        /// Starts empty and is filled when a valid first question is chosen.
        /// </summary>
        private ObservableCollection<SecurityQuestion> _secondQuestionList = new ObservableCollection<SecurityQuestion>();

        private ValidationField<SecurityQuestion> _selectedSecondQuestion;

        public SecurityQuestionsStep(IDictionary<string, string> questions)
        {
            var textProvider = Ioc.Resolve<ITextProvider>();
            _questions = questions;

            // Each dictionary entry becomes one SecurityQuestion, mapping the key to Key and the
            // value to Question.
            _firstQuestionList = new ObservableCollection<SecurityQuestion>(questions.Select(x => new SecurityQuestion{Key = x.Key, Question = x.Value}));
            _firstAnswer = new ValidationField<string>(s => { return (!string.IsNullOrEmpty(s), textProvider.GetText<SignUpViewModel>("AnswerRequired")); },string.Empty, ()=> { StepValid?.Invoke(); }, true);
            _secondAnswer = new ValidationField<string>(s => { return (!string.IsNullOrEmpty(s), textProvider.GetText<SignUpViewModel>("AnswerRequired")); }, string.Empty, () => { StepValid?.Invoke(); }, true);

            _selectedFirstQuestion = new ValidationField<SecurityQuestion>(s => { return (!string.IsNullOrEmpty(s?.Key), textProvider.GetText<SignUpViewModel>("QuestionRequired")); }, null, () =>
            {
                if (SelectedFirstQuestion.IsValid)
                {
                    // Builds a new collection instead of editing in place, so the setter raises a
                    // change; keys a, b and c with a chosen give b and c.
                    SecondQuestionList = new ObservableCollection<SecurityQuestion>(_questions.Where(m => m.Key != SelectedFirstQuestion.Value.Key).Select(x => new SecurityQuestion { Key = x.Key, Question = x.Value }));
                    // Reruns the answer rule by hand, so the answer's IsValid and ErrorText are
                    // current once a question is picked.
                    var validateFieldResults = FirstAnswer.IsValidFunc.Invoke(FirstAnswer?.Value);
                    FirstAnswer.IsValid = validateFieldResults.Item1;
                    FirstAnswer.ErrorText = validateFieldResults.Item2;
                }
                StepValid?.Invoke();
                RaisePropertyChanged(() => SelectedFirstQuestion);
            }, false);

            _selectedSecondQuestion = new ValidationField<SecurityQuestion>(s => { return (!string.IsNullOrEmpty(s?.Key), textProvider.GetText<SignUpViewModel>("QuestionRequired")); },  null, () =>
            {
                // Unlike the first picker, this one does not touch either question list.
                if (SelectedSecondQuestion.IsValid)
                {
                    // Runs the same manual recheck as for the first answer.
                    var validateFieldResults = SecondAnswer.IsValidFunc.Invoke(SecondAnswer?.Value);
                    SecondAnswer.IsValid = validateFieldResults.Item1;
                    SecondAnswer.ErrorText = validateFieldResults.Item2;
                }

                StepValid?.Invoke();
            }, false);
        }

        public ObservableCollection<SecurityQuestion> SecondQuestionList
        {
            get => _secondQuestionList;
            set => SetProperty(ref _secondQuestionList, value);
        }

        public ValidationField<SecurityQuestion> SelectedSecondQuestion
        {
            get => _selectedSecondQuestion;
            set => SetProperty(ref _selectedSecondQuestion, value);
        }

        public ValidationField<SecurityQuestion> SelectedFirstQuestion
        {
            get => _selectedFirstQuestion;
            set => SetProperty(ref _selectedFirstQuestion, value);
        }

        public ValidationField<string> FirstAnswer
        {
            get => _firstAnswer;
            set => SetProperty(ref _firstAnswer, value);
        }

        public ValidationField<string> SecondAnswer
        {
            get => _secondAnswer;
            set => SetProperty(ref _secondAnswer, value);
        }

        /// <summary>
        /// Both questions and both answers must pass, and the two chosen keys must differ.
        /// </summary>
        public bool IsValid => SelectedFirstQuestion.IsValid && SelectedSecondQuestion.IsValid &&
                               FirstAnswer.IsValid && SecondAnswer.IsValid &&
                               SelectedFirstQuestion.Value?.Key != SelectedSecondQuestion.Value?.Key;

        /// <summary>
        /// Step numbers run from 1 to 3 across the account, security and finish steps.
        /// </summary>
        public int Step => 2;
        public Action StepValid { get; set; }
        /// <summary>
        /// Fixed text that does not depend on the chosen questions.
        /// </summary>
        public string GetDescription() => "Complete";

        /// <summary>
        /// Raises change notifications for all six bound properties so that bindings re-read them.
        /// </summary>
        public void RaisePropertyChanges()
        {
            RaisePropertyChanged(() => FirstQuestionList);
            RaisePropertyChanged(() => SecondQuestionList);
            RaisePropertyChanged(() => SelectedFirstQuestion);
            RaisePropertyChanged(() => SelectedSecondQuestion);
            RaisePropertyChanged(() => FirstAnswer);
            RaisePropertyChanged(() => SecondAnswer);
        }
    }

    /// <summary>
    /// Pairs a question's dictionary key with its display text; the pickers compare choices by Key.
    /// </summary>
    public class SecurityQuestion
    {
        public string Key { get; set; }
        public string Question { get; set; }
    }
}
