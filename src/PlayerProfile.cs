/*
 * Shows a player's name, score and, when a label exists, trophy count. Writing score updates the
 * label and, when the value rises, restarts a short flash of the score panel. Both Init overloads
 * set the name and reset the score to 0; the two-argument form also tints the labels by winner.
 */
using UnityEngine;

public class PlayerProfile : MonoBehaviour
{
	public UILabel nameLabel;
	public UILabel scoreLabel;
	public UILabel trophyLabel;
	public UISprite scorePanel;

	/// <summary>
	/// Holds the last score shown; increases are measured against it.
	/// </summary>
	int currentScore;

	public int score
	{
		set
		{
			// Without a score label nothing is updated, currentScore included.
			if (scoreLabel == null)	{ return; }
            
			// Only increases flash. StopAllCoroutines restarts the flash when increases come
			// quickly, so two flashes never overlap.
			if (currentScore < value)
			{
				StopAllCoroutines();
				if(scorePanel != null) {
					StartCoroutine(SparkPanel());
				}
			}

			scoreLabel.text = value.ToString();
			currentScore = value;
		}
	}

	public void Init(DuelPlayerInfo playerInfo)
	{
		nameLabel.text = playerInfo.id;
		// Setting 0 through the property shows 0 without a flash, since 0 is never above the last
		// score.
		score = 0;

		if (trophyLabel != null)
			trophyLabel.text = playerInfo.trophy.ToString();
	}

	public void Init(DuelPlayerInfo playerInfo, bool isWinner)
	{
		nameLabel.text = playerInfo.id;
		score = 0;

		nameLabel.color = isWinner ? new Color(1f, 1f, 1f, 0.7f) : new Color(0.7f, 0.7f, 0.7f, 0.7f);
		scoreLabel.color = isWinner ? new Color(1f, 0.925f, 0.435f, 1f) : new Color(0.7f, 0.7f, 0.7f, 0.7f);
	}


	/// <summary>
	/// Keeps the panel's colour, sets its alpha to 0 for one frame, then 0.5 while the interpolated
	/// time is below 0.7, then 1 minus that time; for example, 0.8 gives alpha 0.2.
	/// </summary>
	System.Collections.IEnumerator SparkPanel()
	{
		var orignalColor = scorePanel.color;
		var color = new Color(orignalColor.r, scorePanel.color.g, scorePanel.color.b, 0);
		var time = Util.InterpolateTime(Time.deltaTime * 4);
		scorePanel.color = color;

		yield return null;

		while (time.MoveNext())
		{
			if (time.Current < 0.7f)
			{
				color.a = 0.5f;
			}
			else
			{
				color.a = 1 - time.Current;
			}

			scorePanel.color = color;

			yield return null;
		}
	}

}
