// Stand-in for Mono.Android's Android.Views and Android.Views.InputMethods: View and ViewGroup
// (the base of renderers and native controls), LayoutInflater (builds views from the app's layout
// resources, e.g. res/layout/SplashScreen.xml, giving each its android:id from the app's Resource
// class), drag and touch events, SurfaceView, and the soft keyboard (InputMethodManager).
// Nothing is drawn: views keep their state, bounds and children, and the app's calls on them work.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;
using Android.App;
using Android.Content;
using Android.Content.Res;
using Android.OS;
using Android.Views.InputMethods;

namespace Android.Views
{
    public enum ViewStates
    {
        Visible = 0,
        Invisible = 4,
        Gone = 8,
    }

    /// <summary>Something that holds views (a ViewGroup).</summary>
    public interface IViewParent
    {
    }

    public class View : Java.Lang.Object
    {
        public View(Context context)
        {
            Context = context;
        }

        public Context Context { get; }

        public Resources Resources => Context?.Resources ?? Resources.Phone;

        public int Id { get; set; } = -1;

        public IViewParent Parent { get; internal set; }

        public ViewStates Visibility { get; set; }

        public float TranslationY { get; set; }

        public int Left { get; private set; }

        public int Top { get; private set; }

        public int Right { get; private set; }

        public int Bottom { get; private set; }

        public int Width => Right - Left;

        public int Height => Bottom - Top;

        public ViewGroup.LayoutParams LayoutParameters { get; set; }

        /// <summary>The token of the activity window the view is shown in.</summary>
        public IBinder WindowToken => (Context as Activity)?.WindowToken;

        internal bool IsFocused { get; private set; }

        /// <summary>
        /// This always takes focus and returns true; Android returns false for a view that is not
        /// focusable or not visible.
        /// </summary>
        public bool RequestFocus()
        {
            IsFocused = true;
            return true;
        }

        /// <summary>
        /// The body is empty, so nothing redraws; Android schedules the view to be drawn again.
        /// </summary>
        public void Invalidate()
        {
        }

        internal Graphics.Color BackgroundColor { get; private set; }

        internal IOnDragListener DragListener { get; private set; }

        public void SetBackgroundColor(Graphics.Color color)
        {
            BackgroundColor = color;
        }

        public void SetOnDragListener(IOnDragListener l)
        {
            DragListener = l;
        }

        /// <summary>Starts a drag; it only moves when a finger moves, which nothing does here.</summary>
        public bool StartDragAndDrop(ClipData data, DragShadowBuilder shadowBuilder, Java.Lang.Object myLocalState, int flags)
        {
            return true;
        }

        /// <summary>The view's top-left corner in screen pixels.</summary>
        public void GetLocationOnScreen(int[] location)
        {
            if (location == null || location.Length < 2)
                throw new ArgumentException("location must be an array of two integers");
            // The sum covers only Left, Top and TranslationY of each view up the parent chain;
            // Android also counts translation on x, scrolling and the window's place on screen.
            float x = 0, y = 0;
            for (var view = this; view != null; view = view.Parent as View)
            {
                x += view.Left;
                y += view.Top + view.TranslationY;
            }
            location[0] = (int)x;
            location[1] = (int)y;
        }

        /// <summary>Places the view inside its parent (pixels) and calls OnLayout.</summary>
        public void Layout(int l, int t, int r, int b)
        {
            var changed = l != Left || t != Top || r != Right || b != Bottom;
            Left = l;
            Top = t;
            Right = r;
            Bottom = b;
            OnLayout(changed, l, t, r, b);
        }

        protected virtual void OnLayout(bool changed, int left, int top, int right, int bottom)
        {
        }

        public virtual IInputConnection OnCreateInputConnection(EditorInfo outAttrs)
        {
            return null;
        }

        /// <summary>This view or the first descendant with the id, when it is a T.</summary>
        public T FindViewById<T>(int id) where T : View
        {
            return FindView(id) as T;
        }

        internal virtual View FindView(int id)
        {
            return Id == id ? this : null;
        }

        public interface IOnDragListener
        {
            bool OnDrag(View v, DragEvent e);
        }

        /// <summary>Draws the shadow that follows the finger during a drag.</summary>
        public class DragShadowBuilder : Java.Lang.Object
        {
            public DragShadowBuilder(View view)
            {
                View = view;
            }

            public View View { get; }
        }
    }

