/*
 * Loads the page's XAML and exposes one read-only flag that combines the running platform with the
 * global QA-mode setting.
 */
using static SylaTra.Application.Common.Global;
using Xamarin.Forms;

namespace SylaTra.Application.Views
{
    public partial class MFAPage : BaseContentPage
    {
        /// <summary>
        /// Evaluated on each read; this getter raises no change notification.
        /// </summary>
        public bool IsDevelopmentAndroidKeyboard
        {
            // True only on Android with Settings.QAMode turned on.
            get => Device.RuntimePlatform == Xamarin.Forms.Device.Android && Settings.QAMode;
        }

        public MFAPage()
        {
            InitializeComponent();
        }
    }
}
