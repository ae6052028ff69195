// The host program: the phone's part and no more.
// Screen: what a person sees on the phone, read from the Xamarin.Forms element tree. The current page,
// the open popups and the open alerts each become a Surface: an ordered list of Items (labels, entries,
// buttons, switches, pickers, tappable images, lists with their rows) plus every visible element in
// reading order, which the commands search by text or name. Nothing here is Android: the phone's side
// (the native web view behind an element) comes in through IPhone.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using System.Windows.Input;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace NORROVIO.Host
{
    internal enum ItemKind
    {
        Label, Entry, Editor, Search, Button, Switch, CheckBox, Picker, Date, Time, Image, Tap,
        List, Row, Group, Empty, Toolbar, Web, Busy, Map,
    }

    /// <summary>One line of the screen (a list also holds its rows, a row the items of its content).</summary>
    internal sealed class Item
    {
        public ItemKind Kind;
        public Element Element;
        public string Name;
        public string Text;
        public bool Disabled;
        public string Note;           // " (selected)", " (current)"
        public List<Item> Children;    // list: its rows and group headers; row: the items of its content
        public RowRef Row;             // row: what `pick` needs
        public int Index = -1;         // row: flat index across groups
        public ToolbarItem Toolbar;
    }

    /// <summary>A row of a ListView or an ItemsView (CollectionView, CarouselView).</summary>
    internal sealed class RowRef
    {
        public ItemsView<Cell> ListView;   // ListView rows
        public ItemsView ItemsView;        // CollectionView / CarouselView rows
        public int Group;                  // group index (0 when not grouped)
        public int InGroup;                // index inside the group
        public bool Grouped;
        public Cell Cell;                  // ListView: the cell Xamarin.Forms made for the row
        public View View;                  // ItemsView: the view made from the ItemTemplate
        public object Item;                // the item of ItemsSource
    }

    /// <summary>An open DisplayAlert / DisplayActionSheet / DisplayPromptAsync, kept until answered.</summary>
    internal sealed class Dialog
    {
        public Page Sender;
        public AlertArguments Alert;
        public ActionSheetArguments Sheet;
        public PromptArguments Prompt;
        public string PromptText;

        public IEnumerable<string> Buttons
        {
            get
            {
                if (Alert != null)
                    return new[] { Alert.Accept, Alert.Cancel }.Where(b => b != null);
                if (Sheet != null)
                    return (Sheet.Buttons ?? Enumerable.Empty<string>()).Concat(new[] { Sheet.Destruction, Sheet.Cancel }).Where(b => b != null);
                return new[] { Prompt.Accept, Prompt.Cancel }.Where(b => b != null);
            }
        }

        public string Line
        {
            get
            {
                var buttons = string.Concat(Buttons.Select(b => " [" + Screen.OneLine(b) + "]"));
                string Titled(string kind, string title) => "-- " + kind + (string.IsNullOrWhiteSpace(title) ? "" : " " + Screen.OneLine(title)) + ":";
                if (Alert != null)
                    return Titled("alert", Alert.Title) + " " + Screen.OneLine(Alert.Message) + buttons;
                if (Sheet != null)
                    return Titled("sheet", Sheet.Title) + buttons;
                return Titled("prompt", Prompt.Title) + " " + Screen.OneLine(Prompt.Message) + buttons;
            }
        }

        /// <summary>Answers the dialog as if <paramref name="button"/> was pressed (null: dismissed).</summary>
        public void Answer(string button)
        {
            if (Alert != null)
                Alert.SetResult(button != null && button == Alert.Accept);
            else if (Sheet != null)
                Sheet.SetResult(button);
            else
                Prompt.SetResult(button != null && button == Prompt.Accept ? PromptText ?? "" : null);
        }

        /// <summary>The answer of the phone's back button: cancel.</summary>
        public void Dismiss()
        {
            if (Alert != null)
                Alert.SetResult(false);
            else if (Sheet != null)
                Sheet.SetResult(Sheet.Cancel);
            else
                Prompt.SetResult(null);
        }
    }

    /// <summary>A page, a popup or an alert as read for one command.</summary>
    internal sealed class Surface
    {
        public string Header;
        public Element Root;
        public PopupPage Popup;
        public Dialog Dialog;
        public readonly List<Item> Items = new List<Item>();
        /// <summary>Every visible element, in reading order (list rows included).</summary>
        public readonly List<Element> Visible = new List<Element>();
        /// <summary>The list row an element of a row's content belongs to.</summary>
        public readonly Dictionary<Element, RowRef> RowOf = new Dictionary<Element, RowRef>();
    }

    /// <summary>Reads the current page, popups and alerts. Built fresh for each command.</summary>
    internal sealed class Screen
    {
        private readonly IPhoneScreen _phone;
        private readonly Names _names = new Names();

        public Page Page;
        public readonly List<Surface> Surfaces = new List<Surface>();

        private Screen(IPhoneScreen phone) => _phone = phone;

        public Surface PageSurface => Surfaces.FirstOrDefault(s => s.Popup == null && s.Dialog == null && s.Root != null);

        /// <summary>
        /// The surfaces a tap can reach: the top alert if one is open; else the top popup (and the page
        /// below when the popup lets taps through its background); else the page.
        /// </summary>
        public IEnumerable<Surface> Reachable
        {
            get
            {
                var dialog = Surfaces.LastOrDefault(s => s.Dialog != null);
                if (dialog != null)
                {
                    yield return dialog;
                    yield break;
                }

                var popup = Surfaces.LastOrDefault(s => s.Popup != null);
                if (popup != null)
                {
                    yield return popup;
                    if (!popup.Popup.BackgroundInputTransparent)
                        yield break;
                }

                if (PageSurface != null)
                    yield return PageSurface;
            }
        }

        /// <summary>Popups top first, then the page (where `type` looks for an entry).</summary>
        public IEnumerable<Surface> PopupsThenPage =>
            Surfaces.Where(s => s.Popup != null).Reverse().Concat(Surfaces.Where(s => s.Popup == null && s.Dialog == null && s.Root != null));

        public static Screen Read(IPhoneScreen phone, IReadOnlyList<Dialog> dialogs)
        {
            var screen = new Screen(phone);
            if (phone != null && phone.AppClosed)
            {
                // The back button closed the app: the phone shows its home screen.
                screen.Surfaces.Add(new Surface { Header = "== (app closed)" });
                return screen;
            }
            screen.Page = CurrentPage();
            if (screen.Page != null)
            {
                var surface = new Surface { Root = screen.Page, Header = "== " + screen.Page.GetType().Name + (string.IsNullOrEmpty(screen.Page.Title) ? "" : ": " + OneLine(screen.Page.Title)) };
                screen.ReadPage(screen.Page, surface);
                screen.Surfaces.Add(surface);
            }
            else
            {
                screen.Surfaces.Add(new Surface { Header = "== (no page)" });
            }

            foreach (var popup in PopupNavigation.Instance.PopupStack)
            {
                var surface = new Surface { Root = popup, Popup = popup, Header = "-- popup " + popup.GetType().Name };
                screen.ReadPage(popup, surface);
                screen.Surfaces.Add(surface);
            }

            foreach (var dialog in dialogs)
            {
                var surface = new Surface { Dialog = dialog, Header = dialog.Line };
                if (dialog.Prompt != null)
                    surface.Items.Add(new Item { Kind = ItemKind.Entry, Name = "prompt", Text = dialog.PromptText ?? "" });
                screen.Surfaces.Add(surface);
            }

            return screen;
        }

        /// <summary>
        /// The page a person sees: MainPage, then the top modal page, then into containers: a
        /// MasterDetailPage (or FlyoutPage) shows its Master when presented, else its Detail; a
        /// NavigationPage its CurrentPage; a TabbedPage its CurrentPage.
        /// </summary>
        public static Page CurrentPage()
        {
            var page = Application.Current?.MainPage;
            if (page == null)
                return null;
            var modal = page.Navigation?.ModalStack;
            if (modal != null && modal.Count > 0)
                page = modal[modal.Count - 1];
            for (var i = 0; i < 32 && page != null; i++)
            {
                Page next;
                switch (page)
                {
                    case MasterDetailPage md: next = md.IsPresented ? md.Master : md.Detail; break;
                    case FlyoutPage fp: next = fp.IsPresented ? fp.Flyout : fp.Detail; break;
                    case NavigationPage np: next = np.CurrentPage; break;
                    case TabbedPage tp: next = tp.CurrentPage; break;
                    case CarouselPage cp: next = cp.CurrentPage; break;
                    // A Shell set as MainPage has no case here, so it comes back as the page
                    // itself, not as the content page a phone shows inside it.
                    default: next = null; break;
                }
                if (next == null)
                    break;
                page = next;
            }
            return page;
        }

        public string Render()
        {
            var sb = new StringBuilder();
            foreach (var surface in Surfaces)
            {
                sb.Append(surface.Header).Append('\n');
                foreach (var item in surface.Items)
                    RenderItem(item, sb, "");
            }
            return sb.ToString().TrimEnd('\n');
        }

        private static void RenderItem(Item item, StringBuilder sb, string indent)
        {
            string line;
            switch (item.Kind)
            {
                case ItemKind.Label: line = "label: " + item.Text; break;
                case ItemKind.Entry: line = "entry " + item.Name + ": " + item.Text; break;
                case ItemKind.Editor: line = "editor " + item.Name + ": " + item.Text; break;
                case ItemKind.Search: line = "search " + item.Name + ": " + item.Text; break;
                case ItemKind.Button: line = "button: " + item.Text; break;
                case ItemKind.Switch: line = "switch " + item.Name + ": " + item.Text; break;
                case ItemKind.CheckBox: line = "checkbox " + item.Name + ": " + item.Text; break;
                case ItemKind.Picker: line = "picker " + item.Name + ": " + item.Text; break;
                case ItemKind.Date: line = "date " + item.Name + ": " + item.Text; break;
                case ItemKind.Time: line = "time " + item.Name + ": " + item.Text; break;
                case ItemKind.Image: line = "image: " + item.Text; break;
                case ItemKind.Tap: line = "tap " + item.Name; break;
                case ItemKind.Toolbar: line = "toolbar: " + item.Text; break;
                case ItemKind.Web: line = "web: " + item.Text; break;
                case ItemKind.Busy: line = "busy"; break;
                case ItemKind.Map: line = "map " + item.Name + ": " + item.Text; break;
                case ItemKind.List: line = "list " + item.Name + ":"; break;
                case ItemKind.Group: line = "-- " + item.Text; break;
                case ItemKind.Empty: line = "(empty)" + (string.IsNullOrEmpty(item.Text) ? "" : " " + item.Text); break;
                case ItemKind.Row: line = "[" + item.Index.ToString(CultureInfo.InvariantCulture) + "]" + (string.IsNullOrEmpty(item.Text) ? "" : " " + item.Text); break;
                default: line = item.Kind.ToString().ToLowerInvariant() + ": " + item.Text; break;
            }
            if (item.Disabled)
                line += " (disabled)";
            if (item.Note != null)
                line += item.Note;
            sb.Append(indent).Append(line.TrimEnd()).Append('\n');
            if (item.Kind == ItemKind.List || item.Kind == ItemKind.Map)
                foreach (var child in item.Children ?? new List<Item>())
                    RenderItem(child, sb, indent + "  ");
        }

        // ---------------------------------------------------------------- reading

        private void ReadPage(Page page, Surface surface)
        {
            _names.AddScope(page);
            foreach (var toolbar in page.ToolbarItems)
            {
                if (!toolbar.IsEnabled && string.IsNullOrEmpty(toolbar.Text) && toolbar.IconImageSource == null)
                    continue;
                surface.Items.Add(new Item
                {
                    Kind = ItemKind.Toolbar,
                    Element = toolbar,
                    Toolbar = toolbar,
                    Text = OneLine(toolbar.Text) is string t && t.Length > 0 ? t : FileOf(toolbar.IconImageSource) ?? _names.NameOf(toolbar) ?? "toolbar",
                    Disabled = !toolbar.IsEnabled,
                });
            }
            surface.Visible.Add(page);
            foreach (var child in ChildrenOf(page))
                Walk(child, surface, surface.Items, null);
        }

        private void Walk(Element e, Surface surface, List<Item> output, RowRef row)
        {
            // An element is read whenever it and every element above it have IsVisible set. Unlike
            // a phone's screen, this takes no account of Opacity, size, clipping, overlap or
            // scroll position, so content scrolled out of view or covered by another view is still
            // listed here and can still be reached by a command.
            if (e is VisualElement ve && !ve.IsVisible)
                return;
            _names.AddScope(e);
            surface.Visible.Add(e);
            if (row != null)
                surface.RowOf[e] = row;

            switch (e)
            {
                case Label label:
                {
                    var text = LabelText(label);
                    if (text.Length > 0)
                        output.Add(new Item { Kind = ItemKind.Label, Element = e, Text = text });
                    return;
                }
                case Entry entry:
                    // A password entry with text always shows a fixed "***" whatever its length,
                    // where a phone draws one masking dot per character.
                    output.Add(new Item { Kind = ItemKind.Entry, Element = e, Name = EntryName(entry), Text = entry.IsPassword && !string.IsNullOrEmpty(entry.Text) ? "***" : OneLine(entry.Text), Disabled = !entry.IsEnabled || entry.IsReadOnly });
                    return;
                case Editor editor:
                    output.Add(new Item { Kind = ItemKind.Editor, Element = e, Name = EntryName(editor), Text = OneLine(editor.Text), Disabled = !editor.IsEnabled || editor.IsReadOnly });
                    return;
                case SearchBar search:
                    output.Add(new Item { Kind = ItemKind.Search, Element = e, Name = EntryName(search), Text = OneLine(search.Text), Disabled = !search.IsEnabled });
                    return;
                case Button button:
                    output.Add(new Item { Kind = ItemKind.Button, Element = e, Text = ButtonText(button), Disabled = !button.IsEnabled });
                    return;
                case ImageButton imageButton:
                    output.Add(new Item { Kind = ItemKind.Button, Element = e, Text = ImageButtonName(imageButton), Disabled = !imageButton.IsEnabled });
                    return;
                case Switch sw:
                    output.Add(new Item { Kind = ItemKind.Switch, Element = e, Name = ToggleName(e), Text = sw.IsToggled ? "on" : "off", Disabled = !sw.IsEnabled });
                    return;
                case CheckBox cb:
                    output.Add(new Item { Kind = ItemKind.CheckBox, Element = e, Name = ToggleName(e), Text = cb.IsChecked ? "on" : "off", Disabled = !cb.IsEnabled });
                    return;
                case Picker picker:
                    output.Add(new Item { Kind = ItemKind.Picker, Element = e, Name = PickerName(picker), Text = picker.SelectedIndex >= 0 && picker.SelectedIndex < picker.Items.Count ? OneLine(picker.Items[picker.SelectedIndex]) : "", Disabled = !picker.IsEnabled });
                    return;
                case DatePicker date:
                    // The date is always written as yyyy-MM-dd, whatever the picker's Format; a
                    // phone shows it in the picker's Format, which is "d" by default and follows
                    // the device's culture.
                    output.Add(new Item { Kind = ItemKind.Date, Element = e, Name = PlainName(e, "date"), Text = date.Date.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture), Disabled = !date.IsEnabled });
                    return;
                case TimePicker time:
                    // The time is always written as HH:mm, whatever the picker's Format; a phone
                    // shows it in the picker's Format, which is "t" by default and follows the
                    // device's culture.
                    output.Add(new Item { Kind = ItemKind.Time, Element = e, Name = PlainName(e, "time"), Text = new DateTime(1, 1, 1).Add(time.Time).ToString("HH:mm", CultureInfo.InvariantCulture), Disabled = !time.IsEnabled });
                    return;
                case ActivityIndicator busy:
                    if (busy.IsRunning)
                        output.Add(new Item { Kind = ItemKind.Busy, Element = e });
                    return;
                case WebView web:
                    output.Add(new Item { Kind = ItemKind.Web, Element = e, Text = WebUrl(web) });
                    return;
                case Image image:
                    if (HasTap(image))
                        output.Add(new Item { Kind = ItemKind.Image, Element = e, Text = FileOf(image.Source) ?? _names.NameOf(e) ?? "image" });
                    return;
                case ListView listView:
                    ReadListView(listView, surface, output);
                    return;
                case ItemsView itemsView:
                    ReadItemsView(itemsView, surface, output, row);
                    return;
            }

            if (IsCustomToggle(e, out var on))
            {
                output.Add(new Item { Kind = ItemKind.CheckBox, Element = e, Name = ToggleName(e), Text = on ? "on" : "off", Disabled = e is VisualElement v1 && !v1.IsEnabled });
                return;
            }
            if (IsCustomButton(e, out var customText))
            {
                output.Add(new Item { Kind = ItemKind.Button, Element = e, Text = customText, Disabled = e is VisualElement v2 && !v2.IsEnabled });
                return;
            }
            if (PinsOf(e) is IEnumerable pins)
            {
                ReadMap(e, pins, output);
                return;
            }

            var content = new List<Item>();
            foreach (var child in ChildrenOf(e))
                Walk(child, surface, content, row);

            // A tappable element whose content shows no text: name it so it can be seen and tapped.
            if (HasTap(e) && !content.Any(i => i.Kind != ItemKind.Image && i.Kind != ItemKind.Tap && i.Kind != ItemKind.Busy))
                output.Add(new Item { Kind = ItemKind.Tap, Element = e, Name = TapName(e) });
            output.AddRange(content);
        }

        private void ReadListView(ListView listView, Surface surface, List<Item> output)
        {
            var controller = (IListViewController)listView;
            if (controller.HeaderElement is Element header)
                Walk(header, surface, output, null);

            var list = new Item { Kind = ItemKind.List, Element = listView, Name = ListName(listView), Children = new List<Item>() };
            output.Add(list);
            var templated = ((ITemplatedItemsView<Cell>)listView).TemplatedItems;
            var index = 0;
            if (!listView.IsGroupingEnabled)
            {
                // Every templated item becomes a row, so the whole list is read at once. A
                // ListView on a phone only creates the cells near its visible part, and the rest
                // are reached by scrolling.
                for (var i = 0; i < templated.Count; i++)
                    list.Children.Add(ReadCellRow(listView, templated[i], 0, i, false, index++, surface));
            }
            else
            {
                for (var g = 0; g < templated.Count; g++)
                {
                    var group = templated.GetGroup(g);
                    var headerCell = group.HeaderContent;
                    var headerText = headerCell != null ? CellText(headerCell, surface, null, out _) : OneLine(group.ItemsSource?.ToString());
                    list.Children.Add(new Item { Kind = ItemKind.Group, Text = headerText });
                    for (var i = 0; i < group.Count; i++)
                        list.Children.Add(ReadCellRow(listView, group[i], g, i, true, index++, surface));
                }
            }
            if (index == 0)
                list.Children.Add(new Item { Kind = ItemKind.Empty });

            if (controller.FooterElement is Element footer)
                Walk(footer, surface, output, null);
        }

        private Item ReadCellRow(ListView listView, Cell cell, int group, int inGroup, bool grouped, int index, Surface surface)
        {
            var rowRef = new RowRef { ListView = listView, Group = group, InGroup = inGroup, Grouped = grouped, Cell = cell, Item = cell?.BindingContext };
            var text = CellText(cell, surface, rowRef, out var content);
            var selected = listView.SelectedItem != null && Equals(listView.SelectedItem, rowRef.Item);
            return new Item { Kind = ItemKind.Row, Element = cell, Index = index, Row = rowRef, Text = text, Children = content, Note = selected ? " (selected)" : null };
        }

        private string CellText(Cell cell, Surface surface, RowRef row, out List<Item> content)
        {
            content = new List<Item>();
            switch (cell)
            {
                case null:
                    return "";
                case ViewCell viewCell:
                    _names.AddScope(viewCell);
                    if (viewCell.View != null)
                        Walk(viewCell.View, surface, content, row);
                    return RowText(content);
                case SwitchCell switchCell:
                    return JoinParts(OneLine(switchCell.Text), switchCell.On ? "on" : "off");
                case EntryCell entryCell:
                    return JoinParts(OneLine(entryCell.Label), OneLine(entryCell.Text));
                case TextCell textCell:
                    return JoinParts(OneLine(textCell.Text), OneLine(textCell.Detail));
                default:
                    return OneLine(cell.BindingContext?.ToString());
            }
        }

        private void ReadItemsView(ItemsView itemsView, Surface surface, List<Item> output, RowRef outerRow)
        {
            var header = ItemsViewPart(itemsView, "Header", "HeaderTemplate");
            if (header != null)
                Walk(header, surface, output, outerRow);

            var list = new Item { Kind = ItemKind.List, Element = itemsView, Name = ListName(itemsView), Children = new List<Item>() };
            output.Add(list);
            var cache = RowViews.GetValue(itemsView, _ => new RowViewCache());
            var used = new List<KeyValuePair<object, View>>();
            var grouped = itemsView is GroupableItemsView gv && gv.IsGrouped;
            var index = 0;
            var source = itemsView.ItemsSource?.Cast<object>().ToList() ?? new List<object>();

            if (!grouped)
            {
                // A view is made from the ItemTemplate for every item of ItemsSource, so every row
                // is present at once. A CollectionView on a phone only realizes the items near its
                // visible area, and a CarouselView shows its current item rather than a list.
                for (var i = 0; i < source.Count; i++)
                    list.Children.Add(ReadItemRow(itemsView, source[i], 0, i, false, index++, surface, cache, used));
            }
            else
            {
                var groupHeaderTemplate = ((GroupableItemsView)itemsView).GroupHeaderTemplate;
                for (var g = 0; g < source.Count; g++)
                {
                    var groupItem = source[g];
                    var headerText = OneLine(groupItem?.ToString());
                    if (groupHeaderTemplate != null)
                    {
                        var view = cache.ViewFor(("header", groupItem), () => MakeView(groupHeaderTemplate, groupItem, itemsView), used);
                        var content = new List<Item>();
                        if (view != null)
                            Walk(view, surface, content, null);
                        headerText = RowText(content);
                    }
                    list.Children.Add(new Item { Kind = ItemKind.Group, Text = headerText });
                    var members = (groupItem as IEnumerable)?.Cast<object>().ToList() ?? new List<object>();
                    for (var i = 0; i < members.Count; i++)
                        list.Children.Add(ReadItemRow(itemsView, members[i], g, i, true, index++, surface, cache, used));
                }
            }
            cache.Keep(itemsView, used);

            if (index == 0)
            {
                var empty = itemsView.EmptyView;
                var emptyItem = new Item { Kind = ItemKind.Empty };
                if (empty is View emptyView)
                {
                    var content = new List<Item>();
                    Walk(emptyView, surface, content, null);
                    emptyItem.Text = RowText(content);
                }
                else if (empty != null)
                {
                    emptyItem.Text = OneLine(empty.ToString());
                }
                list.Children.Add(emptyItem);
            }

            var footer = ItemsViewPart(itemsView, "Footer", "FooterTemplate");
            if (footer != null)
                Walk(footer, surface, output, outerRow);
        }

        private Item ReadItemRow(ItemsView itemsView, object item, int group, int inGroup, bool grouped, int index, Surface surface, RowViewCache cache, List<KeyValuePair<object, View>> used)
        {
            var rowRef = new RowRef { ItemsView = itemsView, Group = group, InGroup = inGroup, Grouped = grouped, Item = item };
            var row = new Item { Kind = ItemKind.Row, Index = index, Row = rowRef, Children = new List<Item>() };
            if (itemsView.ItemTemplate == null)
            {
                row.Text = OneLine(item?.ToString());
            }
            else
            {
                rowRef.View = cache.ViewFor(item, () => MakeView(itemsView.ItemTemplate, item, itemsView), used);
                row.Element = rowRef.View;
                if (rowRef.View != null)
                    Walk(rowRef.View, surface, row.Children, rowRef);
                row.Text = RowText(row.Children);
            }

            switch (itemsView)
            {
                case SelectableItemsView selectable when selectable.SelectionMode == SelectionMode.Single:
                    if (selectable.SelectedItem != null && Equals(selectable.SelectedItem, item))
                        row.Note = " (selected)";
                    break;
                case SelectableItemsView selectable when selectable.SelectionMode == SelectionMode.Multiple:
                    if (selectable.SelectedItems != null && selectable.SelectedItems.Contains(item))
                        row.Note = " (selected)";
                    break;
                case CarouselView carousel:
                    if (carousel.CurrentItem != null && Equals(carousel.CurrentItem, item))
                        row.Note = " (current)";
                    break;
            }
            return row;
        }

        private static View MakeView(DataTemplate template, object item, ItemsView itemsView)
        {
            var chosen = template is DataTemplateSelector selector ? selector.SelectTemplate(item, itemsView) : template;
            var content = chosen?.CreateContent();
            var view = content as View ?? (content as ViewCell)?.View;
            if (view == null)
                return null;
            view.BindingContext = item;
            itemsView.AddLogicalChild(view);
            return view;
        }

        /// <summary>The Header/Footer of an ItemsView as a view (made from its template when it is data).</summary>
        private static View ItemsViewPart(ItemsView itemsView, string part, string templatePart)
        {
            if (!(itemsView is StructuredItemsView structured))
                return null;
            var value = part == "Header" ? structured.Header : structured.Footer;
            var template = templatePart == "HeaderTemplate" ? structured.HeaderTemplate : structured.FooterTemplate;
            if (value is View view)
            {
                if (view.Parent == null)
                    itemsView.AddLogicalChild(view);
                return view;
            }
            if (value == null)
                return null;
            if (template == null)
                return new Label { Text = value.ToString() };
            return RowViews.GetValue(itemsView, _ => new RowViewCache()).Part(part, value, () => MakeView(template, value, itemsView));
        }

        private void ReadMap(Element map, IEnumerable pins, List<Item> output)
        {
            var item = new Item { Kind = ItemKind.Map, Element = map, Name = PlainName(map, "map"), Children = new List<Item>() };
            var index = 0;
            foreach (var pin in pins)
            {
                var label = pin?.GetType().GetProperty("Label")?.GetValue(pin) as string;
                var address = pin?.GetType().GetProperty("Address")?.GetValue(pin) as string;
                item.Children.Add(new Item { Kind = ItemKind.Row, Index = index++, Text = JoinParts(OneLine(label), OneLine(address)) });
            }
            item.Text = index == 1 ? "1 pin" : index.ToString(CultureInfo.InvariantCulture) + " pins";
            output.Add(item);
        }

        private static IEnumerable PinsOf(Element e)
        {
            if (!(e is View) || e.GetType().Assembly == typeof(View).Assembly)
                return null;
            var prop = e.GetType().GetProperty("Pins", BindingFlags.Public | BindingFlags.Instance);
            return prop != null && typeof(IEnumerable).IsAssignableFrom(prop.PropertyType) ? prop.GetValue(e) as IEnumerable : null;
        }

        /// <summary>The text of a list row: its labels joined by " | ", buttons in brackets, switches with their state.</summary>
        private static string RowText(IEnumerable<Item> content)
        {
            var parts = new List<string>();
            foreach (var item in content)
            {
                switch (item.Kind)
                {
                    case ItemKind.Label: parts.Add(item.Text); break;
                    case ItemKind.Button: parts.Add("[" + item.Text + "]"); break;
                    case ItemKind.Switch:
                    case ItemKind.CheckBox:
                    case ItemKind.Picker:
                    case ItemKind.Entry:
                    case ItemKind.Editor: parts.Add(item.Name + ": " + item.Text); break;
                }
            }
            return string.Join(" | ", parts);
        }

        private static string JoinParts(params string[] parts) => string.Join(" | ", parts.Where(p => !string.IsNullOrEmpty(p)));

        // ---------------------------------------------------------------- children, names, texts

        /// <summary>The visual children in reading order (a Grid's by row, then column).</summary>
        public static IEnumerable<Element> ChildrenOf(Element e)
        {
            IEnumerable<Element> children = ((IElementController)e).LogicalChildren.Where(c => c is VisualElement);
            // Outside a Grid, children keep the order of LogicalChildren. That order can differ
            // from where a layout such as AbsoluteLayout, or a FlexLayout with a reversed
            // direction, places them on screen.
            if (e is Grid)
                children = children.Select((c, i) => (c, i)).OrderBy(t => Grid.GetRow(t.c)).ThenBy(t => Grid.GetColumn(t.c)).ThenBy(t => t.i).Select(t => t.c);
            return children.ToList();
        }

        public static bool HasTap(Element e) => e is View v && v.GestureRecognizers.OfType<TapGestureRecognizer>().Any();

        public static string LabelText(Label label)
        {
            if (label.FormattedText != null && label.FormattedText.Spans.Count > 0)
                return OneLine(string.Concat(label.FormattedText.Spans.Select(s => s.Text)));
            return OneLine(label.Text);
        }

        /// <summary>Text on one line: trimmed, line breaks written as \n.</summary>
        public static string OneLine(string text)
        {
            if (string.IsNullOrEmpty(text))
                return "";
            return text.Trim().Replace("\r\n", "\n").Replace('\r', '\n').Replace("\n", "\\n");
        }

        /// <summary>The file name behind an image source ("logo.png"), the address of a URI source, or a font glyph's name.</summary>
        public static string FileOf(ImageSource source)
        {
            switch (source)
            {
                case FileImageSource file: return file.File;
                case UriImageSource uri: return uri.Uri?.ToString();
                case FontImageSource font:
                    return "glyph " + string.Join(" ", (font.Glyph ?? "").Select(c => ((int)c).ToString("x4", CultureInfo.InvariantCulture)));
                case null: return null;
                default: return source.GetType().Name;
            }
        }

        private string ButtonText(Button button)
        {
            var text = OneLine(button.Text);
            if (text.Length > 0)
                return text;
            return _names.NameOf(button) ?? FileOf(button.ImageSource) ?? BindingPath(button, Button.CommandProperty) ?? "button";
        }

        private string ImageButtonName(ImageButton button) =>
            _names.NameOf(button) ?? BindingPath(button, ImageButton.CommandProperty) ?? FileOf(button.Source) ?? "button";

        private string EntryName(InputView input)
        {
            var placeholder = input switch
            {
                Entry entry => entry.Placeholder,
                Editor editor => editor.Placeholder,
                SearchBar search => search.Placeholder,
                _ => null,
            };
            return _names.NameOf(input) ?? (string.IsNullOrWhiteSpace(placeholder) ? null : OneLine(placeholder)) ?? BindingPath(input, input is SearchBar ? SearchBar.TextProperty : input is Editor ? Editor.TextProperty : Entry.TextProperty) ?? "entry";
        }

        private string PickerName(Picker picker) =>
            _names.NameOf(picker) ?? (string.IsNullOrWhiteSpace(picker.Title) ? null : OneLine(picker.Title)) ?? BindingPath(picker, Picker.SelectedItemProperty) ?? BindingPath(picker, Picker.SelectedIndexProperty) ?? "picker";

        private string ToggleName(Element e)
        {
            var name = _names.NameOf(e);
            if (name != null)
                return name;
            var text = e.GetType().GetProperty("Text", BindingFlags.Public | BindingFlags.Instance)?.GetValue(e) as string;
            if (!string.IsNullOrWhiteSpace(text))
                return OneLine(text);
            return BindingPath(e as BindableObject, e is Switch ? Switch.IsToggledProperty : e is CheckBox ? CheckBox.IsCheckedProperty : null) ?? (e is Switch ? "switch" : "checkbox");
        }

        private string ListName(Element list)
        {
            return _names.NameOf(list)
                   ?? BindingPath(list as BindableObject, list is ListView ? ListView.ItemsSourceProperty : ItemsView.ItemsSourceProperty)
                   ?? "-";
        }

        private string PlainName(Element e, string fallback) => _names.NameOf(e) ?? fallback;

        /// <summary>The name of a tappable element without text: its x:Name, its gesture's command, or its image.</summary>
        private string TapName(Element e)
        {
            var name = _names.NameOf(e);
            if (name != null)
                return name;
            var tap = ((View)e).GestureRecognizers.OfType<TapGestureRecognizer>().First();
            var path = BindingPath(tap, TapGestureRecognizer.CommandProperty);
            if (path != null)
                return path;
            var image = Descendants(e).OfType<Image>().FirstOrDefault(i => i.IsVisible && i.Source != null);
            if (image != null)
                return FileOf(image.Source);
            return e.GetType().Name;
        }

        private static IEnumerable<Element> Descendants(Element e)
        {
            foreach (var child in ChildrenOf(e))
            {
                yield return child;
                foreach (var grandChild in Descendants(child))
                    yield return grandChild;
            }
        }

        private string WebUrl(WebView web)
        {
            var url = _phone?.NativeUrl(web);
            if (!string.IsNullOrEmpty(url))
                return url;
            if (web.GetType().GetProperty("Uri", BindingFlags.Public | BindingFlags.Instance)?.GetValue(web) is string uri && uri.Length > 0)
                return uri;
            switch (web.Source)
            {
                case UrlWebViewSource source: return source.Url ?? "";
                case HtmlWebViewSource _: return "(html)";
                default: return "";
            }
        }

        /// <summary>A control of the app (not of Xamarin.Forms) with a bool IsChecked/IsToggled: a toggle.</summary>
        private static bool IsCustomToggle(Element e, out bool on)
        {
            on = false;
            if (e.GetType().Assembly == typeof(Element).Assembly)
                return false;
            var prop = e.GetType().GetProperty("IsChecked", BindingFlags.Public | BindingFlags.Instance)
                       ?? e.GetType().GetProperty("IsToggled", BindingFlags.Public | BindingFlags.Instance);
            if (prop == null || prop.PropertyType != typeof(bool))
                return false;
            on = (bool)prop.GetValue(e);
            return true;
        }

        /// <summary>
        /// A control of the app (not of Xamarin.Forms) with a Text and a Command, tapped through a
        /// gesture on itself: a button (e.g. NORROVIO.Controls.PrimaryButton).
        /// </summary>
        private static bool IsCustomButton(Element e, out string text)
        {
            text = null;
            if (e.GetType().Assembly == typeof(Element).Assembly || !HasTap(e))
                return false;
            var textProp = e.GetType().GetProperty("Text", BindingFlags.Public | BindingFlags.Instance);
            var commandProp = e.GetType().GetProperty("Command", BindingFlags.Public | BindingFlags.Instance);
            if (textProp == null || textProp.PropertyType != typeof(string) || commandProp == null || !typeof(ICommand).IsAssignableFrom(commandProp.PropertyType))
                return false;
            text = OneLine(textProp.GetValue(e) as string);
            if (text.Length == 0)
                return false;
            return true;
        }

        /// <summary>The text a person reads on an element (labels, buttons, the app's text controls).</summary>
        public static string TextOf(Element e)
        {
            switch (e)
            {
                case Label label: return LabelText(label);
                case Button button: return OneLine(button.Text);
                case Entry entry: return OneLine(entry.Text);
                case Editor editor: return OneLine(editor.Text);
            }
            if (e != null && e.GetType().Assembly != typeof(Element).Assembly && e.GetType().GetProperty("Text", BindingFlags.Public | BindingFlags.Instance)?.GetValue(e) is string text)
                return OneLine(text);
            return null;
        }

        /// <summary>All the names an element answers to: its x:Names (outer scope first), AutomationId, StyleId.</summary>
        public IEnumerable<string> NamesOf(Element e)
        {
            foreach (var n in _names.All(e))
                yield return n;
            if (!string.IsNullOrEmpty(e.AutomationId))
                yield return e.AutomationId;
            if (!string.IsNullOrEmpty(e.StyleId))
                yield return e.StyleId;
        }

        public string NameOf(Element e) => _names.NameOf(e);

        /// <summary>The path of the Binding on a property ("Vehicles" for ItemsSource="{Binding Vehicles}"), or null.</summary>
        public static string BindingPath(BindableObject o, BindableProperty p)
        {
            if (o == null || p == null)
                return null;
            try
            {
                var context = GetContextMethod?.Invoke(o, new object[] { p });
                if (context == null)
                    return null;
                var binding = context.GetType().GetField("Binding", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance)?.GetValue(context);
                var path = (binding as Binding)?.Path;
                return string.IsNullOrEmpty(path) || path == "." ? null : path;
            }
            catch (Exception)
            {
                return null;
            }
        }

        private static readonly MethodInfo GetContextMethod =
            typeof(BindableObject).GetMethod("GetContext", BindingFlags.NonPublic | BindingFlags.Instance, null, new[] { typeof(BindableProperty) }, null);

        // ---------------------------------------------------------------- CollectionView rows

        /// <summary>The views made for an ItemsView's items, kept while the items stay (so state and taps persist).</summary>
        private static readonly ConditionalWeakTable<ItemsView, RowViewCache> RowViews = new ConditionalWeakTable<ItemsView, RowViewCache>();

        private sealed class RowViewCache
        {
            private List<KeyValuePair<object, View>> _views = new List<KeyValuePair<object, View>>();
            private readonly Dictionary<string, KeyValuePair<object, View>> _parts = new Dictionary<string, KeyValuePair<object, View>>();

            public View ViewFor(object key, Func<View> make, List<KeyValuePair<object, View>> used)
            {
                var found = _views.FindIndex(p => SameKey(p.Key, key));
                View view;
                if (found >= 0)
                {
                    view = _views[found].Value;
                    _views.RemoveAt(found);
                }
                else
                {
                    view = make();
                }
                used.Add(new KeyValuePair<object, View>(key, view));
                return view;
            }

            public View Part(string part, object value, Func<View> make)
            {
                if (_parts.TryGetValue(part, out var kept) && SameKey(kept.Key, value))
                    return kept.Value;
                var view = make();
                _parts[part] = new KeyValuePair<object, View>(value, view);
                return view;
            }

            /// <summary>Keeps the views used this time; the others leave the ItemsView.</summary>
            public void Keep(ItemsView itemsView, List<KeyValuePair<object, View>> used)
            {
                foreach (var gone in _views)
                    if (gone.Value != null)
                        itemsView.RemoveLogicalChild(gone.Value);
                _views = used;
            }

            private static bool SameKey(object a, object b)
            {
                if (a is ValueTuple<string, object> ta && b is ValueTuple<string, object> tb)
                    return ta.Item1 == tb.Item1 && ReferenceEquals(ta.Item2, tb.Item2);
                return ReferenceEquals(a, b) || (a != null && !(a is ValueTuple<string, object>) && a.GetType().IsValueType && a.Equals(b)) || (a is string sa && b is string sb && sa == sb);
            }
        }

        // ---------------------------------------------------------------- x:Name

        /// <summary>
        /// x:Names of elements: read from each XAML name scope met (the page's first, so the page's
        /// name for a control wins over the control's name for itself) and from the fields of the
        /// app's own classes (XAML fields are private fields named after x:Name).
        /// </summary>
        private sealed class Names
        {
            private readonly Dictionary<Element, List<string>> _names = new Dictionary<Element, List<string>>();
            private readonly HashSet<object> _scanned = new HashSet<object>();

            public void AddScope(Element root)
            {
                if (root == null || !_scanned.Add(root))
                    return;
                var scope = NameScope.GetNameScope(root);
                if (scope != null)
                {
                    foreach (var field in scope.GetType().GetFields(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public))
                    {
                        if (field.GetValue(scope) is IDictionary<string, object> map)
                            foreach (var pair in map.OrderBy(p => p.Key, StringComparer.Ordinal))
                                if (pair.Value is Element named)
                                    Add(named, pair.Key);
                    }
                }

                var type = root.GetType();
                if (type.Assembly == typeof(Element).Assembly)
                    return;
                for (var t = type; t != null && t.Assembly != typeof(Element).Assembly; t = t.BaseType)
                {
                    foreach (var field in t.GetFields(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.DeclaredOnly))
                    {
                        if (!typeof(Element).IsAssignableFrom(field.FieldType) || field.Name.Contains("<"))
                            continue;
                        if (field.GetValue(root) is Element named && !ReferenceEquals(named, root))
                            Add(named, field.Name);
                    }
                }
            }

            private void Add(Element e, string name)
            {
                if (!_names.TryGetValue(e, out var list))
                    _names[e] = list = new List<string>();
                if (!list.Contains(name))
                    list.Add(name);
            }

            public IEnumerable<string> All(Element e) => e != null && _names.TryGetValue(e, out var list) ? list : Enumerable.Empty<string>();

            /// <summary>x:Name, else AutomationId, else StyleId; null when the element has none.</summary>
            public string NameOf(Element e)
            {
                if (e == null)
                    return null;
                var first = All(e).FirstOrDefault();
                if (first != null)
                    return first;
                if (!string.IsNullOrEmpty(e.AutomationId))
                    return e.AutomationId;
                if (!string.IsNullOrEmpty(e.StyleId))
                    return e.StyleId;
                return null;
            }
        }
    }
}
