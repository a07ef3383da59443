// Stand-in for the Android user: taps, typing, pickers, back and dialog answers, sent to Forms as its renderers do.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

namespace Xamarin.Forms.Platform.Android
{
    public static partial class Phone
    {
        static readonly ConditionalWeakTable<VisualElement, object> hooked = new ConditionalWeakTable<VisualElement, object>();
        static VisualElement focused;

        /// <summary>Runs one typed command, then the app until idle; returns the screen (after a "! ..." line if the command failed).</summary>
        public static string Do(string command)
        {
            lock (notices)
            {
                notices.Clear();
            }
            var words = command.Trim().Split(' ', 2);
            var rest = words.Length > 1 ? words[1].Trim() : "";
            var error = OnMain(() =>
            {
                Draw();
                lock (Prompts)
                {
                    // Dialogs are modal: the page under them takes no input.
                    if (Prompts.Count > 0 && "tap type toggle swipe refresh".Split(' ').Contains(words[0].ToLowerInvariant()))
                    {
                        return "a dialog is open: answer it (or back)";
                    }
                }
                switch (words[0].ToLowerInvariant())
                {
                    case "tap": return Tap(rest);
                    case "type": return Type(rest);
                    case "toggle": return Toggle(rest);
                    case "pick": return Pick(rest);
                    case "swipe": return Swipe(rest);
                    case "refresh": return Refresh();
                    case "back": return Back();
                    case "answer": return Answer(rest);
                    case "notify": return Notify(rest);
                    case "show": return null;
                    default: return "unknown command: " + words[0];
                }
            });
            var screen = Show();
            return error == null ? screen : "! " + error + Environment.NewLine + screen;
        }

