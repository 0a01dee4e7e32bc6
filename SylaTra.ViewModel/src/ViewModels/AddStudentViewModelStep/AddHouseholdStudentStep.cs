/*
 * Holds the household students given at construction, a fixed list, together with a flag and a
 * sub-header that whoever drives the wizard sets, each raising a change notice for bound views.
 */
using System;
using System.Collections.Generic;
using SylaTra.Application.Common.Models;

namespace SylaTra.ViewModel.ViewModels.AddStudentViewModelStep
{
    /// <summary>
    /// Step 1, the household students found for the parent, to tick and add directly.
    /// </summary>
    public class AddHouseholdStudentStep : AddStudentStepBase
    {
        /// <summary>
        /// Set from outside; nothing in this class changes it.
        /// </summary>
        private bool _canAddSelectedStudent;
        private string _addStudentSubHeader;

        public AddHouseholdStudentStep(Action<int> navAction, List<StudentRegistration> householdStudents) : base(navAction)
        {
            HouseholdStudents = householdStudents;
        }

        public List<StudentRegistration> HouseholdStudents { get; }

        public bool CanAddSelectedStudent
        {
            get => _canAddSelectedStudent;
            set => SetProperty(ref _canAddSelectedStudent, value);
        }

        public string AddStudentSubHeader
        {
            get => _addStudentSubHeader;
            set => SetProperty(ref _addStudentSubHeader, value);
        }
    }
}
