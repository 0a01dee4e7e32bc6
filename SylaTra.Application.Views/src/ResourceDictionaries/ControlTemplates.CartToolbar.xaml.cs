/*
 * Builds the cart toolbar as a horizontal layout holding a badge that shows the basket count and
 * wraps a cart button. A tap on the badge and a press on the button both run the same show-cart
 * command. Every binding resolves against the templated parent's binding context.
 */
using System.Diagnostics.CodeAnalysis;
using SylaTra.Application.Common;
using SylaTra.ViewModel.ViewModels;
using Telerik.XamarinForms.Input;
using Telerik.XamarinForms.Primitives;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using SylaTra.Application.Common.Models;

namespace SylaTra.Application.Views.ResourceDictionaries
{
	public partial class ControlTemplates: ResourceDictionary
	{
		private View CreateCartToolbarContent()
		{
			var layout = new StackLayout
			{
				Orientation = StackOrientation.Horizontal,
				HorizontalOptions = LayoutOptions.End,
				VerticalOptions = LayoutOptions.Center,
				Spacing = 10d
			};
			// The layout's visibility, and so the whole cart area's, follows ShowCartIcon on the
			// templated parent's binding context.
			layout.SetBinding(VisualElement.IsVisibleProperty, new Binding("BindingContext.ShowCartIcon", source: RelativeBindingSource.TemplatedParent));
			if (Device.RuntimePlatform == Device.Android)
			{
				layout.Padding = new Thickness(0, 0, 10, 0);
			}

			var badge = new RadBadgeView
			{
				Style = FindStyle("ToolbarBadgeView"),
				BadgeOffsetX = Device.RuntimePlatform == Device.Android ? -1d : -5d
			};
			badge.AutomationId = "CartIcon";
			badge.SetBinding(RadBadgeView.BadgeTextProperty, new Binding("BindingContext.BasketCount", source: RelativeBindingSource.TemplatedParent));

			var tapGesture = new TapGestureRecognizer();
			tapGesture.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.ShowCartCommand", source: RelativeBindingSource.TemplatedParent));
			badge.GestureRecognizers.Add(tapGesture);

			var cartButton = new RadButton
			{
				Text = "\uF07A",
				Style = FindStyle("ToolbarButton")
			};
			cartButton.SetBinding(Button.CommandProperty, new Binding("BindingContext.ShowCartCommand", source: RelativeBindingSource.TemplatedParent));

			badge.Content = cartButton;
			layout.Children.Add(badge);
			return layout;
		}

		/// <summary>
		/// Searches this dictionary first, then the current application's resources; yields null
		/// when neither has the key or the value is not a Style.
		/// </summary>
		private Style FindStyle(string key)
		{
			if (TryGetValue(key, out var value))
			{
				return value as Style;
			}

			// The null-conditional plus the null check cover both a missing application and
			// missing resources.
			var resources = Xamarin.Forms.Application.Current?.Resources;
			if (resources != null && resources.TryGetValue(key, out value))
			{
				return value as Style;
			}

			return null;
		}
	}
}
