// Stands in for the Tapjoy Unity plugin (TapjoyUnity.Tapjoy, TJPlacement). Connecting always
// succeeds, requested content is ready at once, and shown content is a video watched to the end.
using System;

namespace TapjoyUnity
{
	public static class Tapjoy
	{
		public static event Action OnConnectSuccess;
		public static event Action OnConnectFailure;
		public static event Action OnVideoStart;
		public static event Action OnVideoComplete;
		public static event Action<string> OnVideoError;

		public static bool IsConnected { get; private set; }

		public static void Connect(string sdkKey)
		{
			IsConnected = true;
			if (OnConnectSuccess != null)
			{
				OnConnectSuccess();
			}
		}

		internal static void PlayVideo()
		{
			if (OnVideoStart != null)
			{
				OnVideoStart();
			}
			if (OnVideoComplete != null)
			{
				OnVideoComplete();
			}
		}
	}

	public class TJPlacement
	{
		bool contentReady;

		TJPlacement()
		{
		}

		public static TJPlacement CreatePlacement(string placementName)
		{
			return new TJPlacement();
		}

		public void RequestContent()
		{
			contentReady = Tapjoy.IsConnected;
		}

		public bool IsContentReady()
		{
			return contentReady;
		}

		public void ShowContent()
		{
			if (!contentReady)
			{
				return;
			}
			contentReady = false;
			Tapjoy.PlayVideo();
		}
	}
}
