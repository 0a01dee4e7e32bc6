// Stand-in for the phone: it plays Android for the app (creates MainActivity and runs OnCreate), shows the
// current page as text and takes typed input. Commands: type NAME TEXT (an entry, picker or date), tap TEXT, answer TEXT, back, menu,
// push KEY=VALUE ..., notification (taps the last one), token VALUE, finger yes|no, relaunch, quit.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using Android.App;
using Android.Content;
using Firebase.Messaging;
using Plugin.Fingerprint.Abstractions;
using SylaTra.Android;
using Telerik.XamarinForms.ConversationalUI;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Platform.Android;

namespace SylaTra.Host
{
    public static class Program
    {
        static AlertArguments _alert;
        static ActionSheetArguments _sheet;
        static MainActivity _activity;

        /// <summary>Reads the commands; the app, the screen and each command run on the phone's main thread, as on Android.</summary>
        public static void Main()
        {
            var main = MainLooper.Current;
            main.Send(Start);
            Settle();
            Console.WriteLine(main.Send(Screen));
            string line;
            while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
            {
                try
                {
                    Console.WriteLine(main.Send(() => Run(line.Trim())));
                }
                catch (Exception ex)
                {
                    Console.WriteLine($"! {ex.Message}");
                }
                Settle();
                Console.WriteLine(main.Send(Screen));
            }
        }

        /// <summary>Launches the app as Android does: the system creates MainActivity and calls OnCreate.</summary>
        public static MainActivity Start()
        {
            MessagingCenter.Subscribe<Page, AlertArguments>(typeof(Program), Page.AlertSignalName, (page, alert) => _alert = alert);
            MessagingCenter.Subscribe<Page, ActionSheetArguments>(typeof(Program), Page.ActionSheetSignalName, (page, sheet) => _sheet = sheet);
            _activity = new MainActivity { Intent = new Intent(Intent.ActionMain) };
            new Instrumentation().CallActivityOnCreate(_activity, null);
            return _activity;
        }

        /// <summary>Waits (up to 30 s) until the app's background work is done: the screen stays the same for 2 s, a page is shown, its view model is not busy and no activity indicator runs.</summary>
        public static void Settle()
        {
            string last = null;
            int same = 0;
            for (int i = 0; i < 100; i++)
            {
                // Seven quiet polls of 300 ms (about 2 s) count as settled; after 100 polls (about
                // 30 s) the loop gives up without a message and Main prints whatever is shown.
                Thread.Sleep(300);
                var (screen, busy) = MainLooper.Current.Send(() => (Screen(), ((CurrentRoot()?.BindingContext as SylaTra.Application.Common.ViewModels.BaseFormsViewModel)?.IsBusy ?? false)
                    || Views(CurrentRoot()).OfType<ActivityIndicator>().Any(a => a.IsRunning) || CurrentRoot() is Shell));
                same = screen == last && !busy ? same + 1 : 0;
                if (same == 7)
                    return;
                last = screen;
            }
        }

        public static string Run(string line)
        {
            var parts = line.Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length == 0)
                return string.Empty;
            var rest = line.Substring(parts[0].Length).Trim();
            switch (parts[0])
            {
                case "type":
                    var text = parts.Length > 2 ? parts[2] : string.Empty;
                    var input = Views(CurrentRoot()).FirstOrDefault(e => (e is InputView || e is Picker || e is DatePicker || e is RadChat) && (NameOf(e) == parts[1] || Placeholder(e) == parts[1]))
                        ?? throw new InvalidOperationException($"no entry {parts[1]}");
                    // A picker text that is not one of its items gives IndexOf -1, which clears
                    // the selection instead of failing.
                    if (input is Picker picker)
                        picker.SelectedIndex = picker.Items.IndexOf(text);
                    else if (input is DatePicker datePicker)
                        datePicker.Date = DateTime.Parse(text);
                    else if (input is RadChat chat)
                        chat.SendMessageCommand?.Execute(text);
                    else
                        ((InputView)input).Text = text;
                    return string.Empty;
                case "tap":
                    Tap(rest);
                    return string.Empty;
                case "answer":
                    Answer(rest);
                    return string.Empty;
                case "back":
                    // The back key as Android delivers it: to the running activity's OnBackPressed.
                    _activity.OnBackPressed();
                    return string.Empty;
                case "menu":
                    if (!Shell.Current.FlyoutIsPresented && (Shell.Current.Navigation.ModalStack.Count > 0
                        || (FlyoutBehavior)typeof(Shell).GetMethod("GetEffectiveFlyoutBehavior", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(Shell.Current, null) == FlyoutBehavior.Disabled))
                        return "menu: no menu on this page";
                    Shell.Current.FlyoutIsPresented = !Shell.Current.FlyoutIsPresented;
                    return string.Empty;
                case "push":
                    var data = rest.Split(' ', StringSplitOptions.RemoveEmptyEntries).Select(p => p.Split('=', 2))
                        .ToDictionary(p => p[0], p => p.Length > 1 ? p[1] : string.Empty);
                    // The message is handled synchronously on the main thread here, whereas
                    // Firebase calls OnMessageReceived on a background thread.
                    new SelrozoFirebaseMessagingService().OnMessageReceived(new RemoteMessage("host", data));
                    return string.Empty;
                case "notification":
                    var manager = (NotificationManager)global::Android.App.Application.Context.GetSystemService(Context.NotificationService);
                    (manager.LastNotification ?? throw new InvalidOperationException("no notification")).ContentIntent.Send();
                    return string.Empty;
                case "token":
                    FirebaseMessaging.Instance.NewToken(rest, new SelrozoFirebaseMessagingService());
                    return string.Empty;
                case "finger":
                    var reader = (Plugin.Fingerprint.FingerprintReader)Plugin.Fingerprint.CrossFingerprint.Current;
                    reader.IsAvailable = true;
                    reader.ScanResult = rest == "yes" ? FingerprintAuthenticationResultStatus.Succeeded : FingerprintAuthenticationResultStatus.Failed;
                    return string.Empty;
                case "relaunch":
                    // The app's memory goes, the phone's settings and secure storage stay.
                    SylaTra.Application.Common.SystemConfiguration.SessionState = new SylaTra.Application.Common.ApplicationSession();
                    Start();
                    return string.Empty;
                default:
                    return "commands: type NAME TEXT, tap TEXT, answer TEXT, back, menu, push KEY=VALUE ..., notification, token VALUE, finger yes|no, relaunch, quit";
            }
        }

