// Stands in for the IGAWorks / Adbrix analytics plugin for Android (IgaworksUnityAOS). Keeps the
// events it is given and sends nothing.
using System.Collections.Generic;

namespace IgaworksUnityAOS
{
	public static class IgaworksUnityPluginAOS
	{
		public static bool isInitialized { get; private set; }

		public static void InitPlugin()
		{
			isInitialized = true;
		}

		public static class Adbrix
		{
			/// <summary>First-time-experience and retention events, in the order given.</summary>
			public static readonly List<string> firstTimeExperiences = new List<string>();
			public static readonly List<string> retentions = new List<string>();

			public static void firstTimeExperience(string name)
			{
				firstTimeExperiences.Add(name);
			}

			public static void retention(string name)
			{
				retentions.Add(name);
			}
		}
	}
}
