// Stand-in for the Android Support library: fragments, the fragment manager, the fragment pager
// adapter and the view pager. The pager creates every page's fragment and view when it gets its
// adapter; NotifyDataSetChanged asks the adapter for each page's position.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.OS;
using Android.Views;

namespace Android.Support.V4.App
{
	public class Fragment : Java.Lang.Object
	{
		public Bundle Arguments { get; set; }

		public virtual Android.Views.View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			return null;
		}
	}

	public class FragmentActivity : Android.App.Activity
	{
		public FragmentManager SupportFragmentManager
		{
			get { return new FragmentManager(this); }
		}
	}

	public class FragmentManager : Java.Lang.Object
	{
		readonly FragmentActivity activity;

		internal FragmentManager(FragmentActivity activity)
		{
			this.activity = activity;
		}

		public Fragment FindFragmentById(int id)
		{
			return activity.FindViewById<FragmentView>(id)?.Fragment;
		}
	}

	/// <summary>A layout's fragment element: holds the fragment of its class.</summary>
	class FragmentView : Android.Views.View
	{
		internal readonly Fragment Fragment;

		internal FragmentView(Context context, Fragment fragment) : base(context)
		{
			Fragment = fragment;
		}
	}

	public abstract class FragmentPagerAdapter : Java.Lang.Object
	{
		public const int PositionUnchanged = -1;

		internal readonly List<Fragment> Pages = new List<Fragment>();

		public FragmentPagerAdapter(FragmentManager fm)
		{
		}

		public abstract int Count { get; }

		public abstract Fragment GetItem(int position);

		public virtual int GetItemPosition(Java.Lang.Object @object)
		{
			return PositionUnchanged;
		}

		public void NotifyDataSetChanged()
		{
			// The answers are dropped, so no page is ever removed or remade; Android's pager
			// recreates pages that answer POSITION_NONE.
			foreach (Fragment page in Pages)
				GetItemPosition(page);
		}
	}
}

namespace Android.Support.V4.View
{
	public class ViewPager : ViewGroup
	{
		App.FragmentPagerAdapter adapter;
		int currentItem;

		public ViewPager(Context context) : base(context)
		{
		}

		public event EventHandler<PageSelectedEventArgs> PageSelected;

		public App.FragmentPagerAdapter Adapter
		{
			get { return adapter; }
			set
			{
				adapter = value;
				Children.Clear();
				var inflater = new LayoutInflater(Context);
				// Every page's fragment and view are made as soon as the adapter is set; Android's
				// ViewPager makes only the current page and its neighbours.
				for (int i = 0; i < adapter.Count; i++)
				{
					App.Fragment page = adapter.GetItem(i);
					adapter.Pages.Add(page);
					AddView(page.OnCreateView(inflater, this, null));
				}
			}
		}

		public int CurrentItem
		{
			get { return currentItem; }
			set
			{
				if (value == currentItem)
					return;
				// The value is not clamped here, while Android's ViewPager keeps the item within 0
				// to Count - 1.
				currentItem = value;
				PageSelected?.Invoke(this, new PageSelectedEventArgs(value));
			}
		}

		public class PageSelectedEventArgs : EventArgs
		{
			internal PageSelectedEventArgs(int position)
			{
				Position = position;
			}

			public int Position { get; }
		}
	}
}
