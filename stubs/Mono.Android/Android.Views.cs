// Stand-in for Android: the Android.Views part (views, view groups and the layout inflater). The
// inflater reads Resources/layout/NAME.xml beside the app's assembly and makes a stand-in view of
// each element; it reads android:id, android:text and android:visibility. There is no measuring
// or layout pass.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Android.Content;
using Android.Widget;

namespace Android.Views
{
	public enum ViewStates
	{
		Visible = 0,
		Invisible = 4,
		Gone = 8
	}

	public class View : Java.Lang.Object
	{
		public View(Context context)
		{
			Context = context;
		}

		public Context Context { get; }

		public int Id { get; set; }

		public ViewStates Visibility { get; set; }

		public event EventHandler Click;

		internal int BackgroundResource;

		public void SetBackgroundResource(int resid)
		{
			Context.Resources.GetFile(resid, "Drawable", ".png");
			BackgroundResource = resid;
		}

		/// <summary>
		/// Does nothing here; Android schedules a redraw of the view on the UI thread.
		/// </summary>
		public void PostInvalidate()
		{
		}

		public T FindViewById<T>(int id) where T : View
		{
			return (T)Find(id);
		}

		internal virtual View Find(int id)
		{
			return Id == id ? this : null;
		}

		internal void PerformClick()
		{
			Click?.Invoke(this, EventArgs.Empty);
		}

		protected virtual void OnDraw(Graphics.Canvas canvas)
		{
		}

		internal void Draw(Graphics.Canvas canvas)
		{
			// Only OnDraw runs here; Android's View.draw also paints the background and draws a
			// group's children.
			OnDraw(canvas);
		}
	}

	public class ViewGroup : View
	{
		internal readonly List<View> Children = new List<View>();

		public ViewGroup(Context context) : base(context)
		{
		}

		public void AddView(View child)
		{
			Children.Add(child);
		}

		public void RemoveView(View view)
		{
			Children.Remove(view);
		}

		internal override View Find(int id)
		{
			return base.Find(id) ?? Children.Select(c => c.Find(id)).FirstOrDefault(v => v != null);
		}
	}

	public class LayoutInflater : Java.Lang.Object
	{
		static readonly XNamespace android = "http://schemas.android.com/apk/res/android";
		readonly Context context;

		internal LayoutInflater(Context context)
		{
			this.context = context;
		}

		public View Inflate(int resource, ViewGroup root)
		{
			return Inflate(resource, root, root != null);
		}

		public View Inflate(int resource, ViewGroup root, bool attachToRoot)
		{
			View view = Make(XElement.Load(context.Resources.GetFile(resource, "Layout", ".xml")));
			if (attachToRoot)
			{
				root.AddView(view);
				return root;
			}
			return view;
		}

		View Make(XElement element)
		{
			string name = element.Name.LocalName == "fragment" ? (string)element.Attribute("class") : element.Name.LocalName;
			// Button, android.support.v4.view.ViewPager and a fragment's class alike: the stand-in
			// type of that name.
			Type type = typeof(View).Assembly.GetTypes().First(t => t.Name == name.Substring(name.LastIndexOf('.') + 1));
			View view = typeof(View).IsAssignableFrom(type) ? (View)Activator.CreateInstance(type, context)
				: new Support.V4.App.FragmentView(context, (Support.V4.App.Fragment)Activator.CreateInstance(type));
			// Only android:id, android:text and android:visibility are read; Android's inflater
			// applies every attribute of the element, such as sizes and margins.
			string id = (string)element.Attribute(android + "id");
			if (id != null)
				view.Id = context.Resources.GetIdentifier(id.Substring(id.IndexOf('/') + 1), "id", context.PackageName);
			string text = (string)element.Attribute(android + "text");
			if (text != null)
				((TextView)view).Text = text.StartsWith("@string/") ? context.Resources.GetString(context.Resources.GetIdentifier(text.Substring(8), "string", context.PackageName)) : text;
			string visibility = (string)element.Attribute(android + "visibility");
			if (visibility != null)
				view.Visibility = (ViewStates)Enum.Parse(typeof(ViewStates), visibility, true);
			foreach (XElement child in element.Elements())
				((ViewGroup)view).AddView(Make(child));
			return view;
		}
	}
}
