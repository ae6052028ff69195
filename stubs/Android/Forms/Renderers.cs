// Stand-in for Xamarin.Forms.Platform.Android's renderer bases the app derives from: ViewRenderer
// (generic and not), EntryRenderer, LabelRenderer and ListViewRenderer. A renderer is an Android
// ViewGroup made with the activity as its Context; SetElement gives it its element
// (OnElementChanged), element property changes reach OnElementPropertyChanged, and the element's
// bounds, once laid out, lay the renderer out (OnLayout) in pixels. The Entry, Label and ListView
// renderers make their native control (EditText, TextView, ListView with an adapter over the
// ListView's items) in OnElementChanged when there is none yet.
using System;
using System.Collections;
using System.Collections.Specialized;
using System.ComponentModel;
using Xamarin.Forms.Internals;
using AContext = global::Android.Content.Context;
using AView = global::Android.Views.View;
using AViewGroup = global::Android.Views.ViewGroup;
using AListView = global::Android.Widget.ListView;

namespace Xamarin.Forms.Platform.Android
{
    /// <summary>
    /// These renderers lay themselves out from their element's X, Y, Width and Height whenever one
    /// of them changes, unlike Xamarin.Forms, whose platform layout pass places renderers. Their
    /// native controls carry only text, text color and blank list rows.
    /// </summary>
    public abstract class ViewRenderer<TView, TNativeView> : AViewGroup, IVisualElementRenderer
        where TView : View
        where TNativeView : AView
    {
        protected ViewRenderer(AContext context) : base(context)
        {
        }

        public event EventHandler<ElementChangedEventArgs<TView>> ElementChanged;

        public TView Element { get; private set; }

        public TNativeView Control { get; private set; }

        VisualElement IVisualElementRenderer.Element => Element;

        AView IVisualElementRenderer.View => this;

        void IVisualElementRenderer.SetElement(VisualElement element)
        {
            SetElement((TView)element);
        }

        public void SetElement(TView element)
        {
            var old = Element;
            if (ReferenceEquals(old, element))
                return;
            if (old != null)
                old.PropertyChanged -= ElementPropertyChanged;
            Element = element;
            if (element != null)
                element.PropertyChanged += ElementPropertyChanged;
            OnElementChanged(new ElementChangedEventArgs<TView>(old, element));
            LayoutFromElement();
        }

        protected virtual void OnElementChanged(ElementChangedEventArgs<TView> e)
        {
            ElementChanged?.Invoke(this, e);
        }

        protected virtual void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
        }

        /// <summary>Makes the view the renderer's native control (its only child).</summary>
        protected void SetNativeControl(TNativeView control)
        {
            if (Control != null)
                RemoveView(Control);
            Control = control;
            if (control != null)
                AddView(control);
        }

        /// <summary>The native control fills the renderer.</summary>
        protected override void OnLayout(bool changed, int l, int t, int r, int b)
        {
            Control?.Layout(0, 0, r - l, b - t);
        }

