// Stand-in for Android: the Android.Widget part that the app's layouts and code use.
using Android.Content;
using Android.Text;
using Android.Views;

namespace Android.Widget
{
	public class TextView : View
	{
		public TextView(Context context) : base(context)
		{
		}

		public string Text { get; set; } = "";

		/// <summary>
		/// Only stored here; Android's setter also changes the keyboard and key handling of the
		/// text view.
		/// </summary>
		public InputTypes InputType { get; set; }
	}

	public class Button : TextView
	{
		public Button(Context context) : base(context)
		{
		}
	}

	public class ImageView : View
	{
		public ImageView(Context context) : base(context)
		{
		}

		/// <summary>The device shows no pictures of image views.</summary>
		public void SetImageResource(int resId)
		{
		}
	}

	public class ImageButton : ImageView
	{
		public ImageButton(Context context) : base(context)
		{
		}
	}

	public class ProgressBar : View
	{
		public ProgressBar(Context context) : base(context)
		{
		}

		public bool Indeterminate { get; set; }
	}

	public class LinearLayout : ViewGroup
	{
		public LinearLayout(Context context) : base(context)
		{
		}
	}

	public class RelativeLayout : ViewGroup
	{
		public RelativeLayout(Context context) : base(context)
		{
		}
	}

	public abstract class BaseAdapter<T> : Java.Lang.Object
	{
		public abstract int Count { get; }

		public abstract T this[int position] { get; }

		public abstract long GetItemId(int position);

		public abstract View GetView(int position, View convertView, ViewGroup parent);
	}
}
