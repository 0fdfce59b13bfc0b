/// <summary>
/// What entering a dialogue node triggers, held in DialogueNode.Trigger.
/// </summary>
public enum DialogueTriggers {
	NONE,
	INCREASE_HEALTH,
	STUN_ACHIEVEMENT
}
