// Stands in for the IGAWorks / Adbrix analytics plugin for Android (IgaworksUnityAOS). Sends and
// keeps nothing.
namespace IgaworksUnityAOS
{
	public static class IgaworksUnityPluginAOS
	{
		public static void InitPlugin()
		{
		}

		public static class Adbrix
		{
			public static void firstTimeExperience(string name)
			{
			}

			public static void retention(string name)
			{
			}
		}
	}
}
