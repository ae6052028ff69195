/*
 * Adds drag-and-drop reordering to a native ListView by wrapping the adapter the list already has.
 * Data calls are delegated to the wrapped adapter, while GetView registers this object as the drag
 * listener on each row it returns. A long press hides the row and starts a drag that carries a
 * DragItem. As the drag enters other rows, those rows slide one row height aside and the DragItem
 * tracks the target position. When the drag ends, the list resets the rows and moves the item in
 * the bound ObservableCollection, whose indexes are two lower than native positions.
 */
using Android.Content;
using Android.Views;
using Android.Widget;
using NORROVIO.Models;
using NORROVIO.ViewModels;
using System;
using System.Collections.Generic;

namespace NORROVIO.Droid.Renderers
{

	public class ReorderListAdapter : BaseAdapter,
		IWrapperListAdapter,
		View.IOnDragListener,
		AdapterView.IOnItemLongClickListener
	{
		FavouritesPageViewModel viewModel;
		public IListAdapter WrappedAdapter { get; set; }
		public override int Count => WrappedAdapter.Count;
		public Xamarin.Forms.ListView FormsListView { get; set; }
		public ListView NativeListView { get; set; }
		public ReorderListAdapter(ListView nativeListView, Xamarin.Forms.ListView formsListView, FavouritesPageViewModel mod)
		{
			viewModel = mod;
			WrappedAdapter = nativeListView.Adapter;
			FormsListView = formsListView;
			NativeListView = nativeListView;

		}

		public override Java.Lang.Object GetItem(int position)
			=> WrappedAdapter.GetItem(position);

		public override long GetItemId(int position)
			=> WrappedAdapter.GetItemId(position);

		public override View GetView(int position, View convertView, ViewGroup parent)
		{
			View view = WrappedAdapter.GetView(position, convertView, parent);
			view.SetOnDragListener(this);
			return view;
		}


		/// <summary>
		/// Observers are also registered on the wrapped adapter, so data changes raised there still
		/// reach the ListView.
		/// </summary>
		public override void RegisterDataSetObserver(Android.Database.DataSetObserver observer)
		{
			base.RegisterDataSetObserver(observer);
			WrappedAdapter.RegisterDataSetObserver(observer);
		}

		public override void UnregisterDataSetObserver(Android.Database.DataSetObserver observer)
		{
			base.UnregisterDataSetObserver(observer);
			WrappedAdapter.UnregisterDataSetObserver(observer);
		}

		private readonly List<View> translatedItems = new List<View>();
		public bool OnDrag(View v, DragEvent e)
		{
			switch (e.Action)
			{
				case DragAction.Entered:
					if (!(v is ListView))
					{
						// LocalState is the DragItem handed to StartDragAndDrop, so its Index
						// always holds the slot of the row entered last.
						DragItem item = (DragItem)e.LocalState;
						var index = InsertOntoView(v, item);
						item.Index = index;
						translatedItems.Add(v);
						NativeListView.Invalidate();
					}
					break;
				case DragAction.Ended:
					{
						// Every row listener also receives Ended; only the ListView's own
						// listener, which the renderer registers, does the reset, so it runs once.
						if (!(v is ListView))
						{
							return false;
						}

						//Reset view visiblity and translation
						var item = (DragItem)e.LocalState;
						item.View.Visibility = ViewStates.Visible;
						foreach (var child in translatedItems)
							child.TranslationY = 0;
						translatedItems.Clear();

						//Update source
						UpdateItemsSource(item);
					}
					break;
			}
			return true;
		}
		private void UpdateItemsSource(DragItem mobileItem)
		{
			var listSource = FormsListView.ItemsSource as System.Collections.ObjectModel.ObservableCollection<ManageFavouriteModel>;
			if (mobileItem.OriginalIndex != mobileItem.Index)
			{
				// The two leading native positions are not items: a drag from native position 3 to
				// 5 becomes Move(1, 3).
				listSource.Move(mobileItem.OriginalIndex - 2, (mobileItem.Index) - 2);
			}
			viewModel.IsDragStarted = false;
		}
		private int InsertOntoView(View view, DragItem item)
		{
			var position = NativeListView.GetPositionForView(view);
			// A row already shifted by this drag shows one slot away from its native position, so
			// that slot is adjusted by one.
			if (view.TranslationY > 0)
			{
				position++;
			}
			else if (view.TranslationY < 0)
			{
				position--;
			}
			// Rows above the item's current target slide down and rows below slide up. Example: an
			// item at index 5 entering an unshifted row at position 3 moves that row down by one
			// item height and returns 3.
			var offset = item.Index > position ? 1 : -1;
			view.TranslationY += offset * item.View.Height;
			return position;
		}

		public bool OnItemLongClick(AdapterView parent, View view, int position, long id)
		{
			//Disallow drag if already swipe
			if (viewModel.IsSwipeStarted)
			{
				return true;
			}

			//When we start drag, disable swipe
			viewModel.ResetSwipe(null);
			viewModel.IsDragStarted = true;

			var mobileItem = (FormsListView.ItemsSource as System.Collections.IList)[(int)id];

			DragItem item = new DragItem(
			index: NativeListView.GetPositionForView(view),
				view: view,
				dataItem: mobileItem);

			// The clip data is empty because the DragItem local state carries everything needed;
			// flags 0 keep the drag within this app.
			ClipData data = ClipData.NewPlainText(string.Empty, string.Empty);
			View.DragShadowBuilder shadowBuilder = new View.DragShadowBuilder(view);
			view.Visibility = ViewStates.Invisible; //Hide original view
			view.StartDragAndDrop(data, shadowBuilder, item, 0);

			return true;
		}
	}

	/// <summary>
	/// Drag state carried as local state; it derives from Java.Lang.Object because StartDragAndDrop
	/// takes a Java object. OriginalIndex stays fixed while Index follows the rows entered.
	/// </summary>
	public class DragItem : Java.Lang.Object
	{
		public DragItem(int index, View view, object dataItem)
		{
			OriginalIndex = Index = index;
			View = view;
			Item = dataItem;
		}

		public int Index { get; set; }
		public int OriginalIndex { get; }
		public object Item { get; }
		public View View { get; }
	}

}
