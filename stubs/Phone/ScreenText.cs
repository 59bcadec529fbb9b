// Part of the phone stand-in, which stands in for an Android phone (see README).
// The phone's screen as text: the page shown (its title, navigation bar and toolbar), every visible
// label, entry, button, picker, switch, date picker, list row, image, chart entry and the like, the
// tappable ones numbered; the top popup, the HUD and an open alert. Read on the main thread.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading;
using AndroidHUD;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

namespace Stubs.Phone
{
    enum TargetKind { Button, Tap, Row, Toolbar, Entry, Picker, Date, Switch, Check }

    /// <summary>A numbered element on the screen.</summary>
    sealed class Target
    {
        public TargetKind Kind;
        public object Element;
        public ListView List;
        public int Row;
        public Cell Cell;
    }

    sealed class ScreenText
    {
        static readonly ConditionalWeakTable<ImageSource, string> s_streamSizes = new ConditionalWeakTable<ImageSource, string>();

        readonly StringBuilder _text = new StringBuilder();
        readonly List<Target> _targets = new List<Target>();
        bool _numbering = true;

        public string Text => _text.ToString();

        public IReadOnlyList<Target> Targets => _targets;

        public static ScreenText Read(Platform platform)
        {
            var screen = new ScreenText();
            screen.ReadAll(platform);
            return screen;
        }

        void ReadAll(Platform platform)
        {
            var alert = platform.CurrentAlert;
            var popups = PopupNavigation.Instance.PopupStack;
            // While an alert or popup is shown, the page beneath it is still printed but gets no
            // numbers, so commands cannot reach it.
            _numbering = alert == null && popups.Count == 0;

            var page = platform.CurrentPage;
            if (page == null)
            {
                Line(0, "== (no page) ==");
            }
            else
            {
                bool menuOpen = page.Parent is FlyoutPage flyoutPage && flyoutPage.Flyout == page;
                Line(0, $"== {page.GetType().Name}{(string.IsNullOrEmpty(page.Title) ? "" : $" \"{page.Title}\"")}{(menuOpen ? " (menu open)" : "")} ==");
                ReadPage(page);
            }

            if (popups.Count > 0)
            {
                var popup = popups[popups.Count - 1];
                // Inside a popup, elements are numbered only when no alert covers it.
                _numbering = alert == null;
                Line(0, $"-- popup: {popup.GetType().Name} --");
                Walk(popup.Content, 1);
            }

            if (AndHUD.Shared.CurrentStatus != null)
                Line(0, $"hud: {AndHUD.Shared.CurrentStatus}{(AndHUD.Shared.CurrentProgress >= 0 ? $" ({AndHUD.Shared.CurrentProgress}%)" : "")}");

            if (alert != null)
            {
                Line(0, $"-- alert: \"{alert.Title}\" --");
                if (!string.IsNullOrEmpty(alert.Message))
                    Line(1, OneLine(alert.Message));
                Line(1, "buttons: " + string.Join(" ", new[] { alert.Accept, alert.Cancel }.Where(b => b != null).Select(b => $"[{b}]")));
            }
        }

        void ReadPage(Page page)
        {
            if (page.Parent is NavigationPage navigationPage && NavigationPage.GetHasNavigationBar(page))
            {
                bool canGoBack = navigationPage.Navigation.NavigationStack.Count > 1 && NavigationPage.GetHasBackButton(page);
                Line(1, $"bar: {(canGoBack ? "<- " : "")}{page.Title}");
                foreach (var item in page.ToolbarItems.Where(i => i.IsEnabled))
                    Numbered(1, new Target { Kind = TargetKind.Toolbar, Element = item }, $"toolbar: {item.Text}");
            }

            var background = page.BackgroundColor != Color.Default ? page.BackgroundColor : (page as ContentPage)?.Content?.BackgroundColor ?? Color.Default;
            if (background != Color.Default)
                Line(1, $"background: {Hex(background)}");

            if (page is ContentPage contentPage)
                Walk(contentPage.Content, 1);
            else
                foreach (var child in ((IElementController)page).LogicalChildren)
                    Walk(child, 1);
        }

        void Walk(Element element, int indent)
        {
            if (element == null || element is VisualElement visual && !visual.IsVisible)
                return;

            var target = AsTarget(element);
            if (target != null)
            {
                Numbered(indent, target, Describe(element));
                return;
            }
            switch (element)
            {
                case ListView list:
                    ReadList(list, indent);
                    return;
                case WebView webView:
                    Line(indent, webView.Source is UrlWebViewSource url ? $"web: {url.Url}" : $"web: html ({(webView.Source as HtmlWebViewSource)?.Html?.Length ?? 0} chars)");
                    return;
            }
            if (element is View view && IsTappable(view))
            {
                ReadGroup(indent, new Target { Kind = TargetKind.Tap, Element = view }, "tap", view);
                return;
            }
            if (ReadChart(element, indent))
                return;
            var text = DescribeStatic(element);
            if (text != null)
                Line(indent, text);
            foreach (var child in ((IElementController)element).LogicalChildren)
                Walk(child, indent);
        }

