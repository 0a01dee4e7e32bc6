/*
 * Builds the main toolbar as a right-aligned horizontal row of two badge views, each wrapping an
 * icon button. Every badge count, visibility flag and command is bound through
 * RelativeBindingSource.TemplatedParent to paths under BindingContext, so the bindings resolve
 * only once the returned view is hosted inside a control template. The template's parent must then
 * supply UnreadMessagesCount, MessageCommand, BasketCount, ShowCartIcon and ShowCartCommand. The
 * ToolbarBadgeView and ToolbarButton styles are read from this same dictionary by key, so both
 * must already be in it when the method runs.
 */
using Telerik.XamarinForms.Input;
using Xamarin.Forms;

namespace SylaTra.Application.Views.ResourceDictionaries
{
    public partial class ControlTemplates : ResourceDictionary
    {
        #region public methods
        /// <summary>
        /// Creates a new tree of views on each call, so no element is shared between toolbars.
        /// </summary>
        public View CreateMainToolbarContent()
        {
            // OnPlatform sets only Android, so other platforms get default(Thickness), which is
            // zero padding, while Android gets 10 units on the right.
            StackLayout toolbarStackLayout = new StackLayout()
            {
                Padding = new Xamarin.Forms.OnPlatform<Thickness>
                {
                    Android = new Thickness(0, 0, 10, 0)
                },
                Orientation = StackOrientation.Horizontal,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.End,
                Spacing = 10
            };
            var badgeView = new Telerik.XamarinForms.Primitives.RadBadgeView();
            // The badge shows the bound unread count as its text.
            badgeView.SetBinding(Telerik.XamarinForms.Primitives.RadBadgeView.BadgeTextProperty,
                new Binding("BindingContext.UnreadMessagesCount", source: RelativeBindingSource.TemplatedParent));
            badgeView.Style = (Xamarin.Forms.Style)this["ToolbarBadgeView"];
            // The badge is shifted -1 on Android and -8 on every other platform.
            badgeView.BadgeOffsetX = new OnPlatform<double>
            {
                Android = -1.0,
                Default = -8.0
            };
            badgeView.AutomationId = "AlertIcon";
            var messageTapGesture = new TapGestureRecognizer();
            // The tap gesture on the badge and the button's own command bind the same
            // MessageCommand, so a tap on either part runs it.
            messageTapGesture.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.MessageCommand", source: RelativeBindingSource.TemplatedParent));
            badgeView.GestureRecognizers.Add(messageTapGesture);

            RadButton alertButton = new RadButton()
            {
                Text = "\uF0F3"
            };
            alertButton.Style = (Xamarin.Forms.Style)this["ToolbarButton"];
            alertButton.SetBinding(Button.CommandProperty, new Binding("BindingContext.MessageCommand", source: RelativeBindingSource.TemplatedParent));
            badgeView.Content = alertButton;

            toolbarStackLayout.Children.Add(badgeView);

            var cartBadgeView = new Telerik.XamarinForms.Primitives.RadBadgeView();
            cartBadgeView.SetBinding(Telerik.XamarinForms.Primitives.RadBadgeView.BadgeTextProperty,
                new Binding("BindingContext.BasketCount", source: RelativeBindingSource.TemplatedParent));
            // Only the cart badge is bound to a visibility flag; the message badge is always
            // shown.
            cartBadgeView.SetBinding(VisualElement.IsVisibleProperty,
                new Binding("BindingContext.ShowCartIcon", source: RelativeBindingSource.TemplatedParent));

            cartBadgeView.Style = (Xamarin.Forms.Style)this["ToolbarBadgeView"];
            cartBadgeView.BadgeOffsetX = new OnPlatform<double>
            {
                Android = -1.0,
                Default = -5.0
            };
            cartBadgeView.AutomationId = "CartIcon";
            var cartTapGesture = new TapGestureRecognizer();
            // As with the message badge, the tap gesture and the button both invoke
            // ShowCartCommand.
            cartTapGesture.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.ShowCartCommand", source: RelativeBindingSource.TemplatedParent));
            cartBadgeView.GestureRecognizers.Add(cartTapGesture);

            RadButton cartIconButton = new RadButton()
            {
                Text = "\uF07A"
            };
            cartIconButton.Style = (Xamarin.Forms.Style)this["ToolbarButton"];
            cartIconButton.SetBinding(Button.CommandProperty, new Binding("BindingContext.ShowCartCommand", source: RelativeBindingSource.TemplatedParent));
            cartBadgeView.Content = cartIconButton;

            toolbarStackLayout.Children.Add(cartBadgeView);                        

            // Children stay in insertion order, so the message badge comes before the cart badge.
            return toolbarStackLayout;

        }
        #endregion

    }
}
