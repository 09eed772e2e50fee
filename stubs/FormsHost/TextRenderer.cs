// Headless host: the text-mode renderer of the top page.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Runtime.CompilerServices;
using RenraRix.ViewModels.CustomMap;
using Xamarin.Forms;
using Xamarin.Forms.Maps;

namespace RenraRix.FormsHost
{
    /// <summary>
    /// The text-mode renderer: the top page (type and title) and its visible elements in layout
    /// order, one a line, each with what a tap, typing or picking does to it.
    /// </summary>
    sealed class TextRenderer
    {
        /// <summary>
        /// The views built from an ItemsView's template, one an item, kept while the item is shown.
        /// </summary>
        static readonly ConditionalWeakTable<ItemsView, Dictionary<object, View>> itemViews = new ConditionalWeakTable<ItemsView, Dictionary<object, View>>();

        /// <summary>
        /// The rows each ListView showed at the last rendering. A row newly shown gets the list's
        /// ItemAppearing, as a phone raises it once it draws the row: once while it stays shown.
        /// </summary>
        static Dictionary<ListView, HashSet<object>> shownRows = new Dictionary<ListView, HashSet<object>>();

        readonly Dictionary<ListView, HashSet<object>> rows = new Dictionary<ListView, HashSet<object>>();
        readonly List<ScreenLine> lines = new List<ScreenLine>();
        int depth;
        bool itemStart;

        /// <summary>
        /// The chain runs from the window's page (main page or top modal) to the page on top.
        /// </summary>
        public static List<ScreenLine> Render(IReadOnlyList<Page> chain, Dialogs dialogs)
        {
            var renderer = new TextRenderer();
            if (chain.Count > 0)
            {
                renderer.RenderPage(chain);
            }
            shownRows = renderer.rows;
            renderer.lines.AddRange(dialogs.Lines());
            return renderer.lines;
        }

        void RenderPage(IReadOnlyList<Page> chain)
        {
            var page = chain[chain.Count - 1];
            Add(new ScreenLine("==", page.GetType().Name + (string.IsNullOrEmpty(page.Title) ? string.Empty : " \"" + page.Title + "\"")));
            foreach (var tabs in chain.OfType<MultiPage<Page>>())
            {
                foreach (var child in tabs.Children)
                {
                    Add(new ScreenLine("tab", child.Title) { Value = child == tabs.CurrentPage ? "selected" : null, Tap = () => tabs.CurrentPage = child });
                }
            }
            foreach (var item in page.ToolbarItems.Where(i => !string.IsNullOrEmpty(i.Text)))
            {
                Add(new ScreenLine("toolbar", item.Text) { Tap = ((IMenuItemController)item).Activate, Enabled = item.IsEnabled });
            }
            if (page is ContentPage content)
            {
                Walk(content.Content, null);
            }
        }

