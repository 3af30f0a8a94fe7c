// Stands in for the LocalNotification Android plugin (LocalNotification.Android.Manager, IconType);
// Parameter is in src/. Keeps the scheduled notifications and shows none.
using System;
using System.Collections.Generic;

namespace LocalNotification.Android
{
	public enum IconType
	{
		Custom
	}

	public static class Manager
	{
		public class Scheduled
		{
			public int id;
			public DateTime dueTime;
			public string title;
			public string text;
		}

		/// <summary>Notifications waiting to be shown, one per id.</summary>
		public static readonly List<Scheduled> scheduled = new List<Scheduled>();

		public static void SendNotification(int id, TimeSpan delay, string title, string text)
		{
			scheduled.RemoveAll(item => item.id == id);
			scheduled.Add(new Scheduled { id = id, dueTime = DateTime.Now + delay, title = title, text = text });
		}

		public static void CancelAll()
		{
			scheduled.Clear();
		}
	}
}
