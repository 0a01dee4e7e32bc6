/*
 * Builds page-header control templates in code. Each builder's LoadDataTemplate assembles a Grid
 * with header controls in an auto-height first row and a ContentPresenter for the templated page's
 * content in a star-height second row. Header text and the back command come from template
 * bindings to the templated parent's BindingContext, made through TemplateBinding. The title style
 * is looked up by key with FindResource, which searches the builder's parentValues before the
 * application resources. Column and margin details are chosen for Android or iOS when the template
 * is built.
 */
using Telerik.XamarinForms.Input;
using Xamarin.Forms;

namespace SylaTra.Application.Views.ResourceDictionaries
{
	public partial class ControlTemplates : global::Xamarin.Forms.ResourceDictionary
	{
		/// <summary>
		/// Asks a TemplateBindingExtension for its binding directly, with a null service provider,
		/// so a path such as "BindingContext.Title" reads Title from the templated parent's
		/// BindingContext.
		/// </summary>
		private static BindingBase TemplateBinding(string path)
		{
			var extension = new global::Xamarin.Forms.Xaml.TemplateBindingExtension { Path = path };
			return ((global::Xamarin.Forms.Xaml.IMarkupExtension<BindingBase>)extension).ProvideValue(null);
		}

		/// <summary>
		/// Searches the parents in array order, checking a ResourceDictionary entry or a
		/// VisualElement's own Resources, and returns the first match. Only then does it try
		/// Application.Current.Resources. If a key exists both in a parent and in the application,
		/// the parent's value is returned.
		/// </summary>
		private static object FindResource(object[] parents, string key)
		{
			if (parents != null)
			{
				foreach (object parent in parents)
				{
					if (parent is ResourceDictionary dictionary && dictionary.TryGetValue(key, out object value))
					{
						return value;
					}
					if (parent is VisualElement element && element.Resources != null && element.Resources.TryGetValue(key, out value))
					{
						return value;
					}
				}
			}
			// Reached when parents is null or no parent holds the key.
			var application = global::Xamarin.Forms.Application.Current;
			if (application != null && application.Resources != null && application.Resources.TryGetValue(key, out object appValue))
			{
				return appValue;
			}
			// Callers cast the result with "as Style", so a missing key leaves the Style null.
			return null;
		}

		private sealed partial class BackWithHeaderBuilder
		{
			internal object LoadDataTemplate()
			{
				var backButton = new RadButton();
				var titleLabel = new Label();
				var contentPresenter = new ContentPresenter();
				var grid = new Grid();
				// Each built grid gets its own fresh NameScope, so names resolve per template
				// instance.
				global::Xamarin.Forms.Internals.NameScope.SetNameScope(grid, new global::Xamarin.Forms.Internals.NameScope());

				grid.RowSpacing = 10.0;
				grid.RowDefinitions = new RowDefinitionCollection
				{
					new RowDefinition { Height = GridLength.Auto },
					new RowDefinition { Height = GridLength.Star }
				};
				grid.BackgroundColor = Color.Transparent;
				// On platforms other than Android and iOS, no ColumnDefinitions are set, leaving
				// the Grid's defaults.
				if (Device.RuntimePlatform == Device.Android)
				{
					grid.ColumnDefinitions = new ColumnDefinitionCollection
					{
						new ColumnDefinition { Width = new GridLength(30.0) },
						new ColumnDefinition { Width = GridLength.Star },
						new ColumnDefinition { Width = new GridLength(30.0) }
					};
				}
				else if (Device.RuntimePlatform == Device.iOS)
				{
					// On iOS, column 0 sizes to the back button, while Android fixes it at 30. The
					// title sits in the star column between the side columns.
					grid.ColumnDefinitions = new ColumnDefinitionCollection
					{
						new ColumnDefinition { Width = GridLength.Auto },
						new ColumnDefinition { Width = GridLength.Star },
						new ColumnDefinition { Width = new GridLength(30.0) }
					};
				}