        /// <summary>
        /// An element and its children; a tap on an element without a tap of its own goes to the
        /// nearest enclosing one (a tap gesture, a list item).
        /// </summary>
        void Walk(Element element, Action enclosingTap)
        {
            if (element == null || element is VisualElement visual && (!visual.IsVisible || visual.Opacity == 0))
            {
                return;
            }
            var tap = element is View view ? GestureTap(view) ?? enclosingTap : enclosingTap;
            var enabled = !(element is VisualElement ve) || ve.IsEnabled;
            switch (element)
            {
                case Label label:
                    var text = LabelText(label);
                    if (text.Length > 0)
                    {
                        Add(new ScreenLine("label", text) { Tap = tap ?? SpanTap(label) });
                    }
                    return;
                case Button button:
                    // A tap sends only Clicked in this stub; a phone's button also sends Pressed
                    // and Released as the finger goes down and up.
                    Add(new ScreenLine("button", string.IsNullOrEmpty(button.Text) ? SourceText(button.ImageSource) : Transform(button.Text, button.TextTransform)) { Tap = button.SendClicked, Enabled = enabled });
                    return;
                case ImageButton imageButton:
                    Add(new ScreenLine("button", SourceText(imageButton.Source)) { Tap = imageButton.SendClicked, Enabled = enabled });
                    return;
                case Entry entry:
                    // Entering a value sets the whole text at once through Type, so the entry's
                    // TextChanged fires once with the full value, where a phone's keyboard changes
                    // the text one keystroke at a time.
                    Add(new ScreenLine("entry", Name(entry.Placeholder)) { Value = entry.IsPassword ? new string('*', (entry.Text ?? string.Empty).Length) : entry.Text ?? string.Empty, Enter = value => Type(entry, value), Return = entry.SendCompleted, Enabled = enabled && !entry.IsReadOnly });
                    return;
                case Editor editor:
                    Add(new ScreenLine("editor", Name(editor.Placeholder)) { Value = editor.Text ?? string.Empty, Enter = value => Type(editor, value), Enabled = enabled && !editor.IsReadOnly });
                    return;
                case SearchBar search:
                    Add(new ScreenLine("search", Name(search.Placeholder)) { Value = search.Text ?? string.Empty, Enter = value => Type(search, value), Return = search.OnSearchButtonPressed, Enabled = enabled });
                    return;
                case Switch toggle:
                    Add(new ScreenLine("switch", Name(null)) { Value = toggle.IsToggled ? "on" : "off", Tap = () => toggle.IsToggled = !toggle.IsToggled, Enabled = enabled });
                    return;
                case CheckBox check:
                    Add(new ScreenLine("check", Name(null)) { Value = check.IsChecked ? "on" : "off", Tap = () => check.IsChecked = !check.IsChecked, Enabled = enabled });
                    return;
                case Picker picker:
                    Add(new ScreenLine("picker", Name(picker.Title)) { Value = picker.SelectedIndex >= 0 && picker.SelectedIndex < picker.Items.Count ? picker.Items[picker.SelectedIndex] : string.Empty, Enter = value => Pick(picker, value), Enabled = enabled });
                    return;
                case DatePicker date:
                    // The typed text is parsed with the invariant culture and set directly; a
                    // phone instead shows its own date dialog for the user to pick from.
                    Add(new ScreenLine("date", Name(null, "date")) { Value = date.Date.ToString(date.Format), Enter = value => date.Date = DateTime.Parse(value, CultureInfo.InvariantCulture), Enabled = enabled });
                    return;
                case TimePicker time:
                    Add(new ScreenLine("time", Name(null, "time")) { Value = DateTime.Today.Add(time.Time).ToString(time.Format), Enter = value => time.Time = TimeSpan.Parse(value, CultureInfo.InvariantCulture), Enabled = enabled });
                    return;
                case ActivityIndicator indicator:
                    if (indicator.IsRunning)
                    {
                        Add(new ScreenLine("busy", string.Empty));
                    }
                    return;
                case WebView web:
                    Add(new ScreenLine("web", web.Source is UrlWebViewSource url ? url.Url : web.Source is HtmlWebViewSource ? "(html)" : string.Empty) { Enter = link => Follow(web, link) });
                    return;
                case Image image:
                    if (tap != null)
                    {
                        Add(new ScreenLine("image", SourceText(image.Source)) { Tap = tap });
                    }
                    return;
                case Map map:
                    RenderMap(map);
                    return;
                case ListView list:
                    RenderList(list);
                    return;
                case ItemsView items:
                    RenderItems(items, tap);
                    return;
            }
            if (element is ILayoutController layout)
            {
                IEnumerable<Element> children = layout.Children;
                if (element is Grid)
                {
                    children = children.OrderBy(c => Grid.GetRow(c)).ThenBy(c => Grid.GetColumn(c));
                }
                foreach (var child in children.ToList())
                {
                    Walk(child, tap);
                }
            }
        }

