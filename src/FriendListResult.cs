using System.Collections.Generic;

/// <summary>
/// 친구 목록 요청 결과
/// </summary>
public interface FriendListResult {
    /// <summary>
    /// 선물을 보낼 수 있는 남은 횟수
    /// </summary>
    int availableGiveCount { get; }

    /// <summary>
    /// Returned as a List, so any holder can add or remove entries.
    /// </summary>
    List<GameFriend> friends { get; }
}

/// <summary>
/// 친구의 정보
/// </summary>
public interface GameFriend : SnsFriend {
    int level { get; }
    int trophies { get; }
    /// <summary>
    /// These gold flags and the two below are settable, so they can drift from what the server last
    /// sent.
    /// </summary>
    bool goldDonation { get; set; }
    /// <summary>
    /// 현재 대상 친구에게 선물을 보내려는지에 대한 여부
    /// </summary>
    bool giveGold { get; set; }
    /// <summary>
    /// 현재 대상 친구에게 선물을 보냈는지에 대한 여부
    /// </summary>
    bool giveYet { get; set; }

    /// <summary>
    /// 최근에 추가한 친구인가
    /// </summary>
    bool isNew { get; }

    /// <summary>
    /// 현재 게임에 접속중인 친구인가
    /// </summary>
    bool isOnline { get; }
}
