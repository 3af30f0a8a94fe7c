/*
 * Shows the end-of-game result from the final scores. SetOutro picks win, lose or draw, or
 * perfectwin when the local player won and the opponent scored zero. It shows the matching sprite,
 * or the separate perfect object, then activates the popup and plays the matching animator state.
 */
using UnityEngine;

public class OutroPopup : MonoBehaviour
{
	public Animator anim;
	public UISprite resultSprite;
	private const string spriteName = "Gameresults_";
    
	public GameObject resultPerfect;

	public void SetOutro(Scores scores)
	{
		int my = scores[Tile.Owner.My];
		int opponent = scores[Tile.Owner.Opponent];

		// Example: 5 to 0 gives perfectwin, 3 to 1 gives win, and 0 to 0 gives draw, because the
		// perfect case needs my to be above opponent.
		string result = my > opponent ? "win" : my < opponent ? "lose" : "draw";
        
		if (my > opponent && opponent == 0)
		{
			result = "perfectwin";
			resultSprite.gameObject.SetActive(false);
			resultPerfect.SetActive(true);
		}
		else
		{
			// Builds names such as Gameresults_win; the perfect case uses resultPerfect instead of
			// a sprite.
			resultSprite.spriteName = spriteName + result;
			resultSprite.MakePixelPerfect();
			resultSprite.gameObject.SetActive(true);
			resultPerfect.SetActive(false);
		}
		
		// The popup is activated before the animator is asked to play a state.
		gameObject.SetActive(true);

		switch(result)
		{
			case "lose":
					anim.Play("LoseAnim");
					break;
			case "draw":
				anim.Play("DrawAnim");
				break;
			case "win":
				anim.Play("WinAnim");
				break;
			case "perfectwin":
				anim.Play ("PerfectAnim");
				break;
		}
	}
}
