/// <summary>
/// The mode a Routine uses to tick its children, branched on in Routine.Run.
/// </summary>
public enum RoutineType {
    SEQUENCE,
    SELECTOR,
    ITERATOR,
    PARALELL
}
