// Part of the Android stand-in: the screen as text. The top activity with its views (id, type, text and state), list
// rows, dialogs, toasts, the browser and what waits for a result.
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Android.App;
using Android.Support.V4.View;
using Android.Support.V7.App;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Webkit;
using Android.Widget;
using AlertDialog = Android.Support.V7.App.AlertDialog;

namespace Android.Host
{
    internal static class ScreenPrinter
    {
        /// <summary>The views the user can see: a view and its visible descendants.</summary>
        public static IEnumerable<View> Shown(View view) => view.Visibility != ViewStates.Visible ? Enumerable.Empty<View>() : new[] { view }.Concat(view.Children.ToList().SelectMany(Shown));

        public static string Print()
        {
            var screen = new StringBuilder();
            var top = Phone.TopActivity;
            if (top == null)
            {
                screen.AppendLine("activity: (none, the app is closed)");
            }
            else
            {
                var menu = (top.OptionsMenu as Menu)?.Items.Select(i => $"{ResourceTable.NameOrNull(i.ItemId)} \"{i.Title}\"").ToList() ?? new List<string>();
                var up = (top as AppCompatActivity)?.SupportActionBar?.HomeAsUp == true ? " [up]" : "";
                screen.AppendLine($"activity: {top.GetType().Name}{up}" + (menu.Count > 0 ? $" menu: {string.Join(", ", menu)}" : ""));
                if (top.ContentView != null)
                {
                    PrintView(screen, top.ContentView, 1);
                }
                foreach (var dialog in Phone.Dialogs.Where(d => d.Context == top).ToList())
                {
                    PrintDialog(screen, dialog);
                }
            }
            foreach (var toast in Phone.Toasts)
            {
                screen.AppendLine($"toast: \"{toast}\"");
            }
            if (Phone.Chooser is var (_, _, title))
            {
                screen.AppendLine($"chooser: \"{title}\" waiting for a result");
            }
            if (Phone.Browser != null)
            {
                screen.AppendLine($"browser: {Phone.Browser}");
            }
            return screen.ToString();
        }

        private static void PrintDialog(StringBuilder screen, Dialog dialog)
        {
            switch (dialog)
            {
                case ProgressDialog progress:
                    screen.AppendLine($"progress: \"{progress.Message}\"");
                    return;
                case AlertDialog alert:
                    var buttons = alert.Buttons.Select(b => $"[{b.Key.ToString().ToLowerInvariant()}: {b.Value.Button.Text}]");
                    screen.AppendLine("dialog:" + (alert.Title != null ? $" title=\"{alert.Title}\"" : "") + (alert.Message != null ? $" message=\"{alert.Message}\"" : "") + " " + string.Join(" ", buttons));
                    break;
                default:
                    screen.AppendLine("dialog:");
                    break;
            }
            if (dialog.ContentView != null)
            {
                PrintView(screen, dialog.ContentView, 1);
            }
        }

        private static void PrintView(StringBuilder screen, View view, int depth)
        {
            var name = ResourceTable.NameOrNull(view.Id);
            if (view.Visibility != ViewStates.Visible)
            {
                if (name != null)
                {
                    screen.AppendLine($"{new string(' ', depth * 2)}{name} {view.GetType().Name} [{view.Visibility.ToString().ToLowerInvariant()}]");
                }
                return;
            }
            var text = (view as TextView)?.Text;
            if (name != null || !string.IsNullOrEmpty(text) || view is WebView)
            {
                screen.AppendLine(new string(' ', depth * 2) + Describe(view, name));
                depth++;
            }
            if (view is WebView web)
            {
                var indent = new string(' ', depth * 2);
                if (web.Scripts.Count > 0)
                {
                    screen.AppendLine($"{indent}script: {web.Scripts.Last()}");
                }
                if (web.ChosenFiles != null)
                {
                    screen.AppendLine($"{indent}file input: {web.ChosenFiles}");
                }
            }
            var children = view.Children.ToList();
            var rows = view is ListView list ? list.Adapter?.Count ?? 0 : view is RecyclerView ? children.Count : 0;
            for (var i = 0; i < children.Count; i++)
            {
                if (i < rows)
                {
                    screen.AppendLine($"{new string(' ', depth * 2)}row {i}:");
                }
                PrintView(screen, children[i], i < rows ? depth + 1 : depth);
            }
        }

        private static string Describe(View view, string name)
        {
            var line = new StringBuilder($"{name ?? "-"} {view.GetType().Name}");
            if (view is TextView text)
            {
                line.Append($" \"{text.Text}\"");
                if (!string.IsNullOrEmpty(text.Hint))
                {
                    line.Append($" hint=\"{text.Hint}\"");
                }
            }
            switch (view)
            {
                case CompoundButton compound:
                    line.Append(compound.Checked ? " [on]" : " [off]");
                    break;
                case AutoCompleteTextView field when field.Adapter != null:
                    line.Append($" suggestions=[{string.Join(", ", Enumerable.Range(0, field.Adapter.Count).Select(i => field.Adapter.GetItem(i)))}]");
                    break;
                case ProgressBar progress:
                    line.Append(progress.Indeterminate ? " indeterminate" : $" progress={progress.Progress}");
                    break;
                case ListView list:
                    line.Append($" rows={list.Adapter?.Count ?? 0}");
                    break;
                case ViewPager pager:
                    line.Append($" page={pager.CurrentItem + 1}/{pager.Adapter?.Count ?? 0}");
                    break;
                case WebView web:
                    line.Append($" url={web.Url ?? "(none)"}");
                    line.Append(web.Loading ? " loading" : web.Error != null ? $" failed: {web.Error}" : $" title=\"{web.Title}\"");
                    break;
            }
            if (!view.Enabled)
            {
                line.Append(" [disabled]");
            }
            return line.ToString();
        }
    }
}