        /// <summary>
        /// A map: its centre, then its pins; the app's own maps (ViewModels.CustomMap) have their pins
        /// in CustomPins, and a tap on one does what their platform renderers do on a marker tap.
        /// </summary>
        void RenderMap(Map map)
        {
            var centre = map.VisibleRegion?.Center;
            Add(new ScreenLine("map", centre == null ? string.Empty : FormattableString.Invariant($"{centre.Value.Latitude:0.####},{centre.Value.Longitude:0.####}")));
            foreach (var pin in map.Pins)
            {
                Add(new ScreenLine("pin", pin.Label) { Value = pin.Address });
            }
            IEnumerable<CustomPin> custom = null;
            Action<string> tapped = null;
            switch (map)
            {
                case CustomCircleMapOverlay circle:
                    custom = circle.CustomPins;
                    tapped = id => { circle.SelectedPinId = id; circle.IsPinClicked = true; };
                    break;
                case CustomMap customMap:
                    custom = customMap.CustomPins;
                    tapped = id => { customMap.SelectedPinId = id; customMap.IsPinClicked = true; };
                    break;
            }
            foreach (var pin in custom ?? Enumerable.Empty<CustomPin>())
            {
                var id = pin.Id;
                Add(new ScreenLine("pin", pin.Pin?.Label) { Value = pin.Pin?.Address, Tap = () => tapped(id) });
            }
        }

        void RenderList(ListView list)
        {
            RenderHeader(list.Header);
            var templated = ((ITemplatedItemsView<Cell>)list).TemplatedItems;
            if (list.IsGroupingEnabled)
            {
                for (int g = 0; g < templated.Count; g++)
                {
                    var group = templated.GetGroup(g);
                    if (group.HeaderContent != null)
                    {
                        Add(new ScreenLine("group", CellText(group.HeaderContent)));
                    }
                    for (int i = 0; i < group.Count; i++)
                    {
                        int groupIndex = g, index = i;
                        var cell = group[i];
                        Appear(list, cell);
                        RenderItem(cell, () => list.NotifyRowTapped(groupIndex, index, cell));
                    }
                }
            }
            else
            {
                // Every row of the list is drawn, not only those a phone's screen would hold, so
                // each row of a long list gets ItemAppearing at its first rendering, where a phone
                // raises it only as a row scrolls into view.
                for (int i = 0; i < templated.Count; i++)
                {
                    int index = i;
                    var cell = templated[i];
                    Appear(list, cell);
                    RenderItem(cell, () => list.NotifyRowTapped(index, cell));
                }
            }
            RenderHeader(list.Footer);
        }

        /// <summary>
        /// A row drawn: the list raises ItemAppearing for it after this rendering, unless the row was
        /// already shown at the last one.
        /// </summary>
        void Appear(ListView list, Cell cell)
        {
            if (!rows.TryGetValue(list, out var shown))
            {
                rows[list] = shown = new HashSet<object>();
            }
            var item = cell.BindingContext;
            if (item != null && shown.Add(item) && !(shownRows.TryGetValue(list, out var before) && before.Contains(item)))
            {
                // Rows that drop out of the list at a later rendering get no ItemDisappearing in
                // this stub, unlike a phone's list, which raises it as a row leaves the screen.
                Device.BeginInvokeOnMainThread(() => list.SendCellAppearing(cell));
            }
        }

        void RenderItems(ItemsView items, Action enclosingTap)
        {
            if (items is StructuredItemsView structured)
            {
                RenderHeader(structured.Header);
            }
            // All items of the source are drawn at once, with no scrolling, so an item far down a
            // long CollectionView is listed as soon as the source holds it.
            var source = items.ItemsSource?.Cast<object>().ToList() ?? new List<object>();
            if (source.Count == 0)
            {
                RenderHeader(items.EmptyView);
            }
            var grouped = items is GroupableItemsView groupable && groupable.IsGrouped;
            foreach (var entry in source)
            {
                if (grouped)
                {
                    var header = ItemView(items, entry, ((GroupableItemsView)items).GroupHeaderTemplate);
                    RenderItem(header, entry, null);
                    foreach (var item in ((IEnumerable)entry).Cast<object>())
                    {
                        RenderItem(ItemView(items, item, items.ItemTemplate), item, Select(items, item) ?? enclosingTap);
                    }
                }
                else
                {
                    RenderItem(ItemView(items, entry, items.ItemTemplate), entry, Select(items, entry) ?? enclosingTap);
                }
            }
            if (items is StructuredItemsView withFooter)
            {
                RenderHeader(withFooter.Footer);
            }
        }

