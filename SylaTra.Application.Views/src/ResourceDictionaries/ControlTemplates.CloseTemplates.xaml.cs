/*
 * Builds, in code, the visual trees of the header-style control templates in this resource
 * dictionary. Each LoadDataTemplate returns a two-row Grid: the auto-height top row holds header
 * controls, and the star row holds a ContentPresenter that spans all columns and shows the
 * templated page's own content. Header controls get their text, visibility and commands through
 * TemplateBinding paths into the BindingContext of the control the template is applied to. So that
 * context must expose properties with those exact names.
 */
using Telerik.XamarinForms.Input;
using Xamarin.Forms;

namespace SylaTra.Application.Views.ResourceDictionaries
{
    public partial class ControlTemplates : ResourceDictionary
    {
        #region DataTemplates

        private sealed partial class CloseBackBuilder
        {
            /// <summary>
            /// Creates a new tree on each call. The back button sits in column 0 and the close
            /// button in column 1, so the two halves of the header split its width evenly.
            /// </summary>
            internal object LoadDataTemplate()
            {
                var grid = new Grid
                {
                    RowSpacing = 10d,
                    RowDefinitions = new RowDefinitionCollection
                    {
                        new RowDefinition { Height = GridLength.Auto },
                        new RowDefinition { Height = GridLength.Star }
                    },
                    ColumnDefinitions = new ColumnDefinitionCollection
                    {
                        new ColumnDefinition { Width = GridLength.Star },
                        new ColumnDefinition { Width = GridLength.Star }
                    }
                };

                // The button's glyph comes from the FontAwesomeRegular font, so that font family
                // must be available for the text to render.
                var backButton = new RadButton
                {
                    Text = "\uF060",
                    BackgroundColor = Color.Transparent,
                    Margin = new Thickness(20d, 0d, 0d, 0d),
                    FontFamily = "FontAwesomeRegular",
                    TextColor = Color.Black,
                    AutomationId = "NavigateBack"
                };
                backButton.SetValue(RadButton.HorizontalContentAlignmentProperty, TextAlignment.Start);
                backButton.SetValue(RadButton.VerticalContentAlignmentProperty, TextAlignment.Center);
                // The back button is shown or hidden by the bound BackVisible value and runs
                // BackCommand when tapped. Both paths resolve against the templated control, not
                // the button's own context.
                backButton.SetBinding(VisualElement.IsVisibleProperty, new TemplateBinding("BindingContext.BackVisible"));
                backButton.SetBinding(Button.CommandProperty, new TemplateBinding("BindingContext.BackCommand"));
                grid.Children.Add(backButton);

                var closeButton = new RadButton
                {
                    Margin = new Thickness(0d, 0d, 20d, 0d),
                    BackgroundColor = Color.Transparent,
                    HorizontalOptions = LayoutOptions.EndAndExpand,
                    FontFamily = "FontAwesomeRegular",
                    TextColor = Color.Black,
                    AutomationId = "CloseButton"
                };
                // Unlike the back button, the close button takes its text from the binding, so the
                // icon can vary per page.
                closeButton.SetBinding(Button.TextProperty, new TemplateBinding("BindingContext.CloseIcon"));
                closeButton.SetBinding(VisualElement.IsVisibleProperty, new TemplateBinding("BindingContext.CloseVisible"));
                Grid.SetColumn(closeButton, 1);
                closeButton.SetValue(RadButton.HorizontalContentAlignmentProperty, TextAlignment.End);
                closeButton.SetValue(RadButton.VerticalContentAlignmentProperty, TextAlignment.Center);
                closeButton.SetBinding(Button.CommandProperty, new TemplateBinding("BindingContext.CloseCommand"));
                grid.Children.Add(closeButton);

                // Placed in row 1 and spanning both columns, so page content fills the full width
                // below the header.
                var presenter = new ContentPresenter();
                Grid.SetRow(presenter, 1);
                Grid.SetColumnSpan(presenter, 2);
                grid.Children.Add(presenter);

