// The host program: the phone's part and no more.
// Interpreter: the commands a person, a script or a test gives the phone, one a line:
//   show | type <entry> <text> | tap <button or label> | pick <list> <row> | toggle <switch> | back |
//   web <data> | link <url> | network on|off | wait <ms> | quit
// Each runs on the host's main thread; then the main looper is let settle (run until nothing has
// run, the screen has not changed, no Task.Delay is about to fire and no HTTP request of the app is
// under way, for the idle time). Lines
// starting with # and blank lines are ignored. Everything here is Xamarin.Forms; the Android side
// comes in through IPhone.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Stopwatch = System.Diagnostics.Stopwatch;

namespace NORROVIO.Host
{
    /// <summary>What the interpreter asks of the phone (AndroidHost answers on the Android stand-in).</summary>
    internal interface IPhone : IPhoneScreen
    {
        /// <summary>Runs what is queued on the main looper now; true when anything ran.</summary>
        bool RunPending();

        /// <summary>Keeps running the main looper (queued work and due timers) for that long.</summary>
        void RunFor(TimeSpan time);

        /// <summary>Calls the method exported as "invokeAction" on the JavaScript interfaces of the
        /// native web view behind the element; false when the element has no native web view.</summary>
        bool SendToWebPage(VisualElement element, string data);

        /// <summary>The phone's back button on the activity on top; false when there is no activity.</summary>
        bool PressBack();
    }

    internal sealed class Interpreter
    {
        private readonly IPhone _phone;
        private readonly List<Dialog> _dialogs = new List<Dialog>();

        /// <summary>How long nothing must run (and the screen stay the same) before a command is done.</summary>
        public TimeSpan Idle = TimeSpan.FromMilliseconds(EnvInt("NORROVIO_HOST_IDLE_MS", 300));

        /// <summary>While work keeps running, how long the screen must stay the same before a command is done.</summary>
        public TimeSpan BusyIdle = TimeSpan.FromMilliseconds(EnvInt("NORROVIO_HOST_BUSY_IDLE_MS", 3000));

        /// <summary>A one-shot timer due within this keeps a command waiting (e.g. await Task.Delay(500)).</summary>
        public TimeSpan TimerHorizon = TimeSpan.FromMilliseconds(EnvInt("NORROVIO_HOST_TIMER_HORIZON_MS", 3000));

        /// <summary>The most a command waits for the app to settle.</summary>
        public TimeSpan SettleCap = TimeSpan.FromMilliseconds(EnvInt("NORROVIO_HOST_SETTLE_MS", 20000));

        public bool HasQuit { get; private set; }

        public Interpreter(IPhone phone)
        {
            _phone = phone;
            // Xamarin.Forms' alerts: the platform keeps them open until a button is pressed.
            MessagingCenter.Subscribe<Page, AlertArguments>(this, Page.AlertSignalName, (page, args) => _dialogs.Add(new Dialog { Sender = page, Alert = args }));
            MessagingCenter.Subscribe<Page, ActionSheetArguments>(this, Page.ActionSheetSignalName, (page, args) => _dialogs.Add(new Dialog { Sender = page, Sheet = args }));
            MessagingCenter.Subscribe<Page, PromptArguments>(this, Page.PromptSignalName, (page, args) => _dialogs.Add(new Dialog { Sender = page, Prompt = args, PromptText = args.InitialValue }));
        }

        private static int EnvInt(string name, int fallback) =>
            int.TryParse(Environment.GetEnvironmentVariable(name), NumberStyles.Integer, CultureInfo.InvariantCulture, out var value) && value > 0 ? value : fallback;

        public Screen ReadScreen() => Screen.Read(_phone, _dialogs);

