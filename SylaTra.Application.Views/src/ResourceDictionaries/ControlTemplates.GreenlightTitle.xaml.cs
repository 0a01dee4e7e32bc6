/*
 * Builds a two-column title bar in code. A header image sits in the star-sized first column. The
 * auto-sized second column holds a toolbar with a badge that wraps a button. Tapping the badge and
 * pressing the button both run the templated parent's BindingContext.DrawerOpenCommand with
 * "menu". Styles come from FindResource, which searches parentValues and then the application's
 * resources.
 */
using System.Collections.Generic;
using Telerik.XamarinForms.Input;
using Telerik.XamarinForms.Primitives;
using Xamarin.Forms;

namespace SylaTra.Application.Views.ResourceDictionaries
{
  public partial class ControlTemplates : ResourceDictionary
  {
    private sealed partial class GreenlightTitleBuilder
    {
      internal object LoadDataTemplate()
      {
        Grid grid = new Grid
        {
          ColumnDefinitions = new ColumnDefinitionCollection
          {
            new ColumnDefinition { Width = GridLength.Star },
            new ColumnDefinition { Width = GridLength.Auto }
          }
        };

        Image header = new Image
        {
          Source = "GL_Header",
          Aspect = Aspect.AspectFit,
          HorizontalOptions = LayoutOptions.Center,
          VerticalOptions = LayoutOptions.Center,
          HeightRequest = 27d,
          AutomationId = "MSBGLHeaderLabel"
        };
        // iOS and Android get their own left margin and width. Any other platform keeps the
        // default margin and no width request.
        if (Device.RuntimePlatform == Device.iOS)
        {
          header.Margin = new Thickness(60, 0, 0, 0);
          header.WidthRequest = 180d;
        }
        else if (Device.RuntimePlatform == Device.Android)
        {
          header.Margin = new Thickness(40, 0, 0, 0);
          header.WidthRequest = 170d;
        }
        grid.Children.Add(header);

        StackLayout toolbar = new StackLayout
        {
          Orientation = StackOrientation.Horizontal,
          HorizontalOptions = LayoutOptions.End,
          VerticalOptions = LayoutOptions.Center
        };
        if (Device.RuntimePlatform == Device.Android)
          toolbar.Padding = new Thickness(45, 0, 10, 0);
        // Column 1 is the Auto column, so the toolbar takes only the width it needs and the header
        // fills the rest.
        Grid.SetColumn(toolbar, 1);

        // BadgeOffsetX is -1 on Android and -8 on every other platform.
        RadBadgeView badge = new RadBadgeView
        {
          BadgeText = "0",
          Style = (Style)this.FindResource("ToolbarBadgeView"),
          BadgeOffsetX = Device.RuntimePlatform == Device.Android ? -1d : -8d
        };

        TapGestureRecognizer tap = new TapGestureRecognizer
        {
          CommandParameter = "menu"
        };
        // TemplatedParent resolves the path against the control using this template. A tap on the
        // badge outside the button still fires the command.
        tap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.DrawerOpenCommand", source: RelativeBindingSource.TemplatedParent));
        badge.GestureRecognizers.Add(tap);

        RadButton button = new RadButton
        {
          Text = "\uF059",
          Style = (Style)this.FindResource("ToolbarButton"),
          CommandParameter = "menu",
          AutomationId = "QuestionCircle"
        };
        button.SetBinding(Button.CommandProperty, new Binding("BindingContext.DrawerOpenCommand", source: RelativeBindingSource.TemplatedParent));

        badge.Content = button;
        toolbar.Children.Add(badge);
        grid.Children.Add(toolbar);
        return grid;
      }

      private object FindResource(string key)
      {
        // Entries are checked in enumeration order, and the first dictionary holding the key wins.
        if (parentValues != null)
        {
          foreach (object parent in parentValues)
          {
            // Only dictionaries among the parents are searched (IResourcesProvider is internal to
            // Xamarin.Forms), so the lookup never forces an empty dictionary into existence.
            ResourceDictionary resources = parent as ResourceDictionary;
            if (resources != null && resources.TryGetValue(key, out object value))
              return value;
          }
        }
        // If no application exists or the key is absent there too, lookup throws. So
        // "ToolbarBadgeView" and "ToolbarButton" must be defined in one of these places.
        if (Xamarin.Forms.Application.Current != null && Xamarin.Forms.Application.Current.Resources.TryGetValue(key, out object appValue))
          return appValue;
        throw new KeyNotFoundException($"StaticResource not found for key {key}");
      }
    }
  }
}
