/*
 * Loads the game's configuration from Lua scripts stored as Unity resources into typed C# records,
 * and answers lookups on them for the rest of the game. Init opens one xLua environment, runs the
 * loaders in a fixed order, then disposes the environment. After that the Load methods can no
 * longer work, and every later call reads the cached lists and dictionaries. Each loader runs a
 * script chunk through LuaDoFile, reads named global tables, and turns each table entry into a
 * config object through its LoadCfg. Lookups scan lists linearly by ID, random pickers draw from
 * GameManager's shared random source, and several nested record classes parse underscore-separated
 * strings into structured data in InitData.
 */
using UnityEngine;
using System;
using System.Globalization;
using System.Collections.Generic;
using XLua;
using Random = System.Random;

public class LuaManager : SingletonMonoBehaviour<LuaManager>
{
	/// <summary>
	/// Lives only for the duration of Init and is disposed at its end, so nothing may reach Lua
	/// through it afterwards.
	/// </summary>
	private LuaEnv luaenv;

	public CfgCommon_Money _cfgCommonMoney;
	public CfgCommon_Satisfic _cfgCommonSatisfic;
	public CfgCommon_Misc _cfgCommonMisc;
	/// <summary>
	/// Sorted by amount in ascending order after loading; GetRandomThief indexes it directly by the
	/// apartment's current room count.
	/// </summary>
	public List<CfgComm_Room> _cfgCommonRoom;
	public List<CfgCommon_CatBoat> _cfgCommonCatBoat;
	public List<CfgCommon_Thief> _cfgCommonThief;

	public List<CfgHelpWords> _cfgHelpWords;

	/// <summary>
	/// Keyed by area; MainRoof gets no entry of its own and is served by the Outside data in
	/// FindMapAccess.
	/// </summary>
	protected Dictionary<EnumArea, MapData> _areaMapData;

	protected List<CfgLodger> _cfgLodgers;

	protected List<CfgClerk> _cfgClerks;

	protected List<CfgActivity> _cfgActivities;

	protected List<CfgVendingMachine> _cfgGoods;
	protected List<CfgSupplier> _cfgSupplier;

	protected List<CfgWorldEvent> _cfgWorldEvents;

	protected List<CfgBehaviorEvent> _cfgBehaviorEvents;
	protected List<CfgStoryEvent> _cfgStoryEvents;
	public List<CfgWishEvent> _cfgWishEvents;
	public List<CfgLetterEvent> _cfgLetterEvents;
	protected List<CfgEmotionEvent> _cfgEmotionEvents;
	/// <summary>
	/// Per-lodger daily timeline keyed by lodger ID, built in LoadCfgEvent and normalised by
	/// ResetLodgerBehavior so that each list ends up sorted by _time.
	/// </summary>
	protected Dictionary<int, List<CfgLodgerBehavior>> _lodgerBehaviors;

	public List<CfgModule> _cfgModule;
	protected List<CfgModuleItem> _cfgModuleItem;

	protected List<CfgGift> _cfgGifts;
	protected CfgGiftWords _cfgGiftDescLike;
	protected CfgGiftWords _cfgGiftDescNone;
	protected CfgGiftWords _cfgGiftDescHate;

	protected List<CfgPropose> _cfgProposes;
	protected List<CfgSmallGame> _cfgSmallGames;

	public CfgExplore _cfgExplore;
	protected List<CfgExploreCar> _cfgExploreCars;
	public List<CfgExploreArea> _cfgExploreAreas;
	protected List<CfgExploreEquip> _cfgExploreEquips;
	protected List<CfgExploreDress> _cfgExploreDress;

	/// <summary>
	/// Loader order matters: LoadCfgLodger must run before LoadCfgEvent, which builds behaviour
	/// timelines for every loaded lodger, and every loader must finish before luaenv is disposed.
	/// </summary>
	public void Init()
	{
		luaenv = new LuaEnv();
		LoadCfgCommon();
		LoadCfgLodger();
		LoadCfgClerk();
		LoadCfgNPC();
		LoadCfgActivity();
		LoadCfgVendingMachine();
		LoadCfgEvent();
		LoadCfgItem();
		LoadCfgGift();
		LoadCfgPropose();
		LoadCfgSmallGame();
		LoadCfgExplore();
		LoadMapData();
		// From here on the config caches filled above are the only source of data, since luaenv
		// can no longer run scripts.
		luaenv.Dispose();
		GC.Collect();
	}

	/// <summary>
	/// Runs the resource at Lua/&lt;name&gt;.lua as a chunk in luaenv, where its global assignments
	/// become visible to the loaders through luaenv.Global.
	/// </summary>
	protected void LuaDoFile(string luaConfigFile)
	{
		string fileName = luaConfigFile.Replace(".txt", "");
		fileName = luaConfigFile.Replace(".lua", "");
		// Resources.Load returns null for a missing resource, so a wrong path fails here with a
		// NullReferenceException; ToString on the loaded text asset yields the script text.
		luaenv.DoString((Resources.Load("Lua/" + fileName + ".lua")).ToString(), "chunk", null);
	}

	public void LoadCfgCommon()
	{
		LuaDoFile("Config/CfgCommon_Money");
		// Every non-null entry replaces _cfgCommonMoney with a new object, so with several entries
		// only the last one visited survives, and Lua's table iteration order is unspecified.
		LuaTable luaTable = luaenv.Global.Get<LuaTable>("CfgCommon_Money");
		foreach (var key in luaTable.GetKeys())
		{
			LuaTable luaData = null;
			// Values that come back null are skipped; every loader in this class reads entries
			// with this same read-then-skip pattern.
			luaTable.Get<object, LuaTable>(key, out luaData);
			if (luaData != null)
			{
				_cfgCommonMoney = new CfgCommon_Money();
				_cfgCommonMoney.LoadCfg(luaData);
			}
		}
		// No new script runs before this read, so the Satisfic, Misc, Room, CatBoat, Thief and
		// HelpWords tables must already be defined by the chunk run above or an earlier one.
		luaTable = luaenv.Global.Get<LuaTable>("CfgCommon_Satisfic");
		foreach (var key in luaTable.GetKeys())
		{
			LuaTable luaData = null;
			luaTable.Get<object, LuaTable>(key, out luaData);
			if (luaData != null)
			{
				_cfgCommonSatisfic = new CfgCommon_Satisfic();
				_cfgCommonSatisfic.LoadCfg(luaData);
			}
		}
		luaTable = luaenv.Global.Get<LuaTable>("CfgCommon_Misc");
		foreach (var key in luaTable.GetKeys())
		{
			LuaTable luaData = null;
			luaTable.Get<object, LuaTable>(key, out luaData);
			if (luaData != null)
			{
				_cfgCommonMisc = new CfgCommon_Misc();
				_cfgCommonMisc.LoadCfg(luaData);
			}
		}
		luaTable = luaenv.Global.Get<LuaTable>("CfgCommon_Room");
		_cfgCommonRoom = new List<CfgComm_Room>();
		foreach (var key in luaTable.GetKeys())
		{
			LuaTable luaData = null;
			luaTable.Get<object, LuaTable>(key, out luaData);
			if (luaData != null)
			{
				CfgComm_Room cfg = new CfgComm_Room();
				cfg.LoadCfg(luaData);
				_cfgCommonRoom.Add(cfg);
			}
		}
		// Sorting gives the list's positions a meaning: index n is the entry GetRandomThief uses
		// when the apartment has n rooms.
		_cfgCommonRoom.Sort(delegate(CfgComm_Room x, CfgComm_Room y) {
			return x.amount.CompareTo(y.amount);
		});
		luaTable = luaenv.Global.Get<LuaTable>("CfgCommon_CatBoat");
		_cfgCommonCatBoat = new List<CfgCommon_CatBoat>();
		foreach (var key in luaTable.GetKeys())
		{
			LuaTable luaData = null;
			luaTable.Get<object, LuaTable>(key, out luaData);
			if (luaData != null)
			{
				CfgCommon_CatBoat cfg = new CfgCommon_CatBoat();
				cfg.LoadCfg(luaData);
				_cfgCommonCatBoat.Add(cfg);
			}
		}
		luaTable = luaenv.Global.Get<LuaTable>("CfgCommon_Thief");
		_cfgCommonThief = new List<CfgCommon_Thief>();
		foreach (var key in luaTable.GetKeys())
		{
			LuaTable luaData = null;
			luaTable.Get<object, LuaTable>(key, out luaData);
			if (luaData != null)
			{
				CfgCommon_Thief cfg = new CfgCommon_Thief();
				cfg.LoadCfg(luaData);
				_cfgCommonThief.Add(cfg);
			}
		}
		luaTable = luaenv.Global.Get<LuaTable>("CfgHelpWords");
		_cfgHelpWords = new List<CfgHelpWords>();
		foreach (var key in luaTable.GetKeys())
		{
			LuaTable luaData = null;
			luaTable.Get<object, LuaTable>(key, out luaData);
			if (luaData != null)
			{
				CfgHelpWords cfg = new CfgHelpWords();
				cfg.LoadCfg(luaData);
				_cfgHelpWords.Add(cfg);
			}
		}
	}

	/// <summary>
	/// Returns the entry with ID 1, otherwise falls back to the first loaded entry; an empty list
	/// makes the fallback throw.
	/// </summary>
	public CfgCommon_CatBoat GetCfgCatBoatNormal()
	{
		foreach (var data in _cfgCommonCatBoat)
		{
			if (data.ID == 1)
				return data;
		}
		return _cfgCommonCatBoat[0];
	}

	/// <summary>
	/// Returns the entry with ID 2, otherwise falls back to the second loaded entry, which throws
	/// when fewer than two entries exist.
	/// </summary>
	public CfgCommon_CatBoat GetCfgCatBoatExpensive()
	{
		foreach (var data in _cfgCommonCatBoat)
		{
			if (data.ID == 2)
				return data;
		}
		return _cfgCommonCatBoat[1];
	}

	/// <summary>
	/// Linear search by level; returns null when no thief has that level.
	/// </summary>
	public CfgCommon_Thief GetCfgCommonThief(byte level)
	{
		foreach (var thief in _cfgCommonThief)
		{
			if (thief.level == level)
				return thief;
		}
		return null;
	}
	/// <summary>
	/// Picks a thief level using the weights of the room entry at the index equal to the current
	/// room count, so the sorted room list needs more entries than the apartment has rooms.
	/// </summary>
	public CfgCommon_Thief GetRandomThief()
	{
		int roomsize = SingletonMonoBehaviour<GameManager>.Instance.game.Apartment._rooms.Count;
		// The draw lies between 0 and the total of that room entry's thiefWeight values.
		float weight = Utility.Random(SingletonMonoBehaviour<GameManager>.Instance.random, 0, Utility.FloatArraySum(_cfgCommonRoom[roomsize].thiefWeight));
		// Level i + 1 matches weight index i: the loop returns the first level for which
		// FloatArraySum over i + 1 entries reaches the draw, and falls back to level 1 if none
		// does.
		for (byte i = 0; i < _cfgCommonRoom[roomsize].thiefWeight.Length; i++)
		{
			if (Utility.FloatArraySum(_cfgCommonRoom[roomsize].thiefWeight, i + 1) >= weight)
				return GetCfgCommonThief((byte)(i + 1));
		}
		return GetCfgCommonThief(1);
	}

