// Stands in for Telerik UI for Xamarin's RadChat, TextMessage and Author (Telerik.XamarinForms.ConversationalUI): a view
// holding the conversation's items; when the user sends a message, SendMessageCommand runs with its text.
using System.Collections;
using System.Windows.Input;
using Xamarin.Forms;

namespace Telerik.XamarinForms.ConversationalUI
{
    public class RadChat : View
    {
        public static readonly BindableProperty ItemsSourceProperty =
            BindableProperty.Create(nameof(ItemsSource), typeof(IEnumerable), typeof(RadChat), null);

        public static readonly BindableProperty SendMessageCommandProperty =
            BindableProperty.Create(nameof(SendMessageCommand), typeof(ICommand), typeof(RadChat), null);

        public IEnumerable ItemsSource
        {
            get => (IEnumerable)GetValue(ItemsSourceProperty);
            set => SetValue(ItemsSourceProperty, value);
        }

        public ICommand SendMessageCommand
        {
            get => (ICommand)GetValue(SendMessageCommandProperty);
            set => SetValue(SendMessageCommandProperty, value);
        }
    }

    public class TextMessage
    {
        public Author Author { get; set; }

        public string Text { get; set; }
    }

    public class Author
    {
        public string Name { get; set; }
    }
}
