/*
 * Describes a remote duel opponent from data fixed at construction. The controller is created
 * lazily on first access as a RemoteInput bound to this player and reused afterwards.
 * OnDisconnected switches the match to single-play, with the AI input set to practice.
 */
using System.Collections.ObjectModel;

public class RemotePlayer : DuelPlayerInfo
{
    public RemotePlayer(
        int id,
        string nickname,
        int trophy,
        Tile.Owner affiliation,
        ReadOnlyCollection<EquippedItem> items)
    {
        rawId = id;

        this.affiliation = affiliation;

        this.trophy = trophy;

        this.items = items;

        this.id = nickname;
    }

    public int rawId { get; private set; }
    public string id { get; private set; }

    public string profileImageUrl { get; private set; }

    public Tile.Owner affiliation { get; private set; }

    public ReadOnlyCollection<EquippedItem> items { get; private set; }

    public int trophy { get; private set; }

    /// <summary>
    /// Ids of zero or below return null without searching the friend list.
    /// </summary>
    private SnsFriend FindFriend(int id)
    {
        if (id <= 0)
        {
            return null;
        }

        return LocalPlayer.Lobby.friends.Find(friend => friend.userIdx == id);
    }

    InputController controllerInstance;

    public InputController controller
    {
        get 
        {
            if (controllerInstance == null)
            {
                controllerInstance = new RemoteInput(this);
            }

            return controllerInstance;
        }
    }

    public void OnDisconnected()
    {
        GameServerManager.singlePlayMode = true;
        AIInput.FindInstance().isPractice = true;
    }
}
