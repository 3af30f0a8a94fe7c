/*
 * Client gateway that turns lobby, duel, purchase and notification calls into request objects and
 * runs each one as a coroutine on this component through a shared communicator. Every public
 * method builds one request, usually adding ReportServerError to the caller's error callback, and
 * then hands it to SendRequestWithConditionCheck for a single exchange or to PollingRequest for
 * repeated exchanges. Both paths start a timer that raises a bad-network notice if the reply takes
 * longer than the ControlPanel threshold. The notice goes through one of two delegates: a lobby
 * one that never shows anything, or a duel one that opens an in-game popup. The communicator is
 * created in Awake, so no request can be sent before Awake has run.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using System;

/// <summary>
/// Requests carry the local player's id from the userId property and, for duel calls, the current
/// duel id, both read when the request is built.
/// </summary>
public class IXVONOServer : MonoBehaviour, LobbyServerInterface, DuelServerInterface, PurchaseServerInterface, NotificationServerInterface {
    /// <summary>
    /// Message key passed to the notification delegate when this client's own request is slow.
    /// </summary>
    private const string BadNetworkConditionMessage = "BAD_NETWORK_CONDITION";
    /// <summary>
    /// Message key passed during polling once the whole wait has gone past the threshold, so the
    /// notice blames the other side.
    /// </summary>
    private const string OpponentInBadNetworkConditionMessage = "OPPONENT_IN_BAD_NETWORK_CONDITION";

    /// <summary>
    /// Returns a handle to the shown popup, or null when nothing was shown; the sending coroutines
    /// only close a popup when they got a non-null handle.
    /// </summary>
    public delegate NotificationPopup.Handle NotifyBadNetworkCondition(string message);

    public static IList<string> availableOsTypes;

    /// <summary>
    /// Read only in Awake when the communicator is built, so changing it later has no effect on
    /// requests already possible.
    /// </summary>
    public string serverAddress = "https://game-server.example/";
    /// <summary>
    /// Seconds between polling requests, shared by every instance; a value of 1 means a waiting
    /// poll sends roughly one request per second plus the round-trip time.
    /// </summary>
    public static float pollingInterval = 1.00f;

    private IXVONOServerCommunicator comm;

    /// <summary>
    /// Read fresh from ControlPanel on each use, so a changed threshold affects the next request
    /// without rebuilding anything.
    /// </summary>
    private float networkConditionThreshold {
        get { return ControlPanel.Instance.networkConditionThreshold; }
    }
    private void Awake() {
        // The communicator keeps the HTTP timeout it gets here; a later change to
        // ControlPanel.httpRequestTimeout does not reach it.
        comm = new IXVONOServerCommunicator(this, serverAddress, ControlPanel.Instance.httpRequestTimeout);
    }

    /// <summary>
    /// Each call adds one more subscription to Unity's log event, so calling it twice sends every
    /// exception report twice.
    /// </summary>
    public void RegisterExceptionHandler() {
        Application.logMessageReceived += ExceptionHandle;
    }
    /// <summary>
    /// Only log entries of type Exception are forwarded; errors, warnings and plain logs are
    /// ignored.
    /// </summary>
    private void ExceptionHandle(string logString, string stackTrace, LogType type) {
        if(type != LogType.Exception) {
            return;
        }

        SendException(logString, stackTrace);
    }

    /// <summary>
    /// Falls back to 0 when no LocalPlayerController exists yet, so requests sent before login
    /// carry user id 0.
    /// </summary>
    private int userId {
        get {
            if(PassiveSingleton<LocalPlayerController>.hasInstance == false) {
                return 0;
            }

            return PassiveSingleton<LocalPlayerController>.Instance.id;
        }
    }
    /// <summary>
    /// Null when no LocalPlayerController exists; only FindOpponent sends this value.
    /// </summary>
    private string nickname {
        get {
            if(PassiveSingleton<LocalPlayerController>.hasInstance == false) {
                return null;
            }

            return PassiveSingleton<LocalPlayerController>.Instance.nickName;
        }
    }

    /// <summary>
    /// Ids of items used in the current duel that are not found among the default commands; cleared
    /// when duel info is requested and filled by PlayMyTurn.
    /// </summary>
    public List<string> saveUsedItem = new List<string>();

    /// <summary>
    /// Lobby requests never show a bad-network popup: this delegate ignores the message and returns
    /// null, so there is no handle to close afterwards.
    /// </summary>
    private static NotifyBadNetworkCondition LobbyServerNotification {
        get {
            return (_) => null;
        }
    }

    /// <summary>
    /// Version and server checks pass the caller's error callback alone, without ReportServerError,
    /// so their failures are not sent back as exceptions.
    /// </summary>
    public Coroutine VersionCheck(Action<bool> onSuccess, ErrorResponse onError) {
        VersionCheck request = new VersionCheck(onSuccess, onError);
        return StartCoroutine(SendRequestWithConditionCheck(request, LobbyServerNotification));
    }
    public Coroutine ServerConditionCheck(Action<bool> onSuccess, ErrorResponse onError) {
        ServerConditionCheck request = new ServerConditionCheck(onSuccess, onError);
        return StartCoroutine(SendRequestWithConditionCheck(request, LobbyServerNotification));
    }

    public Coroutine RequestId(string guestId, string linkedId, string socialId, Action<RequestIdResult> onSuccess, ErrorResponse onError) {
        RequestId request = new RequestId(guestId, linkedId, socialId, onSuccess, onError);
        return StartCoroutine(SendRequestWithConditionCheck(request, LobbyServerNotification));
    }

    public Coroutine IdUpdate(int userId, string snsId, bool isChange, Action<bool, string> onSuccess, ErrorResponse onError) {
        IdUpdate request = new IdUpdate(userId, snsId, isChange, onSuccess, onError);
        return StartCoroutine(SendRequestWithConditionCheck(request, LobbyServerNotification));
    }

    public Coroutine Login(Action<Dictionary<string, object>> onSuccess, ErrorResponse onError) {
        return StartCoroutine(LoginAux(onSuccess, onError));
    }
    /// <summary>
    /// Login needs the client hash first, so the hash coroutine must finish before the request is
    /// built.
    /// </summary>
    private IEnumerator LoginAux(Action<Dictionary<string, object>> onSuccess, ErrorResponse onError) {
        // Stays empty if Generate finishes without calling the callback, and the login is then
        // sent with an empty hash.
        string clientHash = string.Empty;
        yield return GenericSingleton<ClientHashData>.Instance.Generate((generatedHash) => clientHash = generatedHash);

        string version = Application.version;
        // onError + ReportServerError builds a multicast delegate, so on failure the caller's
        // handler runs and then the server-side error is reported; if onError is null only
        // ReportServerError runs.
        LoginRequest request = new LoginRequest(userId, version, clientHash, onSuccess, onError + ReportServerError);
        yield return StartCoroutine(SendRequestWithConditionCheck(request, LobbyServerNotification));
    }

    public Coroutine ActivateChest(string chestId, Action<ActivateChestResult> onSuccess, ErrorResponse onError) {
        ActivateChest request = new ActivateChest(userId, chestId, onSuccess, onError + ReportServerError);
        return StartCoroutine(SendRequestWithConditionCheck(request, LobbyServerNotification));
    }
    public Coroutine OpenChest(string chestId, bool useGem, Action<OpenChestResult> onSuccess, ErrorResponse onError, bool isTutorial = false) {
        OpenChest request = new OpenChest(userId, chestId, useGem, isTutorial, onSuccess, onError + ReportServerError);
        return StartCoroutine(SendRequestWithConditionCheck(request, LobbyServerNotification));
    }
    public Coroutine RewardOpen(string duelIdx, bool autoMatch,bool useGem, Action<OpenChestResult> onSuccess, ErrorResponse onError) {
        RewardOpen request = new RewardOpen(userId, duelIdx, autoMatch, useGem, onSuccess, onError + ReportServerError);
        return StartCoroutine(SendRequestWithConditionCheck(request, LobbyServerNotification));
    }

    public Coroutine RequestUserData(Action<Dictionary<string, object>> onSuccess, ErrorResponse onError) {
        RequestUserData request = new RequestUserData(userId, onSuccess, onError + ReportServerError);
        return StartCoroutine(SendRequestWithConditionCheck(request, LobbyServerNotification));
    }

    /// <summary>
    /// The userId parameter hides the property, so this asks for the given player's profile, not
    /// the local one.
    /// </summary>
    public Coroutine RequestProfile(int userId, Action<Dictionary<string, object>> onSuccess, ErrorResponse onError) {
        RequestProfile request = new RequestProfile(userId, onSuccess, onError + ReportServerError);
        return StartCoroutine(SendRequestWithConditionCheck(request, LobbyServerNotification));
    }

    public Coroutine LevelupCard(string cardId, int type, int color, Action<CardLevelupResult> onSuccess, ErrorResponse onError) {
        LevelupCard request = new LevelupCard(userId, cardId, type, color, onSuccess, onError + ReportServerError);
        return StartCoroutine(SendRequestWithConditionCheck(request, LobbyServerNotification));
    }
    public Coroutine EquipCard(int itemType, int equippedPosition, Action<bool> onSuccess, ErrorResponse onError) {
        EquipCard request = new EquipCard(userId, itemType, equippedPosition, onSuccess, onError + ReportServerError);
        return StartCoroutine(SendRequestWithConditionCheck(request, LobbyServerNotification));
    }

    public Coroutine PurchaseMarketItem(int itemType, int amount, Action<PurchaseMarketItemResult> onSuccess, ErrorResponse onError, bool isTutorial = false) {
        PurchaseMarketItem request = new PurchaseMarketItem(userId, itemType, amount, isTutorial, onSuccess, onError + ReportServerError);
        return StartCoroutine(SendRequestWithConditionCheck(request, LobbyServerNotification));
    }

    public Coroutine RequestShopCardList(Action<SpecialDeals> onSuccess, ErrorResponse onError) {
        RequestShopCardList request = new RequestShopCardList(userId, onSuccess, onError + ReportServerError);
        return StartCoroutine(SendRequestWithConditionCheck(request, LobbyServerNotification));
    }

    public Coroutine PurchaseCard(CardId cardId, int amount, Action<CardPurchaseResult> onSuccess, ErrorResponse onError) {
        PurchaseCard request = new PurchaseCard(userId, cardId, amount, onSuccess, onError + ReportServerError);
        return StartCoroutine(SendRequestWithConditionCheck(request, LobbyServerNotification));
    }

    public Coroutine PurchaseGold(string productId, Action<PurchaseResult> onSuccess, ErrorResponse onError) {
        PurchaseGold request = new PurchaseGold(userId, productId, onSuccess, onError + ReportServerError);
        return StartCoroutine(SendRequestWithConditionCheck(request, LobbyServerNotification));
    }
    public Coroutine PurchaseGem(string productId, Action<PurchaseResult> onSuccess, ErrorResponse onError) {
        PurchaseGem request = new PurchaseGem(userId, productId, onSuccess, onError + ReportServerError);
        return StartCoroutine(SendRequestWithConditionCheck(request, LobbyServerNotification));
    }
    /// <summary>
    /// Starts matchmaking; the nickname and equipped market items go with the request, and the
    /// waiting number from onSuccess is what WaitOpponent and CancelFindOpponent expect.
    /// </summary>
    public Coroutine FindOpponent(IList<int> equippedMarketItems, Action<int, bool> onSuccess, ErrorResponse onError) {
        FindOpponent request = new FindOpponent(userId, nickname, equippedMarketItems, onSuccess, onError + ReportServerError);
        return StartCoroutine(SendRequestWithConditionCheck(request, LobbyServerNotification));
    }
    /// <summary>
    /// Sent once through the plain path, not PollingRequest, so any repeated waiting is up to the
    /// caller.
    /// </summary>
    public Coroutine WaitOpponent(int waitingNumber, Action<int, bool, bool> onSuccess, ErrorResponse onError) {
        WaitOpponent request = new WaitOpponent(waitingNumber, userId, onSuccess, onError);
        return StartCoroutine(SendRequestWithConditionCheck(request, LobbyServerNotification));
    }
    public Coroutine CancelFindOpponent(int waitingNumber, Action<bool> onSuccess, ErrorResponse onError) {
        CancelFindOpponent request = new CancelFindOpponent(userId, waitingNumber, onSuccess, onError);
        return StartCoroutine(SendRequestWithConditionCheck(request, LobbyServerNotification));
    }
    public Coroutine UpdateProfile(string socialId, Action<bool> onSuccess, ErrorResponse onError) {
        UpdateProfile request = new UpdateProfile(userId, socialId, onSuccess, onError);
        return StartCoroutine(SendRequestWithConditionCheck(request, LobbyServerNotification));
    }

    public Coroutine RequestFriendsInfo(IList<SnsFriend> registeredFriends, Action<FriendListResult> onSuccess, ErrorResponse onError) {
        RequestFriends request = new RequestFriends(userId, registeredFriends, onSuccess, onError);
        return StartCoroutine(SendRequestWithConditionCheck(request, LobbyServerNotification));
    }

    public Coroutine RequestRankList(Action<RankResult> onSuccess, ErrorResponse onError) {
        RequestRankList request = new RequestRankList(userId, onSuccess, onError);
        return StartCoroutine(SendRequestWithConditionCheck(request, LobbyServerNotification));
    }

    public Coroutine RankingReward(Action<RankingRewardResult> onSuccess, ErrorResponse onError) {
        RankingReward request = new RankingReward(userId, onSuccess, onError);
        return StartCoroutine(SendRequestWithConditionCheck(request, LobbyServerNotification));
    }

    public Coroutine RankingRewardCheck(Action<int> onSuccess, ErrorResponse onError) {
        RankingRewardCheck request = new RankingRewardCheck(userId, onSuccess, onError);
        return StartCoroutine(SendRequestWithConditionCheck(request, LobbyServerNotification));
    }

    public Coroutine GiveCard(int friendId, Action<GiveCardResult> onSuccess, ErrorResponse onError) {
        GiveCard request = new GiveCard(userId, friendId, onSuccess, onError);
        return StartCoroutine(SendRequestWithConditionCheck(request, LobbyServerNotification));
    }
    public Coroutine RequestCard(string cardId, Action<int> onSuccess, ErrorResponse onError) {
        RequestCard request = new RequestCard(userId, cardId, onSuccess, onError);
        return StartCoroutine(SendRequestWithConditionCheck(request, LobbyServerNotification));
    }

    public Coroutine LookupFriendlyMatch(Action<LookupFriendlyMatchResult> onSuccess, ErrorResponse onError) {
        LookupFriendlyMatch request = new LookupFriendlyMatch(userId, onSuccess, onError);
        return StartCoroutine(SendRequestWithConditionCheck(request, LobbyServerNotification));
    }
    /// <summary>
    /// The method takes friendId before bet, but the request constructor takes bet before friendId.
    /// </summary>
    public Coroutine RequestFriendlyMatch(int friendId, int bet, Action<RequestFriendlyMatchResult> onSuccess, ErrorResponse onError) {
        RequestFriendlyMatch request = new RequestFriendlyMatch(userId, bet, friendId, onSuccess, onError);
        return StartCoroutine(SendRequestWithConditionCheck(request, LobbyServerNotification));
    }
    /// <summary>
    /// Runs through PollingRequest: the request is re-sent until it stops waiting, and only then
    /// are the results reported.
    /// </summary>
    public Coroutine WaitFriendlyMatchContact(int friendId, Action<DateTime> onSuccess, ErrorResponse onError) {
        WaitFriendlyMatchContact request = new WaitFriendlyMatchContact(userId, friendId, onSuccess, onError);
        return StartCoroutine(PollingRequest(request, LobbyServerNotification));
    }
    /// <summary>
    /// Unlike most lobby calls, no local user id is added; the invitee and inviter ids come from
    /// the caller.
    /// </summary>
    public Coroutine FriendlyMatchContact(int snsIdOfInvitee, int gameIdOfInviter, FriendlyMatchAcceptStatus acceptStatus, Action<DateTime> onSuccess, ErrorResponse onError) {
        FriendlyMatchContact request = new FriendlyMatchContact(snsIdOfInvitee, gameIdOfInviter, acceptStatus, onSuccess, onError);
        return StartCoroutine(SendRequestWithConditionCheck(request, LobbyServerNotification));
    }
    public Coroutine ReadyFriendlyMatch(IList<int> equippedMarketItems, Action<int, bool> onSuccess, ErrorResponse onError) {
        ReadyFriendlyMatch request = new ReadyFriendlyMatch(userId, equippedMarketItems, onSuccess, onError);
        return StartCoroutine(SendRequestWithConditionCheck(request, LobbyServerNotification));
    }
    /// <summary>
    /// Polled like WaitFriendlyMatchContact, using the waiting number returned by
    /// ReadyFriendlyMatch.
    /// </summary>
    public Coroutine WaitFriendlyMatch(int waitingNumber, Action onSuccess, ErrorResponse onError) {
        WaitFriendlyMatch request = new WaitFriendlyMatch(userId, waitingNumber, onSuccess, onError);
        return StartCoroutine(PollingRequest(request, LobbyServerNotification));
    }
    /// <summary>
    /// Also polled, so onSuccess runs only after the repeated exchange ends and ReportResult is
    /// called.
    /// </summary>
    public Coroutine FriendlyMatchOk(IList<int> equippedMarketItems, Action<int> onSuccess, ErrorResponse onError) {
        FriendlyMatchOk request = new FriendlyMatchOk(userId, equippedMarketItems, onSuccess, onError);
        return StartCoroutine(PollingRequest(request, LobbyServerNotification));
    }
    public Coroutine FriendlyMatchCancel(int friendId, Action<bool> onSuccess, ErrorResponse onError) {
        FriendlyMatchCancel request = new FriendlyMatchCancel(userId, friendId, onSuccess, onError);
        return StartCoroutine(PollingRequest(request, LobbyServerNotification));
    }

    public Coroutine QuitUser(Action<bool> onSuccess, ErrorResponse onError) {
        QuitUser request = new QuitUser(userId, onSuccess, onError);
        return StartCoroutine(SendRequestWithConditionCheck(request, LobbyServerNotification));
    }

    public Coroutine SurveyCheck(Action<bool> onSuccess, ErrorResponse onError) {
        SurveyCheck request = new SurveyCheck(userId, onSuccess, onError);
        return StartCoroutine(SendRequestWithConditionCheck(request, LobbyServerNotification));
    }

    public Coroutine Survey(List<int> answer, Action<bool> onSuccess, ErrorResponse onError) {
        Survey request = new Survey(userId, answer, onSuccess, onError);
        return StartCoroutine(SendRequestWithConditionCheck(request, LobbyServerNotification));
    }

    public Coroutine InviteFriend(int friendId, Action<InviteFriendResult> onSuccess, ErrorResponse onError) {
        InviteFriend request = new InviteFriend(userId, friendId, onSuccess, onError + ReportServerError);
        return StartCoroutine(SendRequestWithConditionCheck(request, LobbyServerNotification));
    }

    public Coroutine RequestPurchaseId(string productId, Action<int> onSuccess, ErrorResponse onError) {
        RequestPurchaseId request = new RequestPurchaseId(userId, productId, onSuccess, onError);
        return StartCoroutine(SendRequestWithConditionCheck(request, LobbyServerNotification));
    }

    /// <summary>
    /// Copies the store type, temporary and final transaction ids, receipt and signature from the
    /// held transaction into one receipt request.
    /// </summary>
    public Coroutine SendTransaction(InAppPurchaseTransactionHolder.Transaction transaction, Action<PurchaseResult> onSuccess, ErrorResponse onError) {
        SendReceipt request = new SendReceipt(
            userId
            , transaction.appStoreType
            , transaction.temporaryTransactionId
            , transaction.transactionId
            , transaction.receiptData
            , transaction.signature
            , onSuccess
            , onError
        );
        return StartCoroutine(SendRequestWithConditionCheck(request, LobbyServerNotification));
    }
    /// <summary>
    /// Success and error callbacks are both empty, so the outcome of this notice is dropped and the
    /// caller only learns when the coroutine ends.
    /// </summary>
    public Coroutine NotifyTransactionComplete(InAppPurchaseTransactionHolder.Transaction transaction) {
        CompletePurchase request = new CompletePurchase(userId, transaction.temporaryTransactionId, (_) => { }, (_) => { });
        return StartCoroutine(SendRequestWithConditionCheck(request, LobbyServerNotification));
    }
    /// <summary>
    /// Same as NotifyTransactionComplete: the failure record is sent and any reply or error is
    /// ignored.
    /// </summary>
    public Coroutine SendChargingError(int purchaseId, string errorLog, string chargingResult) {
        FailPurchase request = new FailPurchase(userId, purchaseId, errorLog, chargingResult, (_) => { }, (_) => { });
        return StartCoroutine(SendRequestWithConditionCheck(request, LobbyServerNotification));
    }

    public Coroutine DeviceIdInsert(Action<bool> onSuccess, ErrorResponse onError) {
        DeviceIdInsert request = new DeviceIdInsert(userId, onSuccess, onError);
        return StartCoroutine(SendRequestWithConditionCheck(request, LobbyServerNotification));
    }

    /// <summary>
    /// Sends the old and new push tokens with no user id and with empty callbacks.
    /// </summary>
    public Coroutine RegisterNotificationToken(string oldToken, string newToken) {
        RegisterPushToken request = new RegisterPushToken(oldToken, newToken, (_) => { }, (_) => { });
        return StartCoroutine(SendRequestWithConditionCheck(request, LobbyServerNotification));
    }

    /// <summary>
    /// Read from the DuelManager singleton when each duel request is built, so it must hold the
    /// current duel before these methods are called.
    /// </summary>
    private static int duelId {
        get { return SingletonWithoutMono<DuelManager>.Instance.duelId; }
    }

    /// <summary>
    /// Built anew on every access, bound to the in-game GUI's popup method, so an InGameGUIManager
    /// instance must exist whenever a request using it is sent.
    /// </summary>
    private static NotifyBadNetworkCondition DuelServerNotification {
        get {
            return new NotifyBadNetworkCondition(GenericSingleton<InGameGUIManager>.Instance.PopupNotification.Invoke);
        }
    }

    public Coroutine RequestDuelInfos(GameType gameMode, int waitingNumber, Action<DuelInformation> onSuccess, ErrorResponse onError) {
        // Clearing here makes saveUsedItem start empty for each new duel before PlayMyTurn adds to
        // it.
        saveUsedItem.Clear();
        RequestDuelInfos request = new RequestDuelInfos(gameMode, waitingNumber, userId, onSuccess, onError + ReportServerError);
        return StartCoroutine(SendRequestWithConditionCheck(request, DuelServerNotification));
    }

    /// <summary>
    /// Polled: the board hash, next player id and scores are re-sent at each interval until the
    /// server stops asking the client to wait.
    /// </summary>
    public Coroutine ValidateGameStatus(string boardHash, string nextPlayerId, Scores scores, Action<bool> onSuccess, ErrorResponse onError) {
        ValidateGameStatus request = new ValidateGameStatus(duelId, userId, boardHash, nextPlayerId, scores, onSuccess, onError + ReportServerError);
        return StartCoroutine(PollingRequest(request, DuelServerNotification));
    }

    public Coroutine PlayMyTurn(UserInputs command, Action onSuccess, ErrorResponse onError) {
        // A null result means the item is not a default command for the local side; only such ids
        // are remembered.
        Command usedItem = DefaultCommandArchive.Find(command.itemId, Tile.Owner.My);

        if (usedItem == null) {
            // string.Equals is an ordinal comparison, so an id differing only in case is stored as
            // a separate entry; an exact repeat is skipped.
            if (!saveUsedItem.Exists(d => string.Equals(d, command.itemId))) {
                saveUsedItem.Add(command.itemId);
            }
        }
        PlayMyTurn request = new PlayMyTurn(duelId, userId, command, onSuccess, onError + ReportServerError);
        return StartCoroutine(SendRequestWithConditionCheck(request, DuelServerNotification));
    }
    public Coroutine SendSubstituteMove(DuelPlayerInfo player, UserInputs command, Action onSuccess, ErrorResponse onError) {
        // Sends nothing: the player, command and error callback are ignored and onSuccess is
        // scheduled through the Invoke helper with a delay argument of 1.
        return this.Invoke(() => onSuccess(), 1);
    }
    public Coroutine RequestOpponentMove(Action<UserInputs> onSuccess, ErrorResponse onError) {
        // Polled until the opponent's move arrives; the OPPONENT_IN_BAD_NETWORK_CONDITION notice
        // appears here when the wait exceeds the threshold.
        RequestOpponentMove request = new RequestOpponentMove(duelId, userId, onSuccess, onError + ReportServerError);
        return StartCoroutine(PollingRequest(request, DuelServerNotification));
    }
    public Coroutine RequestGameResult(Scores scores, Action<GameResult> onSuccess, ErrorResponse onError) {
        RequestGameResult request = new RequestGameResult(userId, duelId, scores, onSuccess, onError);
        return StartCoroutine(SendRequestWithConditionCheck(request, DuelServerNotification));
    }

    /// <summary>
    /// Takes the used-item list from the caller; saveUsedItem is not read here.
    /// </summary>
    public Coroutine RequestAutoMatchResult(Scores scores, List<string> usedItem, Action<GameResult> onSuccess, ErrorResponse onError) {
        RequestAutoMatchResult request = new RequestAutoMatchResult(userId, scores, usedItem, onSuccess, onError);
        return StartCoroutine(SendRequestWithConditionCheck(request, DuelServerNotification));
    }
    public Coroutine AutomatchItem(string usedItem, Action<bool> onSuccess, ErrorResponse onError) {
        AutomatchItem request = new AutomatchItem(userId, usedItem,onSuccess, onError);
        return StartCoroutine(SendRequestWithConditionCheck(request, DuelServerNotification));
    }

    public Coroutine CompleteTutorial(TutorialProgress progress, Scores scores, Action<GameResult> onSuccess, ErrorResponse onError) {
        CompleteTutorial request = new CompleteTutorial(userId, progress, scores, onSuccess, onError);
        return StartCoroutine(SendRequestWithConditionCheck(request, DuelServerNotification));
    }

    /// <summary>
    /// As with RequestProfile, the parameter hides the property, so the id given by the caller is
    /// sent.
    /// </summary>
    public Coroutine RequestGift(int userId, Action<GiftResult> onSuccess, ErrorResponse onError) {
        RequestGift request = new RequestGift(userId, onSuccess, onError);
        return StartCoroutine(SendRequestWithConditionCheck(request, DuelServerNotification));
    }

    public Coroutine ReceiveGift(int userId, int giftIndex, Action<bool> onSuccess, ErrorResponse onError) {
        ReceiveGift request = new ReceiveGift(userId, giftIndex, onSuccess, onError);
        return StartCoroutine(SendRequestWithConditionCheck(request, DuelServerNotification));
    }

    /// <summary>
    /// Called by ExceptionHandle and ReportServerError; it goes through the duel notification
    /// delegate, so a slow report can open the in-game popup.
    /// </summary>
    public Coroutine SendException(string message, string stackTrace) {
        SendException request = new SendException(message, stackTrace);
        return StartCoroutine(SendRequestWithConditionCheck(request, DuelServerNotification));
    }

    public Coroutine ChangeNickname(string nickname, Action<bool> onSuccess, ErrorResponse onError) {
        ChangeNickname request = new ChangeNickname(userId, nickname, onSuccess, onError);
        return StartCoroutine(SendRequestWithConditionCheck(request, DuelServerNotification));
    }

    public Coroutine ChangeAutoMatch( Action<int> onSuccess , ErrorResponse onError) {
        ChangeAutoMatch request = new ChangeAutoMatch(userId, duelId, onSuccess, onError);
        return StartCoroutine(SendRequestWithConditionCheck(request, DuelServerNotification));
    }

    public Coroutine FriendGoldGive(int friendIdx, Action<int> onSuccess, ErrorResponse onError) {
        RequestFriendsGoldGive request = new RequestFriendsGoldGive(userId, friendIdx, onSuccess, onError);
        return StartCoroutine(SendRequestWithConditionCheck(request, DuelServerNotification));

    }

    public Coroutine FriendGoldTake(int friendIdx, Action<bool> onSuccess, ErrorResponse onError) {
        RequestFriendsGoldTake request = new RequestFriendsGoldTake(userId, friendIdx, onSuccess, onError);
        return StartCoroutine(SendRequestWithConditionCheck(request, DuelServerNotification));
    }

    public Coroutine FriendGoldTakeAll(List<int> friendIdxs,Action<bool> onSuccess, ErrorResponse onError) {
        RequestFriendsGoldTakeAll request = new RequestFriendsGoldTakeAll(userId, friendIdxs, onSuccess, onError);
        return StartCoroutine(SendRequestWithConditionCheck(request, DuelServerNotification));
    }

    public Coroutine InviteFriendCount(int inviteCount, Action<bool> onSuccess, ErrorResponse onError) {
        InviteFriendCount request = new InviteFriendCount(userId, inviteCount, onSuccess, onError);
        return StartCoroutine(SendRequestWithConditionCheck(request, DuelServerNotification));
    }

    public Coroutine AdRewardForMarket(Action<int> onSuccess, ErrorResponse onError) {
        AdRewardForMarket request = new AdRewardForMarket(userId, onSuccess, onError);
        return StartCoroutine(SendRequestWithConditionCheck(request, DuelServerNotification));
    }

    public Coroutine AdRewardForChest(string chestId, Action<int> onSuccess, ErrorResponse onError) {
        AdRewardForChest request = new AdRewardForChest(userId, chestId, onSuccess, onError);
        return StartCoroutine(SendRequestWithConditionCheck(request, DuelServerNotification));
    }

    public Coroutine AdRewardForTrophy(int duelIdx, bool isAutoMatch,Action<int> onSuccess, ErrorResponse onError) {
        AdRewardForTrophy request = new AdRewardForTrophy(userId, duelIdx, isAutoMatch, onSuccess, onError);
        return StartCoroutine(SendRequestWithConditionCheck(request, DuelServerNotification));
    }

    /// <summary>
    /// Single exchange guarded by a timer: if the reply has not arrived within
    /// networkConditionThreshold seconds, the delegate is called with BAD_NETWORK_CONDITION and its
    /// handle is kept.
    /// </summary>
    private IEnumerator SendRequestWithConditionCheck(RequestHandler request, NotifyBadNetworkCondition notifyBadNetworkCondition) {
        NotificationPopup.Handle badNetworkPopup = null;
        // Started before the send so it counts from the moment the request leaves; with a
        // threshold of 3 and a reply after 5 seconds, the popup is shown at 3 seconds and closed
        // at 5.
        var netWorkNotificationCoroutine = this.Invoke(() => { badNetworkPopup = notifyBadNetworkCondition(BadNetworkConditionMessage); }, networkConditionThreshold);

        yield return comm.SendRequest(userId, request);

        // Stopping the timer after the reply keeps a fast response (under the threshold) from ever
        // showing the popup.
        StopCoroutine(netWorkNotificationCoroutine);

        // Null when the timer never fired or when the lobby delegate was used, so there is nothing
        // to close in those cases.
        if(badNetworkPopup != null) {
            badNetworkPopup.Close();
        }
    }

    /// <summary>
    /// Repeats one request until request.waitReceived is false, then reports the result once
    /// through ReportResult, so the callbacks fire only after the final exchange.
    /// </summary>
    private IEnumerator PollingRequest(PollingRequestHandler request, NotifyBadNetworkCondition notifyBadNetworkCondition) {
        // Never changed, so the isClosed test below is always a check that the popup has been
        // closed.
        bool needConditionCheck = true;

        // Set once before the first send and never reset, so it measures the whole wait, not each
        // individual exchange.
        ScheduledTime expectedResponseTime = ScheduledTime.After(networkConditionThreshold);
        yield return StartCoroutine(SendRequestWithConditionCheck(request, notifyBadNetworkCondition));

        NotificationPopup.Handle badNetworkPopup = null;
        while(request.waitReceived) {
            // True when no popup has been shown yet or when the last one was closed; with a
            // threshold of 5 and a 1-second interval, a popup closed at 7 seconds is shown again
            // on the next pass.
            bool hasNoPopup = (badNetworkPopup == null) || (badNetworkPopup.isClosed == needConditionCheck);
            bool isResponseTooLate = expectedResponseTime.remainedSeconds <= 0;
            if(hasNoPopup && isResponseTooLate) {
                badNetworkPopup = notifyBadNetworkCondition(OpponentInBadNetworkConditionMessage);
            }

            // Each pass first waits pollingInterval and then runs a full guarded exchange, which
            // has its own BAD_NETWORK_CONDITION timer alongside this one.
            yield return new WaitForSeconds(pollingInterval);

            yield return StartCoroutine(SendRequestWithConditionCheck(request, notifyBadNetworkCondition));
        }

        // The opponent popup is closed only after polling ends, whatever the outcome of the final
        // exchange.
        if(badNetworkPopup != null) {
            badNetworkPopup.Close();
        }
        request.ReportResult();
    }

    /// <summary>
    /// Only errors flagged as server-side are reported; others are left to the caller's own
    /// handler.
    /// </summary>
    private void ReportServerError(GameServerError error) {
        if(!error.isServerSideError) {
            return;
        }

        // The message is the error code, a colon and the error's string form; the stack trace is
        // sent empty.
        SendException(error.code + ": " + error, string.Empty);
    }

    /// <summary>
    /// Stops every coroutine on this component, including lobby requests and pending popup timers;
    /// a popup that is already open stays open because the closing steps never run.
    /// </summary>
    public void StopGame() {
        StopAllCoroutines();
    }
}
