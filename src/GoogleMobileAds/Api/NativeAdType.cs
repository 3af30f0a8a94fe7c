namespace GoogleMobileAds.Api
{
    /// <summary>
    /// Unity does not support the following native ad types:
    /// <a href="https://developers.google.com/mobile-ads-sdk/docs/admob/formats/native">Native ad types</a>,
    /// <a href="https://developers.google.com/mobile-ads-sdk/docs/admob/formats/native/android/native-express">NativeExpress</a>,
    /// <a href="https://developers.google.com/mobile-ads-sdk/docs/admob/formats/native/unity">Unified</a>.
    /// </summary>
  public enum NativeAdType {
      /// <summary>
      /// CustomTemplate is the only member, so it is also the default value 0.
      /// </summary>
      CustomTemplate
  }
}