    public abstract class ViewGroup : View, IViewParent
    {
        private readonly List<View> _children = new List<View>();

        protected ViewGroup(Context context) : base(context)
        {
        }

        public int ChildCount => _children.Count;

        public View GetChildAt(int index)
        {
            return index >= 0 && index < _children.Count ? _children[index] : null;
        }

        public virtual void AddView(View child)
        {
            if (child == null)
                throw new ArgumentNullException(nameof(child));
            if (child.Parent != null)
                throw new InvalidOperationException("The specified child already has a parent. You must call RemoveView() on the child's parent first.");
            _children.Add(child);
            child.Parent = this;
        }

        public virtual void RemoveView(View view)
        {
            if (view != null && _children.Remove(view))
                view.Parent = null;
        }

        public virtual void RemoveAllViews()
        {
            foreach (var child in _children)
                child.Parent = null;
            _children.Clear();
        }

        /// <summary>Whether the group takes a touch away from its children (no by default).</summary>
        public virtual bool OnInterceptTouchEvent(MotionEvent ev)
        {
            return false;
        }

        /// <summary>Lays every child out over the whole group.</summary>
        protected override void OnLayout(bool changed, int l, int t, int r, int b)
        {
            foreach (var child in _children)
                child.Layout(0, 0, r - l, b - t);
        }

        internal override View FindView(int id)
        {
            if (Id == id)
                return this;
            foreach (var child in _children)
            {
                var found = child.FindView(id);
                if (found != null)
                    return found;
            }
            return null;
        }

        public class LayoutParams : Java.Lang.Object
        {
            public const int MatchParent = -1;
            public const int WrapContent = -2;

            public LayoutParams(int width, int height)
            {
                Width = width;
                Height = height;
            }

            public int Width { get; set; }

            public int Height { get; set; }
        }
    }

    /// <summary>Builds views from the app's layout resources.</summary>
    public class LayoutInflater : Java.Lang.Object
    {
        private static readonly XNamespace AndroidNs = "http://schemas.android.com/apk/res/android";
        private static readonly string[] ViewNamespaces = { "Android.Widget.", "Android.Views.", "Android.Webkit." };
        private readonly Context _context;

        internal LayoutInflater(Context context)
        {
            _context = context;
        }

        public View Inflate(int resource, ViewGroup root)
        {
            return Inflate(resource, root, root != null);
        }

        /// <summary>The layout's views; with attachToRoot, added to root and root returned.</summary>
        public View Inflate(int resource, ViewGroup root, bool attachToRoot)
        {
            XDocument document;
            using (var stream = Runtime.AppPackage.Open(resource, out var type, out _, out var file))
            {
                if (type != "layout")
                    throw new Resources.NotFoundException($"Resource ID #0x{resource:x} is a {type}, not a layout");
                document = XDocument.Load(stream);
            }
            var view = Create(document.Root);
            if (root != null && attachToRoot)
            {
                root.AddView(view);
                return root;
            }
            return view;
        }

        private View Create(XElement element)
        {
            var name = element.Name.LocalName;
            Type type = null;
            var assembly = typeof(View).Assembly;
            if (name.Contains('.'))
                type = assembly.GetTypes().FirstOrDefault(t => string.Equals(t.FullName, name, StringComparison.OrdinalIgnoreCase));
            else
                type = ViewNamespaces.Select(ns => assembly.GetType(ns + name)).FirstOrDefault(t => t != null);
            if (type == null || !typeof(View).IsAssignableFrom(type))
                throw new InflateException($"Error inflating class {name}");

            var view = (View)Activator.CreateInstance(type, _context);
            var id = element.Attribute(AndroidNs + "id")?.Value;
            if (id != null)
            {
                var idName = id.Substring(id.IndexOf('/') + 1);
                view.Id = Runtime.AppPackage.GetId("id", idName)
                    ?? throw new InflateException($"No resource id {idName} in the app's Resource.Id");
            }
            view.LayoutParameters = new ViewGroup.LayoutParams(
                Dimension(element.Attribute(AndroidNs + "layout_width")?.Value),
                Dimension(element.Attribute(AndroidNs + "layout_height")?.Value));

            foreach (var child in element.Elements())
            {
                if (!(view is ViewGroup group))
                    throw new InflateException($"{name} cannot hold child views");
                group.AddView(Create(child));
            }
            return view;
        }

