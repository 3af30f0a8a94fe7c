using System.Collections.Generic;

public interface Gift
{
    //선물 받을 수 있는 인덱스
    int giftIndex { get; }
    //선물 타입
    string giftType { get; }
    //선물 코드
    int itemCode { get; }
    //선물 갯수
    int giftAmount { get; }

}

public interface GiftResult
{
    /// <summary>
    /// Exposed as IList, so indexing and Count work without copying.
    /// </summary>
    IList<Gift> giftList { get; }
}