        /// <summary>Runs one command line and returns what it prints (lines joined by \n, no final newline).</summary>
        public string Run(string commandLine)
        {
            var output = new List<string>();
            var line = (commandLine ?? "").Trim();
            if (line.Length == 0 || line.StartsWith("#", StringComparison.Ordinal))
                return "";
            var space = line.IndexOfAny(new[] { ' ', '\t' });
            var command = (space < 0 ? line : line.Substring(0, space)).ToLowerInvariant();
            var rest = space < 0 ? "" : line.Substring(space + 1).Trim();

            var settle = true;
            try
            {
                switch (command)
                {
                    case "show": output.Add(ReadScreen().Render()); settle = false; break;
                    case "type": output.Add(TypeText(rest)); break;
                    case "tap": output.Add(Tap(rest)); break;
                    case "pick": output.Add(Pick(rest)); break;
                    case "toggle": output.Add(Toggle(rest)); break;
                    case "swipe": output.Add(Swipe(rest)); break;
                    case "back": output.Add(Back()); break;
                    case "web": output.Add(Web(rest)); break;
                    case "link": output.Add(Link(rest)); break;
                    case "network": output.Add(Network(rest)); break;
                    case "wait": output.Add(Wait(rest, output)); break;
                    case "quit": output.Add(Quit(output)); break;
                    default: output.Add("error: unknown command " + command); settle = false; break;
                }
            }
            catch (Exception e)
            {
                output.Add("error: " + Unwrap(e).Message);
            }

            if (settle)
                Settle(output);
            return string.Join("\n", output.Where(o => o != null));
        }

        // ---------------------------------------------------------------- settling

        /// <summary>
        /// Runs the main looper until nothing has run and the screen has not changed for Idle and no
        /// one-shot timer is due within TimerHorizon (or, while work keeps running, e.g. an endless
        /// short timer, until the screen has not changed for BusyIdle), at most SettleCap. Exceptions thrown out of the app's work (what would crash the
        /// app on a phone) are written to output as "error: Type: message".
        /// While nothing is queued it sleeps in 2 ms steps and asks again: RunPending also runs the
        /// timed work that has come due, so everything that runs is seen. The screen is compared every
        /// 50 ms too, for changes made off the main thread.
        /// </summary>
        public void Settle(List<string> output)
        {
            var clock = Stopwatch.StartNew();
            var lastActivity = TimeSpan.Zero;
            var lastChange = TimeSpan.Zero;
            var lastLook = TimeSpan.Zero;
            var signature = Signature();
            while (clock.Elapsed < SettleCap)
            {
                bool ran;
                try
                {
                    ran = _phone.RunPending();
                }
                catch (Exception e)
                {
                    AppError(output, e);
                    ran = true;
                }
                if (ran || HttpWatch.InFlight > 0)
                    lastActivity = clock.Elapsed;

                if (clock.Elapsed - lastLook >= TimeSpan.FromMilliseconds(50) || (!ran && clock.Elapsed - lastActivity >= Idle))
                {
                    lastLook = clock.Elapsed;
                    var now = Signature();
                    if (now != signature)
                    {
                        signature = now;
                        lastActivity = lastChange = clock.Elapsed;
                    }
                }
                if (clock.Elapsed - lastChange >= BusyIdle && HttpWatch.InFlight == 0)
                    return;
                if (clock.Elapsed - lastActivity >= Idle)
                {
                    // Quiet, unless a one-shot timer (an await Task.Delay, a one-shot System.Timers.Timer)
                    // is about to fire: its continuation comes back here.
                    if (PendingTimers.SoonestOneShot(TimerHorizon) == null)
                        return;
                }
                if (!ran)
                    System.Threading.Thread.Sleep(2);
            }
        }

        private string Signature()
        {
            try
            {
                return ReadScreen().Render();
            }
            catch (Exception e)
            {
                return "(unreadable) " + e.GetType().Name + " " + Environment.TickCount64;
            }
        }

        /// <summary>
        /// Adds the line for an exception the app's work threw ("error: Type: message"), once per
        /// output however often it is thrown; its stack goes to standard error the first time.
        /// </summary>
        public static void AppError(List<string> output, Exception e)
        {
            e = Unwrap(e);
            var line = "error: " + e.GetType().Name + ": " + e.Message;
            if (output.Contains(line))
                return;
            Console.Error.WriteLine("[host] the app threw: " + e);
            output.Add(line);
        }

        private static Exception Unwrap(Exception e)
        {
            while ((e is TargetInvocationException || e is AggregateException) && e.InnerException != null)
                e = e.InnerException;
            return e;
        }

        // ---------------------------------------------------------------- matching

