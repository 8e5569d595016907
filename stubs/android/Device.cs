// Android host stand-in: the device. It runs the app's activities one callback at a time, as Android's
// main thread does (what an await hands back to the main thread runs there too, and only that thread
// may touch the views and dialogs), builds views from the layout and menu XML beside the app, shows
// dialogs until a button is pressed, answers the camera with a given file, and describes the screen.
using System.Globalization;
using System.Reflection;
using System.Text;
using System.Xml.Linq;
using Android.App;
using Android.Content;
using Android.Provider;
using Android.Views;
using Android.Widget;

namespace StandIn
{
    public static class Device
    {
        static readonly XNamespace A = "http://schemas.android.com/apk/res/android";
        static readonly Queue<Action> queue = new();
        static readonly Looper looper = new();
        static Thread main;
        static int busy;
        static Type resources;
        static string folder;
        static XDocument manifest;

        public static readonly List<Activity> Activities = new();
        public static readonly List<Dialog> Dialogs = new();
        // The activity waiting for the camera, its request code and the file the photo goes to.
        public static (Activity Who, int Code, string File)? Camera;

        public static Activity Top => Activities.LastOrDefault();
        public static bool Running => Activities.Count > 0;
        internal static string Package => (string)manifest.Root.Attribute("package");
        internal static IEnumerable<string> Authorities =>
            manifest.Descendants("provider").SelectMany(p => ((string)p.Attribute(A + "authorities")).Split(';'));

        static bool Declares(string permission) =>
            manifest.Root.Elements("uses-permission").Any(p => (string)p.Attribute(A + "name") == permission);

        public static Type MainLauncher(Assembly app) =>
            app.GetTypes().Single(t => t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true);

        // Turns the device on with a new activity of this type; the app's resources are found beside it.
        public static void Start(Type activity)
        {
            CultureInfo.CurrentCulture = CultureInfo.CurrentUICulture = CultureInfo.DefaultThreadCurrentCulture =
                CultureInfo.DefaultThreadCurrentUICulture = new CultureInfo("pt-BR");
            resources = activity.Assembly.GetType("_Microsoft.Android.Resource.Designer.ResourceConstant");
            folder = Path.GetDirectoryName(activity.Assembly.Location);
            manifest = XDocument.Load(Path.Combine(folder, "AndroidManifest.xml"));
            // The app's own data folder, which Android makes when the app is installed.
            Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData, Environment.SpecialFolderOption.Create);
            queue.Clear();
            busy = 0;
            Activities.Clear();
            Dialogs.Clear();
            Camera = null;
            main = Thread.CurrentThread;
            Act(() => Open(activity, null, 0));
        }

        internal static bool OnMainThread => Thread.CurrentThread == main;

        // As on Android, where a view on screen or a dialog touched from another thread throws.
        internal static void CheckThread()
        {
            if (!OnMainThread)
                throw new InvalidOperationException("Only the original thread that created a view hierarchy can touch its views.");
        }

        static void Enqueue(Action action)
        {
            lock (queue)
            {
                queue.Enqueue(action);
                Monitor.PulseAll(queue);
            }
        }

        // The main thread's message queue, as the app's awaits see it; it counts the async handlers still running.
        sealed class Looper : SynchronizationContext
        {
            public override void Post(SendOrPostCallback callback, object state) => Enqueue(() => callback(state));
            public override void OperationStarted() => Count(+1);
            public override void OperationCompleted() => Count(-1);

            static void Count(int change)
            {
                lock (queue)
                {
                    busy += change;
                    Monitor.PulseAll(queue);
                }
            }
        }

        internal static void Start(Intent intent, Activity caller, int requestCode)
        {
            // As on Android, an app that declares the camera permission reaches the camera only once it is granted.
            if (intent.Action == MediaStore.ActionImageCapture && Declares("android.permission.CAMERA")
                && !Xamarin.Essentials.Permissions.Granted.Contains(typeof(Xamarin.Essentials.Permissions.Camera)))
                throw new System.Security.SecurityException("Permission Denial: starting Intent { act=" + intent.Action + " } with revoked permission android.permission.CAMERA");
            if (intent.Action == MediaStore.ActionImageCapture)
                Camera = (caller, requestCode, ((Android.Net.Uri)intent.Extras[MediaStore.ExtraOutput]).Path);
            else
                Open(intent.Component, caller, requestCode);
        }