        /// <summary>The current page as text: title, labels, entries as [name] text, buttons and tappable items as (text), and any alert.</summary>
        public static string Screen()
        {
            var lines = new List<string>();
            var root = CurrentRoot();
            if (root is Page page)
            {
                lines.Add($"== {page.Title ?? page.GetType().Name} ==");
                lines.AddRange(page.ToolbarItems.Select(t => $"({t.Text})"));
            }
            Print(root, lines);
            var tabs = Shell.Current.CurrentItem?.Items.Where(s => s.IsVisible && s.Items.Any(c => c.IsVisible)).ToList();
            if (!Shell.Current.FlyoutIsPresented && Shell.Current.Navigation.ModalStack.Count == 0 && tabs?.Count > 1)
                lines.Add("tabs: " + string.Join(" ", tabs.Select(s => $"({s.Title})")));
            if (_alert != null)
                lines.Add($"! {_alert.Title}: {_alert.Message} [{_alert.Accept}] [{_alert.Cancel}]");
            if (_sheet != null)
                lines.Add($"! {_sheet.Title}: " + string.Join(" ", new[] { _sheet.Cancel, _sheet.Destruction }.Concat(_sheet.Buttons ?? Enumerable.Empty<string>()).Where(b => b != null).Select(b => $"[{b}]")));
            return string.Join(Environment.NewLine, lines);
        }

        /// <summary>The flyout while it is open, else the top modal page, else the Shell's current page.</summary>
        static Element CurrentRoot()
        {
            var shell = Shell.Current;
            if (shell.FlyoutIsPresented)
                return (Element)shell.FlyoutContent ?? shell.FlyoutHeader as Element ?? shell;
            return shell.Navigation.ModalStack.LastOrDefault() ?? shell.CurrentPage ?? (Element)shell;
        }

        static void Print(Element element, List<string> lines)
        {
            if (element is VisualElement visual && !visual.IsVisible)
                return;
            switch (element)
            {
                case Label label when !string.IsNullOrEmpty(label.Text ?? label.FormattedText?.ToString()):
                    lines.Add(label.Text ?? label.FormattedText.ToString());
                    return;
                case InputView input:
                    lines.Add($"[{NameOf(input) ?? Placeholder(input)}] {input.Text}");
                    return;
                case Picker picker:
                    lines.Add($"[{NameOf(picker) ?? picker.Title}] {(picker.SelectedIndex >= 0 ? picker.Items[picker.SelectedIndex] : null)} {{{string.Join("|", picker.Items)}}}");
                    return;
                case DatePicker datePicker:
                    lines.Add($"[{NameOf(datePicker)}] {datePicker.Date:yyyy-MM-dd}");
                    return;
                case RadChat chat:
                    lines.AddRange(chat.ItemsSource?.OfType<TextMessage>().Select(m => $"{m.Author?.Name}: {m.Text}") ?? Enumerable.Empty<string>());
                    lines.Add($"[{NameOf(chat)}]");
                    return;
                case Switch toggle:
                    lines.Add($"({ToggleName(toggle)}: {(toggle.IsToggled ? "on" : "off")}{(toggle.IsEnabled ? null : ", disabled")})");
                    return;
                case CheckBox checkBox:
                    lines.Add($"({ToggleName(checkBox)}: {(checkBox.IsChecked ? "on" : "off")}{(checkBox.IsEnabled ? null : ", disabled")})");
                    return;
                case Button button:
                    lines.Add($"({(IsGlyph(button.Text) ? NameOf(button) : button.Text ?? NameOf(button))}{(button.IsEnabled ? null : ", disabled")})");
                    return;
                case Telerik.XamarinForms.Primitives.RadBadgeView badge when IsTappable(badge):
                    lines.Add($"({NameOf(badge)} {badge.BadgeText})");
                    return;
                case WebView web:
                    lines.Add($"[web] {(web.Source as UrlWebViewSource)?.Url ?? (web.Source as HtmlWebViewSource)?.Html}");
                    return;
                case View view when IsTappable(view):
                    lines.Add($"({TextOf(view)})");
                    return;
            }
            foreach (var child in Children(element))
                Print(child, lines);
        }

