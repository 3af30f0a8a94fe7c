/*
 * A value type that names a card by its raw string id plus a slot flag. One constructor resolves
 * type and color from the id through CardIdTable, and the other finds the id for a type and color
 * pair. Equality compares only rawId and isSlot.
 */
using StaticData;

public struct CardId
{
    public static readonly CardId empty = default(CardId);

    public CardId(string id, bool isSlot)
    {
        this.rawId = id;
        this.isSlot = isSlot;
        // isValid is false for a null, empty or unknown id, and type and color are then 0.
        this.isValid = CardIdTable.Convert(id, out this.type, out this.color);
    }

    public CardId(int type, int color, bool isSlot)
    {
        this.type = type;
        this.color = color;
        this.isSlot = isSlot;
        this.rawId = CardIdTable.Find(type, color);
        // Find returns null when no table row has this type and color pair, so the id is invalid.
        this.isValid = string.IsNullOrEmpty(this.rawId) == false;
    }

    public override bool Equals(object obj)
    {
        if( base.Equals(obj) ) return true;
        if( !(obj is CardId) ) return false;

        return this == (CardId)obj;
    }

    public override int GetHashCode()
    {
        // Mixes type and color, then shifts left one bit to hold isSlot. For example, type 3 and
        // color 1 on a slot gives ((3^1)<<1)|1 = 5.
        int result = this.type ^ this.color;
        result <<= 1;
        result |= isSlot ? 0x01 : 0x00;
        return result;
    }

    public static bool operator ==(CardId left, CardId right)
    {
        return left.rawId == right.rawId && left.isSlot == right.isSlot;
    }

    public static bool operator !=(CardId left, CardId right)
    {
        return !(left == right);
    }

    public override string ToString()
    {
        if(this.isValid == false)
            return "Unknown(" + this.rawId + ")";
        else
            return CardIdTable.GetName(rawId) + "(" + this.rawId + ")";
    }

    public readonly string rawId;

    public readonly int type;
    public readonly int color;

    public readonly bool isSlot;

    public readonly bool isValid;
}