	public CfgHelpWords GetCfgHelpWords(int id)
	{
		foreach (var cfg in _cfgHelpWords)
		{
			if (cfg.ID == id)
				return cfg;
		}
		return null;
	}

	/// <summary>
	/// Enum names are parsed back into values; every area except MainRoof loads its own script
	/// under MapData.
	/// </summary>
	protected void LoadMapData()
	{
		_areaMapData = new Dictionary<EnumArea, MapData>();
		foreach (var area in Enum.GetNames(typeof(EnumArea)))
		{
			EnumArea areaType = (EnumArea)Enum.Parse(typeof(EnumArea), area);
			if (areaType != EnumArea.MainRoof)
			{
				MapData data = LoadMapDataFromLua(area);
				if (data != null)
					_areaMapData[areaType] = data;
			}
		}
	}

	protected MapData LoadMapDataFromLua(string areaType)
	{
		// Each area script assigns the same global map, so its fields must be read right after
		// this chunk runs, before the next area's chunk replaces them.
		LuaDoFile("MapData/" + areaType);

		MapData mapData = new MapData();
		mapData.factor = luaenv.Global.GetInPath<float>("map.factor");
		LuaTable tilesTable = luaenv.Global.GetInPath<LuaTable>("map.tiles");
		LuaTable line;
		// Lua arrays are 1-based; the row count comes from the tiles table and the column count
		// from its first row, so every later row must be at least that long.
		int row = tilesTable.Length;
		tilesTable.Get<int, LuaTable>(1, out line);
		int col = line.Length;
		int[,] tiles = new int[row, col];
		for (int r = 1; r <= row; r++)
		{
			line = null;
			tilesTable.Get<int, LuaTable>(r, out line);
			for (int c = 1; c <= col; c++)
			{
				// Shifts to 0-based indices, so Lua tiles[r][c] lands in tiles[r - 1, c - 1].
				line.Get<int, int>(c, out tiles[r - 1, c - 1]);
			}
		}
		mapData.tiles = tiles;

		mapData.accesses = new List<MapEditor.Access>();
		mapData.pathes = new List<MapEditor.AccessPath>();
		LuaTable accessTable = luaenv.Global.GetInPath<LuaTable>("map.access");
		for (int a = 1; a <= accessTable.Length; a++)
		{
			string accessLine;
			accessTable.Get<int, string>(a, out accessLine);
			// Each access entry has the form Area_x_y; for example "Outside_3_5" gives area
			// Outside at (3, 5). An unknown area name makes Enum.Parse throw, and a non-numeric
			// coordinate makes int.Parse throw.
			string[] subString = accessLine.Split('_');
			mapData.accesses.Add(new MapEditor.Access
			{
				area = (EnumArea)Enum.Parse(typeof(EnumArea), subString[0]),
				x = int.Parse(subString[1]),
				y = int.Parse(subString[2])
			});
		}
		accessTable = luaenv.Global.GetInPath<LuaTable>("map.path");
		for (int p = 1; p <= accessTable.Length; p++)
		{
			string pathLine;
			accessTable.Get<int, string>(p, out pathLine);
			// Path entries are From_To followed by coordinate pairs; "Outside_Roof_1_2_3_4" gives
			// a path from Outside to Roof through (1, 2) and (3, 4). An odd number of coordinates
			// makes subString[i + 1] run out of range.
			string[] subString = pathLine.Split('_');
			MapEditor.AccessPath path = new MapEditor.AccessPath();
			path.from = (EnumArea)Enum.Parse(typeof(EnumArea), subString[0]);
			path.to = (EnumArea)Enum.Parse(typeof(EnumArea), subString[1]);
			path.path = new List<Vector2>();
			for (int i = 2; i < subString.Length; i = i + 2)
			{
				path.path.Add(new Vector2(int.Parse(subString[i]), int.Parse(subString[i+1])));
			}
			mapData.pathes.Add(path);
		}
		return mapData;
	}

	/// <summary>
	/// Depth-first search over area access links that appends a route from source to target into
	/// maps, which also serves as the visited set. If target is already present, the call stops at
	/// once. Otherwise source is appended, and each unvisited access area is either the target
	/// (appended, search done) or searched recursively.
	/// </summary>
	public void FindMapAccess(EnumArea source, EnumArea target, ref List<EnumArea> maps)
	{
		if (maps.Contains(target))
			return;
		maps.Add(source);
		// Remembers the position of source in the list, so entries from this call onward can be
		// dropped when no route through it is found.
		int currentCount = maps.Count - 1;
		// MainRoof has no map data of its own, so its exits are taken from Outside's data.
		if (source == EnumArea.MainRoof)
			source = EnumArea.Outside;
		// GetAreaMapData returns null for an area without loaded data, and the loop below then
		// throws.
		MapData mapData = GetAreaMapData(source);
		foreach (var access in mapData.accesses)
		{
			if (maps.Contains(access.area))
				continue;
			if (access.area == target)
			{
				maps.Add(target);
				return;
			}
			FindMapAccess(access.area, target, ref maps);
		}
		// A recursive call may already have reached the target, and then the route built so far is
		// kept.
		if (maps.Contains(target))
			return;
		// With no route through this source, entries are removed starting at index currentCount.
		for (int i = currentCount; i < maps.Count; i++)
			maps.RemoveAt(i);
	}

	/// <summary>
	/// Returns null rather than throwing for areas without map data.
	/// </summary>
	public MapData GetAreaMapData(EnumArea area)
	{
		MapData mapData = null;
		_areaMapData.TryGetValue(area, out mapData);
		return mapData;
	}

	/// <summary>
	/// Load all NPC at beginning of the game
	/// </summary>
	protected void LoadCfgLodger()
	{
		// Every table entry of the global CfgLodger table becomes one CfgLodger record; list order
		// follows Lua table iteration and is not sorted.
		LuaDoFile("Config/CfgLodger");
		LuaTable luaTable = luaenv.Global.Get<LuaTable>("CfgLodger");
		_cfgLodgers = new List<CfgLodger>();
		foreach (var key in luaTable.GetKeys())
		{
			LuaTable luaData = null;
			luaTable.Get<object, LuaTable>(key, out luaData);
			if (luaData != null)
			{
				CfgLodger cfg = new CfgLodger();
				cfg.LoadCfg(luaData);
				_cfgLodgers.Add(cfg);
			}
		}
	}

	/// <summary>
	/// Linear search by ID; logs an error through DebugManager and returns null when the ID is
	/// absent.
	/// </summary>
	public CfgLodger GetCfgLodger(int id)
	{
		foreach (var lodger in _cfgLodgers)
		{
			if (lodger.ID == id)
				return lodger;
		}
		DebugManager.DebugError(string.Format("Cannot find id : {0:D} Lodger!", id));
		return null;
	}

	/// <summary>
	/// Returns the cached list itself, so changes made by a caller affect every later lookup.
	/// </summary>
	public List<CfgLodger> GetAllCfgLodgers()
	{
		return _cfgLodgers;
	}

	/// <summary>
	/// Scores how two lodgers get along over an activity. GetLodgerAttitude yields -1, 0 or 1 for
	/// each lodger. Equal non-zero attitudes give 2, opposite ones give -1, exactly one non-zero
	/// gives 1, and both zero gives 0.
	/// </summary>
	public int GetLodgerActivityRelation(CfgActivity activity, int lodger1ID, int lodger2ID)
	{
		// A missing ID leaves a null lodger here, and the attitude calls below then throw.
		CfgLodger lodger1 = GetCfgLodger(lodger1ID);
		CfgLodger lodger2 = GetCfgLodger(lodger2ID);
		int lodger1Attitude = activity.GetLodgerAttitude(lodger1);
		int lodger2Attitude = activity.GetLodgerAttitude(lodger2);
		int ret = 0;
		if (lodger1Attitude * lodger2Attitude > 0)
			ret = 2;
		else if (lodger1Attitude * lodger2Attitude < 0)
			ret = -1;
		else if (lodger1Attitude + lodger2Attitude != 0)
			ret = 1;
		else
			ret = 0;
		// Close characters shift a non-zero score up by one. For example, two lodgers who both
		// like the activity, with characters 10 and 13, score 2 + 1 = 3, while opposite attitudes
		// at the same closeness score -1 + 1 = 0.
		if (ret != 0 && Math.Abs(lodger1.character - lodger2.character) < 5)
			ret++;
		return ret;
	}

	/// <summary>
	/// Load all clerks
	/// </summary>
	protected void LoadCfgClerk()
	{
		// Same loading pattern as the lodgers, for the global CfgClerk table.
		LuaDoFile("Config/CfgClerk");
		LuaTable luaTable = luaenv.Global.Get<LuaTable>("CfgClerk");
		_cfgClerks = new List<CfgClerk>();
		foreach (var key in luaTable.GetKeys())
		{
			LuaTable luaData = null;
			luaTable.Get<object, LuaTable>(key, out luaData);
			if (luaData != null)
			{
				CfgClerk cfg = new CfgClerk();
				cfg.LoadCfg(luaData);
				_cfgClerks.Add(cfg);
			}
		}
	}

	/// <summary>
	/// Linear search by ID; logs an error and returns null when the ID is absent.
	/// </summary>
	public CfgClerk GetCfgClerk(int id)
	{
		foreach (var clerk in _cfgClerks)
		{
			if (clerk.ID == id)
				return clerk;
		}
		DebugManager.DebugError(string.Format("Cannot find id : {0:D} Clerk!", id));
		return null;
	}

	// Set a random clerk name
	public void SetClerkName(AgentClerkData clerk)
	{
		// Unique clerks keep their configured name and get no name number.
		if (GetCfgClerk(clerk.templateID).special)
		{
			clerk._replacedName = GetCfgClerk(clerk.templateID).name;
			return;
		}
		// Candidate numbers run from 1 to 99, and numbers already held by clerks of the same
		// template are removed, so names stay distinct within a template.
		List<byte> numbers = new List<byte>();
		for (byte n = 1; n < 100; n++)
		{
			numbers.Add(n);
		}
		foreach (var ckid in SingletonMonoBehaviour<GameManager>.Instance.game.Apartment.GetAllClerks())
		{
			if (ckid.Value.templateID == clerk.templateID)
				numbers.Remove(ckid.Value._nameNumber);
		}
		// For example, if two clerks of this template hold 1 and 2, the pick falls among 3 to 99;
		// with all 99 taken the list is empty and indexing it throws.
		byte number = numbers[Utility.Random(SingletonMonoBehaviour<GameManager>.Instance.random, 0, numbers.Count)];
		clerk._nameNumber = number;
		// The name is the template's first_name followed by the result of
		// Utility.GetChineseWordByNumber for the chosen number.
		clerk._replacedName = GetCfgClerk(clerk.templateID).first_name + Utility.GetChineseWordByNumber(number);
	}