        static bool Same(string a, string b)
        {
            return string.Equals(a?.Trim(), b?.Trim(), StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>The lines of the top layer whose names match exactly (same case first), then those that contain the text.</summary>
        static IEnumerable<Line> Matches(string text, Func<Line, IEnumerable<string>> names)
        {
            return topLayer.Where(l => names(l).Any(n => n?.Trim() == text.Trim())).Concat(topLayer.Where(l => names(l).Any(n => Same(n, text))))
                .Concat(topLayer.Where(l => names(l).Any(n => n != null && n.Contains(text, StringComparison.OrdinalIgnoreCase))));
        }

        static Line Find(string text, Func<Line, IEnumerable<string>> names)
        {
            return Matches(text, names).FirstOrDefault();
        }

        static IEnumerable<string> Names(Line line)
        {
            var element = line.Target as Element;
            return new[] { line.Key, element?.StyleId, element?.AutomationId };
        }

        /// <summary>Names of a switch or picker, with the labels beside it.</summary>
        static IEnumerable<string> NamesNearby(Line line)
        {
            var i = topLayer.IndexOf(line);
            var beside = new[] { i - 1, i + 1 }.Where(j => j >= 0 && j < topLayer.Count && topLayer[j].Target is Label).Select(j => topLayer[j].Key);
            return Names(line).Concat(beside);
        }

        #region Focus

        static void Hook(VisualElement element)
        {
            if (hooked.TryGetValue(element, out _))
            {
                return;
            }
            hooked.Add(element, null);
            element.FocusChangeRequested += (sender, e) =>
            {
                // Every focus request is granted here, whatever the element is.
                e.Result = true;
                SetFocus(element, e.Focus);
                if (e.Focus && !(element is InputView))
                {
                    OpenPicker(element);
                }
            };
        }

        static void SetFocus(VisualElement element, bool focus)
        {
            if (focus && focused != null && focused != element)
            {
                SetFocus(focused, false);
            }
            focused = focus ? element : focused == element ? null : focused;
            element.SetValueFromRenderer(VisualElement.IsFocusedPropertyKey, focus);
        }

        /// <summary>A picker focused by the app opens its dialog, as on Android.</summary>
        static void OpenPicker(VisualElement element)
        {
            var items = element is Picker picker ? picker.Items.ToArray() : new string[0];
            var prompt = new Prompt { Kind = "picker", Title = (element as Picker)?.Title ?? element.StyleId, Target = element, Buttons = new[] { "Cancel" }.Concat(items).ToArray() };
            prompt.Message = items.Length == 0 ? "pick " + element.StyleId + " " + (element is DatePicker ? "DATE" : "TIME") : null;
            prompt.Answer = value =>
            {
                if (value != "Cancel")
                {
                    SetPicked(element, value);
                }
                SetFocus(element, false);
            };
            lock (Prompts)
            {
                Prompts.Add(prompt);
            }
        }

        static void SetPicked(VisualElement element, string value)
        {
            switch (element)
            {
                case Picker picker:
                    var index = picker.Items.ToList().FindIndex(i => Same(i, value));
                    picker.SelectedIndex = index >= 0 ? index : picker.Items.ToList().FindIndex(i => i.Contains(value, StringComparison.OrdinalIgnoreCase));
                    break;
                case DatePicker date:
                    date.Date = DateTime.Parse(value);
                    break;
                case TimePicker time:
                    time.Time = DateTime.Parse(value).TimeOfDay;
                    break;
            }
        }

        #endregion

        #region Commands

        /// <summary>
        /// Fields are typed into, not tapped. Of the lines so named (exact names first, same case first), the first that takes the tap
        /// gets it, as a link may repeat a field's placeholder or a heading its button's text.
        /// </summary>
        static string Tap(string text)
        {
            Func<Line, IEnumerable<string>> names = l => l.Target == null || l.Target is InputView ? new string[0] : Names(l);
            var error = "nothing to tap: " + text;
            foreach (var line in Matches(text, names))
            {
                if ((error = TapLine(line, text)) == null)
                {
                    break;
                }
            }
            return error;
        }

        static string TapLine(Line line, string text)
        {
            switch (line?.Target)
            {
                case null:
                    return "nothing to tap: " + text;
                case MenuItem item:
                    ((IMenuItemController)item).Activate();
                    return null;
                case MasterDetailPage master:
                    master.IsPresented = true;
                    return null;
                case Page tab:
                    ((TabbedPage)tab.Parent).CurrentPage = tab;
                    return null;
            }
            for (var element = (Element)line.Target; element != null && !(element is Page); element = element.Parent)
            {
                if (element is Button button)
                {
                    if (button.IsEnabled)
                    {
                        button.SendClicked();
                    }
                    return null;
                }
                if (element is ImageButton imageButton)
                {
                    imageButton.SendClicked();
                    return null;
                }
                var tap = (element as View)?.GestureRecognizers.OfType<TapGestureRecognizer>().FirstOrDefault();
                if (tap != null)
                {
                    tap.SendTapped((View)element);
                    return null;
                }
                if (element is Cell cell && cell.Parent is ListView list)
                {
                    list.NotifyRowTapped(list.TemplatedItems.IndexOf(cell), cell);
                    return null;
                }
                if (element.Parent is SelectableItemsView items && items.SelectionMode != SelectionMode.None)
                {
                    if (items.SelectionMode == SelectionMode.Single)
                    {
                        items.SelectedItem = element.BindingContext;
                    }
                    else if (!items.SelectedItems.Remove(element.BindingContext))
                    {
                        items.SelectedItems.Add(element.BindingContext);
                    }
                    return null;
                }
            }
            return "not tappable: " + text;
        }

        /// <summary>type FIELD TEXT: the longest leading words naming a field are the field, the rest is typed.</summary>
        static string Type(string rest)
        {
            var words = rest.Split(' ');
            for (int n = words.Length; n >= 1; n--)
            {
                var name = string.Join(" ", words.Take(n));
                var line = topLayer.FirstOrDefault(l => l.Target is InputView && Names(l).Any(k => Same(k, name)));
                if (line != null || n == 1)
                {
                    line = line ?? Find(name, l => l.Target is InputView ? Names(l) : new string[0]);
                    if (line == null)
                    {
                        return "no field: " + name;
                    }
                    var input = (InputView)line.Target;
                    var text = string.Join(" ", words.Skip(n));
                    SetFocus(input, true);
                    // The whole text is set in one step. Completed, or the search action, then
                    // fires after every typing command, while on a device they fire only when the
                    // user presses the keyboard's action key.
                    input.SetValueFromRenderer(InputView.TextProperty, input.MaxLength >= 0 && text.Length > input.MaxLength ? text.Substring(0, input.MaxLength) : text);
                    SetFocus(input, false);
                    (input as Entry)?.SendCompleted();
                    (input as Editor)?.SendCompleted();
                    (input as SearchBar)?.OnSearchButtonPressed();
                    return null;
                }
            }
            return "no field";
        }

        static string Toggle(string name)
        {
            var line = Find(name, l => l.Target is Switch || l.Target is CheckBox ? NamesNearby(l) : new string[0]);
            if (line?.Target is Switch toggle)
            {
                toggle.IsToggled = !toggle.IsToggled;
            }
            else if (line?.Target is CheckBox check)
            {
                check.IsChecked = !check.IsChecked;
            }
            return line == null ? "no switch: " + name : null;
        }

        /// <summary>pick PICKER ITEM: answers the picker's open dialog, or opens, sets and closes a picker on the screen.</summary>
        static string Pick(string rest)
        {
            Prompt open;
            lock (Prompts)
            {
                open = Prompts.LastOrDefault(p => p.Target != null);
            }
            foreach (var name in new[] { open?.Title, (open?.Target as Element)?.StyleId }.Where(n => !string.IsNullOrEmpty(n)))
            {
                if (rest.StartsWith(name + " ", StringComparison.OrdinalIgnoreCase))
                {
                    return Answer(rest.Substring(name.Length + 1), open);
                }
            }
            var words = rest.Split(' ');
            for (int n = words.Length - 1; n >= 1; n--)
            {
                var name = string.Join(" ", words.Take(n));
                var line = Find(name, l => l.Target is Picker || l.Target is DatePicker || l.Target is TimePicker ? NamesNearby(l) : new string[0]);
                if (line != null)
                {
                    var element = (VisualElement)line.Target;
                    SetFocus(element, true);
                    SetPicked(element, string.Join(" ", words.Skip(n)));
                    SetFocus(element, false);
                    return null;
                }
            }
            return "no picker: " + rest;
        }

        static string Swipe(string text)
        {
            var line = Find(text, l => l.Target == null ? new string[0] : Names(l));
            for (var element = line?.Target as Element; element != null && !(element is Page); element = element.Parent)
            {
                var swipe = (element as View)?.GestureRecognizers.OfType<SwipeGestureRecognizer>().FirstOrDefault();
                if (swipe != null)
                {
                    // Every swipe is sent as a left swipe here. On a device the direction follows
                    // the finger.
                    swipe.SendSwiped((View)element, SwipeDirection.Left);
                    return null;
                }
            }
            return "nothing to swipe: " + text;
        }

        static string Refresh()
        {
            var stack = new Stack<Element>();
            stack.Push(Leaf(Popups.LastOrDefault() ?? BasePage()));
            while (stack.Count > 0 && stack.Peek() != null)
            {
                var element = stack.Pop();
                if (element is ListView list && list.IsPullToRefreshEnabled && list.IsVisible)
                {
                    list.BeginRefresh();
                    return null;
                }
                if (element is RefreshView refresh && refresh.IsVisible)
                {
                    refresh.IsRefreshing = true;
                    return null;
                }
                foreach (var child in ((IElementController)element).LogicalChildren.Reverse())
                {
                    stack.Push(child);
                }
            }
            return "nothing to refresh";
        }

        static string Back()
        {
            Prompt prompt;
            lock (Prompts)
            {
                prompt = Prompts.LastOrDefault();
            }
            if (prompt != null)
            {
                return Answer(prompt.Buttons[0], prompt);
            }
            if (Popups.Count > 0)
            {
                var popup = Popups.Last();
                if (!popup.SendBackButtonPressed())
                {
                    Popups.Remove(popup);
                }
                return null;
            }
            var main = Application.Current?.MainPage;
            if (main is MasterDetailPage master && master.IsPresented && main.Navigation.ModalStack.Count == 0)
            {
                master.IsPresented = false;
                return null;
            }
            var page = BasePage();
            if (page == null || page.SendBackButtonPressed())
            {
                return null;
            }
            if (main.Navigation.ModalStack.Contains(page))
            {
                main.Navigation.PopModalAsync();
                return null;
            }
            // At the root only a notice is added and the app keeps running. On a device, Back at
            // the root leaves the activity.
            Notice("[home] the app went to the background");
            return null;
        }

        static string Answer(string text)
        {
            Prompt prompt;
            lock (Prompts)
            {
                prompt = Prompts.LastOrDefault();
            }
            return prompt == null ? "no dialog to answer" : Answer(text, prompt);
        }

        static string Answer(string text, Prompt prompt)
        {
            var button = prompt.Buttons.FirstOrDefault(b => Same(b, text)) ?? prompt.Buttons.FirstOrDefault(b => b.Contains(text, StringComparison.OrdinalIgnoreCase));
            if (button == null && prompt.Target == null)
            {
                return "no button: " + text;
            }
            lock (Prompts)
            {
                Prompts.Remove(prompt);
            }
            prompt.Answer(button ?? text);
            return null;
        }

        /// <summary>The user taps a notification: a new intent with its payload goes to the running activity.</summary>
        static string Notify(string payload)
        {
            if (activity == null)
            {
                return "the app is not running";
            }
            var intent = new global::Android.Content.Intent(activity, activity.GetType());
            intent.Extras["NotificationPayload"] = payload;
            StartActivity(intent);
            return null;
        }

        #endregion
    }
}
