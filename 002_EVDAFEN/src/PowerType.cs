/// <summary>
/// The class a power belongs to; a new power switches off the active powers of its class.
/// </summary>
public enum PowerType
{
	/// <summary>
	/// Powers that move the player themselves.
	/// </summary>
	Movement
}