	/// <summary>
	/// Returns the cached list itself.
	/// </summary>
	public List<CfgClerk> GetAllCfgClerk()
	{
		return _cfgClerks;
	}

	protected void LoadCfgNPC()
	{

	}

	protected void LoadCfgActivity()
	{
		// Same loading pattern, for the global CfgActivity table.
		LuaDoFile("Config/CfgActivity");
		LuaTable luaTable = luaenv.Global.Get<LuaTable>("CfgActivity");
		_cfgActivities = new List<CfgActivity>();
		foreach (var key in luaTable.GetKeys())
		{
			LuaTable luaData = null;
			luaTable.Get<object, LuaTable>(key, out luaData);
			if (luaData != null)
			{
				CfgActivity cfg = new CfgActivity();
				cfg.LoadCfg(luaData);
				_cfgActivities.Add(cfg);
			}
		}
	}

	public CfgActivity GetCfgActivity(int id)
	{
		foreach (var activity in _cfgActivities)
		{
			if (activity.ID == id)
				return activity;
		}
		return null;
	}

	/// <summary>
	/// Collects the activities a clerk can run. An activity without positiveTag is always included.
	/// An activity with positiveTag is included when any of its tags appears in the clerk's tag
	/// list.
	/// </summary>
	public List<CfgActivity> GetAvaliableActivityByCleck(int clerk)
	{
		// A clerk ID that GetCfgClerk can't find, or a clerk whose tag is null, makes this line
		// throw.
		List<string> tags = new List<string>(GetCfgClerk(clerk).tag);
		List<CfgActivity> activities = new List<CfgActivity>();
		foreach (var data in _cfgActivities)
		{
			if (data.positiveTag == null)
				activities.Add(data);
			else
			{
				foreach (var tag in data.positiveTag)
				{
					if (tags.Contains(tag))
					{
						activities.Add(data);
						break;
					}
				}
			}
		}
		return activities;
	}

	protected void LoadCfgVendingMachine()
	{
		// One script supplies both the CfgVendingMachine and CfgSupplier globals read here.
		LuaDoFile("Config/CfgVendingMachine");
		LuaTable luaTable = luaenv.Global.Get<LuaTable>("CfgVendingMachine");
		_cfgGoods = new List<CfgVendingMachine>();
		foreach (var key in luaTable.GetKeys())
		{
			LuaTable luaData = null;
			luaTable.Get<object, LuaTable>(key, out luaData);
			if (luaData != null)
			{
				CfgVendingMachine cfg = new CfgVendingMachine();
				cfg.LoadCfg(luaData);
				_cfgGoods.Add(cfg);
			}
		}
		luaTable = luaenv.Global.Get<LuaTable>("CfgSupplier");
		_cfgSupplier = new List<CfgSupplier>();
		foreach (var key in luaTable.GetKeys())
		{
			LuaTable luaData = null;
			luaTable.Get<object, LuaTable>(key, out luaData);
			if (luaData != null)
			{
				CfgSupplier cfg = new CfgSupplier();
				cfg.LoadCfg(luaData);
				_cfgSupplier.Add(cfg);
			}
		}
	}

	public CfgSupplier GetCfgSupplier(int id)
	{
		foreach (var cfg in _cfgSupplier)
		{
			if (cfg.ID == id)
				return cfg;
		}
		return null;
	}

	/// <summary>
	/// Unlike the supplier lookup, a missing ID is also logged as an error before null is returned.
	/// </summary>
	public CfgVendingMachine GetCfgGoods(int id)
	{
		foreach (var cfg in _cfgGoods)
		{
			if (cfg.ID == id)
				return cfg;
		}
		DebugManager.DebugError(string.Format("Cannot find id : {0:D} Goods!", id));
		return null;
	}

	/// <summary>
	/// Loads the world, behaviour, story, wish, letter and emotion event tables from one script,
	/// and builds each lodger's daily behaviour timeline in between. Needs _cfgLodgers to be loaded
	/// already, since routine tables are chosen per lodger.
	/// </summary>
	protected void LoadCfgEvent()
	{
		LuaDoFile("Config/CfgWorldEvent");
		LuaTable luaTable = luaenv.Global.Get<LuaTable>("CfgWorldEvent");
		_cfgWorldEvents = new List<CfgWorldEvent>();
		foreach (var key in luaTable.GetKeys())
		{
			LuaTable luaData = null;
			luaTable.Get<object, LuaTable>(key, out luaData);
			if (luaData != null)
			{
				CfgWorldEvent cfg = new CfgWorldEvent();
				cfg.LoadCfg(luaData);
				_cfgWorldEvents.Add(cfg);
			}
		}
		// The timeline dictionary is recreated before any behaviour is added, so each load starts
		// from empty timelines.
		_lodgerBehaviors = new Dictionary<int, List<CfgLodgerBehavior>>();
		luaTable = luaenv.Global.Get<LuaTable>("CfgBehaviorEvent");
		_cfgBehaviorEvents = new List<CfgBehaviorEvent>();
		foreach (var key in luaTable.GetKeys())
		{
			LuaTable luaData = null;
			luaTable.Get<object, LuaTable>(key, out luaData);
			if (luaData != null)
			{
				CfgBehaviorEvent cfg = new CfgBehaviorEvent();
				cfg.LoadCfg(luaData);
				_cfgBehaviorEvents.Add(cfg);
				// Behaviour events with a non-zero special value go onto their actor's timeline at
				// their own hour and minute, flagged as special.
				if (cfg.special != 0)
					AddLodgerBehavior(cfg.actor, cfg.hour, cfg.minute, cfg.ID, true);
			}
		}
		foreach (var lodger in _cfgLodgers)
		{
			// The routine table name is "CfgBehavior" followed by the text of the lodger's
			// work_rest value, so lodgers with the same work_rest share one routine.
			luaTable = luaenv.Global.Get<LuaTable>("CfgBehavior" + lodger.work_rest);
			foreach (var key in luaTable.GetKeys())
			{
				LuaTable luaData = null;
				luaTable.Get<object, LuaTable>(key, out luaData);
				int behavior;
				// Each routine entry supplies behavior, hour and minute; luaData is used directly
				// here, so every entry of a routine table must be a table.
				luaData.Get<string, int>("behavior", out behavior);
				int hour;
				luaData.Get<string, int>("hour", out hour);
				int minute;
				luaData.Get<string, int>("minute", out minute);
				AddLodgerBehavior(lodger.ID, hour, minute, behavior);
			}
		}
		// Runs only after all special and routine entries are in, and relies on _cfgBehaviorEvents
		// loaded above, because it looks up each entry's behaviour config.
		ResetLodgerBehavior();
		luaTable = luaenv.Global.Get<LuaTable>("CfgStoryEvent");
		_cfgStoryEvents = new List<CfgStoryEvent>();
		foreach (var key in luaTable.GetKeys())
		{
			LuaTable luaData = null;
			luaTable.Get<object, LuaTable>(key, out luaData);
			if (luaData != null)
			{
				CfgStoryEvent cfg = new CfgStoryEvent();
				cfg.LoadCfg(luaData);
				_cfgStoryEvents.Add(cfg);
			}
		}
		// Sorts by type, then by ID; for example, (type, ID) pairs (2,5), (1,9), (1,3) end up as
		// (1,3), (1,9), (2,5).
		_cfgStoryEvents.Sort(delegate(CfgStoryEvent x, CfgStoryEvent y) {
			return x.type == y.type ? x.ID.CompareTo(y.ID) : x.type.CompareTo(y.type);
		});
		luaTable = luaenv.Global.Get<LuaTable>("CfgWishEvent");
		_cfgWishEvents = new List<CfgWishEvent>();
		foreach (var key in luaTable.GetKeys())
		{
			LuaTable luaData = null;
			luaTable.Get<object, LuaTable>(key, out luaData);
			if (luaData != null)
			{
				CfgWishEvent cfg = new CfgWishEvent();
				cfg.LoadCfg(luaData);
				_cfgWishEvents.Add(cfg);
			}
		}
		luaTable = luaenv.Global.Get<LuaTable>("CfgLetterEvent");
		_cfgLetterEvents = new List<CfgLetterEvent>();
		foreach (var key in luaTable.GetKeys())
		{
			LuaTable luaData = null;
			luaTable.Get<object, LuaTable>(key, out luaData);
			if (luaData != null)
			{
				CfgLetterEvent cfg = new CfgLetterEvent();
				cfg.LoadCfg(luaData);
				_cfgLetterEvents.Add(cfg);
			}
		}
		luaTable = luaenv.Global.Get<LuaTable>("CfgEmotionEvent");
		_cfgEmotionEvents = new List<CfgEmotionEvent>();
		foreach (var key in luaTable.GetKeys())
		{
			LuaTable luaData = null;
			luaTable.Get<object, LuaTable>(key, out luaData);
			if (luaData != null)
			{
				CfgEmotionEvent cfg = new CfgEmotionEvent();
				cfg.LoadCfg(luaData);
				_cfgEmotionEvents.Add(cfg);
			}
		}
	}

	// Fill data of all CfgBehaviorEvent.
	protected void AddLodgerBehavior(int lodger, int hour, int minute, int behavior, bool special = false)
	{
		// Creates the dictionary and the lodger's list on first use; _time is in seconds, so 0:50
		// gives (0 * 60 + 50) * 60 = 3000.
		if (_lodgerBehaviors == null)
			_lodgerBehaviors = new Dictionary<int, List<CfgLodgerBehavior>>();
		if (!_lodgerBehaviors.ContainsKey(lodger))
			_lodgerBehaviors[lodger] = new List<CfgLodgerBehavior>();
		_lodgerBehaviors[lodger].Add(new CfgLodgerBehavior
		{
			_time = (hour * 60 + minute) * 60,
			_behavior = behavior,
			_special = special
		});
	}

	/// <summary>
	/// Walks back from index - 1 to 0, then wraps from the last entry down to index + 1, and
	/// returns the first entry not flagged special. The entry at index itself is never returned,
	/// and the result is null when every other entry is special.
	/// </summary>
	protected CfgLodgerBehavior GetPreDailyBehavior(List<CfgLodgerBehavior> behaviors, int index)
	{
		for (int i = index - 1; i >= 0; i--)
		{
			if (!behaviors[i]._special)
				return behaviors[i];
		}
		for (int i = behaviors.Count - 1; i > index; i--)
		{
			if (!behaviors[i]._special)
				return behaviors[i];
		}
		return null;
	}

	/// <summary>
	/// Mirror of GetPreDailyBehavior: walks forward from index + 1, then wraps from 0 up to index -
	/// 1, skipping entries flagged special.
	/// </summary>
	protected CfgLodgerBehavior GetNextDailyBehavior(List<CfgLodgerBehavior> behaviors, int index)
	{
		for (int i = index + 1; i < behaviors.Count; i++)
		{
			if (!behaviors[i]._special)
				return behaviors[i];
		}
		for (int i = 0; i < index; i++)
		{
			if (!behaviors[i]._special)
				return behaviors[i];
		}
		return null;
	}

