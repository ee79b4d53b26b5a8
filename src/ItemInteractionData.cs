/// <summary>
/// Payload of interactionSignal, naming the register that received the press.
/// </summary>
public class ItemInteractionData {
	public InteractionItemRegister itemRegister;
}
