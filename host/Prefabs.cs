// The host's prefabs: what the asset bundles' prefabs hold, built for each path the code loads.
using UnityEngine;

namespace Host
{
	public static partial class Prefabs
	{
		public static void Register()
		{
			EngineHost.RegisterPrefab("GUI/Notification Popup", NotificationPopup);
			RegisterGame();
		}

		static GameObject NotificationPopup()
		{
			var b = new SceneBuilder("Notification Popup");
			var popup = b.Root<NotificationPopup>();
			popup.oneButton = Scenes.Child("oneButton", b.rootObject.transform);
			popup.twoButtons = Scenes.Child("twoButtons", b.rootObject.transform);
			popup.singleButtonLabel = Scenes.Btn("OkButton", popup.Close, popup.oneButton.transform).gameObject.AddComponent<UILocalize>();
			popup.leftButtonLabel = Scenes.Btn("OkButton", popup.Close, popup.twoButtons.transform).gameObject.AddComponent<UILocalize>();
			popup.rightButtonLabel = Scenes.Btn("CancelButton", popup.Cancel, popup.twoButtons.transform).gameObject.AddComponent<UILocalize>();
			// Runs after all three buttons exist, so each UILocalize, including the one on each of
			// the two OkButtons, gets a UILabel to write to.
			foreach (var label in b.rootObject.GetComponentsInChildren<UILocalize>(true))
				label.gameObject.AddComponent<UILabel>();
			return b.Finish();
		}
	}
}