	/// <summary>
	/// Normalises every lodger's timeline in place in three passes, so GetLodgerNowBehavior can
	/// read it as a sorted list of start times.
	/// </summary>
	protected void ResetLodgerBehavior()
	{
		foreach (var behaviors in _lodgerBehaviors)
		{
			behaviors.Value.Sort(delegate(CfgLodgerBehavior x, CfgLodgerBehavior y) {
				return x._time.CompareTo(y._time);
			});
			// 18000 is the wrap length used below: end times that reach it are reduced by it, and
			// earlier start times are compared after adding it.
			int dayTime = 18000;
			for (int i = 0; i < behaviors.Value.Count; i++)
			{
				CfgBehaviorEvent behavior = GetCfgBehaviorEvent(behaviors.Value[i]._behavior);
				// First pass, for entries whose behaviour config has a non-zero special: endtime
				// is the start plus the duration in minutes converted to seconds; for example, a
				// start of 3000 with duration 20 gives 3000 + 1200 = 4200.
				if (behavior.special != 0)
				{
					int endtime = behavior.duration * 60 + behaviors.Value[i]._time;
					// Walking back from the end, an ordinary entry is removed when both it and the
					// entry after it start by endtime. Covered ordinary entries are dropped, while
					// the last one starting inside the window stays. j stops above i + 1, so the
					// special entry itself is kept.
					for (int j = behaviors.Value.Count - 1; j > i + 1; j--)
					{
						if (behaviors.Value[j]._time <= endtime && behaviors.Value[j - 1]._time <= endtime &&
							GetCfgBehaviorEvent(behaviors.Value[j - 1]._behavior).special == 0)
						{
							behaviors.Value.RemoveAt(j - 1);
						}
					}
					// When the window reaches 18000, the last ordinary entry is dropped if the
					// first entry, shifted by 18000, still starts within the window.
					if (endtime >= dayTime)
					{
						if (i != behaviors.Value.Count - 1 &&
							behaviors.Value[0]._time + dayTime <= endtime &&
							GetCfgBehaviorEvent(behaviors.Value[behaviors.Value.Count - 1]._behavior).special == 0)
						{
							behaviors.Value.RemoveAt(behaviors.Value.Count - 1);
						}
						// Applies the same removal rule to entries before i, with their start
						// times shifted by 18000.
						for (int j = i - 1; j > 0; j--)
						{
							if (behaviors.Value[j]._time + dayTime <= endtime &&
								behaviors.Value[j - 1]._time + dayTime <= endtime &&
								GetCfgBehaviorEvent(behaviors.Value[j - 1]._behavior).special == 0)
							{
								behaviors.Value.RemoveAt(j - 1);
							}
						}
						// After a window that reaches 18000 is handled, the first pass ends for
						// this lodger, and later special entries are not examined in it.
						break;
					}
				}
			}
			// Second pass, over entries flagged _special by AddLodgerBehavior: after each special
			// behaviour ends, the ordinary routine picks up again.
			for (int i = 0; i < behaviors.Value.Count; i++)
			{
				if (behaviors.Value[i]._special)
				{
					int endtime = GetCfgBehaviorEvent(behaviors.Value[i]._behavior).duration * 60 + behaviors.Value[i]._time;
					CfgLodgerBehavior next = GetNextDailyBehavior(behaviors.Value, i);
					if (next != null)
					{
						// If the special ends before the next ordinary entry starts, a new entry
						// is inserted at endtime, reduced by 18000 when it reaches 18000, with the
						// behaviour of the previous ordinary entry. For example, ordinary entries
						// at 1800 and 6000 around a special from 3000 to 4200 gain an entry at
						// 4200 repeating the 1800 behaviour, and an endtime of 19000 would be
						// stored as 1000.
						if (endtime < next._time)
						{
							behaviors.Value.Insert(i + 1, new CfgLodgerBehavior
							{
								_time = endtime >= dayTime ? endtime - dayTime : endtime,
								_behavior = GetPreDailyBehavior(behaviors.Value, i)._behavior
							});
						}
						else if (endtime > next._time)
						{
							// Otherwise the next ordinary entry's start is pushed to endtime,
							// wrapped by 18000 the same way; an equal time leaves it unchanged.
							next._time = endtime;
							if (next._time >= dayTime)
								next._time -= dayTime;
						}
					}
				}
			}
			// Third pass: every start is shifted by lodger ID % 10 + 1 seconds, so lodger 23 gets
			// +4 and lodger 30 gets +1, which spreads apart lodgers whose IDs end in different
			// digits.
			for (int i = 0; i < behaviors.Value.Count; i++)
			{
				behaviors.Value[i]._time += behaviors.Key % 10 + 1;
			}
			// Sorts again, because inserted and wrapped entries may now be out of order.
			behaviors.Value.Sort(delegate(CfgLodgerBehavior x, CfgLodgerBehavior y) {
				return x._time.CompareTo(y._time);
			});
		}
	}

	/// <summary>
	/// Finds the behaviour active at the given time of day and reports, through preBehavior, the
	/// ordinary entry before it. Throws KeyNotFoundException when the lodger has no timeline.
	/// </summary>
	public int GetLodgerNowBehavior(int lodger, TimeData time, ref CfgLodgerBehavior preBehavior)
	{
		List<CfgLodgerBehavior> behaviors = _lodgerBehaviors[lodger];
		int seconds = time.TodaySeconds;
		for (int i = 0; i < behaviors.Count; i++)
		{
			// Before the first start of the day, the last entry of the list is reported as still
			// active.
			if (i == 0 && behaviors[i]._time >= seconds)
			{
				preBehavior = GetPreDailyBehavior(behaviors, i);
				return behaviors[behaviors.Count - 1]._behavior;
			}
			if (i < behaviors.Count - 1)
			{
				// Between two starts the earlier one is active; for example, starts 1000 and 5000
				// with seconds at 3000 return the behaviour that starts at 1000.
				if (behaviors[i]._time <= seconds && behaviors[i + 1]._time > seconds)
				{
					preBehavior = GetPreDailyBehavior(behaviors, i);
					return behaviors[i]._behavior;
				}
			}
			else if (behaviors[i]._time <= seconds)
			{
				// At or after the last start, the last entry is active.
				preBehavior = GetPreDailyBehavior(behaviors, i);
				return behaviors[i]._behavior;
			}
		}
		// With a sorted non-empty list one of the cases above always matches, so this point is
		// reached for an empty timeline; it logs an error and returns 0.
		DebugManager.DebugError(string.Format("cannot find behavior. lodger:{0:S}. time:{1:S}", lodger.ToString(), time.TimeString));
		return 0;
	}

	public CfgBehaviorEvent GetCfgBehaviorEvent(int id)
	{
		foreach (var cfg in _cfgBehaviorEvents)
		{
			if (cfg.ID == id)
				return cfg;
		}
		return null;
	}

	public CfgWorldEvent GetCfgWorldEvent(int id)
	{
		foreach (var cfg in _cfgWorldEvents)
		{
			if (cfg.ID == id)
				return cfg;

		}
		return null;
	}

	public CfgStoryEvent GetCfgStoryEvent(int id)
	{
		foreach (var cfg in _cfgStoryEvents)
		{
			if (cfg.ID == id)
				return cfg;
		}
		return null;
	}

	public CfgLetterEvent GetCfgLetterEvent(int id)
	{
		foreach (var cfg in _cfgLetterEvents)
		{
			if (cfg.ID == id)
				return cfg;
		}
		return null;
	}

	/// <summary>
	/// True only for a story event whose card equals 1; other card values and unknown IDs give
	/// false.
	/// </summary>
	public bool IsCfgStoryCard(int id)
	{
		foreach (var cfg in _cfgStoryEvents)
		{
			if (cfg.ID == id)
				return cfg.card == 1;
		}
		return false;
	}

	/// <summary>
	/// Returns the cached list itself, as does GetAllCfgStoryEvent.
	/// </summary>
	public List<CfgWorldEvent> GetAllCfgWorldEvent()
	{
		return _cfgWorldEvents;
	}

	public List<CfgStoryEvent> GetAllCfgStoryEvent()
	{
		return _cfgStoryEvents;
	}

	/// <summary>
	/// Chooses a random emotion event that suits the pair. Two males map to category 1, two females
	/// to 2, and any other pair to 0. Events whose sex equals that category or 0 are candidates, so
	/// a mixed pair only gets category-0 events.
	/// </summary>
	public CfgEmotionEvent GetRandomEmotionEvent(EnumLodger_Sex sex1, EnumLodger_Sex sex2)
	{
		List<CfgEmotionEvent> cfgs = new List<CfgEmotionEvent>();
		int sex = 0;
		if (sex1 == EnumLodger_Sex.Male && sex2 == EnumLodger_Sex.Male)
			sex = 1;
		else if (sex1 == EnumLodger_Sex.Female && sex2 == EnumLodger_Sex.Female)
			sex = 2;
		foreach (var data in _cfgEmotionEvents)
		{
			if (data.sex == sex || data.sex == 0)
				cfgs.Add(data);
		}
		// An empty candidate list makes the indexing throw.
		return cfgs[Utility.Random(SingletonMonoBehaviour<GameManager>.Instance.random, 0, cfgs.Count)];
	}

	protected void LoadCfgItem()
	{
		// One script supplies both the CfgModule and CfgModuleItem globals.
		LuaDoFile("Config/CfgModule");
		LuaTable luaTable = luaenv.Global.Get<LuaTable>("CfgModule");
		_cfgModule = new List<CfgModule>();
		foreach (var key in luaTable.GetKeys())
		{
			LuaTable luaData = null;
			luaTable.Get<object, LuaTable>(key, out luaData);
			if (luaData != null)
			{
				CfgModule cfg = new CfgModule();
				cfg.LoadCfg(luaData);
				_cfgModule.Add(cfg);
			}
		}
		luaTable = luaenv.Global.Get<LuaTable>("CfgModuleItem");
		_cfgModuleItem = new List<CfgModuleItem>();
		foreach (var key in luaTable.GetKeys())
		{
			LuaTable luaData = null;
			luaTable.Get<object, LuaTable>(key, out luaData);
			if (luaData != null)
			{
				CfgModuleItem cfg = new CfgModuleItem();
				cfg.LoadCfg(luaData);
				_cfgModuleItem.Add(cfg);
			}
		}
	}

	public CfgModuleItem GetCfgModuleItem(int id)
	{
		foreach (var cfg in _cfgModuleItem)
		{
			if (cfg.ID == id)
				return cfg;
		}
		return null;
	}

	public CfgModule GetCfgModule(int module)
	{
		foreach (var cfg in _cfgModule)
		{
			if (cfg.ID == module)
				return cfg;
		}
		return null;
	}