        /// <summary>A page's children begin with its title view (the title templates' bell and cart).</summary>
        static IEnumerable<Element> Children(Element element) => (element is Page page && Shell.GetTitleView(page) is View title ? new Element[] { title } : new Element[0])
            .Concat(((IElementController)element).LogicalChildren);

        /// <summary>A text of icon-font glyphs only (Unicode private use area), as on the templates' buttons.</summary>
        static bool IsGlyph(string text) => !string.IsNullOrEmpty(text) && text.All(c => c >= '\uE000' && c <= '\uF8FF');

        /// <summary>The element and the views in it that are shown: none inside a hidden view.</summary>
        static IEnumerable<Element> Views(Element root) => root is VisualElement visual && !visual.IsVisible
            ? Enumerable.Empty<Element>() : new[] { root }.Concat(Children(root).SelectMany(Views));

        static bool IsTappable(View view) => view.GestureRecognizers.OfType<TapGestureRecognizer>().Any();

        static string TextOf(Element element) =>
            string.Join(" ", Views(element).OfType<Label>().Where(l => l.IsVisible && !string.IsNullOrEmpty(l.Text)).Select(l => l.Text)) is var text && text.Length > 0
                ? text : NameOf(element);

        /// <summary>A switch or check box by its x:Name, else by the text of its row.</summary>
        static string ToggleName(View toggle) => NameOf(toggle) ?? TextOf(toggle.Parent);

        static string Placeholder(Element input) => (input as Entry)?.Placeholder ?? (input as Editor)?.Placeholder ?? (input as Picker)?.Title;

        /// <summary>The x:Name of a view: the field of its page that holds it; else its AutomationId.</summary>
        static string NameOf(Element element)
        {
            for (var parent = element.Parent; parent != null; parent = parent.Parent)
            {
                var field = parent.GetType().GetFields(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public)
                    .FirstOrDefault(f => ReferenceEquals(f.GetValue(parent), element));
                if (field != null)
                    return field.Name;
            }
            return element.AutomationId;
        }

        static void Tap(string text)
        {
            if (!Shell.Current.FlyoutIsPresented && Shell.Current.Navigation.ModalStack.Count == 0)
            {
                var tab = Shell.Current.CurrentItem?.Items.FirstOrDefault(s => s.IsVisible && s.Title == text);
                if (tab == Shell.Current.CurrentItem?.CurrentItem && tab != null)
                {
                    // The tab shown goes back to its first page, as Shell's tab bar does.
                    tab.Navigation.PopToRootAsync();
                    return;
                }
                if (tab != null)
                {
                    Shell.Current.CurrentItem.CurrentItem = tab;
                    return;
                }
            }
            var toolbarItem = (CurrentRoot() as Page)?.ToolbarItems.FirstOrDefault(t => t.Text == text);
            if (toolbarItem != null)
            {
                ((IMenuItemController)toolbarItem).Activate();
                return;
            }
            var target = Views(CurrentRoot()).OfType<View>().FirstOrDefault(v =>
                (v is Button b && (b.Text == text || NameOf(b) == text)) || ((v is Switch || v is CheckBox) && ToggleName(v) == text)
                    || (IsTappable(v) && (TextOf(v) == text || NameOf(v) == text)))
                ?? throw new InvalidOperationException($"nothing to tap named {text}");
            // A disabled view makes the command fail here; on a phone a tap on it simply does
            // nothing.
            if (!target.IsEnabled)
                throw new InvalidOperationException($"{text} is disabled");
            if (target is Button button)
            {
                button.SendClicked();
                return;
            }
            if (target is Switch toggle)
            {
                toggle.IsToggled = !toggle.IsToggled;
                return;
            }
            if (target is CheckBox checkBox)
            {
                checkBox.IsChecked = !checkBox.IsChecked;
                return;
            }
            foreach (var tap in target.GestureRecognizers.OfType<TapGestureRecognizer>())
                typeof(TapGestureRecognizer).GetMethod("SendTapped", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).Invoke(tap, new object[] { target });
        }

        static void Answer(string text)
        {
            if (_alert != null)
            {
                var alert = _alert;
                _alert = null;
                // Any text other than the Accept label counts as the cancel answer, so a misspelt
                // accept cancels the alert.
                alert.SetResult(text == alert.Accept);
            }
            else if (_sheet != null)
            {
                var sheet = _sheet;
                _sheet = null;
                // The text is passed on unchecked against the sheet's buttons; on a phone only a
                // shown button or cancel can be chosen.
                sheet.SetResult(text);
            }
            else
                throw new InvalidOperationException("no alert");
        }
    }
}
