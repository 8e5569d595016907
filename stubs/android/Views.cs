// Android host stand-in: Android.Views, Android.Widget and Android.Graphics, with the members the app calls.
using Android.Content;
using Android.Graphics;
using Android.Views;
using StandIn;

namespace Android.Views
{
    public class View
    {
        public int Id { get; internal set; }
        public int Width { get; internal set; }
        public int Height { get; internal set; }
        public event EventHandler Click;
        public event EventHandler LongClick;

        internal virtual void PerformClick() => Click?.Invoke(this, EventArgs.Empty);
        internal void PerformLongClick() => LongClick?.Invoke(this, EventArgs.Empty);
        internal virtual View Find(int id) => Id == id ? this : null;
        public T FindViewById<T>(int id) where T : View => (T)Find(id);
    }

    public class ViewGroup : View
    {
        internal readonly List<View> Children = new();

        internal override View Find(int id) => base.Find(id) ?? Children.Select(c => c.Find(id)).FirstOrDefault(v => v != null);
    }

    public class LayoutInflater
    {
        public static LayoutInflater FromContext(Context context) => new();
        /// <summary>
        /// This stub ignores root and attachToRoot, while Android adds the view to root and returns
        /// root when attachToRoot is true.
        /// </summary>
        public View Inflate(int resource, ViewGroup root, bool attachToRoot) => Device.Inflate(resource);
    }

    public interface IMenu { }

    public interface IMenuItem
    {
        int ItemId { get; }
    }

    internal class Menu : IMenu
    {
        internal readonly List<MenuItem> Items = new();
    }

    internal class MenuItem : IMenuItem
    {
        public int ItemId { get; init; }
        internal string Title;
    }

    public class MenuInflater
    {
        public void Inflate(int menuRes, IMenu menu) => ((Menu)menu).Items.AddRange(Device.InflateMenu(menuRes));
    }
}

namespace Android.Widget
{
    public class TextView : View
    {
        string text = "";
        internal string Hint;

        public string Text
        {
            get => text;
            set
            {
                Device.CheckThread();
                text = value;
            }
        }
    }

    public class EditText : TextView { }

    public class Button : TextView { }

    public class CheckBox : Button
    {
        public bool Checked { get; set; }

        internal override void PerformClick()
        {
            Checked = !Checked;
            base.PerformClick();
        }
    }

    public class ImageView : View
    {
        internal Bitmap Image;
        public void SetImageBitmap(Bitmap bm)
        {
            Device.CheckThread();
            Image = bm;
        }
    }

    public class AdapterView : ViewGroup
    {
        public class ItemClickEventArgs : EventArgs
        {
            public ItemClickEventArgs(int position) => Position = position;
            public int Position { get; }
        }

        public class ItemLongClickEventArgs : EventArgs
        {
            public ItemLongClickEventArgs(int position) => Position = position;
            public int Position { get; }
        }
    }

    public class ListView : AdapterView
    {
        internal List<View> Rows = new();
        public BaseAdapter Adapter { get; set; }
        public event EventHandler<ItemClickEventArgs> ItemClick;
        public event EventHandler<ItemLongClickEventArgs> ItemLongClick;

        internal void PerformItemClick(int position) => ItemClick?.Invoke(this, new ItemClickEventArgs(position));
        internal void PerformItemLongClick(int position) => ItemLongClick?.Invoke(this, new ItemLongClickEventArgs(position));
    }

    public abstract class BaseAdapter
    {
        public abstract int Count { get; }
        public abstract long GetItemId(int position);
        public abstract View GetView(int position, View convertView, ViewGroup parent);
    }

    public abstract class BaseAdapter<T> : BaseAdapter
    {
        public abstract T this[int position] { get; }
    }

    public enum ToastLength { Short, Long }

    public class Toast
    {
        /// <summary>
        /// This stub drops the text and duration, unlike Android, which displays the text once the
        /// toast is shown.
        /// </summary>
        public static Toast MakeText(Context context, string text, ToastLength duration) => new();
    }
}

namespace Android.Graphics
{
    // Keeps the bytes it was decoded from and passes them on; it draws nothing.
    public class Bitmap
    {
        internal byte[] Bytes = Array.Empty<byte>();
        public int Width { get; internal set; }
        public int Height { get; internal set; }

        public sealed class Config
        {
            public static readonly Config Argb8888 = new();
        }

        public sealed class CompressFormat
        {
            public static readonly CompressFormat Png = new(), Jpeg = new();
        }

        public static Bitmap CreateBitmap(int width, int height, Config config) => new() { Width = width, Height = height };

        public static Bitmap CreateBitmap(Bitmap source, int x, int y, int width, int height, Matrix m, bool filter) =>
            new() { Width = width, Height = height, Bytes = source.Bytes };

        /// <summary>
        /// Format and quality are ignored here, and the stored bytes are written as they are;
        /// Android encodes the pixels instead.
        /// </summary>
        public bool Compress(CompressFormat format, int quality, Stream stream)
        {
            stream.Write(Bytes);
            return true;
        }
    }

    public static class BitmapFactory
    {
        /// <summary>
        /// This stub accepts any non-empty bytes and leaves Width and Height at 0, while Android
        /// returns null for data it cannot decode and reads the size from the image.
        /// </summary>
        public static Bitmap DecodeFile(string pathName) =>
            File.Exists(pathName) ? DecodeByteArray(File.ReadAllBytes(pathName), 0, (int)new FileInfo(pathName).Length) : null;

        public static Bitmap DecodeByteArray(byte[] data, int offset, int length) =>
            length > 0 ? new Bitmap { Bytes = data[offset..(offset + length)] } : null;
    }

    public class Canvas
    {
        readonly Bitmap bitmap;

        public Canvas(Bitmap bitmap) => this.bitmap = bitmap;
        public void DrawBitmap(Bitmap source, Matrix matrix, Paint paint) => bitmap.Bytes = source.Bytes;
    }

    public class Matrix
    {
        /// <summary>
        /// These change nothing in this stub, unlike Android, where they alter the matrix, so a
        /// rotated or scaled bitmap keeps its source bytes.
        /// </summary>
        public bool PostTranslate(float dx, float dy) => true;
        public bool PreScale(float sx, float sy) => true;
        public bool PostRotate(float degrees) => true;
    }

    public class Paint
    {
        public bool FilterBitmap { get; set; }
    }
}

namespace Xamarin.Essentials
{
    public enum PermissionStatus { Unknown, Denied, Granted }

    public static class Platform
    {
        public static void Init(Android.App.Activity activity, Android.OS.Bundle bundle) { }
    }

    // The device grants what is requested.
    public static class Permissions
    {
        internal static readonly HashSet<Type> Granted = new();

        public abstract class BasePermission { }
        public class Camera : BasePermission { }
        public class Media : BasePermission { }
        public class StorageRead : BasePermission { }
        public class StorageWrite : BasePermission { }

        public static Task<PermissionStatus> CheckStatusAsync<T>() where T : BasePermission =>
            Task.FromResult(Granted.Contains(typeof(T)) ? PermissionStatus.Granted : PermissionStatus.Denied);

        public static Task<PermissionStatus> RequestAsync<T>() where T : BasePermission
        {
            // As in Xamarin.Essentials, a request is made from the main thread only.
            if (!Device.OnMainThread)
                throw new UnauthorizedAccessException("Permission request must be invoked on main thread.");
            Granted.Add(typeof(T));
            return Task.FromResult(PermissionStatus.Granted);
        }
    }
}
