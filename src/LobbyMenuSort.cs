/*
 * On start, splits the panel width evenly among active menu items and lays them out.
 */
using System.Collections.Generic;
using UnityEngine;

public class LobbyMenuSort : MonoBehaviour
{
	public UIPanel rootPanel;

	public UIGrid root;

	public List<LobbyMenuItem> menuList;

	private void Start()
	{
		List<LobbyMenuItem> list = new List<LobbyMenuItem>();
		for (int i = 0; i < menuList.Count; i++)
		{
			if (menuList[i].isActiveAndEnabled)
			{
				list.Add(menuList[i]);
			}
		}
		// Example: a 720-wide panel with 4 active items gives each item width 180.
		float width = rootPanel.width / (float)list.Count;
		for (int j = 0; j < list.Count; j++)
		{
			list[j].SetMenu(width);
		}
		root.cellWidth = width;
		root.Reposition();
	}
}
