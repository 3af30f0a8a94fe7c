/*
 * Connects the in-game score display to game events. At game start the left and right profiles are
 * set up with the local and opposing players. Each SetScores event writes the My and Opponent
 * counts, and the Neutral count when that profile exists. RegisterGUIEventHandler has to run
 * before game start for the profiles to be set up.
 */
using UnityEngine;

public class ScoreBoard : MonoBehaviour, GUIEventSubscriber
{
	[SerializeField] public PlayerProfile left;
	[SerializeField] public PlayerProfile right;
	[SerializeField] public PlayerProfile neutral;
	
	public void RegisterGUIEventHandler()
	{
		InGameEvents.onGameStart += OnGameStart;
		GenericSingleton<InGameGUIManager>.Instance.SetScores += SetScores;
	}

    void OnGameStart(DuelManager duelManager)
    {
        DuelPlayerInfo my = duelManager.GetPlayerInfo(Tile.Owner.My);
        DuelPlayerInfo opponent = duelManager.GetPlayerInfo(Tile.Owner.Opponent);
        
		left.Init(my);
		right.Init(opponent);
    }

	public void SetScores(Scores counter)
	{
		left.score = counter[Tile.Owner.My];
		right.score = counter[Tile.Owner.Opponent];
		// The neutral profile is optional; without it the Neutral count isn't shown.
		if (neutral != null)
			neutral.score = counter[Tile.Owner.Neutral];
	}
}