        private void ElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            OnElementPropertyChanged(sender, e);
            switch (e.PropertyName)
            {
                case "X":
                case "Y":
                case "Width":
                case "Height":
                    LayoutFromElement();
                    break;
            }
        }

        private void LayoutFromElement()
        {
            var element = Element;
            if (element == null || element.Width <= 0 || element.Height <= 0)
                return;
            var density = Resources.DisplayMetrics.Density;
            Layout((int)(element.X * density), (int)(element.Y * density),
                (int)((element.X + element.Width) * density), (int)((element.Y + element.Height) * density));
        }
    }

    public class ViewRenderer : ViewRenderer<View, AView>
    {
        public ViewRenderer(AContext context) : base(context)
        {
        }
    }

    public class EntryRenderer : ViewRenderer<Entry, global::Android.Widget.EditText>
    {
        public EntryRenderer(AContext context) : base(context)
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Entry> e)
        {
            if (e.NewElement != null)
            {
                if (Control == null)
                    SetNativeControl(new global::Android.Widget.EditText(Context));
                // Text goes only from the Entry to the EditText here, so typing never writes back
                // to Entry.Text, which the Xamarin.Forms EntryRenderer does.
                Control.Text = e.NewElement.Text;
            }
            base.OnElementChanged(e);
        }

        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);
            if (e.PropertyName == Entry.TextProperty.PropertyName && Control != null)
                Control.Text = Element.Text;
        }
    }

    public class LabelRenderer : ViewRenderer<Label, global::Android.Widget.TextView>
    {
        public LabelRenderer(AContext context) : base(context)
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Label> e)
        {
            if (e.NewElement != null)
            {
                if (Control == null)
                    SetNativeControl(new global::Android.Widget.TextView(Context));
                UpdateText();
            }
            base.OnElementChanged(e);
        }

        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);
            if (e.PropertyName == Label.TextProperty.PropertyName || e.PropertyName == Label.FormattedTextProperty.PropertyName)
                UpdateText();
            else if (e.PropertyName == Label.TextColorProperty.PropertyName && Control != null)
                Control.SetTextColor(Element.TextColor.ToAndroid());
        }

        private void UpdateText()
        {
            if (Control == null || Element == null)
                return;
            // FormattedText is shown as its ToString() text with no per-span color or style,
            // whereas the Xamarin.Forms LabelRenderer renders each span into styled TextView text.
            Control.Text = Element.FormattedText?.ToString() ?? Element.Text;
            Control.SetTextColor(Element.TextColor.ToAndroid());
        }
    }

    public class ListViewRenderer : ViewRenderer<ListView, AListView>
    {
        private ItemsAdapter _adapter;

        public ListViewRenderer(AContext context) : base(context)
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<ListView> e)
        {
            _adapter?.Detach();
            _adapter = null;
            if (e.NewElement != null)
            {
                if (Control == null)
                    SetNativeControl(new AListView(Context));
                _adapter = new ItemsAdapter(Context, e.NewElement);
                Control.Adapter = _adapter;
            }
            base.OnElementChanged(e);
        }

        /// <summary>One row per item of the ListView's ItemsSource; told when the items change.</summary>
        private sealed class ItemsAdapter : global::Android.Widget.BaseAdapter
        {
            private readonly AContext _context;
            private readonly ListView _list;
            private INotifyCollectionChanged _observed;

            public ItemsAdapter(AContext context, ListView list)
            {
                _context = context;
                _list = list;
                _list.PropertyChanged += ListPropertyChanged;
                Observe();
            }

            public override int Count
            {
                get
                {
                    var count = 0;
                    if (_list.ItemsSource != null)
                    {
                        foreach (var _ in _list.ItemsSource)
                            count++;
                    }
                    return count;
                }
            }

            public override Java.Lang.Object GetItem(int position)
            {
                return new Item(ItemAt(position));
            }

            public override long GetItemId(int position)
            {
                return position;
            }

            public override AView GetView(int position, AView convertView, AViewGroup parent)
            {
                // Each row is an empty FrameLayout sized only by RowHeight, or 48 dp when that is
                // unset (at density 3, 144 pixels). The Xamarin.Forms renderer instead builds each
                // row from the ListView's item template cells.
                var row = convertView ?? new global::Android.Widget.FrameLayout(_context);
                var height = _list.RowHeight > 0 ? _list.RowHeight : 48;
                row.LayoutParameters = new AViewGroup.LayoutParams(AViewGroup.LayoutParams.MatchParent,
                    (int)(height * _context.Resources.DisplayMetrics.Density));
                return row;
            }

            public void Detach()
            {
                _list.PropertyChanged -= ListPropertyChanged;
                if (_observed != null)
                    _observed.CollectionChanged -= ItemsChanged;
                _observed = null;
            }

            private object ItemAt(int position)
            {
                var index = 0;
                if (_list.ItemsSource != null)
                {
                    foreach (var item in _list.ItemsSource)
                    {
                        if (index++ == position)
                            return item;
                    }
                }
                return null;
            }

            private void Observe()
            {
                if (_observed != null)
                    _observed.CollectionChanged -= ItemsChanged;
                _observed = _list.ItemsSource as INotifyCollectionChanged;
                if (_observed != null)
                    _observed.CollectionChanged += ItemsChanged;
            }

            private void ListPropertyChanged(object sender, PropertyChangedEventArgs e)
            {
                if (e.PropertyName == ListView.ItemsSourceProperty.PropertyName)
                {
                    Observe();
                    NotifyDataSetChanged();
                }
            }

            private void ItemsChanged(object sender, NotifyCollectionChangedEventArgs e)
            {
                NotifyDataSetChanged();
            }
        }

        /// <summary>An item of the ListView handed out by the adapter.</summary>
        private sealed class Item : Java.Lang.Object
        {
            public Item(object value)
            {
                Value = value;
            }

            public object Value { get; }
        }
    }
}
