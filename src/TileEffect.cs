/*
 * Plays the flying marker when a tile changes owner, and holds the owner value that TileCounter
 * reads. ChangeBlockEffect, subscribed to Tile.changeEffect, picks the ally or enemy sprite and a
 * score board side as the destination. MoveEffect then waits, moves and fades the marker, and
 * commits the owner halfway.
 */
using UnityEngine;
using System.Collections;

public class TileEffect : MonoBehaviour
{
    public GameObject effectObject;
    public SpriteRenderer allyTexture;
    public SpriteRenderer enemyTexture;

    private SpriteRenderer currentTexture;

    private Vector3 destination;
    public BoardCoordinate position { get; private set; }
    public Tile.Owner owner;

    public bool isActivate { get { return effectObject.activeSelf; } }

    public void Init(Transform parent, int x, int y)
    {
        Init(parent, new BoardCoordinate(x, y));
    }

    public void Init(Transform parent, BoardCoordinate position)
    {
        name = "TileEffect(" + position.x + ", " + position.y + ")";
        transform.parent = parent;
        transform.localPosition = position.ToWorld();
        transform.localRotation = Quaternion.identity;
        transform.localScale = Vector3.one;

        this.position = position;

        effectObject.SetActive(false);
    }

    public void ChangeBlockEffect(Tile.Owner owner, float delay, BoardLookup board, bool isShowEffect = true)
    {
        // A newer change cancels any flight still running for this cell.
        StopAllCoroutines();

        // Neutral changes and changes made during initialization set the owner immediately,
        // without a flight.
        if (owner == Tile.Owner.Neutral || !isShowEffect ) {
            this.owner = owner;
            return;
        }

        // Set TileEffect
        currentTexture = owner == Tile.Owner.My ? allyTexture : enemyTexture;
        allyTexture.gameObject.SetActive(owner == Tile.Owner.My);
        enemyTexture.gameObject.SetActive(owner == Tile.Owner.Opponent);

        // Setting Tile Effect Destination
        if (BoardCoordinate.mirroredToWorld) {
            destination = owner == Tile.Owner.My ? GenericSingleton<InGameGUIManager>.Instance.scoreBoard.right.transform.position : GenericSingleton<InGameGUIManager>.Instance.scoreBoard.left.transform.position;
            // On a mirrored board My flies toward the right board, with the x coordinate negated.
            destination = new Vector3(-destination.x, destination.y, destination.z);
        } else {
            destination = owner == Tile.Owner.My ? GenericSingleton<InGameGUIManager>.Instance.scoreBoard.left.transform.position : GenericSingleton<InGameGUIManager>.Instance.scoreBoard.right.transform.position;
        }

        transform.localPosition = position.ToWorld();

        StartCoroutine(MoveEffect(owner, delay, board));
    }

    public IEnumerator MoveEffect(Tile.Owner owner, float delay, BoardLookup board)
    {
        bool changeOwner = false;

        // Waits the caller's delay, shows the effect and then holds for 0.4 s before moving.
        yield return new WaitForSeconds(delay);

        effectObject.SetActive(true);

        var it = Util.InterpolateTime(0.7f);
        yield return new WaitForSeconds(0.4f);
        while (it.MoveNext()) {

            // Lerps from the current position each frame, so the steps shrink as the marker nears
            // the destination. Alpha is 0.9 minus progress, e.g. 0.4 at 0.5.
            transform.position = Vector3.Lerp(transform.position, destination, it.Current);
            currentTexture.color = new Color(1f, 1f, 1f, 1f - it.Current - 0.1f);

            // The owner is committed once, when progress first passes 0.5, so counts and
            // BoardUpdated change mid-flight.
            if (it.Current > 0.5f && !changeOwner)
            {
                this.owner = owner;
                InGameEvents.BoardUpdated(board);
                changeOwner = true;
            }

            yield return null;
        }

        effectObject.SetActive(false);
    }
}
