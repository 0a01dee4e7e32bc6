/*
 * Gathers what the summary step shows before submission. Update takes the district and lookup mode
 * from earlier steps, and StudentInfo is assigned from outside. The school is chosen through
 * SchoolTapCommand, which asks ShowDrawer to open the school search. The step is valid when the
 * info step is valid and a district is known; the school is not part of that check.
 */
using System;
using System.Windows.Input;
using SylaTra.Application.Common.Models;
using Xamarin.Forms;

namespace SylaTra.ViewModel.ViewModels.AddStudentViewModelStep
{
    /// <summary>
    /// Step 3, what will be submitted: the student's details, the district and the school, which
    /// is picked in the search drawer that ShowDrawer opens.
    /// </summary>
    public class SummaryStep : AddStudentStepBase
    {
        private StudentInfoStepBase _studentInfo;
        private DistrictRegion _districtRegion;
        private School _selectedSchool;
        private LookupMode _mode;
        private ICommand _schoolTapCommand;

        public SummaryStep(Action<int> navAction) : base(navAction) { }

        public Action<SearchType> ShowDrawer { get; set; }

        public ICommand SchoolTapCommand => _schoolTapCommand ??= new Command(() => ShowDrawer?.Invoke(SearchType.School));

        public StudentInfoStepBase StudentInfo
        {
            get => _studentInfo;
            set => SetProperty(ref _studentInfo, value);
        }

        public DistrictRegion DistrictRegion
        {
            get => _districtRegion;
            set
            {
                // District is computed from DistrictRegion, so its notice is raised by hand after
                // the change.
                SetProperty(ref _districtRegion, value);
                RaisePropertyChanged(() => District);
            }
        }

        public District District => DistrictRegion?.District;

        public School SelectedSchool
        {
            get => _selectedSchool;
            set => SetProperty(ref _selectedSchool, value);
        }

        public LookupMode Mode
        {
            get => _mode;
            set => SetProperty(ref _mode, value);
        }

        public override bool IsValid => StudentInfo?.IsValid == true && District != null;

        public void Update(DistrictRegion districtRegion, LookupMode mode)
        {
            DistrictRegion = districtRegion;
            Mode = mode;
        }
    }
}
