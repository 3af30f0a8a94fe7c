// Stands in for the AssetBundle helper's AssetBundles.Utility. This build is the Android one
// (UNITY_ANDROID), so the platform is "android": bundles live under <address>/android_d/.
namespace AssetBundles
{
	public static class Utility
	{
		public static string GetPlatformName()
		{
			return "android";
		}
	}
}
