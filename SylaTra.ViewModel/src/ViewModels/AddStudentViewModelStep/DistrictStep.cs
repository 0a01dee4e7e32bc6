/*
 * Tracks the region and district chosen for the student, seeded from a DistrictRegion that may be
 * null, in which case both start empty. The district is not chosen here: DistrictTapCommand asks
 * ShowDrawer for the district search, and the drawer's pick comes back through UpdateDistrict,
 * while UpdateDepartments stores that district's departments. The step counts as valid only once
 * both region and district are set.
 */
using System;
using System.Collections.Generic;
using System.Windows.Input;
using SylaTra.Application.Common.Models;
using Xamarin.Forms;
using Region = SylaTra.Application.Common.Models.Region;

namespace SylaTra.ViewModel.ViewModels.AddStudentViewModelStep
{
    /// <summary>
    /// Step 2, the region and district the student belongs to. The district is picked in the
    /// search drawer that ShowDrawer opens.
    /// </summary>
    public class DistrictStep : AddStudentStepBase
    {
        private IList<Region> _regions;
        private Region _selectedRegion;
        private District _selectedDistrict;
        private IEnumerable<Department> _departments;
        private ICommand _districtTapCommand;

        public DistrictStep(Action<int> navAction, DistrictRegion districtRegion) : base(navAction)
        {
            // Written straight to the fields, so no change notice fires during construction.
            _selectedRegion = districtRegion?.Region;
            _selectedDistrict = districtRegion?.District;
        }

        public Action<SearchType> ShowDrawer { get; set; }

        /// <summary>
        /// Does nothing when no drawer action has been assigned yet.
        /// </summary>
        public ICommand DistrictTapCommand => _districtTapCommand ??= new Command(() => ShowDrawer?.Invoke(SearchType.District));

        public IList<Region> Regions
        {
            get => _regions;
            set => SetProperty(ref _regions, value);
        }

        public Region SelectedRegion
        {
            get => _selectedRegion;
            set => SetProperty(ref _selectedRegion, value);
        }

        public District SelectedDistrict
        {
            get => _selectedDistrict;
            set => SetProperty(ref _selectedDistrict, value);
        }

        public IEnumerable<Department> Departments
        {
            get => _departments;
            set => SetProperty(ref _departments, value);
        }

        public override bool IsValid => SelectedRegion != null && SelectedDistrict != null;

        public override void UpdateDistrict(District district) => SelectedDistrict = district;

        public override void UpdateDepartments(IEnumerable<Department> departments) => Departments = departments;
    }
}
