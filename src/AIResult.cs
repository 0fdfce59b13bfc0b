/// <summary>
/// Outcome of an action tick: finished, failed, or still running.
/// </summary>
public enum AIResult {
    SUCCESS,
    FAILURE,
    INPROGRESS
}
