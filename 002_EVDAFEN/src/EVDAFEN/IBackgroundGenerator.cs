namespace EVDAFEN
{
	/// <summary>
	/// Builds the background pieces behind the tower and takes them back when they leave play.
	/// </summary>
	public interface IBackgroundGenerator
	{
		BackgroundPiece GenerateBackground();

		void RecycleBackground(BackgroundPiece pBackgroundObject);
	}
}