        /// <summary>
        /// A list's header, footer or empty view: a view, or an object shown as text.
        /// </summary>
        void RenderHeader(object header)
        {
            if (header is View view)
            {
                Walk(view, null);
            }
            else if (header != null)
            {
                Add(new ScreenLine("label", header.ToString()));
            }
        }

        void RenderItem(Cell cell, Action itemTap)
        {
            depth++;
            itemStart = true;
            switch (cell)
            {
                case ViewCell viewCell:
                    Walk(viewCell.View, itemTap);
                    break;
                case SwitchCell switchCell:
                    Add(new ScreenLine("switch", switchCell.Text) { Value = switchCell.On ? "on" : "off", Tap = () => switchCell.On = !switchCell.On });
                    break;
                case EntryCell entryCell:
                    Add(new ScreenLine("entry", string.IsNullOrEmpty(entryCell.Placeholder) ? entryCell.Label : entryCell.Placeholder) { Value = entryCell.Text ?? string.Empty, Enter = value => entryCell.Text = value });
                    break;
            }
            if (itemStart)
            {
                Add(new ScreenLine("item", CellText(cell)) { Tap = itemTap, Enabled = cell.IsEnabled });
            }
            itemStart = false;
            depth--;
        }

        void RenderItem(View view, object item, Action itemTap)
        {
            depth++;
            itemStart = true;
            Walk(view, itemTap);
            if (itemStart)
            {
                Add(new ScreenLine("item", item?.ToString()) { Tap = itemTap });
            }
            itemStart = false;
            depth--;
        }

        static string CellText(Cell cell)
        {
            if (cell is TextCell text)
            {
                return string.IsNullOrEmpty(text.Detail) ? text.Text : text.Text + " / " + text.Detail;
            }
            return cell.BindingContext?.ToString();
        }

        /// <summary>
        /// The view the items view's template builds for an item (null without a template).
        /// </summary>
        static View ItemView(ItemsView items, object item, DataTemplate template)
        {
            if (template is DataTemplateSelector selector)
            {
                template = selector.SelectTemplate(item, items);
            }
            if (template == null || item == null)
            {
                return null;
            }
            // One view is built for each item and kept for as long as the items view lives,
            // whereas a phone's CollectionView builds views only for the items on screen and
            // reuses them as it scrolls.
            var views = itemViews.GetOrCreateValue(items);
            if (!views.TryGetValue(item, out var view))
            {
                var content = template.CreateContent();
                view = content as View ?? (content as ViewCell)?.View;
                if (view != null)
                {
                    view.BindingContext = item;
                    view.Parent = items;
                }
                views[item] = view;
            }
            return view;
        }

        static Action Select(ItemsView items, object item)
        {
            if (items is SelectableItemsView selectable)
            {
                if (selectable.SelectionMode == SelectionMode.Single)
                {
                    return () => selectable.SelectedItem = item;
                }
                if (selectable.SelectionMode == SelectionMode.Multiple)
                {
                    return () =>
                    {
                        if (!selectable.SelectedItems.Remove(item))
                        {
                            selectable.SelectedItems.Add(item);
                        }
                    };
                }
            }
            return null;
        }

        static Action GestureTap(View view)
        {
            var taps = view.GestureRecognizers.OfType<TapGestureRecognizer>().ToList();
            var tap = taps.FirstOrDefault(t => t.NumberOfTapsRequired <= 1) ?? taps.FirstOrDefault();
            return tap == null ? null : () => tap.SendTapped(view);
        }