        /// <summary>Compares as a person reads: trimmed, runs of white space as one, case ignored.</summary>
        private static string Norm(string s) => s == null ? null : Regex.Replace(Screen.OneLine(s), @"\s+", " ").ToLowerInvariant();

        private static bool Matches(string candidate, string target) =>
            !string.IsNullOrEmpty(candidate) && Norm(candidate) == Norm(target);

        private static bool AnyMatches(IEnumerable<string> candidates, string target) => candidates.Any(c => Matches(c, target));

        private static string Unquote(string s)
        {
            s = s.Trim();
            if (s.Length >= 2 && s[0] == '"' && s[s.Length - 1] == '"')
                return s.Substring(1, s.Length - 2);
            return s;
        }

        private static IEnumerable<Item> Flatten(IEnumerable<Item> items)
        {
            foreach (var item in items)
            {
                yield return item;
                if (item.Children == null)
                    continue;
                foreach (var child in Flatten(item.Children))
                    yield return child;
            }
        }

        private static IEnumerable<string> ImageKeys(Element e)
        {
            var file = e is Image image ? Screen.FileOf(image.Source) : e is ImageButton ib ? Screen.FileOf(ib.Source) : null;
            if (file == null)
                yield break;
            yield return file;
            yield return System.IO.Path.GetFileNameWithoutExtension(file);
        }

        // ---------------------------------------------------------------- type

        private string TypeText(string rest)
        {
            var screen = ReadScreen();
            string name, text;
            if (rest.StartsWith("\"", StringComparison.Ordinal) && rest.IndexOf('"', 1) > 0)
            {
                var close = rest.IndexOf('"', 1);
                name = rest.Substring(1, close - 1);
                text = rest.Substring(close + 1);
                if (text.StartsWith(" ", StringComparison.Ordinal))
                    text = text.Substring(1);
                return TypeInto(screen, name, text) ?? "no entry " + name;
            }

            // The entry's name may have spaces (a placeholder): try the longest name first.
            var spaces = new List<int>();
            for (var i = 0; i < rest.Length; i++)
                if (rest[i] == ' ')
                    spaces.Add(i);
            spaces.Add(rest.Length);
            for (var k = spaces.Count - 1; k >= 0; k--)
            {
                name = rest.Substring(0, spaces[k]);
                text = spaces[k] < rest.Length ? rest.Substring(spaces[k] + 1) : "";
                var result = TypeInto(screen, name, text);
                if (result != null)
                    return result;
            }
            return "no entry " + (spaces.Count > 0 ? rest.Substring(0, spaces[0]) : rest);
        }

        /// <summary>Types into the entry called <paramref name="name"/>; null when there is none.</summary>
        private string TypeInto(Screen screen, string name, string text)
        {
            if (name.Length == 0)
                return null;
            var prompt = _dialogs.LastOrDefault();
            if (prompt != null)
            {
                if (prompt.Prompt == null || !(Matches("prompt", name) || Matches(prompt.Prompt.Placeholder, name)))
                    return null;
                prompt.PromptText = prompt.Prompt.MaxLength >= 0 && text.Length > prompt.Prompt.MaxLength ? text.Substring(0, prompt.Prompt.MaxLength) : text;
                return "ok";
            }

            foreach (var surface in screen.PopupsThenPage)
            {
                foreach (var item in Flatten(surface.Items))
                {
                    if (!(item.Element is InputView input) || (item.Kind != ItemKind.Entry && item.Kind != ItemKind.Editor && item.Kind != ItemKind.Search))
                        continue;
                    var placeholder = input is Entry en ? en.Placeholder : input is Editor ed ? ed.Placeholder : input is SearchBar sb ? sb.Placeholder : null;
                    if (!Matches(item.Name, name) && !Matches(placeholder, name) && !AnyMatches(screen.NamesOf(input), name))
                        continue;
                    if (!input.IsEnabled || input.IsReadOnly)
                        return "disabled " + name;
                    Keyboard(input, text);
                    return "ok";
                }
            }
            return null;
        }

