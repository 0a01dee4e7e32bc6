// Stands in for Xamarin.CommunityToolkit.UI.Views.StateLayout: attached StateViews and CurrentState that swap a layout's children for the state's views.
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;

namespace Xamarin.CommunityToolkit.UI.Views
{
    public static class StateLayout
    {
        public static readonly BindableProperty StateViewsProperty =
            BindableProperty.CreateAttached("StateViews", typeof(IList<StateView>), typeof(StateLayout), null,
                defaultValueCreator: b => new List<StateView>());

        public static readonly BindableProperty CurrentStateProperty =
            BindableProperty.CreateAttached("CurrentState", typeof(LayoutState), typeof(StateLayout), LayoutState.None,
                propertyChanged: (b, o, n) => Show(b as Layout<View>, (LayoutState)n));

        // The layout's own children, kept aside while state views stand in their place.
        private static readonly BindableProperty ContentViewsProperty =
            BindableProperty.CreateAttached("ContentViews", typeof(List<View>), typeof(StateLayout), null);

        public static IList<StateView> GetStateViews(BindableObject b)
        {
            return (IList<StateView>)b.GetValue(StateViewsProperty);
        }

        public static LayoutState GetCurrentState(BindableObject b)
        {
            return (LayoutState)b.GetValue(CurrentStateProperty);
        }

        public static void SetCurrentState(BindableObject b, LayoutState value)
        {
            b.SetValue(CurrentStateProperty, value);
        }

        /// <summary>
        /// Shows the state views whose StateKey is the state; when there are none, the layout's own
        /// children.
        /// </summary>
        private static void Show(Layout<View> layout, LayoutState state)
        {
            if (layout == null)
            {
                return;
            }

            var content = (List<View>)layout.GetValue(ContentViewsProperty);
            if (content == null)
            {
                content = layout.Children.ToList();
                layout.SetValue(ContentViewsProperty, content);
            }

            var stateViews = GetStateViews(layout).Where(v => v.StateKey == state).Cast<View>().ToList();
            layout.Children.Clear();
            foreach (View view in stateViews.Count > 0 ? stateViews : content)
            {
                layout.Children.Add(view);
            }
        }
    }
}
