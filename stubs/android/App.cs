// Android host stand-in: Android.App, with the members the app calls. The device (Device.cs) runs them.
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using StandIn;

namespace Android.App
{
    public enum Result { Canceled = 0, Ok = -1 }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public string Label { get; set; }
        public bool MainLauncher { get; set; }
        public ScreenOrientation ScreenOrientation { get; set; }
    }

    public class Activity : Context
    {
        internal Activity Caller;
        internal int RequestCode;
        internal bool Finishing;
        internal View Content;
        internal readonly Menu Menu = new();

        protected internal virtual void OnCreate(Bundle savedInstanceState) { }
        protected internal virtual void OnActivityResult(int requestCode, Result resultCode, Intent data) { }
        public virtual bool OnCreateOptionsMenu(IMenu menu) => true;
        public virtual bool OnOptionsItemSelected(IMenuItem item) => false;

        public void SetContentView(int layoutResID) => Content = Device.Inflate(layoutResID);
        public T FindViewById<T>(int id) where T : View => (T)Content?.Find(id);
        public void StartActivityForResult(Intent intent, int requestCode) => Device.Start(intent, this, requestCode);
        public void Finish() => Device.Finish(this);
        public void FinishAffinity() => Device.FinishAll();
        public MenuInflater MenuInflater => new();
        // As on Android, where the temporary folder is the app's cache folder.
        public Java.IO.File CacheDir => new(Path.GetTempPath());
        public string PackageName => Device.Package;
    }

    public class Dialog : IDisposable
    {
        internal Context Owner;
        internal string Title, Message;
        internal readonly List<(string Text, int Which, EventHandler<DialogClickEventArgs> Handler)> Buttons = new();

        public void Show() => Device.Show(this);
        public void Dispose() { }
    }

    public class AlertDialog : Dialog
    {
        public class Builder : IDisposable
        {
            readonly AlertDialog dialog = new();

            public Builder(Context context) => dialog.Owner = context;
            public Builder SetTitle(string title) { dialog.Title = title; return this; }
            public Builder SetMessage(string message) { dialog.Message = message; return this; }
            public Builder SetPositiveButton(string text, EventHandler<DialogClickEventArgs> handler) { dialog.Buttons.Add((text, -1, handler)); return this; }
            public Builder SetNegativeButton(string text, EventHandler<DialogClickEventArgs> handler) { dialog.Buttons.Add((text, -2, handler)); return this; }
            public AlertDialog Create() => dialog;
            public AlertDialog Show() { dialog.Show(); return dialog; }
            public void Dispose() { }
        }
    }
}

namespace Android.Content
{
    public class Context { }

    public class Intent : IDisposable
    {
        internal readonly Type Component;
        internal readonly string Action;
        internal readonly Dictionary<string, object> Extras = new();

        /// <summary>
        /// This stub ignores the context, whereas Android takes the component's package from it.
        /// </summary>
        public Intent(Context packageContext, Type type) => Component = type;
        public Intent(string action) => Action = action;
        public Intent PutExtra(string name, Android.Net.Uri value) { Extras[name] = value; return this; }
        public void Dispose() { }
    }

    public class DialogClickEventArgs : EventArgs
    {
        public DialogClickEventArgs(int which) => Which = which;
        public int Which { get; }
    }
}

namespace Android.Content.PM
{
    public enum ScreenOrientation { Unspecified = -1, Landscape = 0, Portrait = 1 }
}

namespace Android.OS
{
    public class Bundle { }
}

namespace Android.Runtime
{
    [AttributeUsage(AttributeTargets.Parameter | AttributeTargets.ReturnValue)]
    public sealed class GeneratedEnumAttribute : Attribute { }
}

namespace Android.Net
{
    public class Uri
    {
        internal Uri(string path) => Path = path;
        public string Path { get; }
    }
}

namespace Android.Provider
{
    public static class MediaStore
    {
        public const string ActionImageCapture = "android.media.action.IMAGE_CAPTURE";
        public const string ExtraOutput = "output";
    }
}

namespace Java.IO
{
    public class File
    {
        public File(string pathname) => AbsolutePath = System.IO.Path.GetFullPath(pathname);
        public string AbsolutePath { get; }
    }
}

namespace AndroidX.Core.Content
{
    public static class FileProvider
    {
        public static Android.Net.Uri GetUriForFile(Android.Content.Context context, string authority, Java.IO.File file)
        {
            // Android also throws when the file lies outside the paths configured for the
            // provider; this stub does not check that.
            if (!Device.Authorities.Contains(authority))
                throw new ArgumentException("Couldn't find meta-data for provider with authority " + authority);
            // The Uri here carries the file's absolute path, whereas Android's FileProvider
            // returns a content URI built from the authority and a configured path name.
            return new Android.Net.Uri(file.AbsolutePath);
        }
    }
}

// Namespaces that the app only names in a using.
namespace Android.Systems { internal class Os { } }
namespace Android.Content.Res { internal class Resources { } }
namespace Java.Text { internal class Format { } }
namespace AndroidX.Core.Content.PM { internal class PackageInfoCompat { } }