        /// <summary>What the keyboard does: focus, the text, the action key (Completed / search), focus leaves.</summary>
        private static void Keyboard(InputView input, string text)
        {
            if (input.MaxLength >= 0 && text.Length > input.MaxLength)
                text = text.Substring(0, input.MaxLength);
            SetFocused(input, true);
            switch (input)
            {
                case Entry entry:
                    entry.Text = text;
                    ((IEntryController)entry).SendCompleted();
                    break;
                case Editor editor:
                    editor.Text = text;
                    ((IEditorController)editor).SendCompleted();
                    break;
                case SearchBar search:
                    search.Text = text;
                    ((ISearchBarController)search).OnSearchButtonPressed();
                    break;
                default:
                    input.Text = text;
                    break;
            }
            SetFocused(input, false);
        }

        /// <summary>Focus as the platform sets it (raises Focused / Unfocused).</summary>
        private static void SetFocused(VisualElement element, bool focused) =>
            element.SetValue(VisualElement.IsFocusedPropertyKey, focused);

        // ---------------------------------------------------------------- tap

        private string Tap(string rest)
        {
            var target = Unquote(rest);
            if (target.Length == 0)
                return "error: tap what?";
            var screen = ReadScreen();
            var notTappable = false;
            foreach (var surface in screen.Reachable)
            {
                if (surface.Dialog != null)
                {
                    var dialog = surface.Dialog;
                    var button = dialog.Buttons.FirstOrDefault(b => Matches(b, target));
                    if (button == null)
                        return "no such " + target;
                    _dialogs.Remove(dialog);
                    dialog.Answer(button);
                    return "ok";
                }

                var result = TapIn(screen, surface, target, ref notTappable);
                if (result != null)
                    return result;
            }

            var popup = screen.Surfaces.LastOrDefault(s => s.Popup != null);
            if (popup != null && Matches("background", target))
            {
                popup.Popup.SendBackgroundClick();
                return "ok";
            }
            return (notTappable ? "not tappable " : "no such ") + target;
        }

        private string TapIn(Screen screen, Surface surface, string target, ref bool notTappable)
        {
            var items = Flatten(surface.Items).ToList();

            // A button by its text or name (Buttons first, then ImageButtons).
            foreach (var imageButtons in new[] { false, true })
            {
                foreach (var item in items.Where(i => i.Kind == ItemKind.Button && (i.Element is ImageButton) == imageButtons))
                {
                    var e = item.Element;
                    if (!Matches(item.Text, target) && !AnyMatches(screen.NamesOf(e), target) && !AnyMatches(ImageKeys(e), target))
                        continue;
                    if (item.Disabled)
                        return "disabled " + target;
                    if (e is IButtonController button)
                        button.SendClicked();
                    else if (!FireTap(NearestTap(e, surface.Root)))
                        continue;
                    return "ok";
                }
            }

            // A switch or checkbox by its name: a tap flips it.
            foreach (var item in items.Where(i => (i.Kind == ItemKind.Switch || i.Kind == ItemKind.CheckBox) && (i.Element is Switch || i.Element is CheckBox)))
            {
                if (!Matches(item.Name, target) && !AnyMatches(screen.NamesOf(item.Element), target))
                    continue;
                if (item.Disabled)
                    return "disabled " + target;
                Flip(item.Element, surface.Root);
                return "ok";
            }

            // An element with a tap gesture (on itself or a parent) by its text, name or image.
            foreach (var item in items.Where(i => (i.Kind == ItemKind.Image || i.Kind == ItemKind.Tap || i.Kind == ItemKind.CheckBox) && i.Element != null))
            {
                if (!Matches(item.Text, target) && !Matches(item.Name, target) && !AnyMatches(screen.NamesOf(item.Element), target))
                    continue;
                if (FireTap(NearestTap(item.Element, surface.Root)))
                    return "ok";
            }
            foreach (var e in surface.Visible)
            {
                if (!Matches(Screen.TextOf(e), target) && !AnyMatches(screen.NamesOf(e), target) && !AnyMatches(ImageKeys(e), target))
                    continue;
                if (FireTap(NearestTap(e, surface.Root)))
                    return "ok";
                if (e is Label label && FireSpan(label, label.FormattedText?.Spans.FirstOrDefault(s => s.GestureRecognizers.OfType<TapGestureRecognizer>().Any())))
                    return "ok";
                // Text in a list row without a gesture of its own: the tap lands on the row.
                if (surface.RowOf.TryGetValue(e, out var row))
                    return SelectRow(row);
                notTappable = true;
            }

            // A span with a gesture by its text.
            foreach (var label in surface.Visible.OfType<Label>())
            {
                var span = label.FormattedText?.Spans.FirstOrDefault(s => Matches(s.Text, target) && s.GestureRecognizers.OfType<TapGestureRecognizer>().Any());
                if (FireSpan(label, span))
                    return "ok";
            }

            // A toolbar item by its text.
            foreach (var item in items.Where(i => i.Kind == ItemKind.Toolbar))
            {
                if (!Matches(item.Text, target) && !AnyMatches(screen.NamesOf(item.Toolbar), target))
                    continue;
                if (item.Disabled)
                    return "disabled " + target;
                ((IMenuItemController)item.Toolbar).Activate();
                return "ok";
            }
            return null;
        }

