/// <summary>
/// Start, update and end callbacks for input on a hotspot, each carrying an input result.
/// </summary>
public interface IInputListener
{
    void OnInputStart(InteractionHotspot hotspot, InputResult result);
    void OnInputUpdate(InteractionHotspot hotspot, InputResult result);
    void OnInputEnd(InteractionHotspot hotspot, InputResult result);
}
