// Stand-in for Mono.Android's Android.Widget: the native controls the renderers hold (TextView,
// EditText, VideoView, ListView with its adapters) and the layouts the app's layout resources use
// (RelativeLayout, FrameLayout). A VideoView plays nothing: Start() on a video with a URI finishes
// it shortly after, raising Completion on the main looper. A ListView builds one row view per
// adapter position, again whenever the adapter says its data changed.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Database;
using Android.Graphics;
using Android.OS;
using Android.Text.Method;
using Android.Views;

namespace Android.Widget
{
    public class FrameLayout : ViewGroup
    {
        public FrameLayout(Context context) : base(context)
        {
        }
    }

    public class RelativeLayout : ViewGroup
    {
        public RelativeLayout(Context context) : base(context)
        {
        }

        public new class LayoutParams : ViewGroup.LayoutParams
        {
            public LayoutParams(int w, int h) : base(w, h)
            {
            }
        }
    }

    public class TextView : View
    {
        private string _text = string.Empty;
        private Java.Lang.ICharSequence _textFormatted;

        public TextView(Context context) : base(context)
        {
        }

        /// <summary>The text shown (TextFormatted's text when that was set).</summary>
        public string Text
        {
            get => _textFormatted?.ToString() ?? _text;
            set
            {
                _text = value ?? string.Empty;
                _textFormatted = null;
            }
        }

        public Java.Lang.ICharSequence TextFormatted
        {
            get => _textFormatted;
            set
            {
                _textFormatted = value;
                _text = value?.ToString() ?? string.Empty;
            }
        }

        public IMovementMethod MovementMethod { get; set; }

        public PaintFlags PaintFlags { get; set; }

        internal Color TextColor { get; private set; } = Color.Black;

        public void SetTextColor(Color color)
        {
            TextColor = color;
        }

        /// <summary>Ends a batch of edits to the text (there is never one open here).</summary>
        public bool EndBatchEdit()
        {
            return false;
        }
    }

    public class EditText : TextView
    {
        public EditText(Context context) : base(context)
        {
        }
    }

    /// <summary>Play/pause controls shown over a video (the splash sets none).</summary>
    public class MediaController : FrameLayout
    {
        public MediaController(Context context) : base(context)
        {
        }
    }

    public class VideoView : SurfaceView
    {
        /// <summary>How long after Start() a video finishes.</summary>
        private const int PlayingMillis = 100;

        public VideoView(Context context) : base(context)
        {
        }

        // Raised for a video that cannot be played; every video plays here.
#pragma warning disable CS0067
        public event EventHandler<Media.MediaPlayer.ErrorEventArgs> Error;
#pragma warning restore CS0067

        public event EventHandler Completion;

        /// <summary>The video set with SetVideoURI (android.resource://package/id for a raw resource).</summary>
        public Net.Uri VideoUri { get; private set; }

        public bool IsPlaying { get; private set; }

        internal MediaController MediaController { get; private set; }

        public void SetVideoURI(Net.Uri uri)
        {
            VideoUri = uri;
        }

        public void SetMediaController(MediaController controller)
        {
            MediaController = controller;
        }

        /// <summary>Plays the video: it finishes shortly after, raising Completion on the main looper.</summary>
        public void Start()
        {
            if (VideoUri == null || IsPlaying)
                return;
            IsPlaying = true;
            Looper.MainLooper.PostDelayed(() =>
            {
                if (!IsPlaying)
                    return;
                IsPlaying = false;
                Completion?.Invoke(this, EventArgs.Empty);
            }, PlayingMillis);
        }
    }

    public interface IListAdapter
    {
        int Count { get; }

        Java.Lang.Object GetItem(int position);

        long GetItemId(int position);

        View GetView(int position, View convertView, ViewGroup parent);

        void RegisterDataSetObserver(DataSetObserver observer);

        void UnregisterDataSetObserver(DataSetObserver observer);
    }