	/// <summary>
	/// Lists the module item IDs currently on offer, following each module's items array as an
	/// upgrade chain, then limiting how far along the chain the offer reaches by the number of
	/// placed items.
	/// </summary>
	public List<int> GetClerkAvaliableItem(int clerk)
	{
		List<int> avaliables = new List<int>();
		int[] serie = new int[3];
		bool unlockRoof = SingletonMonoBehaviour<GameManager>.Instance.game.Apartment.RoofUnlocked;
		List<int> ids = new List<int>();
		foreach (var item in _cfgModule)
		{
			// Roof modules count only once the roof is unlocked.
			if (unlockRoof || item.area != EnumArea.Roof)
			{
				ApartmentModuleData target = SingletonMonoBehaviour<GameManager>.Instance.game.Apartment._unlockedModules.Find(n => n.moduleID == item.ID);
				if (target == null)
				{
					// For a module not yet unlocked, IDs of 1000 and above offer all their items,
					// and lower IDs offer only the first.
					if (item.ID >= 1000)
						ids.AddRange(item.items);
					else
						ids.Add(item.items[0]);
				}
				else
				{
					if (target.moduleID >= 1000)
						ids.AddRange(item.items);
					else
					{
						// An unlocked module with itemID 0 offers its first item. Otherwise it
						// offers the item after the installed one, and nothing once the last is
						// installed; for example, items {101, 102, 103} with 102 installed offer
						// 103.
						if (target.itemID == 0)
							ids.Add(item.items[0]);
						else
						{
							for (int i = 0; i < item.items.Length; i++)
							{
								if (item.items[i] == target.itemID)
								{
									serie[i]++;
									if (i + 1 < item.items.Length)
									{
										ids.Add(item.items[i + 1]);
										break;
									}
								}
							}
						}
					}
				}
			}
		}
		// set total item limit
		if (SingletonMonoBehaviour<GameManager>.Instance.game.Apartment.Record._placedItems.Count < 15)
		{
			// With fewer than 15 placed items, any ID sitting past the first position of any
			// module's chain is removed, so only first-tier items remain; each hit removes one
			// occurrence.
			foreach (var item in _cfgModule)
			{
				for (int i = 0; i < item.items.Length; i++)
				{
					if (ids.Contains(item.items[i]) && i > 0)
						ids.Remove(item.items[i]);
				}
			}
		}
		else if (SingletonMonoBehaviour<GameManager>.Instance.game.Apartment.Record._placedItems.Count < 30)
		{
			// With 15 to 29 placed items, IDs past the second position are removed instead, and
			// from 30 placed items upward no tier limit applies; the outer loop repeats the same
			// removal once per index of ids.
			for (int j = ids.Count - 1; j >= 0; j--)
			{
				foreach (var item in _cfgModule)
				{
					for (int i = 0; i < item.items.Length; i++)
					{
						if (ids.Contains(item.items[i]) && i > 1)
							ids.Remove(item.items[i]);
					}
				}
			}
		}
		// The result keeps only IDs that exist in _cfgModuleItem, in that list's order, each at
		// most once even if ids held duplicates.
		foreach (var item in _cfgModuleItem)
		{
			if (ids.Contains(item.ID))
				avaliables.Add(item.ID);
		}
		return avaliables;
	}

	/// <summary>
	/// Collects the IDs of every module whose items include the given item; modules with null items
	/// are skipped.
	/// </summary>
	public List<int> GetItemAvaliableModule(int item)
	{
		List<int> avaliables = new List<int>();
		foreach (var module in _cfgModule)
		{
			if (module.items != null)
			{
				foreach (var it in module.items)
				{
					if (it == item)
					{
						avaliables.Add(module.ID);
						break;
					}
				}
			}
		}
		return avaliables;
	}

	/// <summary>
	/// Picks the item to use for an installed module. It returns 0 for an unknown module or one
	/// without items. Module IDs of 1000 and above get a random item. An itemID of 0 gets the first
	/// item, and otherwise the next item in the chain is returned.
	/// </summary>
	public int GetModuleItem(ApartmentAreaModule module)
	{
		CfgModule cfg = GetCfgModule(module._moduleID);
		if (cfg == null || cfg.items == null || cfg.items.Length == 0)
			return 0;
		if (module._moduleID >= 1000)
			return cfg.items[Utility.Random(SingletonMonoBehaviour<GameManager>.Instance.random, 0, cfg.items.Length)];
		if (module.itemID == 0)
			return cfg.items[0];
		// The loop stops before the last element, so for items {101, 102, 103} an itemID of 102
		// gives 103, while 103 or an unlisted ID gives 0.
		for (int i = 0; i < cfg.items.Length - 1; i++)
		{
			if (cfg.items[i] == module.itemID)
				return cfg.items[i + 1];
		}
		return 0;
	}

	/// <summary>
	/// Loads gift records into a list and the three sets of reaction lines into their own objects,
	/// chosen by table key.
	/// </summary>
	private void LoadCfgGift()
	{
		LuaDoFile("Config/CfgGift");
		LuaTable luaTable = luaenv.Global.Get<LuaTable>("CfgGift");
		_cfgGifts = new List<CfgGift>();
		foreach (var key in luaTable.GetKeys())
		{
			LuaTable luaData = null;
			luaTable.Get<object, LuaTable>(key, out luaData);
			if (luaData != null)
			{
				CfgGift cfg = new CfgGift();
				cfg.LoadCfg(luaData);
				_cfgGifts.Add(cfg);
			}
		}
		_cfgGiftDescLike = new CfgGiftWords();
		_cfgGiftDescNone = new CfgGiftWords();
		_cfgGiftDescHate = new CfgGiftWords();
		luaTable = luaenv.Global.Get<LuaTable>("CfgGiftWords");
		foreach (var key in luaTable.GetKeys())
		{
			LuaTable luaData = null;
			luaTable.Get<object, LuaTable>(key, out luaData);
			if (luaData != null)
			{
				// Words tables are routed by their key text; keys other than Like, None and Hate
				// are ignored.
				switch (key.ToString())
				{
					case "Like":
						_cfgGiftDescLike.LoadCfg(luaData);
						break;
					case "None":
						_cfgGiftDescNone.LoadCfg(luaData);
						break;
					case "Hate":
						_cfgGiftDescHate.LoadCfg(luaData);
						break;
				}
			}
		}
	}

	public List<CfgGift> GetAllCfgGift()
	{
		return _cfgGifts;
	}

	public CfgGift GetCfgGift(int id)
	{
		foreach (var data in _cfgGifts)
		{
			if (data.ID == id)
				return data;
		}
		return null;
	}

	/// <summary>
	/// Builds a fresh list on each call, which CfgLodger.GetRandomGift then changes freely.
	/// </summary>
	public List<int> GetAllGiftID()
	{
		List<int> ids = new List<int>();
		foreach (var gift in _cfgGifts)
		{
			ids.Add(gift.ID);
		}
		return ids;
	}

	/// <summary>
	/// Throws when no gifts are loaded.
	/// </summary>
	public int GetRandomGift()
	{
		return _cfgGifts[Utility.Random(SingletonMonoBehaviour<GameManager>.Instance.random, 0, _cfgGifts.Count)].ID;
	}

	public string GetGiftWordsLike()
	{
		return _cfgGiftDescLike.GetRandomWords();
	}

	public string GetGiftWordsNone()
	{
		return _cfgGiftDescNone.GetRandomWords();
	}

	public string GetGiftWordsHate()
	{
		return _cfgGiftDescHate.GetRandomWords();
	}

	/// <summary>
	/// Reads the explore equipment list filled by LoadCfgExplore; an empty list makes the indexing
	/// throw, and GetRandomDress behaves the same way.
	/// </summary>
	public int GetRandomEquip()
	{
		return _cfgExploreEquips[Utility.Random(SingletonMonoBehaviour<GameManager>.Instance.random, 0, _cfgExploreEquips.Count)].ID;
	}

	public int GetRandomDress()
	{
		return _cfgExploreDress[Utility.Random(SingletonMonoBehaviour<GameManager>.Instance.random, 0, _cfgExploreDress.Count)].ID;
	}

	private void LoadCfgPropose()
	{
		LuaDoFile("Config/CfgPropose");
		LuaTable luaTable = luaenv.Global.Get<LuaTable>("CfgPropose");
		_cfgProposes = new List<CfgPropose>();
		foreach (var key in luaTable.GetKeys())
		{
			LuaTable luaData = null;
			luaTable.Get<object, LuaTable>(key, out luaData);
			if (luaData != null)
			{
				CfgPropose cfg = new CfgPropose();
				cfg.LoadCfg(luaData);
				_cfgProposes.Add(cfg);
			}
		}
	}

	/// <summary>
	/// Mini-game reward allowances (SmallGameData), one record per game ID 1..6.
	/// </summary>
	private void LoadCfgSmallGame()
	{
		LuaDoFile("Config/CfgSmallGame");
		LuaTable luaTable = luaenv.Global.Get<LuaTable>("CfgSmallGame");
		_cfgSmallGames = new List<CfgSmallGame>();
		foreach (var key in luaTable.GetKeys())
		{
			LuaTable luaData = null;
			luaTable.Get<object, LuaTable>(key, out luaData);
			if (luaData != null)
			{
				CfgSmallGame cfg = new CfgSmallGame();
				cfg.LoadCfg(luaData);
				_cfgSmallGames.Add(cfg);
			}
		}
	}

	public CfgSmallGame GetCfgSmallGame(int gameID)
	{
		foreach (var cfg in _cfgSmallGames)
		{
			if (cfg.ID == gameID)
				return cfg;
		}
		return null;
	}

	/// <summary>
	/// Only proposals with non-empty words are candidates, and with none the indexing throws; the
	/// agree and refuse pickers below apply the same rule to their own fields.
	/// </summary>
	public string GetRandomProposeWords()
	{
		List<String> words = new List<string>();
		foreach (var data in _cfgProposes)
		{
			if (!string.IsNullOrEmpty(data.words))
				words.Add(data.words);
		}
		return words[Utility.Random(SingletonMonoBehaviour<GameManager>.Instance.random, 0, words.Count)];
	}

	public string GetRandomProposeAgree()
	{
		List<String> words = new List<string>();
		foreach (var data in _cfgProposes)
		{
			if (!string.IsNullOrEmpty(data.agree))
				words.Add(data.agree);
		}
		return words[Utility.Random(SingletonMonoBehaviour<GameManager>.Instance.random, 0, words.Count)];
	}

	public string GetRandomProposeRefuse()
	{
		List<String> words = new List<string>();
		foreach (var data in _cfgProposes)
		{
			if (!string.IsNullOrEmpty(data.refuse))
				words.Add(data.refuse);
		}
		return words[Utility.Random(SingletonMonoBehaviour<GameManager>.Instance.random, 0, words.Count)];
	}

