/*
 * Holds the final sign-up step: validity depends only on the terms checkbox, while the news opt-in
 * and the summary cards shown for review are carried along without affecting it.
 */
using System.Collections.Generic;
using System.Windows.Input;
using SylaTra.Application.Common.Interfaces;
using System;
using SylaTra.Application.Common.ViewModels;

namespace SylaTra.ViewModel.ViewModels
{
    public class SignUpFinishStep : ObservableViewModel, ISignupStep
    {
        private bool _news;
        private bool _terms;

        public bool Terms
        {
            get => _terms;
            set
            {
                // The value is stored before StepValid fires, so a listener that reads IsValid
                // sees the new choice.
                SetProperty(ref _terms, value);
                StepValid?.Invoke();
            }
        }

        public ICommand TermsCommand { get; set; }

        public bool News
        {
            get => _news;
            set => SetProperty(ref _news, value);
        }

        public IEnumerable<ISignUpResult> Results
        {
            get => _results;
            private set => SetProperty(ref _results, value);
        }
        private IEnumerable<ISignUpResult> _results = new List<ISignUpResult>();

        public bool IsValid => Terms;
        public Action StepValid { get; set; }
        public int Step => 3;

        public string GetDescription()
        {
            return string.Empty;
        }

        public void Update(IEnumerable<ISignUpResult> result)
        {
            // Replaces the whole sequence of summary cards; the setter is private, so this is the
            // only way to change them from outside.
            Results = result;
        }
    }
}
