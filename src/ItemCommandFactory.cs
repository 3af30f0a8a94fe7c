/// <summary>
/// Turns an item id and its equipped data into a Command for the given side.
/// </summary>
public interface ItemCommandFactory
{
    /// <summary>
    /// 지정한 아이템 아이디에 대한 명령을 생성한다.
    /// </summary>
    /// <param name="itemId">아이템 아이디</param>
    /// <param name="owner">사용자의 진영</param>
    /// <returns>생성된 명령</returns>
    Command Generate(string itemId, Tile.Owner owner, EquippedItem userParam);
}
