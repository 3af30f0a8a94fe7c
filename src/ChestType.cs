/// <summary>
/// Chest kinds with explicit consecutive codes from 1100050 to 1100063, so casting one of these
/// integers gives its member directly.
/// </summary>
public enum ChestType
{
    Wood = 1100050,
    Block = 1100051,

    Silver = 1100052,
    Gold = 1100053,
    Emerald = 1100054,
    Sapphire = 1100055,
    Diamond = 1100056,

    Tutorial_Step1 = 1100057,
    Tutorial_Step2 = 1100058,
    Tutorial_Step3 = 1100059,

    Shop_Emerald = 1100060,
    Shop_Sapphire = 1100061,
    Shop_Diamond = 1100062,

    Slot = 1100063
}
