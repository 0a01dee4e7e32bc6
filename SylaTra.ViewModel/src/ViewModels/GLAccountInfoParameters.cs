/*
 * Carries GreenLight account data and whether to return home into navigation.
 */
using SylaTra.Application.Common.Models;

namespace SylaTra.ViewModel.ViewModels
{
    public class GLAccountInfoParameters
    {
        public GreenLightAccountInfo GreenLightAccountData { get; set; }
        public bool ReturnToHome { get; set; }
    }
}
