using System;
using UnityEngine;

/// <summary>
/// 상대방 정보가 담긴 객체
/// </summary>
public interface DuelPlayerInfo
{
    /// <summary>
    /// 디바이스 ID
    /// </summary>
    string id { get; }

    /// <summary>
    /// 플레이어 고유값 번호
    /// </summary>
    int rawId { get; }

    /// <summary>
    /// 프로필 이미지 경로
    /// </summary>
    string profileImageUrl { get; }

    /// <summary>
    /// 플레이어의 타일 소속 진영
    /// </summary>
    Tile.Owner affiliation { get; }

    /// <summary>
    /// 플레이어 입력 핸들러
    /// </summary>
    InputController controller { get; }

    /// <summary>
    /// 트로피수
    /// </summary>
    int trophy { get; }

    /// <summary>
    /// 장착한 카드 정보
    /// </summary>
    System.Collections.ObjectModel.ReadOnlyCollection<EquippedItem> items { get; }
}

/// <summary>
/// Every call starts a Unity coroutine and reports only through callbacks. The returned Coroutine
/// can be yielded to wait for the request to finish.
/// </summary>
public interface DuelServerInterface
{
    Coroutine RequestDuelInfos(GameType gameMode, int waitingNumber, Action<DuelInformation> onSuccess, ErrorResponse onError);
    /// <summary>
    /// Checks the local board hash, next player and scores against the server. onSuccess receives
    /// the verdict as a bool.
    /// </summary>
    Coroutine ValidateGameStatus(string boardHash, string nextPlayerId, Scores scores, Action<bool> onSuccess, ErrorResponse onError);
    Coroutine PlayMyTurn(UserInputs input, Action onSuccess, ErrorResponse onError);
    /// <summary>
    /// Sends a move on behalf of the given player, whereas PlayMyTurn names no player.
    /// </summary>
    Coroutine SendSubstituteMove(DuelPlayerInfo playerInfo, UserInputs input, Action onSucces, ErrorResponse onError);
    /// <summary>
    /// The opponent's move arrives as UserInputs through onSuccess, not as a return value.
    /// </summary>
    Coroutine RequestOpponentMove(Action<UserInputs> onSuccess, ErrorResponse onError);

    /// <summary>
    /// 최종 결과를 서버에 보낸다.
    /// </summary>
    /// <param name="scores">점수</param>
    /// <param name="onSuccess">성공시 리턴 콜백</param>
    /// <param name="onError">오류시 리턴 콜백</param>
    /// <returns>실행한 코루틴</returns>
    Coroutine RequestGameResult(Scores scores, Action<GameResult> onSuccess, ErrorResponse onError);

    /// <summary>
    /// 튜토리얼 통과 확인 요청
    /// </summary>
    /// <param name="progress">진행도</param>
    /// <param name="scores">점수</param>
    /// <param name="onSuccess">성공시 리턴 콜백</param>
    /// <param name="onError">오류시 리턴 콜백</param>
    /// <returns>실행한 코루틴</returns>
    Coroutine CompleteTutorial(TutorialProgress progress, Scores scores, Action<GameResult> onSuccess, ErrorResponse onError);

    //듀얼 끝난 후 (보상 획득)
    Coroutine RewardOpen(string duelIdx, bool autoMatch, bool useGem, Action<OpenChestResult> onSuccess, ErrorResponse onError);
    //오토매칭 여부 변경
    Coroutine ChangeAutoMatch(Action<int> onSuccess, ErrorResponse onError);
    //우승한 경우 광고 이후
    Coroutine AdRewardForTrophy(int duelIdx, bool isAutoMatch, Action<int> onSuccess, ErrorResponse onError);

    void StopGame();
}
