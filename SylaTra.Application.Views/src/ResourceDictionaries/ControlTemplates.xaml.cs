/*
 * Builds a resource dictionary of page control templates, a back-button frame plus a set of header
 * and toolbar templates, each stored under a string key. The back-only template comes from a
 * static factory. Every other template gets its content from a small builder object that keeps
 * this dictionary as root, and uses it to look up toolbar styles or to call the dictionary's
 * content methods. Content is built each time a template is applied. Its bindings read the
 * templated parent's BindingContext, so that context must expose the bound properties and
 * commands.
 */
using Telerik.XamarinForms.Input;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace SylaTra.Application.Views.ResourceDictionaries
{
	/// <summary>
	/// Control templates
	/// </summary>
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class ControlTemplates : ResourceDictionary
	{
		/// <summary>
		/// All merging and template registration happens here, so every key is present as soon as
		/// the dictionary is constructed.
		/// </summary>
		public ControlTemplates ()
		{
			InitializeComponent ();
		}

		private void InitializeComponent ()
		{
			// The toolbar builders read ToolbarBadgeView and ToolbarButton from this dictionary.
			MergedDictionaries.Add (new Styles.BadgeViews ());
			// Template content is only built when a template is applied, so these merged styles
			// are already in place when the builders look them up through root.
			MergedDictionaries.Add (new Styles.Buttons ());

			// Xamarin.Forms calls this factory each time the template is applied, so every user
			// gets its own Grid and back button rather than a shared instance.
			Add ("BackOnlyTemplate", new ControlTemplate (CreateBackOnlyContent));

			// The template is created empty and its LoadTemplate is set through the IDataTemplate
			// interface; each key below repeats this pattern with one builder instance that
			// captures this dictionary as root.
			var backWithHeader = new ControlTemplate ();
			((IDataTemplate)backWithHeader).LoadTemplate = new BackWithHeaderBuilder { root = this, parentValues = ParentValues (backWithHeader) }.LoadDataTemplate;
			Add ("BackWithHeaderTemplate", backWithHeader);

			var headerOnly = new ControlTemplate ();
			((IDataTemplate)headerOnly).LoadTemplate = new HeaderOnlyBuilder { root = this, parentValues = ParentValues (headerOnly) }.LoadDataTemplate;
			Add ("HeaderOnlyTemplate", headerOnly);

			var closeBack = new ControlTemplate ();
			((IDataTemplate)closeBack).LoadTemplate = new CloseBackBuilder { root = this, parentValues = ParentValues (closeBack) }.LoadDataTemplate;
			Add ("CloseBackTemplate", closeBack);

			var closeWithHeader = new ControlTemplate ();
			((IDataTemplate)closeWithHeader).LoadTemplate = new CloseWithHeaderBuilder { root = this, parentValues = ParentValues (closeWithHeader) }.LoadDataTemplate;
			Add ("CloseWithHeaderTemplate", closeWithHeader);

			var closeBackWithHeader = new ControlTemplate ();
			((IDataTemplate)closeBackWithHeader).LoadTemplate = new CloseBackWithHeaderBuilder { root = this, parentValues = ParentValues (closeBackWithHeader) }.LoadDataTemplate;
			Add ("CloseBackWithHeaderTemplate", closeBackWithHeader);

			var homeTitle = new ControlTemplate ();
			((IDataTemplate)homeTitle).LoadTemplate = new HomeTitleBuilder { root = this, parentValues = ParentValues (homeTitle) }.LoadDataTemplate;
			// Pages must refer to these templates by exactly these key strings; the later keys end
			// in ControlTemplate rather than Template.
			Add ("HomeTitleControlTemplate", homeTitle);

			var mainTitle = new ControlTemplate ();
			((IDataTemplate)mainTitle).LoadTemplate = new MainTitleBuilder { root = this, parentValues = ParentValues (mainTitle) }.LoadDataTemplate;
			Add ("MainTitleControlTemplate", mainTitle);

			var cartOnlyTitle = new ControlTemplate ();
			((IDataTemplate)cartOnlyTitle).LoadTemplate = new CartOnlyTitleBuilder { root = this, parentValues = ParentValues (cartOnlyTitle) }.LoadDataTemplate;
			Add ("CartOnlyTitleControlTemplate", cartOnlyTitle);

			var messagesOnlyTitle = new ControlTemplate ();
			((IDataTemplate)messagesOnlyTitle).LoadTemplate = new MessagesOnlyTitleBuilder { root = this, parentValues = ParentValues (messagesOnlyTitle) }.LoadDataTemplate;
			Add ("MessagesOnlyTitleControlTemplate", messagesOnlyTitle);

			var greenlightTitle = new ControlTemplate ();
			((IDataTemplate)greenlightTitle).LoadTemplate = new GreenlightTitleBuilder { root = this, parentValues = ParentValues (greenlightTitle) }.LoadDataTemplate;
			Add ("GreenlightTitleControlTemplate", greenlightTitle);
		}

		private object[] ParentValues (ControlTemplate template)
		{
			// Element 0 is the template and element 1 is this dictionary; each call returns a new
			// array.
			return new object[] { template, this };
		}

		private static object CreateBackOnlyContent ()
		{
			// The text is a glyph drawn in the FontAwesomeRegular font; the left margin of 20
			// keeps it off the edge, and the transparent background lets the page colour show
			// through.
			var backButton = new RadButton {
				Text = "\uF060",
				BackgroundColor = Color.Transparent,
				Margin = new Thickness (20, 0, 0, 0),
				HorizontalContentAlignment = TextAlignment.Start,
				VerticalContentAlignment = TextAlignment.Center,
				FontFamily = "FontAwesomeRegular",
				TextColor = Color.Black
			};
			// The AutomationId gives UI tests a fixed name for finding the button.
			backButton.AutomationId = "NavigateBack";
			// BackVisible and BackCommand both come from the templated parent's BindingContext, so
			// each page decides whether the button shows and what pressing it does.
			backButton.SetBinding (VisualElement.IsVisibleProperty, new Binding ("BindingContext.BackVisible", source: RelativeBindingSource.TemplatedParent));
			backButton.SetBinding (Button.CommandProperty, new Binding ("BindingContext.BackCommand", source: RelativeBindingSource.TemplatedParent));

			var presenter = new ContentPresenter ();
			// Row 1 is the Star row, so the page's own content fills all the height left below the
			// auto-sized back-button row.
			Grid.SetRow (presenter, 1);

			return new Grid {
				RowSpacing = 10,
				BackgroundColor = Color.Transparent,
				RowDefinitions = {
					new RowDefinition { Height = GridLength.Auto },
					new RowDefinition { Height = GridLength.Star }
				},
				Children = { backButton, presenter }
			};
		}

		private sealed partial class BackWithHeaderBuilder
		{
			internal object[] parentValues;
			internal ControlTemplates root;
		}

		private sealed partial class CloseBackWithHeaderBuilder
		{
			/// <summary>
			/// The content comes from root's LoadPageHeaderTemplate, which is called again on every
			/// application of the template.
			/// </summary>
			internal object LoadDataTemplate () => root.LoadPageHeaderTemplate ();
		}

		private sealed partial class HomeTitleBuilder
		{
			internal object[] parentValues;
			internal ControlTemplates root;
		}

		private sealed class MainTitleBuilder
		{
			internal object[] parentValues;
			internal ControlTemplates root;

			/// <summary>
			/// Like the cart builder below, this hands all content creation to a method on root.
			/// </summary>
			internal object LoadDataTemplate () => root.CreateMainToolbarContent ();
		}

		private sealed class CartOnlyTitleBuilder
		{
			internal object[] parentValues;
			internal ControlTemplates root;

			internal object LoadDataTemplate () => root.CreateCartToolbarContent ();
		}

		private sealed class MessagesOnlyTitleBuilder
		{
			internal object[] parentValues;
			internal ControlTemplates root;

			/// <summary>
			/// The messages half of the main toolbar: the bell badge bound to the page's unread
			/// count and message command.
			/// </summary>
			internal object LoadDataTemplate ()
			{
				var layout = new StackLayout {
					Orientation = StackOrientation.Horizontal,
					HorizontalOptions = LayoutOptions.End,
					VerticalOptions = LayoutOptions.Center,
					Spacing = 10d
				};
				// On Android the row gets 10 units of right padding; other platforms get none.
				if (Device.RuntimePlatform == Device.Android) {
					layout.Padding = new Thickness (0, 0, 10, 0);
				}

				// BadgeOffsetX is -1 on Android and -8 elsewhere, which shifts the badge sideways
				// relative to the button it wraps.
				var badge = new Telerik.XamarinForms.Primitives.RadBadgeView {
					Style = root.FindStyle ("ToolbarBadgeView"),
					BadgeOffsetX = Device.RuntimePlatform == Device.Android ? -1d : -8d
				};
				badge.AutomationId = "AlertIcon";
				// The badge text shows UnreadMessagesCount from the templated parent's
				// BindingContext.
				badge.SetBinding (Telerik.XamarinForms.Primitives.RadBadgeView.BadgeTextProperty, new Binding ("BindingContext.UnreadMessagesCount", source: RelativeBindingSource.TemplatedParent));
				var tapGesture = new TapGestureRecognizer ();
				// A tap on the badge itself also runs MessageCommand, the same command the bell
				// button is bound to.
				tapGesture.SetBinding (TapGestureRecognizer.CommandProperty, new Binding ("BindingContext.MessageCommand", source: RelativeBindingSource.TemplatedParent));
				badge.GestureRecognizers.Add (tapGesture);

				// The text is a glyph, and its appearance comes from the ToolbarButton style found
				// through root.
				var messagesButton = new RadButton {
					Text = "\uF0F3",
					Style = root.FindStyle ("ToolbarButton")
				};
				messagesButton.SetBinding (Button.CommandProperty, new Binding ("BindingContext.MessageCommand", source: RelativeBindingSource.TemplatedParent));

				// The button becomes the badge's content, so the badge draws over it and the
				// layout holds only the badge.
				badge.Content = messagesButton;
				layout.Children.Add (badge);
				return layout;
			}
		}

		private sealed partial class GreenlightTitleBuilder
		{
			internal object[] parentValues;
			internal ControlTemplates root;
		}
	}
}
