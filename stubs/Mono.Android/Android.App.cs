// Stand-in for Android: the Android.App part (activities and the application context). The device
// (StandIn.Device) starts, resumes and finishes the activities, as Android would.
using System;
using Android.Content;
using Android.OS;
using Android.Views;
using StandIn;

namespace Android.App
{
	[AttributeUsage(AttributeTargets.Class)]
	public sealed class ActivityAttribute : Attribute
	{
		public string Label { get; set; }

		public bool MainLauncher { get; set; }

		public bool NoHistory { get; set; }
	}

	public static class Application
	{
		/// <summary>Set by the device when it starts the app.</summary>
		public static Context Context { get; internal set; }
	}

	public class Activity : Context
	{
		internal View ContentView;

		public LayoutInflater LayoutInflater
		{
			get { return new LayoutInflater(this); }
		}

		public void SetContentView(int layoutResID)
		{
			ContentView = LayoutInflater.Inflate(layoutResID, null);
		}

		public T FindViewById<T>(int id) where T : View
		{
			return ContentView == null ? null : ContentView.FindViewById<T>(id);
		}

		public void Finish()
		{
			Device.Current.Finish(this);
		}

		/// <summary>Runs the action under the device's UI lock, as on the phone's main thread.</summary>
		public void RunOnUiThread(Action action)
		{
			lock (Device.Current.UiLock)
				action();
		}

		protected virtual void OnCreate(Bundle savedInstanceState)
		{
		}

		protected virtual void OnResume()
		{
		}

		protected virtual void OnPause()
		{
		}

		protected virtual void OnDestroy()
		{
		}

		internal void Create()
		{
			OnCreate(null);
		}

		internal void Resume()
		{
			OnResume();
		}

		internal void Pause()
		{
			OnPause();
		}

		internal void Destroy()
		{
			OnDestroy();
		}
	}
}
