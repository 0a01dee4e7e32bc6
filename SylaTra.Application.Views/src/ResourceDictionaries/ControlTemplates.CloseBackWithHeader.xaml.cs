/*
 * Builds a page header control template in code: a grid whose top row holds a back button, a
 * centered title and a close button, with the page's own content filling the row below. Each
 * header element binds through the templated parent's BindingContext, so the page using the
 * template supplies BackVisible, BackCommand, Title, CloseIcon and CloseCommand. The title style
 * is looked up in this dictionary first, then in the application's resources.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Telerik.XamarinForms.Input;
namespace SylaTra.Application.Views.ResourceDictionaries
{
    public partial class ControlTemplates : global::Xamarin.Forms.ResourceDictionary
    {
        private View LoadPageHeaderTemplate()
        {
            // The star columns split the width left after spacing in a 22:56:22 ratio, so the
            // title gets 56 percent and the two buttons 22 percent each; the Auto row fits the
            // header and the star row takes the remaining height.
            var grid = new Grid
            {
                RowSpacing = 10d,
                RowDefinitions =
                {
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Star }
                },
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = new GridLength(22d, GridUnitType.Star) },
                    new ColumnDefinition { Width = new GridLength(56d, GridUnitType.Star) },
                    new ColumnDefinition { Width = new GridLength(22d, GridUnitType.Star) }
                }
            };

            var backButton = new RadButton
            {
                Text = "\uF060",
                BackgroundColor = Color.Transparent,
                Margin = new Thickness(20d, 0d, 0d, 0d),
                HorizontalContentAlignment = TextAlignment.Start,
                VerticalContentAlignment = TextAlignment.Center,
                FontFamily = "FontAwesomeRegular"
            };
            // Visibility is bound, not fixed, so each page decides whether a back button appears.
            backButton.SetBinding(VisualElement.IsVisibleProperty, ToTemplatedParent("BindingContext.BackVisible"));
            backButton.SetBinding(Button.CommandProperty, ToTemplatedParent("BindingContext.BackCommand"));
            backButton.TextColor = Color.Black;
            backButton.AutomationId = "NavigateBack";
            grid.Children.Add(backButton);

            var titleLabel = new Label();
            titleLabel.SetBinding(Label.TextProperty, ToTemplatedParent("BindingContext.Title"));
            Grid.SetColumn(titleLabel, 1);
            titleLabel.HorizontalTextAlignment = TextAlignment.Center;
            titleLabel.FontSize = 20d;
            titleLabel.Style = FindStaticStyle("TitleLabelStyle");
            titleLabel.AutomationId = "HeaderTitleLabel";
            grid.Children.Add(titleLabel);

            var closeButton = new RadButton();
            // Unlike the back button's fixed glyph, the close text is bound, so each page picks
            // its own icon.
            closeButton.SetBinding(Button.TextProperty, ToTemplatedParent("BindingContext.CloseIcon"));
            closeButton.Margin = new Thickness(-5d, 0d, 0d, 0d);
            // The 20-unit right padding mirrors the back button's 20-unit left margin.
            closeButton.Padding = new Thickness(0d, 0d, 20d, 0d);
            closeButton.BackgroundColor = Color.Transparent;
            Grid.SetColumn(closeButton, 2);
            closeButton.HorizontalOptions = LayoutOptions.EndAndExpand;
            closeButton.HorizontalContentAlignment = TextAlignment.End;
            closeButton.VerticalContentAlignment = TextAlignment.Center;
            closeButton.FontFamily = "FontAwesomeRegular";
            closeButton.SetBinding(Button.CommandProperty, ToTemplatedParent("BindingContext.CloseCommand"));
            closeButton.TextColor = Color.Black;
            closeButton.AutomationId = "CloseButton";
            grid.Children.Add(closeButton);

            // Row 1 spanning all three columns shows the templated page's content under the
            // header.
            var contentPresenter = new ContentPresenter();
            Grid.SetRow(contentPresenter, 1);
            Grid.SetColumnSpan(contentPresenter, 3);
            grid.Children.Add(contentPresenter);

            return grid;
        }

        /// <summary>
        /// With TemplatedParent as source, a path such as "BindingContext.Title" is read from the
        /// control that uses this template.
        /// </summary>
        private static Binding ToTemplatedParent(string path)
        {
            return new Binding(path, source: RelativeBindingSource.TemplatedParent);
        }

        /// <summary>
        /// Returns null when the key is in neither dictionary or its value is not a Style.
        /// </summary>
        private Style FindStaticStyle(string key)
        {
            if (TryGetValue(key, out var value))
            {
                return value as Style;
            }

            // Application.Current and its Resources are checked for null before the fallback
            // lookup.
            var application = global::Xamarin.Forms.Application.Current;
            if (application != null && application.Resources != null && application.Resources.TryGetValue(key, out value))
            {
                return value as Style;
            }

            return null;
        }
    }
}