                return grid;
            }
        }

        /// <summary>
        /// Builds a three-column header: a centred title between two side columns. Only the right
        /// side column is filled, with the close button.
        /// </summary>
        private sealed class CloseWithHeaderBuilder
        {
            /// <summary>
            /// Set from outside. FindStyle searches root first and skips it when it is null.
            /// </summary>
            internal object[] parentValues;
            internal ControlTemplates root;

            public CloseWithHeaderBuilder()
            {
            }

            internal object LoadDataTemplate()
            {
                // The star weights add to 100, so the side columns each get 22% and the title gets
                // 56% of the width left after column spacing. With 1000 units to share, that is
                // 220, 560 and 220.
                var grid = new Grid
                {
                    RowSpacing = 10d,
                    RowDefinitions = new RowDefinitionCollection
                    {
                        new RowDefinition { Height = GridLength.Auto },
                        new RowDefinition { Height = GridLength.Star }
                    },
                    ColumnDefinitions = new ColumnDefinitionCollection
                    {
                        new ColumnDefinition { Width = new GridLength(22d, GridUnitType.Star) },
                        new ColumnDefinition { Width = new GridLength(56d, GridUnitType.Star) },
                        new ColumnDefinition { Width = new GridLength(22d, GridUnitType.Star) }
                    }
                };

                var titleLabel = new Label
                {
                    HorizontalTextAlignment = TextAlignment.Center
                };
                titleLabel.SetBinding(Label.TextProperty, new TemplateBinding("BindingContext.Title"));
                Grid.SetColumn(titleLabel, 1);
                // The style is resolved once, when the tree is built, so a later change to the
                // dictionary entry does not reach this label.
                titleLabel.Style = FindStyle("TitleLabelStyle");
                grid.Children.Add(titleLabel);

                var closeButton = new RadButton
                {
                    Margin = new Thickness(0d, 0d, 20d, 0d),
                    BackgroundColor = Color.Transparent,
                    HorizontalOptions = LayoutOptions.EndAndExpand,
                    FontFamily = "FontAwesomeRegular",
                    TextColor = Color.Black
                };
                closeButton.SetBinding(Button.TextProperty, new TemplateBinding("BindingContext.CloseIcon"));
                // Gives this close button the same AutomationId as the one in CloseBackBuilder.
                closeButton.AutomationId = "CloseButton";
                Grid.SetColumn(closeButton, 2);
                closeButton.SetValue(RadButton.HorizontalContentAlignmentProperty, TextAlignment.End);
                closeButton.SetValue(RadButton.VerticalContentAlignmentProperty, TextAlignment.Center);
                closeButton.SetBinding(Button.CommandProperty, new TemplateBinding("BindingContext.CloseCommand"));
                grid.Children.Add(closeButton);

                var presenter = new ContentPresenter();
                Grid.SetRow(presenter, 1);
                // Spans all three columns so content is not confined to the title column.
                Grid.SetColumnSpan(presenter, 3);
                grid.Children.Add(presenter);

                return grid;
            }

            /// <summary>
            /// Looks up the key in root first and falls back to the application-wide resources. The
            /// result is cast to Style, so an entry of another type raises an InvalidCastException.
            /// </summary>
            private Style FindStyle(string key)
            {
                if (root != null && root.TryGetValue(key, out var value))
                {
                    return (Style)value;
                }

                // Reached when root is null or lacks the key. It also relies on
                // Application.Current being set.
                return (Style)global::Xamarin.Forms.Application.Current.Resources[key];
            }
        }

        private sealed partial class CloseBackWithHeaderBuilder
        {
            /// <summary>
            /// Declared with the same names and types as the fields of CloseWithHeaderBuilder.
            /// </summary>
            internal object[] parentValues;
            internal ControlTemplates root;

            public CloseBackWithHeaderBuilder()
            {
            }
        }

        #endregion
    }
}
