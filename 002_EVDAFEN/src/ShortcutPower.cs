/// <summary>
/// The shortcut booster's flight up the tower. Declared here; callers only test for its type. Its
/// behaviour comes with [powers].
/// </summary>
public class ShortcutPower : Power
{
}