        /// <summary>A row or a tappable container: one line with the texts inside, then what inside it can be touched on its own.</summary>
        void ReadGroup(int indent, Target target, string kind, Element root, string suffix = "")
        {
            var texts = new List<string>();
            var inner = new List<Element>();
            foreach (var child in ((IElementController)root).LogicalChildren)
                Collect(child, texts, inner);
            var own = DescribeStatic(root);
            if (own != null)
                texts.Insert(0, own);
            Numbered(indent, target, $"{kind}: {string.Join(" | ", texts)}{suffix}");
            foreach (var element in inner)
                Walk(element, indent + 1);
        }

        void Collect(Element element, List<string> texts, List<Element> inner)
        {
            if (element == null || element is VisualElement visual && !visual.IsVisible)
                return;
            if (AsTarget(element) != null || element is ListView || element is View view && IsTappable(view))
            {
                inner.Add(element);
                return;
            }
            var text = DescribeStatic(element);
            if (text != null)
                texts.Add(text);
            foreach (var child in ((IElementController)element).LogicalChildren)
                Collect(child, texts, inner);
        }

        void ReadList(ListView list, int indent)
        {
            if (list.Header is Element header)
                Walk(header, indent);
            var cells = list.TemplatedItems;
            for (int i = 0; i < cells.Count; i++)
            {
                var cell = cells[i];
                string selected = list.SelectedItem != null && Equals(list.SelectedItem, cell.BindingContext) ? " (selected)" : "";
                var target = new Target { Kind = TargetKind.Row, List = list, Row = i, Cell = cell, Element = cell };
                switch (cell)
                {
                    case TextCell textCell:
                        Numbered(indent, target, $"row: {OneLine(textCell.Text)}{(string.IsNullOrEmpty(textCell.Detail) ? "" : " | " + OneLine(textCell.Detail))}{selected}");
                        break;
                    case ViewCell viewCell when viewCell.View != null:
                        if (viewCell.View.IsVisible)
                            ReadGroup(indent, target, "row", viewCell.View, selected);
                        break;
                    default:
                        Numbered(indent, target, $"row: {cell.BindingContext}{selected}");
                        break;
                }
            }
            if (list.Footer is Element footer)
                Walk(footer, indent);
        }

        /// <summary>Microcharts' ChartView: one line for each chart entry.</summary>
        bool ReadChart(Element element, int indent)
        {
            if (!(element is Microcharts.Forms.ChartView chartView))
                return false;
            foreach (var entry in chartView.Chart?.Entries ?? Enumerable.Empty<Microcharts.ChartEntry>())
                Line(indent, $"chart: {entry.Label} = {entry.ValueLabel} ({entry.Value.ToString(CultureInfo.InvariantCulture)})");
            return true;
        }

        static Target AsTarget(Element element)
        {
            switch (element)
            {
                case Button button: return new Target { Kind = TargetKind.Button, Element = button };
                case InputView input: return new Target { Kind = TargetKind.Entry, Element = input };
                case Picker picker: return new Target { Kind = TargetKind.Picker, Element = picker };
                case DatePicker datePicker: return new Target { Kind = TargetKind.Date, Element = datePicker };
                case Switch toggle: return new Target { Kind = TargetKind.Switch, Element = toggle };
                case View view when CheckedProperty(view) != null: return new Target { Kind = TargetKind.Check, Element = view };
                case Label label when IsTappable(label): return new Target { Kind = TargetKind.Tap, Element = label };
                case Image image when IsTappable(image): return new Target { Kind = TargetKind.Tap, Element = image };
                default: return null;
            }
        }

