/// <summary>
/// What the menu builder hands back to the "Game" scene builder: the collection, the start menu, the
/// returning-player rewards and the stunt manager (which GameContext is given too).
/// </summary>
public class MenuSceneParts
{
	public MenuStateCollection Collection;
	public StartMenuState StartMenu;
	public LocalNotificationRewards LocalNotificationRewards;
	public StuntManager StuntManager;
}
