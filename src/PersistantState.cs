/// <summary>
/// Mirrors FLAGSTATE: DEFAULT means nothing was saved for the object.
/// </summary>
public enum PersistantState {
	DEFAULT,
	TRUE,
	FALSE
}
