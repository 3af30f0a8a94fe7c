/*
 * Owns the current duel. Setting duelInfo disposes the previous random generator and seeds a new
 * one, creates the opponent player, picks board mirroring, starts replay recording for live games
 * and fires any pending initialization listeners once. The local player is added later through
 * AddLocalInput; in replays it is driven by recorded or tutorial input instead of touches. Most
 * other methods read from this state and expect a duel to be set.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Collections.ObjectModel;
using UnityEngine.SceneManagement;

public class DuelManager : SingletonWithoutMono<DuelManager>
{
    public delegate void PostInitialize(DuelManager manager);

    RandomManager random;

    DuelPlayerInfo myInfo;
    RemotePlayer opponentInfo;

    /// <summary>
    /// Starts at 1 after InitValidation and rises by one with each SuccessValidation.
    /// </summary>
    int validation_index;

    event PostInitialize onInitialized;

    DuelInformation _currentInfo;
    DuelInformation duelInfo {
        get {
            return _currentInfo;
        }
        // Every assignment, including null, goes through Init; ChangeDuelInfo writes _currentInfo
        // directly and so skips it.
        set {
            Init(value);
        }
    }
    public int duelId {
        get {
            return duelInfo.duelId;
        }
    }

    public bool IsFriendlyMatch {
        get {
            return !duelInfo.friendId.Equals("0");
        }
    }

    void Init(DuelInformation newInfo)
    {
        if (random != null)
        {
            random.Dispose();
        }
        random = null;

        _currentInfo = newInfo;
        if (_currentInfo == null)
        {
            return;
        }

        random = new RandomManager(_currentInfo.gameSeed);

        // Cleared because the local player depends on this duel's items, so AddLocalInput has to
        // run again after each new duel.
        myInfo = null;
        if (duelInfo.friendId.Equals("0"))
        {
            opponentInfo = CreateRemotePlayer(duelInfo.opponentId, duelInfo.opponentNickname, duelInfo.opponentTrophy, Tile.Owner.Opponent, duelInfo.opponentItems);
        }
        else
        {
            // In a friendly match, the friendId string is used as the opponent's display name.
            opponentInfo = CreateRemotePlayer(duelInfo.opponentId, duelInfo.friendId, duelInfo.opponentTrophy, Tile.Owner.Opponent, duelInfo.opponentItems);
        }
        // The board is mirrored when the local user does not move first.
        BoardCoordinate.mirroredToWorld = !duelInfo.isMyTurnFirst;

        if (!_currentInfo.isReplay)
            SingletonWithoutMono<ReplayRecorder>.Instance.Start(_currentInfo);

        // Listeners fire once for this duel and are then dropped; listeners added later run at
        // once through RegisterInitializedEvent.
        if (onInitialized != null)
        {
            onInitialized(this);
            onInitialized = null;
        }
    }

    public void AddLocalInput(TouchInput localInput)
    {
        myInfo = CreateLocalPlayer(localInput);
    }
    
    DuelPlayerInfo CreateLocalPlayer(TouchInput localInput) {
        var items = ConvertItemList(duelInfo.myItems, Tile.Owner.My);
        if (!duelInfo.isReplay)
        {
            return new LocalDuelPlayer(items, localInput);
        }
        
        if (duelInfo.gameMode == GameType.Tutorial)
        {
            var tutorialInput = TutorialInput.Create(localInput);
            return new LocalDuelPlayer(items, tutorialInput);
        }
        // A replay outside the tutorial plays the local side like an opponent, built from its id
        // with an empty nickname.
        return new RemotePlayer(duelInfo.myId, string.Empty, duelInfo.opponentTrophy, Tile.Owner.My, items);
    }

    static RemotePlayer CreateRemotePlayer(int id, string nickname, int trophy, Tile.Owner affiliation, List<object> items) {
        var convertedItems = ConvertItemList(items, affiliation);
        return new RemotePlayer(id, nickname, trophy, affiliation, convertedItems);
    }

    static ReadOnlyCollection<EquippedItem> ConvertItemList(List<object> source, Tile.Owner owner) {
        if(source == null)
        {
            return new ReadOnlyCollection<EquippedItem>(new EquippedItem[0]);
        }
        var itemList = new List<EquippedItem>(source.Count);
        foreach (var node in source) {
            // Each node must be a JSON object. Items whose command comes out null are skipped, and
            // a null source gives an empty list.
            var item = new EquippedItem((Dictionary<string, object>)node, owner);
            if (item.command == null) continue;
            itemList.Add(item);
        }
        return new ReadOnlyCollection<EquippedItem>(itemList);
    }

    public void StartPractice() {
        duelInfo = ProxyDuelInformation.PracticePlay();
        SceneManager.LoadScene("PracticeScene");
    }

    public Coroutine StartDuel(int id, GameType gameMode, ErrorResponse onError)
    {
        return StartDuel(id, 0, gameMode, onError);
    }

    public Coroutine StartDuel(int id, int friendId, GameType gameMode, ErrorResponse onError) {
        // Cleared first, so listeners registered while the request is pending wait for the new
        // duel instead of firing for the old one.
        duelInfo = null;

        Action<DuelInformation> onSuccess = info => {
            // With the two-argument overload friendId is 0, so the string becomes "0" and the
            // match counts as not friendly.
            if(friendId <= 0) {
                info.friendId = friendId.ToString();
            }
            duelInfo = info;
        };
        
        return GameServerManager.duelServer.RequestDuelInfos(gameMode, id, onSuccess, onError);
    }

    public void FinishDuel(bool doesWin) {
        duelInfo = null;
    }

    public void RegisterInitializedEvent(PostInitialize listener) {
        if (duelInfo == null) {
            this.onInitialized += listener;
        }
        else
        {
            listener(this);
        }
    }

    public IList<DuelPlayerInfo> GetPlayersInfo()
    {
        DuelPlayerInfo[] players;
        if (duelInfo.isMyTurnFirst)
        {
            // Players are ordered by turn: whoever moves first is at index 0.
            players = new[] {myInfo, opponentInfo};
        }
        else
        {
            players = new[] { opponentInfo, myInfo };
        }
        return Array.AsReadOnly(players);
    }

    public DuelPlayerInfo GetPlayerInfo(Tile.Owner affiliation) {
        switch (affiliation) {
            case Tile.Owner.My: return myInfo;
            case Tile.Owner.Opponent: return opponentInfo;
            default: return null;
        }
    }

    public DuelPlayerInfo GetPlayerInfo(int userId) {
        // AddLocalInput must have run first, since myInfo is read without a null check.
        if(userId == myInfo.rawId) {
            return myInfo;
        }
        if(userId == opponentInfo.rawId) {
            return opponentInfo;
        }
        return null;
    }

    public GameType GetGameMode()
    {
        return duelInfo.gameMode;
    }

    public StaticData.ArenaInfo GetArenaInfo()
    {
        StaticData.ArenaInfo arenaInfo = StaticData.ArenaArchive.Get(duelInfo.arenaId);
        if (arenaInfo == null)
        {
            // An unknown arena id falls back to the archive's first entry.
            arenaInfo = StaticData.ArenaArchive.datas[0];
        }
        return arenaInfo;
    }

    public void OpponentDisconnected()
    {
        opponentInfo.OnDisconnected();
    }

    public void InitValidation()
    {
        validation_index = 1;
    }

    public int GetValidationIndex()
    {
        return validation_index;
    }

    public void SuccessValidation()
    {
        validation_index++;
    }

    public void ChangeDuelInfo(int duelIdx)
    {
        // Only the duel id changes; the seed, players and listeners stay as they are.
        this._currentInfo = new DuelInformation(this._currentInfo, duelIdx);
    }

    public void TutorialFinish()
    {
        // Does nothing unless the local controller is tutorial input.
        var tutorialInput = myInfo.controller as TutorialInput;
        if (tutorialInput != null)
        {
            tutorialInput.TutorialFinish();
        }
    }
}
