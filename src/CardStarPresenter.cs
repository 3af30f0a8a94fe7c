/*
 * Shows a card grade as a row of four stars that are built once from a template under this object.
 * Star i is on when the grade is at or below numStars[i] by enum value.
 */
using System.Collections.Generic;
using UnityEngine;

public class CardStarPresenter : MonoBehaviour
{
	public ToggleColor template;

	PresenterList<ToggleColor> stars = null;

	/// <summary>
	/// Set calls this lazily, so the stars exist before the first toggle.
	/// </summary>
	void Init()
	{
		stars = new PresenterList<ToggleColor>(template, this.gameObject);
		stars.Resize(numStars.Count);
	}

	public void Set(int grade)
	{
		// The int is cast directly to CardGrade without a range check.
		Set((CardGrade)grade);
	}

	public void Set(CardGrade grade)
	{
		if (stars == null)
		{
			Init();
		}

		for (var i = 0; i < numStars.Count; i++)
		{
			stars[i].OnToggle((grade <= numStars[i]));
		}
	}

	static readonly IList<CardGrade> numStars = new CardGrade[]
	{
		CardGrade.Normal,
		CardGrade.Silver,
		CardGrade.Gold,
		CardGrade.Diamond,
	};
}