        static void Open(Type type, Activity caller, int requestCode) => Enqueue(() =>
        {
            var activity = (Activity)Activator.CreateInstance(type);
            activity.Caller = caller;
            activity.RequestCode = requestCode;
            Activities.Add(activity);
            activity.OnCreate(null);
            activity.OnCreateOptionsMenu(activity.Menu);
        });

        internal static void Finish(Activity activity)
        {
            if (activity.Finishing)
                return;
            activity.Finishing = true;
            Enqueue(() =>
            {
                if (!Activities.Remove(activity))
                    return;
                Dialogs.RemoveAll(d => d.Owner == activity);
                if (Camera?.Who == activity)
                    Camera = null;
                if (Activities.Contains(activity.Caller))
                    activity.Caller.OnActivityResult(activity.RequestCode, Result.Canceled, null);
            });
        }

        internal static void FinishAll() => Enqueue(() =>
        {
            Activities.Clear();
            Dialogs.Clear();
            Camera = null;
        });

        internal static void Show(Dialog dialog)
        {
            CheckThread();
            Dialogs.Add(dialog);
        }

        // Runs what the last callback queued, and what the app's async handlers hand back until they end,
        // then lays out the screen: each list asks its adapter for its rows.
        static void Run()
        {
            while (Next() is { } action)
                action();
            foreach (var list in Views(Top?.Content).OfType<ListView>())
                list.Rows = Enumerable.Range(0, list.Adapter?.Count ?? 0)
                    .Select(i => list.Adapter.GetView(i, null, list)
                        ?? throw new NullReferenceException($"{list.Adapter.GetType().Name}.GetView({i}) returned no view"))
                    .ToList();
        }

        static Action Next()
        {
            lock (queue)
            {
                while (queue.Count == 0 && busy > 0)
                    Monitor.Wait(queue);
                return queue.Count > 0 ? queue.Dequeue() : null;
            }
        }

        static void Act(Action action)
        {
            var before = SynchronizationContext.Current;
            SynchronizationContext.SetSynchronizationContext(looper);
            try
            {
                action();
                Run();
            }
            finally
            {
                SynchronizationContext.SetSynchronizationContext(before);
            }
        }

        // What the user does. A view is found by its id's name on the screen on top; none while a dialog
        // or the camera is open.
        public static View View(string id) =>
            Dialogs.Count > 0 || Camera != null ? null : Views(Top?.Content).FirstOrDefault(v => v.Id != 0 && Name("Id", v.Id) == id);

        public static void Type(View view, string text) => Act(() => ((TextView)view).Text = text);
        public static void Tap(View view) => Act(view.PerformClick);
        public static void Hold(View view) => Act(view.PerformLongClick);
        public static bool Item(ListView list, int position) => Row(list, position, list.PerformItemClick);
        public static bool HoldItem(ListView list, int position) => Row(list, position, list.PerformItemLongClick);

        // A row can be tapped only where the list shows one.
        static bool Row(ListView list, int position, Action<int> perform)
        {
            if (position < 0 || position >= list.Rows.Count)
                return false;
            Act(() => perform(position));
            return true;
        }

        public static bool Menu(string id)
        {
            var item = Top?.Menu.Items.FirstOrDefault(i => Name("Id", i.ItemId) == id);
            if (item != null)
                Act(() => Top.OnOptionsItemSelected(item));
            return item != null;
        }

        public static bool Press(string button)
        {
            var dialog = Dialogs.LastOrDefault();
            var pressed = dialog?.Buttons.FirstOrDefault(b => string.Equals(b.Text.Trim(), button.Trim(), StringComparison.OrdinalIgnoreCase));
            if (pressed?.Text == null)
                return false;
            Act(() =>
            {
                Dialogs.Remove(dialog);
                pressed.Value.Handler?.Invoke(dialog, new DialogClickEventArgs(pressed.Value.Which));
            });
            return true;
        }

