/// <summary>
/// Build switches: the Xmas, New Year and Lite builds come from the XMAS, NEWYEAR and LITE
/// symbols; the layers the monsters move between.
/// </summary>
public class DefineCenter
{
	public enum LAYER
	{
		DEFAULT = 0,
		COLLIDER = 8
	}

	public static bool IsXmas()
	{
#if XMAS
		return true;
#else
		return false;
#endif
	}

	public static bool IsNewYear()
	{
#if NEWYEAR
		return true;
#else
		return false;
#endif
	}

	public static bool IsLite()
	{
#if LITE
		return true;
#else
		return false;
#endif
	}
}
