/*
 * Swaps this object's Animator controller by integer key. Set looks up the first serialized record
 * with that key and assigns its controller, or null when no record matches.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(Animator))]
public class AnimatorTable : MonoBehaviour
{
	/// <summary>
	/// 화면 전환마다 교체되는 Animator Controller들.
	/// </summary>
	[SerializeField]
	private List<Record> table;

	public void Set(int key)
	{
		this.GetComponent<Animator>().runtimeAnimatorController = GetValue(key);
	}

	private RuntimeAnimatorController GetValue(int key)
	{
		int index = table.FindIndex((record) =>
		{
			return record.key == key;
		});

		if (index < 0)
			return null;
		else
			return table[index].value;
	}

	[Serializable]
	public struct Record
	{
		public int key;
		public RuntimeAnimatorController value;
	}
}
