/*
 * Holds simple description-and-key pairs for schedule types and autopay frequencies, plus two
 * observable drawer view models that expose fixed step numbers, 1 and 2, through IStep.
 */
using SylaTra.Application.Common.ViewModels;
using SylaTra.Application.Common.Interfaces;

namespace SylaTra.ViewModel
{

    public class ScheduleType
    {
        public string ScheduleTypeDesc { get; set; }
        public string ScheduleTypeKey { get; set; }
    }

    public class AutoPayFrequency
    {
        public string FrequencyDesc { get; set; }
        public string FrequencyKey { get; set; }
    }

    public class PaymentMethodsDrawer : ObservableViewModel, IStep
    {
        /// <summary>
        /// A constant that is never set; LowThresholdDrawer returns 2 instead.
        /// </summary>
        public int Step { get { return 1; } }
    }

    public class LowThresholdDrawer : ObservableViewModel, IStep
    {
        public int Step { get { return 2; } }
    }
}
