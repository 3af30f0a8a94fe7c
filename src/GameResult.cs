using System.Collections.Generic;

/// <summary>
/// 대전 결과
/// </summary>
public interface GameResult
{
    /// <summary>
    /// 승리한 진영
    /// </summary>
    Tile.Owner winner { get; }

    /// <summary>
    /// 지정한 진영의 플레이어 결과 정보
    /// </summary>
    PlayerInfoForResult GetPlayerInfo(Tile.Owner affiliation);

    /// <summary>
    /// 트로피 변동량
    /// </summary>
    int trophyDiff { get; }

    /// <summary>
    /// 친선전 여부
    /// </summary>
    bool isFriendlyMatch { get; }

    /// <summary>
    /// 보상 보물상자 타입
    /// </summary>
    ChestType chest { get; }

    /// <summary>
    /// 보물상자를 받을 수 있는지에 대한 여부
    /// </summary>
    bool canReceiveChest { get; }

    /// <summary>
    /// 획득한 골드
    /// </summary>
    int golds { get; }

    /// <summary>
    /// 보상 여부
    /// </summary>
    bool hasReward { get; }

    /// <summary>
    /// Exposed as a mutable List, so any holder can change the contents that other readers see.
    /// </summary>
    List<int> chestRange { get; }
}
