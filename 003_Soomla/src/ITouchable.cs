/// <summary>
/// Anything that reacts to a touch routed by InputManager (pets, eggs, toys, items, gifts, ...).
/// </summary>
public interface ITouchable
{
	void OnTouch(TouchInfo touch);
}
