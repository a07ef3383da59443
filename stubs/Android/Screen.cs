// Stand-in for the Forms renderer on Android: the phone's text screen, drawn from the Forms tree.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms.Platform.Android
{
    public static partial class Phone
    {
        /// <summary>One line of the screen; Key is what commands match, Target what they act on.</summary>
        class Line
        {
            public string Text;
            public string Key;
            public object Target;
        }

        static readonly List<Page> shownPages = new List<Page>();
        static readonly ConditionalWeakTable<ItemsView, Dictionary<object, View>> rows = new ConditionalWeakTable<ItemsView, Dictionary<object, View>>();
        static List<Line> lines = new List<Line>();
        static List<Line> topLayer = new List<Line>();
        static int rowDepth;
        static bool rowStart;

        #region Shown pages

        static Page BasePage()
        {
            var main = Application.Current?.MainPage;
            var modals = main?.Navigation.ModalStack;
            return modals != null && modals.Count > 0 ? modals.Last() : main;
        }

        static void AddChain(Page page, List<Page> chain)
        {
            if (page == null)
            {
                return;
            }
            chain.Add(page);
            if (page is MasterDetailPage master)
            {
                if (master.IsPresented)
                {
                    AddChain(master.Master, chain);
                }
                AddChain(master.Detail, chain);
            }
            else if (page is IPageContainer<Page> container)
            {
                AddChain(container.CurrentPage, chain);
            }
        }

        /// <summary>As a renderer does: pages that left the screen disappear, pages that came on it appear.</summary>
        static void UpdateShownPages()
        {
            var now = new List<Page>();
            AddChain(BasePage(), now);
            foreach (var popup in Popups)
            {
                AddChain(popup, now);
            }
            foreach (var page in shownPages.Where(p => !now.Contains(p)).Reverse().ToList())
            {
                shownPages.Remove(page);
                page.SendDisappearing();
            }
            foreach (var page in now.Where(p => !shownPages.Contains(p)).ToList())
            {
                shownPages.Add(page);
                page.IsPlatformEnabled = true;
                page.SendAppearing();
            }
        }

        #endregion

        #region Drawing

        /// <summary>The screen as text, after running the app until idle.</summary>
        public static string Show()
        {
            WaitIdle();
            return OnMain(Draw);
        }

        static void Add(string text, string key, object target)
        {
            var prefix = rowDepth == 0 ? "" : new string(' ', 2 * (rowDepth - 1)) + (rowStart ? "- " : "  ");
            rowStart = false;
            lines.Add(new Line { Text = prefix + text, Key = key, Target = target });
        }

        static string Draw()
        {
            lines = new List<Line>();
            rowDepth = 0;
            var page = BasePage();
            if (page != null)
            {
                DrawPage(page);
            }
            var top = 0;
            foreach (var popup in Popups)
            {
                lines.Add(new Line { Text = "--- popup ---" });
                top = lines.Count;
                DrawPage(popup);
            }
            topLayer = lines.Skip(top).ToList();
            lock (Prompts)
            {
                foreach (var prompt in Prompts)
                {
                    lines.Add(new Line { Text = "--- " + prompt.Kind + " ---" });
                    if (!string.IsNullOrEmpty(prompt.Title))
                    {
                        lines.Add(new Line { Text = prompt.Title });
                    }
                    if (!string.IsNullOrEmpty(prompt.Message))
                    {
                        lines.Add(new Line { Text = prompt.Message });
                    }
                    lines.Add(new Line { Text = string.Join(" ", prompt.Buttons.Select(b => "(" + b + ")")) });
                }
            }
            lock (notices)
            {
                lines.AddRange(notices.Select(n => new Line { Text = n }));
            }
            if (Busy || shownPages.Any(p => p.IsBusy))
            {
                lines.Add(new Line { Text = "[busy]" });
            }
            return string.Join(Environment.NewLine, lines.Select(l => l.Text)) + Environment.NewLine;
        }

        /// <summary>The page whose content is on the screen.</summary>
        static Page Leaf(Page page)
        {
            switch (page)
            {
                case NavigationPage navigation:
                    return Leaf(navigation.CurrentPage);
                case MasterDetailPage master:
                    return Leaf(master.IsPresented ? master.Master : master.Detail);
                case IPageContainer<Page> container:
                    return Leaf(container.CurrentPage);
                default:
                    return page;
            }
        }

        static void DrawPage(Page page)
        {
            switch (page)
            {
                case NavigationPage navigation:
                    DrawPage(navigation.CurrentPage);
                    break;
                case MasterDetailPage master:
                    DrawPage(master.IsPresented ? master.Master : master.Detail);
                    break;
                case TabbedPage tabs:
                    foreach (var tab in tabs.Children)
                    {
                        var name = string.IsNullOrEmpty(tab.Title) ? ImageName(tab.IconImageSource) : tab.Title;
                        Add("tab " + (tab == tabs.CurrentPage ? "<" + name + ">" : name), name, tab);
                    }
                    DrawPage(tabs.CurrentPage);
                    break;
                case MultiPage<ContentPage> carousel:
                    DrawPage(carousel.CurrentPage);
                    break;
                default:
                    if (!string.IsNullOrEmpty(page.Title) && NavigationPage.GetHasNavigationBar(page))
                    {
                        Add("== " + page.Title + " ==", page.Title, null);
                    }
                    if (page.Parent is NavigationPage && NavigationPage.GetHasNavigationBar(page))
                    {
                        DrawView(NavigationPage.GetTitleView(page));
                    }
                    foreach (var item in page.ToolbarItems)
                    {
                        Add("[" + item.Text + "]", item.Text, item);
                    }
                    if (page is ContentPage content)
                    {
                        DrawView(content.Content);
                    }
                    break;
            }
        }

        static string ImageName(ImageSource source)
        {
            switch (source)
            {
                case null:
                    return null;
                case FileImageSource file:
                    return file.File;
                case UriImageSource uri:
                    return uri.Uri?.ToString();
                default:
                    return "image";
            }
        }

        static void DrawRow(Action draw)
        {
            rowDepth++;
            rowStart = true;
            draw();
            rowDepth--;
        }

        static void DrawView(Element element)
        {
            if (element is InputView || element is Picker || element is DatePicker || element is TimePicker)
            {
                Hook((VisualElement)element);
            }
            if (element == null || element is VisualElement visual && !visual.IsVisible)
            {
                return;
            }
            switch (element)
            {
                case Label label:
                    var text = label.FormattedText?.ToString() ?? label.Text;
                    if (!string.IsNullOrEmpty(text))
                    {
                        Add(text, text, label);
                    }
                    break;
                case Button button:
                    Add("[" + (button.Text ?? ImageName(button.ImageSource)) + "]", button.Text ?? ImageName(button.ImageSource), button);
                    break;
                case ImageButton imageButton:
                    Add("[<" + ImageName(imageButton.Source) + ">]", ImageName(imageButton.Source), imageButton);
                    break;
                case Image image:
                    if (image.Source != null)
                    {
                        Add("<" + ImageName(image.Source) + ">", ImageName(image.Source), image);
                    }
                    break;
                case Entry entry:
                    Add((entry.Placeholder ?? entry.StyleId) + ": [" + (entry.IsPassword ? new string('*', entry.Text?.Length ?? 0) : entry.Text) + "]", entry.Placeholder, entry);
                    break;
                case Editor editor:
                    Add((editor.Placeholder ?? editor.StyleId) + ": [" + editor.Text + "]", editor.Placeholder, editor);
                    break;
                case SearchBar search:
                    Add((search.Placeholder ?? "Search") + ": [" + search.Text + "]", search.Placeholder, search);
                    break;
                case Switch toggle:
                    Add("(" + (toggle.IsToggled ? "on" : "off") + ")", toggle.StyleId, toggle);
                    break;
                case CheckBox check:
                    Add(check.IsChecked ? "[x]" : "[ ]", check.StyleId, check);
                    break;
                case Picker picker:
                    Add((picker.Title ?? picker.StyleId) + ": {" + (picker.SelectedIndex >= 0 ? picker.Items[picker.SelectedIndex] : "") + "}", picker.Title, picker);
                    break;
                case DatePicker date:
                    Add("{" + date.Date.ToString(date.Format) + "}", date.StyleId, date);
                    break;
                case TimePicker time:
                    Add("{" + DateTime.Today.Add(time.Time).ToString(time.Format) + "}", time.StyleId, time);
                    break;
                case WebView web:
                    var html = (web.Source as HtmlWebViewSource)?.Html;
                    Add("WebView: " + (html != null ? Regex.Replace(html, "<[^>]*>", " ").Trim() : (web.Source as UrlWebViewSource)?.Url), null, web);
                    break;
                case ActivityIndicator indicator:
                    if (indicator.IsRunning)
                    {
                        Add("(loading)", null, indicator);
                    }
                    break;
                case ListView list:
                    DrawView(list.HeaderElement);
                    foreach (var cell in list.TemplatedItems)
                    {
                        DrawRow(() => DrawCell(cell));
                    }
                    DrawView(list.FooterElement);
                    break;
                case StructuredItemsView items:
                    DrawView(items.Header as View);
                    var views = rows.GetOrCreateValue(items);
                    var source = items.ItemsSource?.Cast<object>().ToList() ?? new List<object>();
                    foreach (var item in source)
                    {
                        if (!views.TryGetValue(item, out View view))
                        {
                            view = items.ItemTemplate != null ? (View)items.ItemTemplate.SelectDataTemplate(item, items).CreateContent() : new Label { Text = item?.ToString() };
                            view.BindingContext = item;
                            view.Parent = items;
                            views[item] = view;
                        }
                        DrawRow(() => DrawView(view));
                    }
                    if (source.Count == 0)
                    {
                        DrawView(items.EmptyView as View ?? (items.EmptyView != null ? new Label { Text = items.EmptyView.ToString() } : null));
                    }
                    DrawView(items.Footer as View);
                    break;
                case Layout layout:
                    var children = ((ILayoutController)layout).Children.ToList();
                    if (layout is Grid)
                    {
                        children = children.OrderBy(c => Grid.GetRow((BindableObject)c)).ThenBy(c => Grid.GetColumn((BindableObject)c)).ToList();
                    }
                    foreach (var child in children)
                    {
                        DrawView(child);
                    }
                    break;
            }
        }

        static void DrawCell(Cell cell)
        {
            switch (cell)
            {
                case ViewCell viewCell:
                    DrawView(viewCell.View);
                    break;
                case TextCell textCell:
                    Add(textCell.Text, textCell.Text, textCell);
                    if (!string.IsNullOrEmpty(textCell.Detail))
                    {
                        Add(textCell.Detail, textCell.Detail, textCell);
                    }
                    break;
            }
        }

        #endregion
    }
}
