using System;

/// <summary>
/// 보물상자 정보
/// </summary>
public interface ChestInfo {
    /// <summary>
    /// 아이템 아이디
    /// </summary>
    string id { get; }

    /// <summary>
    /// 보물상자 타입 
    /// </summary>
    ChestType type { get; }

    /// <summary>
    /// 상자를 획득할 수 있는 대전의 번호
    /// </summary>
    int arena { get; }

    /// <summary>
    /// 보물상자를 획득할 수 있는 재화의 범위 
    /// </summary>
    ChestRewardData rewards { get; }

    /// <summary>
    /// 보물상자를 열 수 있는 요구 잼 개수
    /// </summary>
    int costToOpen { get; }
}

/// <summary>
/// A chest unlocked by collecting blocks. The blocks count rises toward reqBlocks, and the
/// collected amount resets at resetAt. timeToReset is the time left until that reset.
/// </summary>
public interface BlockChestInfo : ChestInfo
{
    /// <summary>
    /// 블록획득량 리셋될 날짜
    /// </summary>
    DateTime resetAt { get; }

    /// <summary>
    /// 블록 획득량이 리셋될 때까지 남은 시간
    /// </summary>
    TimeSpan timeToReset { get; }

    /// <summary>
    /// 획득한 블록 개수
    /// </summary>
    int blocks { get; }

    /// <summary>
    /// 해금에 필요한 블록 개수
    /// </summary>
    int reqBlocks { get; }

    /// <summary>
    /// 해금 여부
    /// </summary>
    bool isOpened { get; }
}

/// <summary>
/// A chest that becomes obtainable at earnAt. timeToEarn is the time remaining until then.
/// </summary>
public interface FreeChestInfo : ChestInfo
{
    /// <summary>
    /// 보물상자를 획득할 수 있는 날짜
    /// </summary>
    DateTime earnAt { get; }

    /// <summary>
    /// 보물상자를 획득할 수 있을 때까지 남은 시간
    /// </summary>
    TimeSpan timeToEarn { get; }
}
