namespace GoogleMobileAds.Common
{
    // The client interface for receiving Unity Mobile Ads requests.
    public interface IMobileAdsClient
    {
        // Initialize the mobile ads client.
        void Initialize(string appId);

        // Sets the application's volume. The volume ranges from 0 to 1. A value of 0 mutes the sound.
        void SetApplicationVolume(float volume);

        // Sets whether the application's sounds are muted.
        void SetApplicationMuted(bool muted);

        // Sets whether to pause on background or to continue playing video and music ad on device minimize.
        void SetiOSAppPauseOnBackground(bool pause);
    }
}