    /// <summary>An adapter that wraps another one.</summary>
    public interface IWrapperListAdapter : IListAdapter
    {
        IListAdapter WrappedAdapter { get; }
    }

    public abstract class BaseAdapter : Java.Lang.Object, IListAdapter
    {
        private readonly List<DataSetObserver> _observers = new List<DataSetObserver>();

        public abstract int Count { get; }

        public abstract Java.Lang.Object GetItem(int position);

        public abstract long GetItemId(int position);

        public abstract View GetView(int position, View convertView, ViewGroup parent);

        public virtual void RegisterDataSetObserver(DataSetObserver observer)
        {
            if (observer != null && !_observers.Contains(observer))
                _observers.Add(observer);
        }

        public virtual void UnregisterDataSetObserver(DataSetObserver observer)
        {
            _observers.Remove(observer);
        }

        /// <summary>Tells the observers (the list showing the adapter) that the data changed.</summary>
        public void NotifyDataSetChanged()
        {
            foreach (var observer in _observers.ToArray())
                observer.OnChanged();
        }
    }

    public abstract class AdapterView : ViewGroup
    {
        public const int InvalidPosition = -1;

        protected AdapterView(Context context) : base(context)
        {
        }

        public IOnItemLongClickListener OnItemLongClickListener { get; set; }

        public interface IOnItemLongClickListener
        {
            bool OnItemLongClick(AdapterView parent, View view, int position, long id);
        }
    }

    /// <summary>A vertical list: one row view per adapter position, stacked from the top.</summary>
    public class ListView : AdapterView
    {
        private readonly Observer _observer;
        private IListAdapter _adapter;

        public ListView(Context context) : base(context)
        {
            _observer = new Observer(this);
        }

        public IListAdapter Adapter
        {
            get => _adapter;
            set
            {
                _adapter?.UnregisterDataSetObserver(_observer);
                _adapter = value;
                _adapter?.RegisterDataSetObserver(_observer);
                Refresh();
            }
        }

        /// <summary>Every position has its row among the children, so the first shown is 0.</summary>
        public int FirstVisiblePosition => 0;

        /// <summary>The adapter position of the row holding the view, or InvalidPosition.</summary>
        public int GetPositionForView(View view)
        {
            for (var current = view; current != null; current = current.Parent as View)
            {
                if (current.Parent == this)
                {
                    for (var i = 0; i < ChildCount; i++)
                    {
                        if (GetChildAt(i) == current)
                            return i;
                    }
                }
            }
            return InvalidPosition;
        }

        protected override void OnLayout(bool changed, int l, int t, int r, int b)
        {
            var top = 0;
            for (var i = 0; i < ChildCount; i++)
            {
                var child = GetChildAt(i);
                var height = child.LayoutParameters != null && child.LayoutParameters.Height > 0
                    ? child.LayoutParameters.Height
                    : (int)(48 * Resources.DisplayMetrics.Density);
                child.Layout(0, top, r - l, top + height);
                top += height;
            }
        }

        private void Refresh()
        {
            var old = new List<View>();
            for (var i = 0; i < ChildCount; i++)
                old.Add(GetChildAt(i));
            RemoveAllViews();
            if (_adapter == null)
                return;
            for (var position = 0; position < _adapter.Count; position++)
            {
                var row = _adapter.GetView(position, position < old.Count ? old[position] : null, this);
                if (row != null)
                {
                    if (row.Parent is ViewGroup parent && parent != this)
                        parent.RemoveView(row);
                    if (row.Parent == null)
                        AddView(row);
                }
            }
            if (Width > 0)
                OnLayout(false, Left, Top, Right, Bottom);
        }

        private sealed class Observer : DataSetObserver
        {
            private readonly ListView _list;

            public Observer(ListView list)
            {
                _list = list;
            }

            public override void OnChanged()
            {
                _list.Refresh();
            }
        }
    }
}
