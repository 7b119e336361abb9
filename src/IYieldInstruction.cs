/// <summary>
/// A pending operation that callers can poll for completion or cancel.
/// </summary>
public interface IYieldInstruction {
    bool IsFinished {
        get;
    }
    void Cancel();
}
