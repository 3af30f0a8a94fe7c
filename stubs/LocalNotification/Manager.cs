// Stands in for the LocalNotification Android plugin (LocalNotification.Android.Manager, IconType);
// Parameter is in src/. Keeps the ids of the scheduled notifications and shows none.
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
		/// <summary>The ids of the notifications waiting to be shown, each once.</summary>
		public static readonly List<int> scheduled = new List<int>();

		public static void SendNotification(int id, TimeSpan delay, string title, string text)
		{
			scheduled.Remove(id);
			scheduled.Add(id);
		}

		public static void CancelAll()
		{
			scheduled.Clear();
		}
	}
}
