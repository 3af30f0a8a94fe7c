/*
 * Holds pending board operations, each a swap paired with an erase, in two FIFO queues: Push adds
 * to the active queue and Reserve adds to a late queue. Reading hasAny when the active queue is
 * empty moves the reserved work over behind a RefillBoard, so chained effects run only after the
 * board is refilled. ApplyFirstOperation is a coroutine that runs one operation and reports
 * through its callback whether the move stood.
 */
using System.Collections;
using System.Collections.Generic;
using System;

public class OperationQueue : PassiveSingleton<OperationRequester>, OperationRequester
{
    public Queue<Operation> queue = new Queue<Operation>();
    public Queue<Operation> lateOperations = new Queue<Operation>();

    /// <summary>
    /// @leak 싱글톤 인스턴스가 아닌 다른 어떤 인스턴스가 필요하다면 OperationQueue()를 직접 생성하시오.
    /// OperationRequester.Instance에서 이미 싱글톤 인스턴스를 생성해놨기 때문에 또 다른 무언가가
    /// 생성하면 누수가 발생한다. 그래서 여기에 함부로 생성자 정의를 두면 안됨.
    /// </summary>
    public OperationQueue()
    {
    }

    protected override OperationRequester passiveInstance
    {
        get
        {
            return this;
        }
    }

    public void Push(SwapOperation swap)
    {
        // A swap pushed alone is paired with a SimpleMatch erase.
        this.Push(swap, new SimpleMatch());
    }

    public void Push(EraseOperation erase)
    {
        this.Push(null, erase);
    }

    public void Push(SwapOperation swap, EraseOperation erase)
    {
        var instance = new Operation(swap, erase);
        queue.Enqueue(instance);
    }

    public void Reserve(SwapOperation swap)
    {
        this.Reserve(swap, new SimpleMatch());
    }

    public void Reserve(EraseOperation erase)
    {
        this.Reserve(null, erase);
    }

    public void Reserve(SwapOperation swap, EraseOperation erase)
    {
        var instance = new Operation(swap, erase);
        lateOperations.Enqueue(instance);
    }

    /// <summary>
    /// Not a pure check: with an empty active queue and pending reservations, it moves them over
    /// and returns true.
    /// </summary>
    public bool hasAny
    {
        get
        {
            if (queue.Count > 0)
            {
                return true;
            }

            if (lateOperations.Count == 0)
            {
                return false;
            }

            // 대기중이었던 요청들을 모두 실행
            ApplyReservedOperations();
            return true;
        }
    }

    private void ApplyReservedOperations()
    {
        // 꽉찬다!
        Push(new RefillBoard());

        // The refill is pushed before the reserved operations are moved, so it runs first, and the
        // reserved entries keep their order.
        while (lateOperations.Count > 0)
        {
            var instance = lateOperations.Dequeue();
            queue.Enqueue(instance);
        }
    }

    private Operation Pop()
    {
        if (queue.Count <= 0)
        {
            return null;
        }

        return queue.Dequeue();
    }

    public class Operation
    {
        public readonly SwapOperation swap;

        public readonly EraseOperation erase;

        public Operation(SwapOperation swap, EraseOperation erase)
        {
            this.swap = swap;
            this.erase = erase;
        }

        public override string ToString()
        {
            string ret = string.Empty;
            if (swap == null)
                ret += "null, ";
            else
                ret += swap.ToString() + ", ";

            ret += erase.ToString();

            return ret;
        }
    }

    /// <summary>
    /// Runs the next operation: applies the swap and waits for its effects, then applies the erase.
    /// If the erase reports true, the callback gets true. Otherwise the swap is undone: if Undo
    /// reports true, the revert effects play and the callback gets false; if Undo reports false,
    /// the callback gets true with no replay. An empty queue reports false at once.
    /// </summary>
    public IEnumerator ApplyFirstOperation(BoardController board, Action<bool> resultCallback = null)
    {
        if (resultCallback == null)
        {
            // A no-op callback lets the rest of the method invoke it without null checks.
            resultCallback = (a) => { };
        }

        var op = Pop();
        if (op == null)
        {
            resultCallback.Invoke(false);
            yield break;
        }

        if (op.swap != null)
        {
            op.swap.Apply(board);
            yield return GenericSingleton<EffectManager>.Instance.PlayEffects();
        }

        if (op.erase.Apply(board))
        {
            resultCallback.Invoke(true);
            yield break;
        }

        if (op.swap != null && !op.swap.Undo(board))
        {
            resultCallback.Invoke(true);
            yield break;
        }

        yield return GenericSingleton<EffectManager>.Instance.PlayEffects();
        resultCallback.Invoke(false);
    }

    public string Dump()
    {
        string ret = queue.Count.ToString() + "\n";
        foreach (var x in queue)
        {
            ret += x.swap + ", " + x.erase + "\n";
        }
        return ret;
    }
}
