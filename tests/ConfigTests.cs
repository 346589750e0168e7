/*
 * Loads the Lua configuration into a fresh LuaManager and checks what the game reads from it:
 * lodger templates, numbers read under a decimal-comma culture, and a walking path between areas.
 * The assembly attribute runs all test classes one after another, since they share engine
 * singletons.
 */
using System.Globalization;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class ConfigTests
{
    static LuaManager LoadConfig()
    {
        EngineLoop.Reset();
        var lua = new GameObject("LuaManager").AddComponent<LuaManager>();
        lua.Init();
        return lua;
    }

    [Fact]
    public void InitLoadsTheLodgersByIdWithTheirSexes()
    {
        var lua = LoadConfig();
        Assert.Equal(1, lua.GetCfgLodger(1).ID);
        Assert.True(lua.GetCfgLodger(2).sex != lua.GetCfgLodger(1).sex);
    }

    [Fact]
    public void ConfigNumbersReadTheSameInACultureWithADecimalComma()
    {
        CultureInfo culture = CultureInfo.CurrentCulture;
        // German uses a comma as its decimal separator, so a parse that follows the current
        // culture would misread 0.5. The old culture is restored in finally.
        CultureInfo.CurrentCulture = new CultureInfo("de-DE");
        try
        {
            Assert.Equal(new[] { 0.5f }, LoadConfig().GetCfgWorldEvent(1001).conditions[EnumCondition.Chance]);
        }
        finally
        {
            CultureInfo.CurrentCulture = culture;
        }
    }

    [Fact]
    public void AgentsWalkFromOutsideThroughTheHallAndLivingToARoom()
    {
        LoadConfig();
        var path = new MapManager().GetPath(EnumArea.Outside, Vector2.zero, EnumArea.Room1, new Vector2(1, 1));
        var areas = path.Select(p => p.area).Distinct().ToArray();
        Assert.Equal(new[] { EnumArea.Outside, EnumArea.Hall, EnumArea.Living, EnumArea.Room1 }, areas);
        // The path must end within one unit of the target point (1, 1).
        Assert.True(Vector2.Distance(path.Last().position, new Vector2(1, 1)) <= 1f);
    }
}
