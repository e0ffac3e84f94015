/// <summary>
/// Sets the inherited Number after base setup to the completed-level count stored under the
/// selected level's enum name.
/// </summary>
public class LevelCounter : Counter
{
	public enum Levels
	{
		Antwerp,
		Beijing, 
		London, 
		Luxor, 
		Marrakech, 
		Monaco, 
		Paris, 
		Rapanui
	}

	public Levels level;

	protected override void Start ()
	{
		base.Start ();
		Number = Global.instance.userDataManager.GetCompletedLevels( level.ToString() );
	}
}
