/*
 * Static logging front where most methods discard their message; DebugError forwards to
 * Utility.LogError, and RealtimeSinceStartup prints a tag followed by seconds since startup.
 */
using UnityEngine;

public static class DebugManager
{
	public static string GetTeamColor(int teamSide)
	{
		// Side 0 gives a blue rich-text tag; any other value gives red.
		if(teamSide == 0)
		{
			return "<color=#000080ff>blue</color>";
		}
		else
		{
			return "<color=#800000ff>red</color>";
		}
	}
    // Moba战斗数据相关 begin
    public static void LogMobaBattle(object msg)
    {
    }
    // Moba战斗数据相关 end

    // Moba战斗数据相关 begin
    public static void LogMobaTeamAI(object msg)
    {
    }
	// Moba战斗数据相关 end

    public static void Log(string msg)
    {
    }

    public static void Debug(string msg)
    {
    }

    public static void DebugError(string msg)
    {
        Utility.LogError(msg);
    }
    public static void DebugWarning(string msg)
    {
        
    }
    public static void RealtimeSinceStartup(string tag="")
    {
        UnityEngine.Debug.Log(tag + Time.realtimeSinceStartup);
    }
}
