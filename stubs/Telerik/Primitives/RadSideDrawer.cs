// Stands in for Telerik UI for Xamarin's RadSideDrawer (Telerik.XamarinForms.Primitives): main content with a drawer shown while IsOpen.
using System;
using Xamarin.Forms;

namespace Telerik.XamarinForms.Primitives
{
    /// <summary>
    /// Holds MainContent and DrawerContent as its two children; the drawer content is visible only
    /// while IsOpen.
    /// </summary>
    public class RadSideDrawer : Grid
    {
        public static readonly BindableProperty IsOpenProperty =
            BindableProperty.Create(nameof(IsOpen), typeof(bool), typeof(RadSideDrawer), false, BindingMode.TwoWay,
                propertyChanged: (b, o, n) => ((RadSideDrawer)b).OnIsOpenChanged((bool)n));

        public static readonly BindableProperty MainContentProperty =
            BindableProperty.Create(nameof(MainContent), typeof(View), typeof(RadSideDrawer), null,
                propertyChanged: (b, o, n) => ((RadSideDrawer)b).ReplaceChild((View)o, (View)n, 0));

        public static readonly BindableProperty DrawerContentProperty =
            BindableProperty.Create(nameof(DrawerContent), typeof(View), typeof(RadSideDrawer), null,
                propertyChanged: (b, o, n) => ((RadSideDrawer)b).ReplaceChild((View)o, (View)n, 1));

        public event EventHandler DrawerClosed;

        public bool IsOpen
        {
            get => (bool)GetValue(IsOpenProperty);
            set => SetValue(IsOpenProperty, value);
        }

        public View MainContent
        {
            get => (View)GetValue(MainContentProperty);
            set => SetValue(MainContentProperty, value);
        }

        public View DrawerContent
        {
            get => (View)GetValue(DrawerContentProperty);
            set => SetValue(DrawerContentProperty, value);
        }

        private void ReplaceChild(View oldView, View newView, int index)
        {
            if (oldView != null)
            {
                Children.Remove(oldView);
            }
            if (newView != null)
            {
                if (index == 1)
                {
                    newView.IsVisible = IsOpen;
                }
                Children.Insert(Math.Min(index, Children.Count), newView);
            }
        }

        /// <summary>
        /// Here opening or closing only switches DrawerContent's visibility, with no sliding
        /// transition. DrawerClosed is the only event raised, while Telerik's RadSideDrawer also
        /// raises opening, opened and closing events.
        /// </summary>
        private void OnIsOpenChanged(bool isOpen)
        {
            if (DrawerContent != null)
            {
                DrawerContent.IsVisible = isOpen;
            }
            if (!isOpen)
            {
                DrawerClosed?.Invoke(this, EventArgs.Empty);
            }
        }
    }
}