        static string Describe(Element element)
        {
            string disabled = element is VisualElement visual && !visual.IsEnabled ? " (disabled)" : "";
            switch (element)
            {
                case Button button:
                    return $"button: {Transform(button.Text, button.TextTransform)}{(button.ImageSource == null ? "" : " image " + Source(button.ImageSource))}{ButtonStyle(button)}{disabled}";
                case Entry entry:
                    // A password entry prints one asterisk for each character of its Text, so its
                    // length shows but not its content.
                    return $"entry{Placeholder(entry.Placeholder)} = \"{(entry.IsPassword ? new string('*', entry.Text?.Length ?? 0) : entry.Text)}\"{disabled}";
                case InputView input:
                    return $"editor{Placeholder(input.Placeholder)} = \"{OneLine(input.Text)}\"{disabled}";
                case Picker picker:
                    return $"picker{Placeholder(picker.Title)} = {(picker.SelectedIndex >= 0 && picker.SelectedIndex < picker.Items.Count ? picker.Items[picker.SelectedIndex] : "(none)")} {{{string.Join(" | ", picker.Items)}}}{disabled}";
                case DatePicker datePicker:
                    return $"date = {datePicker.Date:yyyy-MM-dd}{disabled}";
                case Switch toggle:
                    return $"switch = {(toggle.IsToggled ? "on" : "off")}{disabled}";
                case Label label:
                    return $"label: {LabelText(label)}";
                case Image image:
                    return $"image: {Source(image.Source)}";
                case View view when CheckedProperty(view) != null:
                    var text = view.GetType().GetProperty("Text")?.GetValue(view) as string ?? ((view as ContentView)?.Content as Label)?.Text;
                    return $"check{(text == null ? "" : $" \"{text}\"")} = {((bool)CheckedProperty(view).GetValue(view) ? "on" : "off")}{disabled}";
                default:
                    return element.GetType().Name;
            }
        }

        /// <summary>What an element that cannot be touched shows, or null for one that shows nothing of its own.</summary>
        static string DescribeStatic(Element element)
        {
            switch (element)
            {
                case Label label:
                    var text = LabelText(label);
                    return string.IsNullOrWhiteSpace(text) ? null : $"label: {text}";
                case Image image when image.Source != null:
                    return $"image: {Source(image.Source)}";
                case ActivityIndicator indicator when indicator.IsRunning:
                    return "spinner";
                default:
                    return null;
            }
        }

        /// <summary>The property the app's own check boxes and radio buttons keep their state in.</summary>
        internal static PropertyInfo CheckedProperty(View view)
        {
            var property = view.GetType().GetProperty("IsChecked") ?? view.GetType().GetProperty("Checked");
            return property != null && property.PropertyType == typeof(bool) && property.CanWrite ? property : null;
        }

        internal static bool IsTappable(View view) => view.GestureRecognizers.OfType<TapGestureRecognizer>().Any();

        static string LabelText(Label label)
        {
            var text = label.FormattedText != null ? string.Concat(label.FormattedText.Spans.Select(s => s.Text)) : label.Text;
            return OneLine(Transform(text, label.TextTransform));
        }

        static string Transform(string text, TextTransform transform)
        {
            if (text == null)
                return "";
            switch (transform)
            {
                case TextTransform.Uppercase: return text.ToUpperInvariant();
                case TextTransform.Lowercase: return text.ToLowerInvariant();
                default: return text;
            }
        }

        static string Placeholder(string placeholder) => string.IsNullOrEmpty(placeholder) ? "" : $" \"{placeholder}\"";

        static string OneLine(string text) => text?.Replace("\r\n", " / ").Replace('\n', ' ').Replace('\r', ' ').Trim() ?? "";

        static string ButtonStyle(Button button)
        {
            var parts = new List<string>();
            if (button.BackgroundColor != Color.Default)
                parts.Add("bg " + Hex(button.BackgroundColor));
            if (button.TextColor != Color.Default)
                parts.Add("text " + Hex(button.TextColor));
            if (button.BorderColor != Color.Default && button.BorderWidth > 0)
                parts.Add("border " + Hex(button.BorderColor));
            if (!string.IsNullOrEmpty(button.FontFamily))
                parts.Add("font " + button.FontFamily);
            if (button.FontAttributes.HasFlag(FontAttributes.Bold))
                parts.Add("bold");
            return parts.Count == 0 ? "" : " {" + string.Join(", ", parts) + "}";
        }

        static string Hex(Color color)
        {
            int r = (int)Math.Round(color.R * 255), g = (int)Math.Round(color.G * 255), b = (int)Math.Round(color.B * 255), a = (int)Math.Round(color.A * 255);
            // Components run from 0 to 1 and are scaled to 0 to 255. Alpha is printed only when
            // the colour is not opaque: red at half alpha gives 127.5, which rounds to 128, so the
            // result is #80FF0000.
            return a == 255 ? $"#{r:X2}{g:X2}{b:X2}" : $"#{a:X2}{r:X2}{g:X2}{b:X2}";
        }

        /// <summary>A file's name, a URI, or the size of a stream (read once per source, as a renderer loads it once).</summary>
        static string Source(ImageSource source)
        {
            switch (source)
            {
                case null: return "(none)";
                case FileImageSource file: return file.File;
                case UriImageSource uri: return uri.Uri?.ToString();
                case FontImageSource font: return $"glyph {font.Glyph}";
                case StreamImageSource stream:
                    // A renderer would decode the image; this only opens the stream to learn its
                    // length. The result is cached per source, so each stream is read once.
                    return s_streamSizes.GetValue(stream, s =>
                    {
                        try
                        {
                            var task = ((StreamImageSource)s).Stream(CancellationToken.None);
                            if (!task.Wait(5000) || task.Result == null)
                                return "stream (none)";
                            return task.Result.CanSeek ? $"stream ({task.Result.Length} bytes)" : "stream";
                        }
                        catch (Exception e)
                        {
                            return $"stream ({e.GetBaseException().Message})";
                        }
                    });
                default: return source.GetType().Name;
            }
        }

        void Numbered(int indent, Target target, string text)
        {
            if (_numbering)
            {
                _targets.Add(target);
                Line(indent, $"[{_targets.Count}] {text}");
            }
            else
                Line(indent, text);
        }

        void Line(int indent, string text) => _text.Append(' ', indent * 2).Append(text).Append('\n');
    }
}
