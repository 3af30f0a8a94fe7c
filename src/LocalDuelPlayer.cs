/*
 * Represents the local user as a duel participant. Items and controller are fixed at construction,
 * while identity, profile image and trophies are read from LocalPlayer.Lobby on every access, so
 * they follow later lobby updates. Note that id returns the nickname and rawId the numeric id.
 */
using System.Collections.ObjectModel;

public class LocalDuelPlayer : DuelPlayerInfo
{
    public LocalDuelPlayer(ReadOnlyCollection<EquippedItem> items, InputController controller)
    {
        this.items = items;
        this.controller = controller;
    }

    public ReadOnlyCollection<EquippedItem> items { get; private set; }
    public InputController controller { get; private set; }

    public int rawId
    {
        get 
        {
            return LocalPlayer.Lobby.id;
        }
    }

    public string id
    {
        get
        {
            return LocalPlayer.Lobby.nickName;
        }
    }

    public string profileImageUrl
    {
        get
        {
            return LocalPlayer.Lobby.profileImageUrl;
        }
    }

    public int trophy
    {
        get
        {
            return LocalPlayer.Lobby.combat.trophies;
        }
    }


    public Tile.Owner affiliation
    {
        get
        {
            return Tile.Owner.My;
        }
    }
}