	private void LoadCfgExplore()
	{
		// The single CfgExplore object receives LoadCfg from every entry of its table, unlike the
		// list loaders, which create one object per entry.
		LuaDoFile("Config/CfgExplore");
		LuaTable luaTable = luaenv.Global.Get<LuaTable>("CfgExplore");
		_cfgExplore = new CfgExplore();
		foreach (var key in luaTable.GetKeys())
		{
			LuaTable luaData = null;
			luaTable.Get<object, LuaTable>(key, out luaData);
			if (luaData != null)
				_cfgExplore.LoadCfg(luaData);
		}
		luaTable = luaenv.Global.Get<LuaTable>("CfgExploreCar");
		_cfgExploreCars = new List<CfgExploreCar>();
		foreach (var key in luaTable.GetKeys())
		{
			LuaTable luaData = null;
			luaTable.Get<object, LuaTable>(key, out luaData);
			if (luaData != null)
			{
				var cfg = new CfgExploreCar();
				cfg.LoadCfg(luaData);
				_cfgExploreCars.Add(cfg);
			}
		}
		luaTable = luaenv.Global.Get<LuaTable>("CfgExploreArea");
		_cfgExploreAreas = new List<CfgExploreArea>();
		foreach (var key in luaTable.GetKeys())
		{
			LuaTable luaData = null;
			luaTable.Get<object, LuaTable>(key, out luaData);
			if (luaData != null)
			{
				var cfg = new CfgExploreArea();
				cfg.LoadCfg(luaData);
				_cfgExploreAreas.Add(cfg);
			}
		}
		luaTable = luaenv.Global.Get<LuaTable>("CfgExploreEquip");
		_cfgExploreEquips = new List<CfgExploreEquip>();
		foreach (var key in luaTable.GetKeys())
		{
			LuaTable luaData = null;
			luaTable.Get<object, LuaTable>(key, out luaData);
			if (luaData != null)
			{
				var cfg = new CfgExploreEquip();
				cfg.LoadCfg(luaData);
				_cfgExploreEquips.Add(cfg);
			}
		}
		luaTable = luaenv.Global.Get<LuaTable>("CfgExploreDress");
		_cfgExploreDress = new List<CfgExploreDress>();
		foreach (var key in luaTable.GetKeys())
		{
			LuaTable luaData = null;
			luaTable.Get<object, LuaTable>(key, out luaData);
			if (luaData != null)
			{
				var cfg = new CfgExploreDress();
				cfg.LoadCfg(luaData);
				_cfgExploreDress.Add(cfg);
			}
		}
		luaTable = luaenv.Global.Get<LuaTable>("CfgExploreCard");
	}

	public List<CfgExploreEquip> GetAllCfgEquips()
	{
		return _cfgExploreEquips;
	}

	public List<CfgExploreDress> GetAllCfgDress()
	{
		return _cfgExploreDress;
	}

	public CfgExploreDress GetCfgExploreDress(int id)
	{
		foreach (var cfg in _cfgExploreDress)
		{
			if (cfg.ID == id)
				return cfg;
		}
		return null;
	}

	public CfgExploreCar GetCfgExploreCar(int id)
	{
		foreach (var cfg in _cfgExploreCars)
		{
			if (cfg.ID == id)
				return cfg;
		}
		return null;
	}

	public CfgExploreEquip GetCfgExploreEquip(int id)
	{
		foreach (var cfg in _cfgExploreEquips)
		{
			if (cfg.ID == id)
				return cfg;
		}
		return null;
	}

	public CfgExploreArea GetCfgExploreArea(int id)
	{
		foreach (var cfg in _cfgExploreAreas)
		{
			if (cfg.ID == id)
				return cfg;
		}
		return null;
	}

	/// <summary>
	/// Weighted pick over the cars in list order: the draw runs up to the total weight, and the
	/// first car whose cumulative weight exceeds it is selected. For example, weights 2, 3 and 5
	/// total 10, and a draw of 4 passes 2 but falls below 5, selecting the second car. The first
	/// car is the fallback.
	/// </summary>
	public int GetCfgExploreCarByWeight()
	{
		float weight = Utility.Random(SingletonMonoBehaviour<GameManager>.Instance.random, 0, GetCarWeight(_cfgExploreCars.Count));
		for (int i = 0; i < _cfgExploreCars.Count; i++)
		{
			if (weight < GetCarWeight(i + 1))
				return _cfgExploreCars[i].ID;
		}
		return _cfgExploreCars[0].ID;
	}

	// 1 < index <= size
	private float GetCarWeight(int index)
	{
		// Sums the weights of the first index cars, so an index of 0 gives 0 and an index equal to
		// the car count gives the total.
		float weight = 0;
		for (int i = 0; i < index; i++)
		{
			weight += _cfgExploreCars[i].weight;
		}
		return weight;
	}

	#region 通用配置信息
	//金额设置
	public class CfgCommon_Money : ConfigData
	{
		public int INIT_MONEY;	// 初始游戏资金
		public float RENT_ROOM1;	// 小型房租
		public float RENT_ROOM2;		// 中型房租
		public float RENT_ROOM3;	// 大型房租
		public int BUILDCOST_ROOM1;	// 小型房间装修费
		public int BUILDCOST_ROOM2;	// 中型房间装修费
		public int BUILDCOST_ROOM3;	// 大型房间装修费
		public int CHECKOUT_CORRECT_VALUE;	// 收银正确值
		public int CHECKOUT_INCORRECT_VALUE;	// 收银误差值
		public int CHECKOUT_REDUCE_LIMIT;	// 收银扣钱限度
		public int CHECKOUT_BONUS;	// 收银奖金值
		public int BANANA_MONEY_PER_SCORE;	//香蕉机中奖金额
		public float ROOM_REBUILD_BASE_COST;	//重建房间基础花费比率
		public float ROOM_RENOVATE_COST_COEF;	//提升房间基础花费比率
	}

	//好感设置
	public class CfgCommon_Satisfic : ConfigData
	{
		public float[] LODGER_INIT_SATISFICATION;	// 住户初始好感度
		public int LODGER_MAX_SATISFICATION;	// 住户最高好感度
		public int LODGER_SATISFY_REDUCE_BY_GARBAGE;	// 垃圾造成好感度下降
		public int LODGER_SATISFY_REDUCE_BY_ROOM;	// 房间等级不足下降
		public int LODGER_SATISFY_REDUCE_BY_THIEF;	// 小偷造成好感度下降
		public int RELATION_REQUIRE_SATISFICATION;	// 情投意合要求互相好感度
		public int SPECIALITEM_REQUIRE_SATISFICATION;	// 由好转喜要求好感度
		public int PROPOSE_REQUIRE_SATISFICATION;	// 求婚要求好感度
		public int MARRY_REQUIRE_SATISFICATION;	// 结婚要求好感度
		public int LODGER_OUT_SATISFICATION;	// 住户离开后重新入住需要好感度
	}

	//杂项设置
	public class CfgCommon_Misc : ConfigData
	{
		public int CHEAT_MODE;//作弊模式
		public int OFFLINE_FREEZE_TIME;	//离线冻结时间
		public int ACTIVITY_PREPARE_TIME;	//使用行动准备时间
		public float[] ACTIVITY_RESULT_WEIGHT;	// 事件成功失败权重 
		public float[] THIEF_RESULT_WEIGHT;	// 防止小偷成功失败权重
		public int EVENT_INTERVAL_TIME;	// 住户间事件触发间隔
		public int ACTIVITY_PLAY_TIME;	// 事件任务时间

		public int[] REFORM_PREPARE_TIME;	// 装修隔离
		public float CLERK_CLEAN_ABILITY;		//店员清理能力
		public int CATBOAT_INTERVAL;	//二次刷猫头图标的行动力需求
		public int[] COMPOSE_COST;	//合成价格公式
		public int[] FRAGMENT_MONEY;	//碎片变现金额
		public int ROOM_LIMIT;	//房间数量上限
		public int[] DRAG_CHANGE_AREA;	//户型界面拖拽切换触发距离
		public int[] DEFAULT_ROOMLEVEL;	//默认房间装修等级
		public int[] LIVEIN_LODGER;	//初始住户
		public int LODGER_WISH_FINISH_OUT_DAYS;	//住户愿望完成之后多少天离开

		public byte FRIEND_RELATION;	//朋友关系等级
		public byte CLOSE_RELATION;	//亲近关系等级
		public byte PROPOSE_RELATION;	//求婚关系等级
	}

	//房间配置
	public class CfgComm_Room : ConfigData
	{
		/// <summary>
		/// Used as the sort key for the room list.
		/// </summary>
		public int amount;	// 房屋数判断区间
		public int cost;	// 房租
		public int maintain;	// 维护
		public float offlineCOEF;	// 离线扣钱系数
		/// <summary>
		/// Read by GetRandomThief, where index i holds the weight for thief level i + 1.
		/// </summary>
		public float[] thiefWeight;	// 小偷等级权重
	}
	#region 小偷
	//小偷类型表
	public class CfgCommon_Thief : ConfigData
	{
		/// <summary>
		/// Matched by GetCfgCommonThief; GetRandomThief asks for levels starting at 1.
		/// </summary>
		public byte level; // 小偷等级
		public string desc; // 描述
		public int reward; // 抓到奖励
		public float[] ability;    // 能力图0-4
		public float[] weight; // 出现权重
	}
	#endregion
	#region 猫头配置
	//猫头配置
	public class CfgCommon_CatBoat : ConfigData
	{
		/// <summary>
		/// The values 1 and 2 select the normal and expensive entries in the CatBoat getters.
		/// </summary>
		public int ID;
		public int cost; // 猫头船资金需求
		public int[] CATBOAT_COUNT;   // 猫头出现数量
		public int FRAG_PERCOUNT; // 每次抽取碎片消耗
		public float[] FRAGMENT_RATE; // 碎片与各种内容权重
		public int[] BASE_CLERK_POOL;// 基础店员池
		public int[] EQUIP_POOL; // 装备池
		public int[] DRESS_POOL;  // 装饰池
		public int[] BONUS_DRESS_POOL;// 装饰包
	}
	#endregion
	#endregion

	public class CfgHelpWords : ConfigData
	{
		public int ID;
		public string words;
	}

	/// <summary>
	/// Holds one area's walkable grid, exit points and precomputed paths, as read by
	/// LoadMapDataFromLua.
	/// </summary>
	public class MapData
	{
		public float factor; // factor * 10 = real size
		/// <summary>
		/// 0-based copy of the Lua grid, whose first index is the Lua row; GetPassablePosition
		/// treats cells equal to 1 as candidates.
		/// </summary>
		public int[,] tiles;
		public List<MapEditor.Access> accesses;
		public List<MapEditor.AccessPath> pathes;

		/// <summary>
		/// Returns the position of the first exit leading to the given area, or Vector2.zero when
		/// there is none, which can't be told apart from a real exit at (0, 0).
		/// </summary>
		public Vector2 GetAccessPosition(EnumArea access)
		{
			foreach (var ac in accesses)
			{
				if (ac.area == access)
					return new Vector2(ac.x, ac.y);
			}
			return Vector2.zero;
		}

		/// <summary>
		/// Matches from and to exactly, so a stored path from A to B is not found when asking for B
		/// to A.
		/// </summary>
		public MapEditor.AccessPath GetAccessPath(EnumArea from, EnumArea to)
		{
			foreach (var pa in pathes)
			{
				if (pa.from == from && pa.to == to)
					return pa;
			}
			return null;
		}