        /// <summary>
        /// The user follows a link of the page to an address: the web view tells the app, as a
        /// platform web view does, and unless the app cancels it shows the address.
        /// </summary>
        static void Follow(WebView web, string link)
        {
            var controller = (IWebViewController)web;
            var source = new UrlWebViewSource { Url = link };
            var navigating = new WebNavigatingEventArgs(WebNavigationEvent.NewPage, source, link);
            controller.SendNavigating(navigating);
            if (!navigating.Cancel)
            {
                ((IElementController)web).SetValueFromRenderer(WebView.SourceProperty, source);
                // No page is fetched here, yet Navigated reports Success straight away; a platform
                // web view sends Navigated only once the load has ended, with Failure when the
                // page does not load.
                controller.SendNavigated(new WebNavigatedEventArgs(WebNavigationEvent.NewPage, source, link, WebNavigationResult.Success));
            }
        }

        static Action SpanTap(Label label)
        {
            var tap = label.FormattedText?.Spans.SelectMany(s => s.GestureRecognizers.OfType<TapGestureRecognizer>()).FirstOrDefault();
            return tap == null ? null : () => tap.SendTapped(label);
        }

        static string LabelText(Label label)
        {
            var text = label.FormattedText != null ? string.Concat(label.FormattedText.Spans.Select(s => s.Text)) : label.Text;
            if (label.TextType == TextType.Html && text != null)
            {
                // An HTML label shows its text without the markup, as a phone draws it.
                text = WebUtility.HtmlDecode(System.Text.RegularExpressions.Regex.Replace(System.Text.RegularExpressions.Regex.Replace(text, "<br\\s*/?>", "\n", System.Text.RegularExpressions.RegexOptions.IgnoreCase), "<[^>]*>", string.Empty));
            }
            return Transform(text, label.TextTransform);
        }

        static string Transform(string text, TextTransform transform)
        {
            text = (text ?? string.Empty).Replace("\r\n", " ").Replace('\n', ' ').Trim();
            return transform == TextTransform.Uppercase ? text.ToUpperInvariant() : transform == TextTransform.Lowercase ? text.ToLowerInvariant() : text;
        }

        static string SourceText(ImageSource source)
        {
            switch (source)
            {
                case FileImageSource file:
                    return file.File;
                case UriImageSource uri:
                    return uri.Uri?.ToString();
                default:
                    return source?.GetType().Name ?? string.Empty;
            }
        }

        /// <summary>
        /// Typing as on a phone: the field takes the focus, gets the text and gives the focus up
        /// again (its Focused and Unfocused handlers run).
        /// </summary>
        static void Type(InputView input, string value)
        {
            var controller = (IElementController)input;
            controller.SetValueFromRenderer(IsFocusedKey, true);
            input.Text = value;
            controller.SetValueFromRenderer(IsFocusedKey, false);
        }

        /// <summary>
        /// IsFocused is read-only; renderers set it through this key, which Forms keeps internal.
        /// </summary>
        static readonly BindablePropertyKey IsFocusedKey = (BindablePropertyKey)typeof(VisualElement).GetField("IsFocusedPropertyKey", BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic).GetValue(null);

        static void Pick(Picker picker, string value)
        {
            var index = picker.Items.IndexOf(picker.Items.FirstOrDefault(i => string.Equals(i, value, StringComparison.OrdinalIgnoreCase)));
            if (index < 0)
            {
                // A phone's picker lists only its own items, so no other choice can reach it; here
                // a name that matches no item is refused with a CommandException.
                throw new CommandException("'" + value + "' is not an item of this picker");
            }
            picker.SelectedIndex = index;
        }

        /// <summary>
        /// An input's name: its placeholder or title, else the text of the label just before it,
        /// else the fallback.
        /// </summary>
        string Name(string own, string fallback = "")
        {
            if (!string.IsNullOrEmpty(own))
            {
                return own;
            }
            var previous = lines.LastOrDefault();
            return previous != null && previous.Kind == "label" ? previous.Text : fallback;
        }

        void Add(ScreenLine line)
        {
            line.Depth = depth;
            line.ItemStart = itemStart;
            itemStart = false;
            lines.Add(line);
        }
    }
}
