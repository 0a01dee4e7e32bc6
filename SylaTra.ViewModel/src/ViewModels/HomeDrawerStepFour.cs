/*
 * Declares the fourth step of the home drawer sequence; it holds nothing else.
 */
using SylaTra.Application.Common.Interfaces;

namespace SylaTra.ViewModel.ViewModels;

public class HomeDrawerStepFour : IStep
{
    public int Step => 4;

    public HomeDrawerStepFour()
    {
    }
}
