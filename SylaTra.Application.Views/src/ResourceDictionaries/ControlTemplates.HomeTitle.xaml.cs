/*
 * Builds in code the visual tree for a home title bar. A two-column grid puts an SVG logo in the
 * star-width column and a horizontal toolbar with messages and cart buttons in the auto-width
 * column; each button sits inside a badge. Platform checks tune sizes, margins and badge offsets
 * for iOS and Android. Badge text, visibility and commands use TemplateBindings to the templated
 * parent's BindingContext. Styles come from FindStaticResource, which checks each entry of
 * parentValues and then the current application's resources.
 */
using FFImageLoading.Svg.Forms;
using Telerik.XamarinForms.Input;
using Telerik.XamarinForms.Primitives;
using Xamarin.Forms;

namespace SylaTra.Application.Views.ResourceDictionaries
{
    public partial class ControlTemplates : ResourceDictionary
    {
        private sealed partial class HomeTitleBuilder
        {
            /// <summary>
            /// Each call builds and returns a new grid, so every use of the template gets its own
            /// controls.
            /// </summary>
            internal object LoadDataTemplate()
            {
                var grid = new Grid
                {
                    ColumnDefinitions =
                    {
                        new ColumnDefinition { Width = GridLength.Star },
                        new ColumnDefinition { Width = GridLength.Auto }
                    }
                };

                var logo = new SvgCachedImage();
                // The resource URI is turned into an image source by FFImageLoading's converter,
                // which loads the SVG from an embedded assembly resource.
                logo.SetValue(SvgCachedImage.SourceProperty, new global::FFImageLoading.Forms.ImageSourceConverter().ConvertFromInvariantString("resource://SylaTra.Application.Views.Svgs.brand-home.svg"));
                logo.HeightRequest = 45;
                logo.VerticalOptions = LayoutOptions.Center;
                logo.HorizontalOptions = LayoutOptions.Center;
                // Only iOS and Android set a margin and width; any other platform keeps a zero
                // margin and no width request.
                if (Device.RuntimePlatform == Device.iOS)
                {
                    logo.Margin = new Thickness(50, 0, 0, 0);
                    logo.WidthRequest = 150;
                }
                else if (Device.RuntimePlatform == Device.Android)
                {
                    logo.Margin = new Thickness(30, 0, 0, 0);
                    logo.WidthRequest = 170;
                }
                logo.AutomationId = "SELROZOHeaderLabel";
                grid.Children.Add(logo);

                var toolbar = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    HorizontalOptions = LayoutOptions.End
                };
                // Only Android gets the 10-unit right padding.
                if (Device.RuntimePlatform == Device.Android)
                {
                    toolbar.Padding = new Thickness(0, 0, 10, 0);
                }
                toolbar.VerticalOptions = LayoutOptions.Center;
                // The toolbar goes in the auto-width column, so it takes only the width its
                // buttons need and the logo gets the rest.
                Grid.SetColumn(toolbar, 1);
                toolbar.Spacing = 10;

                var messagesBadge = new RadBadgeView();
                // TemplateBinding resolves against the templated parent, so the count comes from
                // that parent's BindingContext, not from this grid's.
                messagesBadge.SetBinding(RadBadgeView.BadgeTextProperty, new TemplateBinding("BindingContext.UnreadMessagesCount"));
                messagesBadge.Style = (Style)FindStaticResource("ToolbarBadgeView");
                // Android gets -1, and every other platform, iOS included, gets -8.
                messagesBadge.BadgeOffsetX = Device.RuntimePlatform == Device.Android ? -1 : -8;
                messagesBadge.AutomationId = "MessagesButton";
                // The badge's tap recognizer and the inner button both bind MessageCommand, so a
                // tap on either one targets the same command.
                var messagesTap = new TapGestureRecognizer();
                messagesTap.SetBinding(TapGestureRecognizer.CommandProperty, new TemplateBinding("BindingContext.MessageCommand"));
                messagesBadge.GestureRecognizers.Add(messagesTap);

                var messagesButton = new RadButton();
                messagesButton.Text = "\uF0F3";
                messagesButton.Style = (Style)FindStaticResource("ToolbarButton");
                messagesButton.SetBinding(Button.CommandProperty, new TemplateBinding("BindingContext.MessageCommand"));
                messagesBadge.Content = messagesButton;
                toolbar.Children.Add(messagesBadge);

                var cartBadge = new RadBadgeView();
                cartBadge.SetBinding(RadBadgeView.BadgeTextProperty, new TemplateBinding("BindingContext.BasketCount"));
                // The whole badge, with the cart button inside it, shows or hides according to
                // ShowCartIcon.
                cartBadge.SetBinding(VisualElement.IsVisibleProperty, new TemplateBinding("BindingContext.ShowCartIcon"));
                cartBadge.Style = (Style)FindStaticResource("ToolbarBadgeView");
                cartBadge.BadgeOffsetX = Device.RuntimePlatform == Device.Android ? -1 : -5;
                cartBadge.AutomationId = "CartButton";
                var cartTap = new TapGestureRecognizer();
                cartTap.SetBinding(TapGestureRecognizer.CommandProperty, new TemplateBinding("BindingContext.ShowCartCommand"));
                cartBadge.GestureRecognizers.Add(cartTap);

                var cartButton = new RadButton();
                cartButton.Text = "\uF07A";
                cartButton.Style = (Style)FindStaticResource("ToolbarButton");
                cartButton.SetBinding(Button.CommandProperty, new TemplateBinding("BindingContext.ShowCartCommand"));
                cartBadge.Content = cartButton;
                toolbar.Children.Add(cartBadge);

                grid.Children.Add(toolbar);
                return grid;
            }

            private object FindStaticResource(string key)
            {
                // Parents are checked in order and the first match wins; each one is tried as a
                // ResourceDictionary, then as a VisualElement's Resources, then as an
                // Application's Resources.
                foreach (var parent in parentValues)
                {
                    ResourceDictionary resources = parent as ResourceDictionary
                        ?? (parent as VisualElement)?.Resources
                        ?? (parent as global::Xamarin.Forms.Application)?.Resources;
                    if (resources != null && resources.TryGetValue(key, out var value))
                    {
                        return value;
                    }
                }

                var applicationResources = global::Xamarin.Forms.Application.Current?.Resources;
                if (applicationResources != null && applicationResources.TryGetValue(key, out var applicationValue))
                {
                    return applicationValue;
                }

                // A missing key stops LoadDataTemplate from building the template.
                throw new System.Collections.Generic.KeyNotFoundException(key);
            }
        }
    }
}