        /// <summary>The element itself or its nearest parent (up to the page) with a TapGestureRecognizer.</summary>
        private static View NearestTap(Element e, Element root)
        {
            for (var x = e; x != null; x = x.Parent)
            {
                if (x is View view && view.GestureRecognizers.OfType<TapGestureRecognizer>().Any())
                    return view;
                if (ReferenceEquals(x, root) || x is Page)
                    break;
            }
            return null;
        }

        /// <summary>A single tap on the view: its tap recognizer runs its Command and raises Tapped.</summary>
        private static bool FireTap(View view)
        {
            if (view == null)
                return false;
            var tap = view.GestureRecognizers.OfType<TapGestureRecognizer>().OrderBy(t => t.NumberOfTapsRequired == 1 ? 0 : 1).First();
            SendTapped(tap, view);
            return true;
        }

        private static bool FireSpan(Label label, Span span)
        {
            if (span == null)
                return false;
            SendTapped(span.GestureRecognizers.OfType<TapGestureRecognizer>().First(), label);
            return true;
        }

        /// <summary>
        /// TapGestureRecognizer.SendTapped(View) (what the platform calls; hidden from IntelliSense)
        /// runs the Command when it can execute and then raises Tapped, so nothing else runs the Command.
        /// </summary>
        private static void SendTapped(TapGestureRecognizer tap, View sender) => tap.SendTapped(sender);

        // ---------------------------------------------------------------- pick

        private string Pick(string rest)
        {
            var match = Regex.Match(rest, @"^(.*?)\s*(-?\d+)$");
            if (!match.Success)
                return "error: pick <list> <row>";
            var name = Unquote(match.Groups[1].Value);
            var index = int.Parse(match.Groups[2].Value, CultureInfo.InvariantCulture);
            var screen = ReadScreen();
            foreach (var surface in screen.Reachable)
            {
                if (surface.Dialog != null)
                {
                    // An action sheet's buttons are a list too.
                    var buttons = surface.Dialog.Buttons.ToList();
                    if (surface.Dialog.Sheet == null || (name.Length > 0 && name != "-" && !Matches("sheet", name)))
                        break;
                    if (index < 0 || index >= buttons.Count)
                        return "no row " + index.ToString(CultureInfo.InvariantCulture);
                    _dialogs.Remove(surface.Dialog);
                    surface.Dialog.Answer(buttons[index]);
                    return "ok";
                }

                var items = Flatten(surface.Items).ToList();
                var list = items.FirstOrDefault(i => i.Kind == ItemKind.List && (name.Length == 0 || name == "-" || Matches(i.Name, name) || AnyMatches(screen.NamesOf(i.Element), name)));
                if (list != null)
                {
                    var row = list.Children.FirstOrDefault(r => r.Kind == ItemKind.Row && r.Index == index);
                    if (row?.Row == null)
                        return "no row " + index.ToString(CultureInfo.InvariantCulture);
                    return SelectRow(row.Row);
                }

                var picker = items.FirstOrDefault(i => i.Kind == ItemKind.Picker && (Matches(i.Name, name) || AnyMatches(screen.NamesOf(i.Element), name)));
                if (picker != null)
                {
                    var p = (Picker)picker.Element;
                    if (index < -1 || index >= p.Items.Count)
                        return "no row " + index.ToString(CultureInfo.InvariantCulture);
                    if (!p.IsEnabled)
                        return "disabled " + name;
                    SetFocused(p, true);
                    p.SelectedIndex = index;
                    SetFocused(p, false);
                    return "ok";
                }
            }
            return "no list " + name;
        }