		/// <summary>
		/// Picks a random cell with value 1 that isn't an exit point, with the first grid index as
		/// x, and returns Vector2.zero when no such cell is left.
		/// </summary>
		public Vector2 GetPassablePosition()
		{
			List<Vector2> positions = new List<Vector2>();
			for (int x = 0; x < tiles.GetLength(0); x ++)
			{
				for (int y = 0; y < tiles.GetLength(1); y ++)
				{
					if (tiles[x, y] == 1)
						positions.Add(new Vector2(x, y));
				}
			}
			foreach (var ac in accesses)
				positions.Remove(new Vector2(ac.x, ac.y));
			if (positions.Count > 0)
				return positions[Utility.Random(SingletonMonoBehaviour<GameManager>.Instance.random, 0, positions.Count)];
			return Vector2.zero;
		}
	}

	#region 住户配置
	//住户配置
	public class CfgLodger : ConfigData
	{
		public int ID; // 人物ID
		public string name; // 人物名字
		public EnumLodger_Type type;//: enum (子父母
		public string desc;     // 描述
		public int character;// 性格
		public int age; // 年龄
		public EnumLodger_Sex sex;//: enum (性别
		public EnumLodger_Sex sex_orientation;//: enum (取向
		public string job;  // 职业
		public int income;  // 收入
		public int looks;   // 长相
		public string star; // 星座
		public string[] tag;        // 喜好
		public string[] front_tag;  // 外显喜好
		public string wish;	// 住户愿望表现
		public string wish_content;	// 住户愿望描述
		public EnumLodger_Marriage marriage;
		public EnumLodger_WorkRest work_rest;       // 作息类型
		public EnumLodger_Hygiene hygiene;        // 卫生类型
		public EnumLodger_Noise noise;        // 噪音类型
		public EnumLodger_Diet diet;       // 饮食类型
		public EnumLodger_Shopping shopping;     // 购物类型可以是0-4小于则不会购物与好感度相关

		public int room_require;	// 房间等级

		public string[] condition;	// 触发/满足条件
		/// <summary>
		/// Filled by InitData from the condition strings: condition name to its integer arguments.
		/// </summary>
		public Dictionary<EnumCondition, int[]> conditions;	// 触发/满足条件

		public string bubble;   // 对话列表
		public string[] gift; // 喜好礼物表
		/// <summary>
		/// Filled by InitData: gift ID to attitude, where negative values count as disliked and
		/// positive ones as liked.
		/// </summary>
		public Dictionary<int, int> gifts;	// 礼物与好感关系

		// 获得礼物对好感的影响
		public int GetGiftAttitude(int gift)
		{
			// Gifts that aren't listed yield 0.
			int attitude = 0;
			gifts.TryGetValue(gift, out attitude);
			return attitude;
		}

		// 获得随机3个礼物，一个喜欢，一个讨厌，一个无关
		public List<int> GetRandomGift()
		{
			// Makes three random picks, in order: a gift with positive attitude, one with negative
			// attitude, and one absent from gifts. Gifts listed with attitude 0 land in none of
			// the three groups, and an empty group makes its indexing throw.
			List<int> lodgers = new List<int>();
			List<int> lodgers1 = new List<int>();
			// GetAllGiftID builds a fresh list, so removing from it leaves the gift config
			// untouched.
			List<int> lodgerx = SingletonMonoBehaviour<LuaManager>.Instance.GetAllGiftID();
			foreach (var body in gifts)
			{
				if (body.Value < 0)
					lodgers1.Add(body.Key);
				else if (body.Value > 0)
					lodgers.Add(body.Key);
				lodgerx.Remove(body.Key);
			}
			return new List<int>{lodgers[Utility.Random(SingletonMonoBehaviour<GameManager>.Instance.random, 0, lodgers.Count)],
				lodgers1[Utility.Random(SingletonMonoBehaviour<GameManager>.Instance.random, 0, lodgers1.Count)],
				lodgerx[Utility.Random(SingletonMonoBehaviour<GameManager>.Instance.random, 0, lodgerx.Count)]};
		}

		/// <summary>
		/// Parses condition strings such as Name_1_2, where Name is an EnumCondition member, into
		/// conditions[Name] = {1, 2}. A later string with the same name replaces an earlier one,
		/// and condition is cleared afterwards.
		/// </summary>
		public override void InitData()
		{
			base.InitData();
			conditions = new Dictionary<EnumCondition, int[]>();
			if (condition != null)
			{
				foreach (var cond in condition)
				{
					var param = cond.Split('_');
					EnumCondition enumCond = (EnumCondition)Enum.Parse(typeof(EnumCondition), param[0]);
					int[] p;
					if (param.Length > 1)
					{
						p = new int[param.Length - 1];
						for (int i = 1; i < param.Length; i++)
							p[i - 1] = int.Parse(param[i]);
					}
					else p = new int[] { };
					conditions[enumCond] = p;
				}
				condition = null;
			}
			gifts = new Dictionary<int, int>();
			if (gift != null)
			{
				foreach (var gif in gift)
				{
					// Gift strings have the form ID_attitude, so "5_-2" sets gifts[5] = -2; a
					// string without a second part makes param[1] throw.
					var param = gif.Split('_');
					int name = int.Parse(param[0]);
					int attitude = int.Parse(param[1]);
					gifts[name] = attitude;
				}
			}
		}

		/// <summary>
		/// Converts each condition's int arguments to float for ActionManager.ConditionCheck and
		/// fails on the first unmet condition; with no conditions the result is true.
		/// </summary>
		public bool CheckCondition()
		{
			foreach (var condition in conditions)
			{
				float[] param;
				if (condition.Value != null)
				{
					param = new float[condition.Value.Length];
					for (int i = 0; i < condition.Value.Length; i++)
						param[i] = condition.Value[i];
				}
				else param = new float[] { };
				if (!ActionManager.ConditionCheck(condition.Key, param))
					return false;
			}
			return true;
		}
	}
	#endregion

	#region 店员配置
	public class CfgClerk : ConfigData
	{
		public int ID; // 店员ID
		public string name; // 店员名字
		public string first_name; // 店员姓氏
		public string desc; // 店员描述
		public string size; // 体型
		public string[] tag; // 语音、商品等相关标签	
		public bool special; // 是否是唯一店员
		//店员能力设置0~999
		public int ab_activity; // 行动力
		public int ab_reform; // 装修力
		public int ab_maintain; // 维护力
		public int ab_patrol; // 巡逻力
		public int ab_solicit; // 拉投诉力

		//计算属性与方法
		public int OverallAbility // 综合能力 
		{
			// Sum of the five abilities; with each in 0 to 999 the total stays within 0 to 4995.
			get { return ab_activity + ab_reform + ab_maintain + ab_patrol + ab_solicit; }
		}
		public int Salary // 工作工资
		{
			get
			{
				return 0;
			}
		}
	}
	#endregion

	#region 合宿事件配置
	//合宿事件配置
	public class CfgActivity : ConfigData
	{
		public int ID; // 事件ID
		public string name; // 活动名称
		public string[] type; // 事件类型
		/// <summary>
		/// Filled by InitData from type, which is cleared afterwards.
		/// </summary>
		public List<EnumActivityType> types;
		public int unitPrice; // 事件花费
		public float satisfaction; // 好感体验变化
		public int continuousTime; // 持续时间
		public int startTimeIndex; // 开始时间

		public EnumArea area;	// 活动区域
		public int[] require;	// 需要的设施

		public string[] positiveTag;	// 喜欢的tag动作标签
		public string[] positiveLodger;	// 喜欢的tag住户标签
		public string[] negativeTag;	// 讨厌的tag动作标签
		public string[] negativeLodger;	// 讨厌的tag住户标签

		/// <summary>
		/// Each type string must name an EnumActivityType member, otherwise Enum.Parse throws.
		/// </summary>
		public override void InitData()
		{
			base.InitData();
			types = new List<EnumActivityType>();
			if (type != null)
			{
				foreach (var t in type)
					types.Add((EnumActivityType)Enum.Parse(typeof(EnumActivityType), t));
				type = null;
			}
		}

		// 获得住户对活动的好感度
		public int GetLodgerAttitude(CfgLodger lodger)
		{
			// Positive tags are checked first, so a lodger matching both positive and negative
			// tags scores 1; a lodger whose tag is null makes the list constructor throw.
			List<String> tags = new List<string>(lodger.tag);
			if (positiveTag != null)
			{
				foreach (var tag in positiveTag)
				{
					if (tags.Contains(tag))
						return 1;
				}
			}
			if (negativeTag != null)
			{
				foreach (var tag in negativeTag)
				{
					if (tags.Contains(tag))
						return -1;
				}
			}
			return 0;
		}
	}
	#endregion

	public class CfgVendingMachine : ConfigData
	{
		public int ID;	//ID
		public string name;	//名称
		public int price;	//扣除日程价格
	}

	public class CfgSupplier : ConfigData
	{
		public int ID; // 补给信ID
		public string name; // 补给信名称
		public int[] goods; // 补给信物品
	}

	#region 事件触发配置
	//事件触发配置
	public class CfgEvent : ConfigData
	{
		public string[] condition;	// 触发/满足条件
		public Dictionary<EnumCondition, float[]> conditions;	// 触发/满足条件

		/// <summary>
		/// Each condition string Name_a_b becomes conditions[Name] = {a, b}, parsed with the
		/// invariant culture, so "Name_1.5_2" gives {1.5, 2} on any device locale. A name alone
		/// gives an empty array.
		/// </summary>
		public override void InitData()
		{
			base.InitData();
			conditions = new Dictionary<EnumCondition, float[]>();
			if (condition != null)
			{
				foreach (var cond in condition)
				{
					var param = cond.Split('_');
					EnumCondition enumCond = (EnumCondition)Enum.Parse(typeof(EnumCondition), param[0]);
					float[] p;
					if (param.Length > 1)
					{
						p = new float[param.Length - 1];
						for (int i = 1; i < param.Length; i++)
							p[i - 1] = float.Parse(param[i], CultureInfo.InvariantCulture);
					}
					else p = new float[] { };
					conditions[enumCond] = p;
				}
				condition = null;
			}
		}
	}

	public class CfgWorldEvent : CfgEvent
	{
		public int ID; // 事件ID
		public int npc; // 住户1 
		public int repeatable; // 可重复性 0 可重复 1 不可重复 2 前置事件完成后，该id不再出现
		public int type; // 类型
	}

	//事件触发行动配置
	public class CfgBehaviorEvent : CfgEvent
	{
		public int ID;	// 行动ID
		public int special;	// 上一个行动的特殊标识 0 直接取消并且从当前时刻继续，1 解冻
		public int actor; // 角色
		public int hour; // 开始时间
		public int minute;	// 开始分钟
		public int duration; // 持续时间
		public string[] area; // 允许的地点
		/// <summary>
		/// Filled by InitData from the area strings, which are cleared afterwards.
		/// </summary>
		public List<EnumArea> areas;
		public int module; // 需要的家具
		public int hideItem; // 可以骗过时间
		public int actState;   // 运动状态
		public int repeatTime; // 持续时间重复行动 单位分钟
		public int[] offset;              // 移动目标偏移量 奇数为住户偏移量，偶数为猫偏移

