/// <summary>
/// Holds a task's presentation: show kind, description text number, and index-aligned speaker and
/// conversation arrays, with checks for the map-point and conversation kinds.
/// </summary>
public class Show {
	public ShowType type;
	public int description;
	public CharacterType[] conversationOrder;
	public int[] conversationContent;

	public Show(ShowType sType, int description, CharacterType[] cOrder, int[] cContent) {
		type = sType;
		this.description = description;
		conversationOrder = cOrder;
		conversationContent = cContent;
	}

	public bool CheckIsTaskAnimation() {
		return (type == ShowType.mapPoint) ? true : false;
	}

	public bool CheckIsConversationAnimation() {
		return (type == ShowType.conversation) ? true : false;
	}
}
