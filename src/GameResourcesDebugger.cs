/// <summary>
/// Exposes a settable static flag through a read-only USER_LOCAL_TEST property.
/// </summary>
public static class GameResourcesDebugger
{
	public static bool __USER_LOCAL_TEST;
	
	public static bool USER_LOCAL_TEST
	{
		get { return __USER_LOCAL_TEST; }
	}
}