				backButton.Text = "\uf060";
				backButton.Margin = new Thickness(20.0, 0.0, 0.0, 0.0);
				backButton.BackgroundColor = Color.Transparent;
				backButton.SetValue(RadButton.HorizontalContentAlignmentProperty, TextAlignment.Start);
				backButton.SetValue(RadButton.VerticalContentAlignmentProperty, TextAlignment.Center);
				backButton.FontFamily = "FontAwesomeRegular";
				// If the templated parent's BindingContext has no BackCommand, the binding
				// supplies no command.
				backButton.SetBinding(Button.CommandProperty, TemplateBinding("BindingContext.BackCommand"));
				backButton.TextColor = Color.Black;
				backButton.AutomationId = "NavigateBack";
				// No row or column is set, so the button lands in row 0, column 0.
				grid.Children.Add(backButton);

				titleLabel.SetBinding(Label.TextProperty, TemplateBinding("BindingContext.Title"));
				Grid.SetColumn(titleLabel, 1);
				titleLabel.FontSize = 20.0;
				titleLabel.HorizontalOptions = LayoutOptions.Center;
				titleLabel.HorizontalTextAlignment = TextAlignment.Center;
				// When parentValues is null, only the application resources are searched.
				titleLabel.Style = FindResource(parentValues, "TitleLabelStyle") as Style;
				titleLabel.AutomationId = "HeaderTitleLabel";
				grid.Children.Add(titleLabel);

				Grid.SetRow(contentPresenter, 1);
				// Spanning all three columns of row 1 lets the page content use the full width.
				Grid.SetColumnSpan(contentPresenter, 3);
				grid.Children.Add(contentPresenter);
				return grid;
			}
		}

		private sealed class HeaderOnlyBuilder
		{
			/// <summary>
			/// This is the ordered lookup chain passed to FindResource.
			/// </summary>
			internal object[] parentValues;

			internal ControlTemplates root;

			public HeaderOnlyBuilder()
			{
			}

			internal object LoadDataTemplate()
			{
				var titleLabel = new Label();
				var contentPresenter = new ContentPresenter();
				var grid = new Grid();
				global::Xamarin.Forms.Internals.NameScope.SetNameScope(grid, new global::Xamarin.Forms.Internals.NameScope());

				grid.RowDefinitions = new RowDefinitionCollection
				{
					new RowDefinition { Height = GridLength.Auto },
					new RowDefinition { Height = GridLength.Star }
				};

				titleLabel.SetBinding(Label.TextProperty, TemplateBinding("BindingContext.Title"));
				titleLabel.HorizontalTextAlignment = TextAlignment.Center;
				titleLabel.VerticalTextAlignment = TextAlignment.Center;
				// Android shifts the title down by 12, iOS uses zero margin, and other platforms
				// keep the default.
				if (Device.RuntimePlatform == Device.Android)
				{
					titleLabel.Margin = new Thickness(0.0, 12.0, 0.0, 0.0);
				}
				else if (Device.RuntimePlatform == Device.iOS)
				{
					titleLabel.Margin = new Thickness(0.0);
				}
				titleLabel.Style = FindResource(parentValues, "TitleLabelStyle") as Style;
				titleLabel.AutomationId = "HeaderTitleLabel";
				grid.Children.Add(titleLabel);

				Grid.SetRow(contentPresenter, 1);
				// Row 1 is star height, so the content fills the space below the auto-sized title.
				grid.Children.Add(contentPresenter);
				return grid;
			}
		}

		private sealed partial class CloseBackBuilder
		{
			/// <summary>
			/// This is the same lookup chain shape as in HeaderOnlyBuilder, meant for FindResource.
			/// </summary>
			internal object[] parentValues;

			internal ControlTemplates root;

			public CloseBackBuilder()
			{
			}
		}
	}
}
