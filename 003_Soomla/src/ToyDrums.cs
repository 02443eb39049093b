/// <summary>
/// Drum toy that takes ToyXylophone's behaviour without adding anything.
/// </summary>
public class ToyDrums : ToyXylophone
{
}
