/// <summary>
/// Board operation queue in which Push and Reserve each accept a swap, an erase, or a swap together
/// with an erase.
/// </summary>
public interface OperationRequester
{
    void Push(SwapOperation swap);
    void Push(EraseOperation erase);
    void Push(SwapOperation swap, EraseOperation erase);
    void Reserve(SwapOperation swap);
    void Reserve(EraseOperation erase);
    void Reserve(SwapOperation swap, EraseOperation erase);
}
