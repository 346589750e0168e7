/*
 * Owns one GameMap per area and turns area-and-position requests into tile routes, joining
 * per-area A* searches with access paths stored in LuaManager map data when a route crosses areas.
 * It also snaps a position to a passable tile by searching growing squares around it. Every
 * position it returns is a tile index pair, not a world position.
 */
using System.Collections.Generic;
using UnityEngine;

public class MapManager
{
    public Dictionary<EnumArea, GameMap> _maps;

    public GameMap CurrentMap
    {
        // Looks up the area the apartment renderer shows now; Invalid has no map, so the
        // dictionary indexer throws for it.
        get { return _maps[SingletonMonoBehaviour<GameRenderManager>.Instance._apartment.CurrentAreaType]; }
    }

    public MapManager()
    {
        _maps = new Dictionary<EnumArea, GameMap>();

        // Every area except Invalid gets its map built here, so later lookups for real areas find
        // one.
        foreach (string name in System.Enum.GetNames(typeof(EnumArea)))
        {
            EnumArea type = (EnumArea)System.Enum.Parse(typeof(EnumArea), name);
            if(type != EnumArea.Invalid)
            {
                GameMap map = new GameMap();
                map.LoadMap(type);
                _maps[type] = map;
            }
        }
    }

    public class PathPosition
    {
        public EnumArea area;
        public Vector2 position;

        public PathPosition(EnumArea area, Vector2 position)
        {
            this.area = area;
            this.position = position;
        }
    }

    public List<PathPosition> GetPath(EnumArea areaFrom, Vector2 positionFrom, EnumArea areaTo, Vector2 positionTo)
    {
        List<PathPosition> list = new List<PathPosition>();

        if(areaFrom == EnumArea.Invalid)
        {
            // An Invalid start area is treated as Outside.
            areaFrom = EnumArea.Outside;
        }

        if(areaFrom == areaTo)
        {
            if (positionFrom == positionTo)
            {
                list.Add(new PathPosition(areaTo, positionFrom));
            }
            else
            {
                // The ends are passed swapped: FindPath drops the first entry of a target-to-start
                // list, which here is the caller's own start, so the route begins one step after
                // positionFrom and ends at positionTo. Positions are truncated to int indices.
                List<GameMapTile> path = _maps[areaFrom].FindPath((int)positionTo.x, (int)positionTo.y, (int)positionFrom.x, (int)positionFrom.y);

                for (int j = 0; j < path.Count; j++)
                {
                    list.Add(new PathPosition(areaTo, new Vector2(path[j]._x, path[j]._y)));
                }
            }
        }
        else
        {
            List<EnumArea> areas = new List<EnumArea>();
            //get the complete path of map
            SingletonMonoBehaviour<LuaManager>.Instance.FindMapAccess(areaFrom, areaTo, ref areas);
            // With fewer than two areas the list stays empty. For areas A, B, C: walk within A to
            // A's access point toward B, follow B's stored path from A to C, then walk within C
            // from its access point toward B to the target.
            if(areas.Count > 1)
            {
                list.AddRange(GetPath(areaFrom, positionFrom, areaFrom, SingletonMonoBehaviour<LuaManager>.Instance.GetAreaMapData(areas[0]).GetAccessPosition(areas[1])));

                for(int i = 1; i < areas.Count - 1; i++)
                {
                    MapEditor.AccessPath accessPath = SingletonMonoBehaviour<LuaManager>.Instance.GetAreaMapData(areas[i]).GetAccessPath(areas[i - 1], areas[i + 1]);
                    // A middle area without a stored access path adds no points.
                    if(accessPath != null)
                    {
                        for(int j = 0; j < accessPath.path.Count; j++)
                        {
                            list.Add(new PathPosition(areas[i], accessPath.path[j]));
                        }
                    }
                }

                list.AddRange(GetPath(areaTo, SingletonMonoBehaviour<LuaManager>.Instance.GetAreaMapData(areas[areas.Count - 1]).GetAccessPosition(areas[areas.Count - 2]), areaTo, positionTo));
            }
        }

        return list;
    }

    //根据房间地图的世界坐标，转化为格子坐标
    public Vector2 GetMapPositionOfModule(EnumArea area, Vector2 worldPosition, bool ignoreUnPassable = true, bool ingnoreSource = false)
    {
        // An unknown area is logged and yields Vector2.zero, the same value as tile (0,0).
        if(!_maps.ContainsKey(area))
        {
            DebugManager.DebugError("Cannot find map : " + area.ToString());
            return Vector2.zero;
        }

        GameMap map = _maps[area];

        GameMapTile source = map.GetMapTileByPosition(worldPosition);

        if(ignoreUnPassable)
        {
            // With ingnoreSource the start tile is replaced even when passable. Square ranges 1 to
            // 15 around it are tried in turn, and the first passable tile in the order
            // GetAroundPositionInSquare gives wins; if none turns up, Vector2.zero is returned.
            if(ingnoreSource || !source.passable)
            {
                int maxRange = 15;
                int currentRange = 1;
                bool found = false;

                while(!found && currentRange <= maxRange)
                {
                    List<Vector2> positions = Utility.GetAroundPositionInSquare(new Vector2(source._x, source._y), currentRange);
                    foreach(Vector2 pos in positions)
                    {
                        GameMapTile tile = map.GetMapTileByIndex((int)pos.x, (int)pos.y);
                        if(tile != null && tile.passable)
                        {
                            found = true;
                            source = tile;
                            break;
                        }
                    }

                    if (!found)
                        currentRange++;
                }

                if(found)
                    return new Vector2(source._x, source._y);
            }
            else
            {
                return new Vector2(source._x, source._y);
            }

            return Vector2.zero;
        }

        // With ignoreUnPassable false the tile under the position is returned as is, passable or
        // not.
        return new Vector2(source._x, source._y);
    }

    /// <summary>
    /// Same search as GetMapPositionOfModule, but pos is already in tile indices, the area is not
    /// checked first, and the search starts at the given range instead of 1.
    /// </summary>
    public Vector2 GetNearMapPosition(EnumArea area, Vector2 pos, int range = 1, bool ignoreUnPassable = true, bool ingnoreSource = false)
    {
        GameMap map = _maps[area];

        GameMapTile source = map.GetMapTileByIndex((int)pos.x, (int)pos.y);
        if (ignoreUnPassable)
        {
            if (ingnoreSource || !source.passable)
            {
                int maxRange = 15;
                int currentRange = range;
                bool found = false;

                while (!found && currentRange <= maxRange)
                {
                    List<Vector2> positions = Utility.GetAroundPositionInSquare(new Vector2(source._x, source._y), currentRange);
                    foreach (Vector2 tilePos in positions)
                    {
                        GameMapTile tile = map.GetMapTileByIndex((int)tilePos.x, (int)tilePos.y);
                        if (tile != null && tile.passable)
                        {
                            found = true;
                            source = tile;
                            break;
                        }
                    }

                    if (!found)
                        currentRange++;
                }

                if (found)
                    return new Vector2(source._x, source._y);
            }
            else
            {
                return new Vector2(source._x, source._y);
            }

            return Vector2.zero;
        }

        return new Vector2(source._x, source._y);
    }
}
