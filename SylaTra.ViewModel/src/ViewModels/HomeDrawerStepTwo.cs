/*
 * Declares the second step of the home drawer sequence; it carries only its step number.
 */
using SylaTra.Application.Common.Interfaces;
using SylaTra.Application.Common.ViewModels;

namespace SylaTra.ViewModel.ViewModels;

public class HomeDrawerStepTwo : ObservableViewModel, IStep
{
    public int Step => 2;

    public HomeDrawerStepTwo()
    {
    }
}