        // The camera takes the given file as its photo.
        public static bool TakePhoto(string file)
        {
            if (Camera is not var (who, code, output) || !File.Exists(file))
                return false;
            Camera = null;
            File.Copy(file, output, true);
            Act(() => who.OnActivityResult(code, Result.Ok, null));
            return true;
        }

        public static void Back() => Act(() =>
        {
            if (Dialogs.Count > 0)
                Dialogs.RemoveAt(Dialogs.Count - 1);
            else if (Camera is var (who, code, _))
            {
                Camera = null;
                who.OnActivityResult(code, Result.Canceled, null);
            }
            else
                Top?.Finish();
        });

        internal static View Inflate(int layout) =>
            Build(XDocument.Load(Path.Combine(folder, "Resources", "layout", Name("Layout", layout) + ".xml")).Root);

        static View Build(XElement element)
        {
            var view = (View)Activator.CreateInstance(typeof(View).Assembly.GetType("Android.Widget." + element.Name.LocalName) ?? typeof(ViewGroup));
            view.Id = Id((string)element.Attribute(A + "id"));
            view.Width = Dp((string)element.Attribute(A + "layout_width"));
            view.Height = Dp((string)element.Attribute(A + "layout_height"));
            if (view is TextView text)
            {
                text.Text = (string)element.Attribute(A + "text") ?? "";
                text.Hint = (string)element.Attribute(A + "hint");
            }
            if (view is ViewGroup group)
                group.Children.AddRange(element.Elements().Select(Build));
            return view;
        }

        internal static IEnumerable<MenuItem> InflateMenu(int menu) =>
            XDocument.Load(Path.Combine(folder, "Resources", "menu", Name("Menu", menu) + ".xml")).Root.Elements("item")
                .Select(e => new MenuItem { ItemId = Id((string)e.Attribute(A + "id")), Title = (string)e.Attribute(A + "title") });

        static int Dp(string size) => size != null && size.EndsWith("dp") ? int.Parse(size[..^2]) : 0;

        static int Id(string reference) =>
            reference == null ? 0 : (int)resources.GetNestedType("Id").GetField(reference[(reference.IndexOf('/') + 1)..]).GetValue(null);

        static string Name(string kind, int value) =>
            resources.GetNestedType(kind).GetFields().FirstOrDefault(f => (int)f.GetValue(null) == value)?.Name;

        static IEnumerable<View> Views(View view) =>
            view == null ? [] : new[] { view }.Concat(view is ViewGroup g ? g.Children.SelectMany(Views) : []);

        // The screen as text: title, each view with an id, list rows, menu, an open dialog, a waiting camera.
        public static string Screen()
        {
            if (Top == null)
                return "(the app is closed)";
            var s = new StringBuilder($"== {Top.GetType().GetCustomAttribute<ActivityAttribute>()?.Label} ==\n");
            foreach (var v in Views(Top.Content).Where(v => v.Id != 0))
            {
                s.Append($"  {Name("Id", v.Id)} ({v.GetType().Name})");
                if (v is TextView t)
                    s.Append(t is CheckBox c ? $" [{(c.Checked ? "x" : " ")}]" : "").Append($" \"{t.Text}\"").Append(t.Text == "" && t.Hint != null ? $" ({t.Hint})" : "");
                if (v is ImageView { Image: not null } i)
                    s.Append($" image of {i.Image.Bytes.Length} bytes");
                s.Append('\n');
                if (v is ListView l)
                    for (int r = 0; r < l.Rows.Count; r++)
                        s.Append($"    {r}: {string.Join(" | ", Views(l.Rows[r]).OfType<TextView>().Select(x => x.Text))}\n");
            }
            if (Top.Menu.Items.Count > 0)
                s.Append($"  menu: {string.Join(", ", Top.Menu.Items.Select(m => $"{Name("Id", m.ItemId)} ({m.Title})"))}\n");
            if (Dialogs.LastOrDefault() is { } d)
                s.Append($"  [dialog] {d.Title}: {d.Message}\n  [buttons] {string.Join(" / ", d.Buttons.Select(b => b.Text.Trim()))}\n");
            if (Camera != null)
                s.Append("  [camera] waiting for a photo\n");
            return s.ToString();
        }
    }
}