        private int Dimension(string value)
        {
            switch (value)
            {
                // A missing layout_width or layout_height gives WrapContent here, where Android's
                // inflater throws for it.
                case null:
                case "wrap_content":
                    return ViewGroup.LayoutParams.WrapContent;
                case "match_parent":
                case "fill_parent":
                    return ViewGroup.LayoutParams.MatchParent;
            }
            var number = new string(value.TakeWhile(c => char.IsDigit(c) || c == '.').ToArray());
            if (!double.TryParse(number, NumberStyles.Float, CultureInfo.InvariantCulture, out var amount))
                throw new InflateException($"Bad dimension {value}");
            // A value ending in "px" is kept as pixels; any other unit, dp or sp alike, is
            // multiplied by the display density, so "8dp" at density 2 gives 16.
            return value.EndsWith("px") ? (int)amount : (int)Math.Round(amount * _context.Resources.DisplayMetrics.Density);
        }
    }

    public class InflateException : Java.Lang.Throwable
    {
        public InflateException(string message) : base(message)
        {
        }
    }

    public enum DragAction
    {
        Started = 1,
        Location = 2,
        Drop = 3,
        Ended = 4,
        Entered = 5,
        Exited = 6,
    }

    public sealed class DragEvent : Java.Lang.Object
    {
        internal DragEvent(DragAction action, Java.Lang.Object localState)
        {
            Action = action;
            LocalState = localState;
        }

        public DragAction Action { get; }

        /// <summary>What StartDragAndDrop was given as the local state.</summary>
        public Java.Lang.Object LocalState { get; }
    }

    public enum MotionEventActions
    {
        Down = 0,
        Up = 1,
        Move = 2,
        Cancel = 3,
    }

    public sealed class MotionEvent : Java.Lang.Object
    {
        private readonly float _x;
        private readonly float _y;

        internal MotionEvent(MotionEventActions action, float x, float y, float rawX, float rawY)
        {
            Action = action;
            _x = x;
            _y = y;
            RawX = rawX;
            RawY = rawY;
        }

        public MotionEventActions Action { get; }

        public float RawX { get; }

        public float RawY { get; }

        public float GetX() => _x;

        public float GetY() => _y;
    }

    public interface ISurfaceHolder
    {
        void SetFixedSize(int width, int height);
    }

    /// <summary>A view with its own drawing surface (VideoView's base).</summary>
    public class SurfaceView : View
    {
        public SurfaceView(Context context) : base(context)
        {
            Holder = new SurfaceHolder();
        }

        public ISurfaceHolder Holder { get; }

        internal bool IsZOrderOnTop { get; private set; }

        public void SetZOrderOnTop(bool onTop)
        {
            IsZOrderOnTop = onTop;
        }

        private sealed class SurfaceHolder : ISurfaceHolder
        {
            public int Width { get; private set; }

            public int Height { get; private set; }

            public void SetFixedSize(int width, int height)
            {
                Width = width;
                Height = height;
            }
        }
    }
}

namespace Android.Views.InputMethods
{
    public enum ShowFlags
    {
        Implicit = 1,
        Forced = 2,
    }

    public enum HideSoftInputFlags
    {
        None = 0,
        ImplicitOnly = 1,
        NotAlways = 2,
    }

    public class EditorInfo : Java.Lang.Object
    {
    }

    public interface IInputConnection
    {
    }

    /// <summary>The soft keyboard: shown for a view, hidden for a window.</summary>
    public sealed class InputMethodManager : Java.Lang.Object
    {
        internal static readonly InputMethodManager Phone = new InputMethodManager();

        private InputMethodManager()
        {
        }

        /// <summary>Whether the keyboard is up.</summary>
        internal bool IsAcceptingText { get; private set; }

        /// <summary>
        /// Any non-null view shows the keyboard here; Android only shows it for the view that
        /// currently has input focus.
        /// </summary>
        public bool ShowSoftInput(View view, ShowFlags flags)
        {
            if (view == null)
                return false;
            IsAcceptingText = true;
            return true;
        }

        public bool HideSoftInputFromWindow(IBinder windowToken, HideSoftInputFlags flags)
        {
            // Any non-null token hides the keyboard here; Android only hides it when the token is
            // that of the window holding the input.
            if (windowToken == null)
                return false;
            var wasShown = IsAcceptingText;
            IsAcceptingText = false;
            return wasShown;
        }
    }
}