        /// <summary>A tap on a list row: a ListView sets SelectedItem and raises ItemTapped/ItemSelected;
        /// a CollectionView selects the item (its SelectionChanged and SelectionChangedCommand follow).</summary>
        private static string SelectRow(RowRef row)
        {
            if (row.ListView is ListView listView)
            {
                if (!listView.IsEnabled)
                    return "disabled";
                if (row.Grouped)
                    listView.NotifyRowTapped(row.Group, row.InGroup, row.Cell);
                else
                    listView.NotifyRowTapped(row.InGroup, row.Cell);
                return "ok";
            }

            switch (row.ItemsView)
            {
                case SelectableItemsView selectable when selectable.SelectionMode == SelectionMode.Single:
                    selectable.SelectedItem = row.Item;
                    return "ok";
                case SelectableItemsView selectable when selectable.SelectionMode == SelectionMode.Multiple:
                    if (selectable.SelectedItems.Contains(row.Item))
                        selectable.SelectedItems.Remove(row.Item);
                    else
                        selectable.SelectedItems.Add(row.Item);
                    return "ok";
                case CarouselView carousel:
                    carousel.CurrentItem = row.Item;
                    return "ok";
            }

            // Not selectable: the tap goes to a gesture in the row, if any.
            if (row.View != null)
            {
                var tappable = Screen.HasTap(row.View) ? row.View : Descendants(row.View).OfType<View>().FirstOrDefault(v => v.IsVisible && Screen.HasTap(v));
                if (FireTap(tappable))
                    return "ok";
            }
            return "not selectable";
        }

        private static IEnumerable<Element> Descendants(Element e)
        {
            foreach (var child in Screen.ChildrenOf(e))
            {
                yield return child;
                foreach (var grandChild in Descendants(child))
                    yield return grandChild;
            }
        }

        // ---------------------------------------------------------------- toggle

        private string Toggle(string rest)
        {
            var target = Unquote(rest);
            var screen = ReadScreen();
            foreach (var surface in screen.Reachable)
            {
                if (surface.Dialog != null)
                    break;
                foreach (var item in Flatten(surface.Items).Where(i => i.Kind == ItemKind.Switch || i.Kind == ItemKind.CheckBox))
                {
                    var e = item.Element;
                    if (!Matches(item.Name, target) && !AnyMatches(screen.NamesOf(e), target) && !Matches(Screen.TextOf(e), target))
                        continue;
                    if (item.Disabled)
                        return "disabled " + target;
                    Flip(e, surface.Root);
                    return "ok";
                }
            }
            return "no switch " + target;
        }

        /// <summary>Flips a Switch or CheckBox; the app's own toggle gets a tap, as a person toggles it.</summary>
        private static void Flip(Element e, Element root)
        {
            switch (e)
            {
                case Switch sw:
                    sw.IsToggled = !sw.IsToggled;
                    break;
                case CheckBox cb:
                    cb.IsChecked = !cb.IsChecked;
                    break;
                default:
                    if (!FireTap(NearestTap(e, root)))
                    {
                        var prop = e.GetType().GetProperty("IsChecked") ?? e.GetType().GetProperty("IsToggled");
                        prop.SetValue(e, !(bool)prop.GetValue(e));
                    }
                    break;
            }
        }

