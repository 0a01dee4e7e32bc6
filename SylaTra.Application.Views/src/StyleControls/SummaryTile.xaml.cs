/*
 * A shadowed summary tile whose header text, icon, colours and enabled flag follow a three-way
 * TileState. Most settings are bindable properties defaulting to two-way binding. Header and
 * StateText share one label: their change callbacks and the TileState callback all decide which of
 * the two HeaderLabel shows. Only a TileState change swaps the icon, line height, colours and
 * IsEnabled, reading the state-specific icons and application-level colour resources at that
 * moment.
 */
using SylaTra.Application.Common;
using System.Windows.Input;
using Telerik.XamarinForms.Primitives;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SylaTra.Application.Views.StyleControls
{
    public partial class SummaryTile : RadShadow
    {
        /// <summary>
        /// InitializeComponent creates HeaderLabel, TheIcon and Border, which every
        /// property-changed callback below dereferences.
        /// </summary>
        public SummaryTile()
        {
            InitializeComponent();
        }
        /// <summary>
        /// A plain auto-property, not bindable, so setting it raises no change notification.
        /// </summary>
        public string DisplayText { get; set; }

        /// <summary>
        /// The base icon, used in the Normal state and as the fallback for DisabledIcon and
        /// HighlightIcon when those are empty.
        /// </summary>
        public static readonly BindableProperty IconProperty = BindableProperty.Create
            (
            nameof(Icon),
            typeof(string),
            typeof(SummaryTile),
            string.Empty,
            BindingMode.TwoWay
            );
        public string Icon
        {
            get { return (string)GetValue(IconProperty); }
            set { SetValue(IconProperty, value); }
        }
        /// <summary>
        /// Defaults to a fixed glyph, meant to be drawn with EditIconFontFamily's default font.
        /// </summary>
        public static readonly BindableProperty EditIconProperty = BindableProperty.Create
            (
            nameof(EditIcon),
            typeof(string),
            typeof(SummaryTile),
            "\uF040",
            BindingMode.TwoWay
            );
        public string EditIcon
        {
            get { return (string)GetValue(EditIconProperty); }
            set { SetValue(EditIconProperty, value); }
        }
        public static readonly BindableProperty EditIconFontFamilyProperty = BindableProperty.Create
            (
            nameof(EditIconFontFamily),
            typeof(string),
            typeof(SummaryTile),
            "FontAwesomeLight",
            BindingMode.TwoWay
            );
        public string EditIconFontFamily
        {
            get { return (string)GetValue(EditIconFontFamilyProperty); }
            set { SetValue(EditIconFontFamilyProperty, value); }
        }
        public static readonly BindableProperty DisabledIconProperty = BindableProperty.Create
            (
            nameof(DisabledIcon),
            typeof(string),
            typeof(SummaryTile),
            string.Empty,
            BindingMode.TwoWay
            );
        public string DisabledIcon
        {
            get
            {
                // An empty or null value falls back to Icon, so DisabledIcon "" with Icon "a.png"
                // yields "a.png".
                var icon = (string)GetValue(DisabledIconProperty);
                if (string.IsNullOrEmpty(icon))
                    return (string)GetValue(IconProperty);
                else
                    return icon;
            }
            set { SetValue(DisabledIconProperty, value); }
        }
        public static readonly BindableProperty HighlightIconProperty = BindableProperty.Create
            (
            nameof(HighlightIcon),
            typeof(string),
            typeof(SummaryTile),
            string.Empty,
            BindingMode.TwoWay
            );
        public string HighlightIcon
        {
            get
            {
                // Same fallback as DisabledIcon: an empty or null HighlightIcon resolves to Icon.
                var icon = (string)GetValue(HighlightIconProperty);
                if (string.IsNullOrEmpty(icon))
                    return (string)GetValue(IconProperty);
                else
                    return icon;
            }
            set { SetValue(HighlightIconProperty, value); }
        }
        public static readonly BindableProperty HeaderProperty = BindableProperty.Create
            (
            nameof(Header),
            typeof(string),
            typeof(SummaryTile),
            string.Empty,
            BindingMode.TwoWay,
            propertyChanged: (b, o, n) =>
            {
                // The new header reaches the label only in the Normal state; in Highlight or
                // Disabled the label keeps StateText. A null header sets the label text to null.
                if (b is SummaryTile tile)
                    tile.HeaderLabel.Text = tile.TileState == TileState.Normal ? n?.ToString() : tile.StateText;
            }
            );
        public string Header
        {
            get { return (string)GetValue(HeaderProperty); }
            set { SetValue(HeaderProperty, value); }
        }
        public static readonly BindableProperty StateTextProperty = BindableProperty.Create
            (
            nameof(StateText),
            typeof(string),
            typeof(SummaryTile),
            string.Empty,
            BindingMode.TwoWay,
            propertyChanged: (b, o, n) =>
            {
                // The mirror of the Header callback: StateText shows only while the state is not
                // Normal, otherwise the label is reset to Header.
                if (b is SummaryTile tile)
                    tile.HeaderLabel.Text = tile.TileState == TileState.Normal ? tile.Header : n?.ToString();
            }
            );

        public string StateText
        {
            get { return (string)GetValue(StateTextProperty); }
            set { SetValue(StateTextProperty, value); }
        }
        public static readonly BindableProperty SubHeaderProperty = BindableProperty.Create
            (
            nameof(SubHeader),
            typeof(string),
            typeof(SummaryTile),
            string.Empty,
            BindingMode.TwoWay
            );
        public string SubHeader
        {
            get { return (string)GetValue(SubHeaderProperty); }
            set { SetValue(SubHeaderProperty, value); }
        }
        /// <summary>
        /// Stored for bindings only; nothing in this class invokes it or reads CommandParameter.
        /// </summary>
        public static readonly BindableProperty CommandProperty = BindableProperty.Create
            (
            nameof(Command),
            typeof(ICommand),
            typeof(SummaryTile),
            null,
            BindingMode.TwoWay
            );
        public ICommand Command
        {
            get { return (ICommand)GetValue(CommandProperty); }
            set { SetValue(CommandProperty, value); }
        }
        public static readonly BindableProperty CommandParameterProperty = BindableProperty.Create
            (
            nameof(CommandParameter),
            typeof(object),
            typeof(SummaryTile),
            null,
            BindingMode.TwoWay
            );
        public object CommandParameter
        {
            get { return GetValue(CommandParameterProperty); }
            set { SetValue(CommandParameterProperty, value); }
        }

        /// <summary>
        /// The callback fires only when the value actually changes. A tile left at the default
        /// Normal therefore keeps its markup styling until the first change, and after any change
        /// to Icon, HighlightIcon or DisabledIcon the icon refreshes only on the next TileState
        /// change.
        /// </summary>
        public static readonly BindableProperty TileStateProperty = BindableProperty.Create
            (
            nameof(TileState),
            typeof(TileState),
            typeof(SummaryTile),
            TileState.Normal,
            BindingMode.TwoWay,
            propertyChanged: (b, o, n) =>
            {

                //updateUI
                if (b is SummaryTile tile && n is TileState state)
                {
                    //header
                    tile.HeaderLabel.Text = state == TileState.Normal ? tile.Header : tile.StateText;

                    //Icon
                    switch (state)
                    {
                        // Highlight: white header on the primary blue resource, header line height
                        // 0, tile enabled.
                        case TileState.Highlight:
                            tile.TheIcon.Source = tile.HighlightIcon;
                            tile.HeaderLabel.LineHeight = 0;
                            tile.IsEnabled = true;
                            tile.HeaderLabel.TextColor = Color.White;
                            // The resource indexer throws if the key is missing from the
                            // application's resources, and the cast fails if the entry is not a
                            // Color; the same holds for the other lookups below.
                            tile.Border.BackgroundColor = (Color)Xamarin.Forms.Application.Current.Resources["PrimaryBlueColor"];
                            break;
                        // Disabled also sets IsEnabled false, so the tile ignores input until it
                        // leaves this state.
                        case TileState.Disabled:
                            tile.TheIcon.Source = tile.DisabledIcon;
                            tile.HeaderLabel.LineHeight = 0;
                            tile.IsEnabled = false;
                            tile.HeaderLabel.TextColor = (Color)Xamarin.Forms.Application.Current.Resources["SecondaryTextColor"];
                            tile.Border.BackgroundColor = (Color)Xamarin.Forms.Application.Current.Resources["SummaryDisabledBackgroundColor"];
                            break;
                        // Normal restores a 1.25 line height and a white border background,
                        // undoing either of the other states.
                        case TileState.Normal:
                            tile.TheIcon.Source = tile.Icon;
                            tile.HeaderLabel.LineHeight = 1.25;
                            tile.IsEnabled = true;
                            tile.HeaderLabel.TextColor = (Color)Xamarin.Forms.Application.Current.Resources["PrimaryTextColor"];
                            tile.Border.BackgroundColor = Color.White;
                            break;
                    }
                }
            }
            );
        /// <summary>
        /// Switching state does not recompute the fallback icons later: the resolved icon is copied
        /// into TheIcon once per change.
        /// </summary>
        public TileState TileState
        {
            get { return (TileState)GetValue(TileStateProperty); }
            set { SetValue(TileStateProperty, value); }
        }
    }
}
