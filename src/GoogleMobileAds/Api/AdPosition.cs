/*
 * Screen anchor positions where a mobile ad view can be placed.
 */
namespace GoogleMobileAds.Api
{
    public enum AdPosition
    {
      Top,
      Bottom,
      TopLeft,
      TopRight,
      BottomLeft,
      BottomRight,
      Center
    }
}