        /// <summary>
        /// A finger dragged sideways across the element found by its text or name: the nearest
        /// PanGestureRecognizer (on it or a parent) gets the pan's start, its moves to dx and its end.
        /// </summary>
        private string Swipe(string rest)
        {
            var space = rest.LastIndexOf(' ');
            if (space < 0 || !double.TryParse(rest.Substring(space + 1), NumberStyles.Float, CultureInfo.InvariantCulture, out var dx))
                return "error: swipe <element> <dx>";
            var target = Unquote(rest.Substring(0, space).Trim());
            var screen = ReadScreen();
            foreach (var surface in screen.Reachable)
            {
                if (surface.Dialog != null)
                    break;
                foreach (var e in surface.Visible)
                {
                    if (!Matches(Screen.TextOf(e), target) && !AnyMatches(screen.NamesOf(e), target))
                        continue;
                    for (var x = e; x != null && !(x is Page); x = x.Parent)
                    {
                        if (x is View view && view.GestureRecognizers.OfType<PanGestureRecognizer>().FirstOrDefault() is IPanGestureController pan)
                        {
                            pan.SendPanStarted(view, 1);
                            for (var step = 1; step <= 5; step++)
                                pan.SendPan(view, dx * step / 5, 0, 1);
                            pan.SendPanCompleted(view, 1);
                            return "ok";
                        }
                    }
                }
            }
            return "no such " + target;
        }

        // ---------------------------------------------------------------- back, web, wait, quit

        private string Back()
        {
            if (_dialogs.Count > 0)
            {
                var dialog = _dialogs[_dialogs.Count - 1];
                _dialogs.RemoveAt(_dialogs.Count - 1);
                dialog.Dismiss();
                return "ok";
            }
            if (_phone.AppClosed)
                return "app closed";
            if (_phone.PressBack())
                return "ok";

            // No activity to take it: what the back button does in Xamarin.Forms alone.
            var popup = PopupNavigation.Instance.PopupStack.LastOrDefault();
            if (popup != null)
            {
                if (!popup.SendBackButtonPressed())
                    PopupNavigation.Instance.RemovePageAsync(popup);
                return "ok";
            }
            Application.Current?.MainPage?.SendBackButtonPressed();
            return "ok";
        }

        private string Web(string data)
        {
            var screen = ReadScreen();
            foreach (var surface in screen.PopupsThenPage)
                foreach (var element in surface.Visible.OfType<VisualElement>())
                    if (_phone.SendToWebPage(element, data))
                        return "ok";
            return "no web page";
        }

        /// <summary>A finger on a link in the web view shown: the view is told it is navigating to the address.</summary>
        private string Link(string url)
        {
            foreach (var surface in ReadScreen().PopupsThenPage)
                foreach (var view in surface.Visible.OfType<WebView>())
                {
                    ((IWebViewController)view).SendNavigating(new WebNavigatingEventArgs(WebNavigationEvent.NewPage, view.Source, url.Trim()));
                    return "ok";
                }
            return "no web view";
        }

        /// <summary>The phone's connection turned off or on (NORROVIO_NETWORK, which the Essentials stand-in reads).</summary>
        private string Network(string state)
        {
            if (state.Trim() != "on" && state.Trim() != "off")
                return "error: network on|off";
            Environment.SetEnvironmentVariable("NORROVIO_NETWORK", state.Trim() == "off" ? "none" : null);
            return "ok";
        }

        private string Wait(string rest, List<string> output)
        {
            if (!int.TryParse(rest.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out var ms) || ms < 0)
                return "error: wait <ms>";
            var clock = Stopwatch.StartNew();
            while (clock.ElapsedMilliseconds < ms)
            {
                try
                {
                    _phone.RunFor(TimeSpan.FromMilliseconds(Math.Min(50, ms - clock.ElapsedMilliseconds)));
                }
                catch (Exception e)
                {
                    AppError(output, e);
                }
            }
            return "ok";
        }

        private string Quit(List<string> output)
        {
            HasQuit = true;
            // The app goes to the background before the process ends: Application.OnSleep.
            var app = Application.Current;
            var sleep = app?.GetType().GetMethod("SendSleep", BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance, null, Type.EmptyTypes, null);
            sleep?.Invoke(app, null);
            return "ok";
        }
    }

    /// <summary>The part of the phone the screen reader needs.</summary>
    internal interface IPhoneScreen
    {
        /// <summary>The address loaded in the native web view behind the element, or null.</summary>
        string NativeUrl(VisualElement element);

        /// <summary>True once the app's last activity has finished (the back button closed the app).</summary>
        bool AppClosed { get; }
    }
}
