/*
 * Writes the application's version string into the attached label on Awake.
 */
using UnityEngine;

[RequireComponent(typeof(UILabel))]
public class VersionLabel : MonoBehaviour
{
	void Awake() {
		UILabel m_uiLabel = GetComponent<UILabel>();
		if(m_uiLabel == null)
			return;

		m_uiLabel.text = Application.version;
	}
}
