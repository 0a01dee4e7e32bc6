// Stands in for Telerik UI for Xamarin's RadPopup and PlacementMode (Telerik.XamarinForms.Primitives): content shown over a target while IsOpen.
using Xamarin.Forms;

namespace Telerik.XamarinForms.Primitives
{
    public enum PlacementMode
    {
        Center
    }

    /// <summary>
    /// The popup is not in the visual tree: it takes its binding context from PlacementTarget and
    /// hands it on to Content.
    /// </summary>
    public class RadPopup : BindableObject
    {
        public static readonly BindableProperty IsOpenProperty =
            BindableProperty.Create(nameof(IsOpen), typeof(bool), typeof(RadPopup), false);

        public static readonly BindableProperty IsModalProperty =
            BindableProperty.Create(nameof(IsModal), typeof(bool), typeof(RadPopup), false);

        public static readonly BindableProperty PlacementProperty =
            BindableProperty.Create(nameof(Placement), typeof(PlacementMode), typeof(RadPopup), PlacementMode.Center);

        public static readonly BindableProperty OutsideBackgroundColorProperty =
            BindableProperty.Create(nameof(OutsideBackgroundColor), typeof(Color), typeof(RadPopup), Color.Default);

        public static readonly BindableProperty PlacementTargetProperty =
            BindableProperty.Create(nameof(PlacementTarget), typeof(VisualElement), typeof(RadPopup), null,
                propertyChanged: (b, o, n) => ((RadPopup)b).OnPlacementTargetChanged((VisualElement)o, (VisualElement)n));

        public static readonly BindableProperty ContentProperty =
            BindableProperty.Create(nameof(Content), typeof(View), typeof(RadPopup), null,
                propertyChanged: (b, o, n) => ((RadPopup)b).OnContentChanged());

        /// <summary>
        /// Setting IsOpen here only stores the value and shows nothing, unlike Telerik's RadPopup,
        /// which displays its Content over the placement target while open.
        /// </summary>
        public bool IsOpen
        {
            get => (bool)GetValue(IsOpenProperty);
            set => SetValue(IsOpenProperty, value);
        }

        public bool IsModal
        {
            get => (bool)GetValue(IsModalProperty);
            set => SetValue(IsModalProperty, value);
        }

        public PlacementMode Placement
        {
            get => (PlacementMode)GetValue(PlacementProperty);
            set => SetValue(PlacementProperty, value);
        }

        public Color OutsideBackgroundColor
        {
            get => (Color)GetValue(OutsideBackgroundColorProperty);
            set => SetValue(OutsideBackgroundColorProperty, value);
        }

        public VisualElement PlacementTarget
        {
            get => (VisualElement)GetValue(PlacementTargetProperty);
            set => SetValue(PlacementTargetProperty, value);
        }

        public View Content
        {
            get => (View)GetValue(ContentProperty);
            set => SetValue(ContentProperty, value);
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            OnContentChanged();
        }

        private void OnContentChanged()
        {
            if (Content != null)
            {
                SetInheritedBindingContext(Content, BindingContext);
            }
        }

        private void OnPlacementTargetChanged(VisualElement oldTarget, VisualElement newTarget)
        {
            if (oldTarget != null)
            {
                oldTarget.BindingContextChanged -= OnTargetBindingContextChanged;
            }
            if (newTarget != null)
            {
                newTarget.BindingContextChanged += OnTargetBindingContextChanged;
                SetInheritedBindingContext(this, newTarget.BindingContext);
            }
        }

        private void OnTargetBindingContextChanged(object sender, System.EventArgs e)
        {
            SetInheritedBindingContext(this, ((VisualElement)sender).BindingContext);
        }
    }
}
