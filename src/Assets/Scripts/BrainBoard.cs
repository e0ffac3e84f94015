/// <summary>
/// One static flag, ShowAnimation, shared by the whole process.
/// </summary>
public class BrainBoard
{
	public static bool ShowAnimation;
}
