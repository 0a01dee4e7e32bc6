/*
 * Five drawer view models, each an ObservableViewModel implementing IStep with its own fixed Step
 * number from 1 to 5. Only AutoRenewEnabledDrawer holds data: a FamilyPassEditProfile passed to
 * its constructor and exposed as a settable property.
 */
using IStep = SylaTra.Application.Common.Interfaces.IStep;
using SylaTra.ViewModel.Models;
using SylaTra.Application.Common.ViewModels;

namespace SylaTra.ViewModel.ViewModels
{
    public class TextDrawer : ObservableViewModel, IStep
    {
        public int Step => 1;

        public TextDrawer() { }
    }

    public class ProfilePaymentMethodDrawer : ObservableViewModel, IStep
    {
        public int Step => 2;

        public ProfilePaymentMethodDrawer() { }
    }

    public class ProfileCvvRequiredDrawer : ObservableViewModel, IStep
    {
        public int Step => 3;

        public ProfileCvvRequiredDrawer() { }
    }

    public class AutoRenewEnabledDrawer : ObservableViewModel, IStep
    {
        public int Step => 4;
        public FamilyPassEditProfile FamilyPass { get; set; }

        /// <summary>
        /// The argument is stored as given with no null check, so passing null leaves FamilyPass
        /// null.
        /// </summary>
        public AutoRenewEnabledDrawer(FamilyPassEditProfile familypass)
        {
            FamilyPass = familypass;
        }
    }

    public class AutoRenewDisabledDrawer : ObservableViewModel, IStep
    {
        public int Step => 5;

        public AutoRenewDisabledDrawer() { }
    }
}
