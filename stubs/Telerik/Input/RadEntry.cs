// Stands in for Telerik UI for Xamarin's RadEntry (Telerik.XamarinForms.Input): a Xamarin.Forms Entry that tells when its control is loaded.
using System;
using Xamarin.Forms;

namespace Telerik.XamarinForms.Input
{
    public class RadEntry : Entry
    {
        /// <summary>
        /// Raised when the entry's control is loaded. With no native platform, the control counts as
        /// loaded once the entry is placed in a parent.
        /// </summary>
        public event EventHandler NativeControlLoaded;

        protected override void OnParentSet()
        {
            base.OnParentSet();
            if (Parent != null)
            {
                NativeControlLoaded?.Invoke(this, EventArgs.Empty);
            }
        }
    }
}
