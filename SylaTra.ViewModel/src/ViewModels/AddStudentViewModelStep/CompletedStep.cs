/*
 * Keeps the outcome the final screen binds to. The wizard fills it through the property setters
 * and through Update and UpdateSchool. Each of these raises a change notice, so the view refreshes
 * when the step's values change.
 */
using System;
using System.Collections.Generic;
using SylaTra.Application.Common.Models;

namespace SylaTra.ViewModel.ViewModels.AddStudentViewModelStep
{
    /// <summary>
    /// Step 5, the result: the student entered by hand (IsManualAdd) or one row per household
    /// student that was added directly.
    /// </summary>
    public class CompletedStep : AddStudentStepBase
    {
        /// <summary>
        /// The same object as the info step passed to Update, so it reflects whatever that step
        /// holds, not a snapshot of it.
        /// </summary>
        private StudentInfoStepBase _studentInfo;
        private School _school;
        private bool _isManualAdd;
        /// <summary>
        /// Used for the direct add, when IsManualAdd is false. Nothing in this class sets it, so it
        /// stays null until the wizard assigns it.
        /// </summary>
        private List<AddStudentResponse> _studentInfoDirects;
        private string _errorMessage;

        public CompletedStep(Action<int> navAction) : base(navAction) { }

        public StudentInfoStepBase StudentInfo
        {
            get => _studentInfo;
            set => SetProperty(ref _studentInfo, value);
        }

        public School School
        {
            get => _school;
            set => SetProperty(ref _school, value);
        }

        public bool IsManualAdd
        {
            get => _isManualAdd;
            set => SetProperty(ref _isManualAdd, value);
        }

        public List<AddStudentResponse> StudentInfoDirects
        {
            get => _studentInfoDirects;
            set => SetProperty(ref _studentInfoDirects, value);
        }

        public string ErrorMessage
        {
            get => _errorMessage;
            set => SetProperty(ref _errorMessage, value);
        }

        public void Update(StudentInfoStepBase studentInfo) => StudentInfo = studentInfo;

        public void UpdateSchool(School school) => School = school;
    }
}