		/// <summary>
		/// Calls the base parse first, so conditions are ready before areas are filled; each area
		/// string must be an EnumArea member.
		/// </summary>
		public override void InitData()
		{
			base.InitData();
			areas = new List<EnumArea>();
			if (area != null)
			{
				foreach (var a in area)
					areas.Add((EnumArea)Enum.Parse(typeof(EnumArea), a));
				area = null;
			}
		}
	}

	//故事事件配置
	public class CfgStoryEvent : CfgEvent
	{
		public int ID; // 事件ID
		public string name; // 名称
		public string desc; // 描述
		public int card; // 猫头卡专用
		public int star; // 猫头星级
		public int type; // 重要性、紧急度
		public int actor; // 住户1 
		public int joiner; // 住户2
		public string[] offline_condition; // 离线条件
		public Dictionary<EnumCondition, float[]> offline_conditions;	// 离线条件
		public int[] recurrentOld;
		public int Area;	// 触发区域

		/// <summary>
		/// Parses offline_condition into its own dictionary, using the same Name_a_b format as
		/// CfgEvent.conditions.
		/// </summary>
		public override void InitData()
		{
			base.InitData();
			offline_conditions = new Dictionary<EnumCondition, float[]>();
			if (offline_condition != null)
			{
				foreach (var cond in offline_condition)
				{
					var param = cond.Split('_');
					EnumCondition enumCond = (EnumCondition)Enum.Parse(typeof(EnumCondition), param[0]);
					float[] p;
					if (param.Length > 1)
					{
						p = new float[param.Length - 1];
						for (int i = 1; i < param.Length; i++)
							p[i - 1] = float.Parse(param[i], CultureInfo.InvariantCulture);
					}
					else p = new float[] { };
					offline_conditions[enumCond] = p;
				}
				offline_condition = null;
			}
		}
	}

	//愿望事件配置
	public class CfgWishEvent : CfgEvent
	{
		public int lodger;	// 被满足愿望者
	}

	//信件事件配置
	public class CfgLetterEvent : CfgEvent
	{
		public int ID; // 配置ID
		public string name; // 配置名
		public int type;	//信件类型
		public int lodger;	//寄信住户
		public string content1;	//信件正文
		public string content2;	//信件结尾
	}

	//表情事件配置
	public class CfgEmotionEvent : ConfigData
	{
		public int ID;	//ID
		public int sex;	//性别倾向， 0表示无， 1表示男性之间表情， 2表示女性之间
	}

	// CfgBehaviorEvent配置类，用于住户行为控制
	public class CfgLodgerBehavior
	{
		/// <summary>
		/// In seconds, computed as (hour * 60 + minute) * 60 and later shifted and wrapped by
		/// ResetLodgerBehavior.
		/// </summary>
		public int _time;	// 行动时间
		public int _behavior;    // 行为ID
		public bool _special;   // 是否为特殊行动，如果是，可以在特殊行为完成后重新计算下一个日常行动
	}
	#endregion

	#region 家具道具配置
	//家具道具配置表
	public class CfgModule : ConfigData
	{
		public int ID; // 墙、边角家具ID
		public int[] items; // 升级道具
		public EnumArea area;	// 安装区域

		/// <summary>
		/// True when items lists the ID; null items give false.
		/// </summary>
		public bool HaveItem(int item)
		{
			if (items != null)
			{
				foreach (var it in items)
				{
					if (it == item)
						return true;
				}
			}
			return false;
		}
	}

	//道具配置表
	public class CfgModuleItem : ConfigData
	{
		public int ID; // 墙、边角家具ID
		public string name; // 名称
		public EnumItemEffect effect; // 道具效果
		public float param;	// 参数
		public int price; // 价格
		public string tag; // 道具标签
		public float[] offset; // 安装偏移：1x 2y 3z
	}

	#endregion

	#region 礼物配置
	//礼物配置
	public class CfgGift : ConfigData
	{
		public int ID;	//ID
		public string name;	//名称
		public string desc;	//描述
		public float price;	//行动力价格
	}

	//礼物描述词条
	public class CfgGiftWords : ConfigData
	{
		public string[] para;	//语句列表
		public string GetRandomWords()
		{
			// An empty para gives an empty string.
			if (para.Length > 0)
				return para[Utility.Random(SingletonMonoBehaviour<GameManager>.Instance.random, 0, para.Length)];
			return "";
		}
	}
	#endregion

	public class CfgPropose : ConfigData
	{
		public int ID;	// 回答ID
		public string words;	// 回答词汇
		public string agree;	// 同意
		public string refuse;	// 拒绝
	}

	public class CfgNotice : ConfigData
	{
		public string content;	// 公告内容，以'/'分页
		public List<BagItemData> rewards;	// 奖励
	}

	public class CfgSmallGame : ConfigData
	{
		public int ID;	// 小游戏ID
		public int limit;	// 奖励额度
		public int[] phase;	// 分数阶段
		public int[] phaseReward;	// 阶段奖励
	}

	public class CfgExplore : ConfigData
	{
		public int interval;	// 探险任务间隔
		public int price;	// 价格
	}

	public class CfgExploreCar : ConfigData
	{
		public int ID;
		public string car;
		public int seat;
		public int bag;
		public int wait;
		public float speed;
		public string[] target;
		public List<TargetData> targetData;
		public int reward;
		public float weight;

		public class TargetData
		{
			public int area;
			public float weight;
		}

		/// <summary>
		/// Each target string has the form area_weight, so "3_0.5" gives area 3 with weight 0.5.
		/// target must be present, since its Length is read directly, and it is cleared afterwards.
		/// </summary>
		public override void InitData()
		{
			base.InitData();
			targetData = new List<TargetData>();
			for (int i = 0; i < target.Length; i++)
			{
				var param = target[i].Split('_');
				var data = new TargetData();
				data.area = int.Parse(param[0]);
				data.weight = float.Parse(param[1], CultureInfo.InvariantCulture);
				targetData.Add(data);
			}
			target = null;
		}

		// 获得随机目的地
		public TargetData GetRandomTargetArea(List<TargetData> bonus)
		{
			// Copies the car's targets so that bonus entries join only this one draw; bonus must
			// not be null.
			List<TargetData> tmptarget = new List<TargetData>(targetData);
			tmptarget.AddRange(bonus);
			// Same cumulative-weight pick as GetCfgExploreCarByWeight: weights 1 and 3 with a draw
			// of 2.5 pass the first (1) and select the second (4), and the first target is the
			// fallback.
			float weight = Utility.Random(SingletonMonoBehaviour<GameManager>.Instance.random, 0, GetTargetWeight(tmptarget, tmptarget.Count));
			for (int i = 0; i < tmptarget.Count; i++)
			{
				if (weight < GetTargetWeight(tmptarget, i + 1))
					return tmptarget[i];
			}
			return tmptarget[0];
		}

		// 1 < index <= size
		private float GetTargetWeight(List<TargetData> data, int size)
		{
			// Sums the weights of the first size entries of data.
			float weight = 0;
			for (int i = 0; i < size; i++)
			{
				weight += data[i].weight;
			}
			return weight;
		}

	}

	public class CfgExploreArea : ConfigData
	{
		public int ID;
		public string name;
		public int distance;
		public string[] reward;
		public List<RewardData> rewardData;
		public float lost;

		public class RewardData
		{
			public BagItemData.Type type;
			public int ID;
			public float weight;
		}

		/// <summary>
		/// Reward strings have the form Type_ID_weight, where Type is a BagItemData.Type member and
		/// the weight is parsed with the invariant culture; reward must be present and is cleared
		/// afterwards.
		/// </summary>
		public override void InitData()
		{
			base.InitData();
			rewardData = new List<RewardData>();
			for (int i = 0; i < reward.Length; i++)
			{
				var param = reward[i].Split('_');
				var data = new RewardData();
				data.type = (BagItemData.Type)Enum.Parse(typeof(BagItemData.Type), param[0]);
				data.ID = int.Parse(param[1]);
				data.weight = float.Parse(param[2], CultureInfo.InvariantCulture);
				rewardData.Add(data);
			}
			reward = null;
		}

		// 获得随机物品
		public RewardData GetRandomReward(List<RewardData> bonus)
		{
			// Same cumulative-weight pick as GetRandomTargetArea, over the area's rewards followed
			// by the bonus entries.
			List<RewardData> treward = new List<RewardData>();
			treward.AddRange(rewardData);
			treward.AddRange(bonus);
			float weight = Utility.Random(SingletonMonoBehaviour<GameManager>.Instance.random, 0, GetRewardWeight(treward, treward.Count));
			for (int i = 0; i < treward.Count; i++)
			{
				if (weight < GetRewardWeight(treward, i + 1))
					return treward[i];
			}
			return treward[0];
		}

		// 1 < index <= size
		private float GetRewardWeight(List<RewardData> data, int size)
		{
			float weight = 0;
			for (int i = 0; i < size; i++)
			{
				weight += data[i].weight;
			}
			return weight;
		}
	}

	public class CfgExploreEquip : ConfigData
	{
		public int ID;
		public string name;
		public string[] effect;
		public List<EffectData> effectData;
		public string effectDesc;

		public class EffectData
		{
			public EnumExploreEffect type;
			public float[] param;
		}

		/// <summary>
		/// Effect strings have the form Type_p1_p2 and so on, where Type is an EnumExploreEffect
		/// member and every further part is parsed as an invariant-culture float; a type alone
		/// gives an empty param array.
		/// </summary>
		public override void InitData()
		{
			base.InitData();
			effectData = new List<EffectData>();
			if (effect != null)
			{
				for (int i = 0; i < effect.Length; i++)
				{
					var param = effect[i].Split('_');
					var data = new EffectData();
					data.type = (EnumExploreEffect)Enum.Parse(typeof(EnumExploreEffect), param[0]);
					data.param = new float[param.Length - 1];
					for (int j = 1; j < param.Length; j++)
						data.param[j - 1] = float.Parse(param[j], CultureInfo.InvariantCulture);
					effectData.Add(data);
				}
				effect = null;
			}
		}
	}

	public class CfgExploreDress : ConfigData
	{
		public int ID;
		public string name;
		public ApartmentData.WorkType type;
		public int star;
		public string[] effect;
		public List<EffectData> effectData;
		public float[] uioffset;
		public string effectDesc;

		public class EffectData
		{
			public EnumDressEffect type;
			public float[] param;
		}

		/// <summary>
		/// Same format as CfgExploreEquip, with EnumDressEffect types; effect is cleared once
		/// parsed.
		/// </summary>
		public override void InitData()
		{
			base.InitData();
			effectData = new List<EffectData>();
			if (effect != null)
			{
				for (int i = 0; i < effect.Length; i++)
				{
					var param = effect[i].Split('_');
					var data = new EffectData();
					data.type = (EnumDressEffect)Enum.Parse(typeof(EnumDressEffect), param[0]);
					data.param = new float[param.Length - 1];
					for (int j = 1; j < param.Length; j++)
						data.param[j - 1] = float.Parse(param[j], CultureInfo.InvariantCulture);
					effectData.Add(data);
				}
				effect = null;
			}
		}
	}

	// 探险卡片
	public class CfgExploreCard : ConfigData
	{
		public int ID;
		public int area;
		public int lodger;
	}
}
