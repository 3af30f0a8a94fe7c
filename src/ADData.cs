using UnityEngine;

/// <summary>
/// NONE is fixed at 999, well clear of the providers numbered from zero.
/// </summary>
public enum ADS_TYPE
{
    UNITY_ADS,//유니티광고
    TAPJOY,//탭조이
    ADMOB,//구글 애드몹
    NONE = 999
}

/// <summary>
/// NONE again sits at 999, apart from the reward sources numbered from zero.
/// </summary>
public enum ADS_REWARD_TYPE
{
    MARKET,    //상점에서 리워드로 제공
    CHEST,      //보물상자에서 제공
    TROPHY,     //우승시 제공
    NONE = 999
}
