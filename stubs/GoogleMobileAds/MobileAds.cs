// Stands in for the part of the Google Mobile Ads Unity plugin (GoogleMobileAds.Api) that src/ does
// not hold: MobileAds, AdRequest, RewardBasedVideoAd, Reward and the event argument classes.
// A rewarded video always loads and, when shown, is watched to the end.
using System;

namespace GoogleMobileAds.Api
{
	public static class MobileAds
	{
		public static void Initialize(string appId)
		{
		}
	}

	public class AdRequest
	{
		AdRequest()
		{
		}

		public class Builder
		{
			public AdRequest Build()
			{
				return new AdRequest();
			}
		}
	}

	public class Reward : EventArgs
	{
		public string Type { get; set; }
		public double Amount { get; set; }
	}

	public class AdFailedToLoadEventArgs : EventArgs
	{
		public string Message { get; set; }
	}

	public class CustomNativeEventArgs : EventArgs
	{
	}

	public class RewardBasedVideoAd
	{
		static readonly RewardBasedVideoAd instance = new RewardBasedVideoAd();

		bool loaded;

		RewardBasedVideoAd()
		{
		}

		public static RewardBasedVideoAd Instance
		{
			get { return instance; }
		}

		public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
		public event EventHandler<Reward> OnAdRewarded;
		public event EventHandler<EventArgs> OnAdClosed;

		public void LoadAd(AdRequest request, string adUnitId)
		{
			if (request == null)
			{
				if (OnAdFailedToLoad != null)
				{
					OnAdFailedToLoad(this, new AdFailedToLoadEventArgs { Message = "No ad request" });
				}
				return;
			}
			loaded = true;
		}

		public bool IsLoaded()
		{
			return loaded;
		}

		/// <summary>
		/// Plays the loaded video to the end: rewarded, then closed. Nothing happens without a loaded video.
		/// </summary>
		public void Show()
		{
			if (!loaded)
			{
				return;
			}
			loaded = false;
			if (OnAdRewarded != null)
			{
				OnAdRewarded(this, new Reward { Type = "reward", Amount = 1 });
			}
			if (OnAdClosed != null)
			{
				OnAdClosed(this, EventArgs.Empty);
			}
		}
	}
}
