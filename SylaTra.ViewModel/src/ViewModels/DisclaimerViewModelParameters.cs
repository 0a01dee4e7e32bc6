/*
 * Selects which disclaimer screen to show and optionally supplies a client key for legal page
 * URLs.
 */
using SylaTra.Application.Common.Enums;
using SylaTra.Application.Common.Interfaces;
using SylaTra.Application.Common.ViewModels;

namespace SylaTra.ViewModel.ViewModels
{
    public class DisclaimerViewModelParameters
    {
        public DisclaimerType DisclaimerType { get; set; }
        public string TOSClientKey { get; set; }
    }
}
