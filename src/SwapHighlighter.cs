/*
 * On activate, shows one mark chosen by how many SwapHighlighters are enabled. On deactivate,
 * hides every mark and the object itself.
 */
using UnityEngine;

public class SwapHighlighter : Highlighter
{
	public GameObject[] marks;

	static int activeCount;

	void OnEnable()
	{
		++activeCount;
	}

	void OnDisable()
	{
		--activeCount;
	}

	protected override void OnActive(object[] param)
	{
		// The count is shared by all instances; with two marks and three enabled instances,
		// marks[1] is shown.
		var index = activeCount % marks.Length;
		marks[index].SetActive(true);
		gameObject.SetActive(true);
	}

	protected override void OnDeactive()
	{
		foreach(var i in marks) {
			i.SetActive(false);
		}
		gameObject.SetActive(false);
	}
}
