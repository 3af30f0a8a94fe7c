/*
 * Reactivates every listed body object when its private Refresh is invoked by message.
 */
using UnityEngine;

public class LobbyBodyRefresh : MonoBehaviour
{
	public GameObject[] bodyObjList;

	private void Refresh()
	{
		for (int i = 0; i < bodyObjList.Length; i++)
		{
			bodyObjList[i].SetActive(true);
		}
	}
}
