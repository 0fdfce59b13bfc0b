/// <summary>
/// The values of an AI controller's State, set through SetTriggeredState.
/// </summary>
public enum TriggerState {
    UNTRIGGERED,
    TRIGGERING,
    TRIGGERED
}
