/// <summary>
/// The game's settings, one instance for the whole game. Level is the level being played; the
/// level menu that picks it sets it.
/// </summary>
public class Preferences {
	public static readonly Preferences Instance = new Preferences ();
	public int Level;
}
