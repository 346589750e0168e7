/*
 * Builds a grid of tiles for one area and answers map questions on it: converting between world
 * positions and tile indices, and finding four-way paths with an A* search. LoadMap must run
 * before any lookup or search. The grid is centred on the world origin, one tile per factor units,
 * with the first index along world y and the second along world x. FindPath keeps its search state
 * in the open and closed lists and in each tile's scores and father, and resets every tile before
 * each search.
 */
using UnityEngine;
using System.Collections.Generic;


public class GameMap
{
	//map info
	protected LuaManager.MapData _mapData;
	protected GameMapTile[,] _tiles;

	//astar
	protected List<GameMapTile> openList; 
	protected List<GameMapTile> closeList; 

	#region init
	public void LoadMap(EnumArea area)
	{
		_mapData = SingletonMonoBehaviour<LuaManager>.Instance.GetAreaMapData(area);
		_tiles = new GameMapTile[_mapData.tiles.GetLength(0), _mapData.tiles.GetLength(1)];

		for(int i = 0; i < _mapData.tiles.GetLength(0); i++)
		{
			for(int j = 0; j< _mapData.tiles.GetLength(1); j++)
			{
				GameMapTile tile = new GameMapTile();
				tile._x = i;
				tile._y = j;
				// A cell is passable only when its value is exactly 1; any other value blocks it.
				tile.passable = (_mapData.tiles[i, j] == 1);
				_tiles[i, j] = tile;
			}
		}
	}
	public void LoadMap(float factor, int[,] tiles)
    {
		_mapData = new LuaManager.MapData();
		_mapData.factor = factor;
		_mapData.tiles = tiles;

		_tiles = new GameMapTile[_mapData.tiles.GetLength(0), _mapData.tiles.GetLength(1)];

		for (int i = 0; i < _mapData.tiles.GetLength(0); i++)
		{
			for (int j = 0; j < _mapData.tiles.GetLength(1); j++)
			{
				GameMapTile tile = new GameMapTile();
				tile._x = i;
				tile._y = j;
				tile.passable = (_mapData.tiles[i, j] == 1);
				_tiles[i, j] = tile;
			}
		}
	}

    public GameMapTile GetMapTileByIndex(int x, int y)
    {
		if (x >= 0 && x < _tiles.GetLength(0) && y >= 0 && y < _tiles.GetLength(1))
		{
			return _tiles[x, y];
		}
		return null;
	}
	public GameMapTile GetMapTileByPosition(Vector3 position)
    {
		int len1 = _tiles.GetLength(0);
		int len2 = _tiles.GetLength(1);

		int x = 0;
		int y = 0;

		// This is the lower-left corner of tile (0,0): its centre minus half a tile. For factor 1,
		// 4 rows and 3 columns the centre is (-1, -1.5), so the corner is (-1.5, -2).
		Vector3 startPosition = GetMapPosition(_mapData.factor, len1, len2, 0, 0) - new Vector3(_mapData.factor / 2, _mapData.factor / 2);
		// The scan covers every column and row, and a position outside the grid falls back to index 0. So
		// the result is never null, but it may be a clamped tile.
		for(int i = 0; i < len2; i++)
        {
			// World x picks the second index. Both bounds are inclusive, so a point on a shared
			// edge goes to the lower index. With the corner above, x = 0.2 matches i = 1 (-0.5 to
			// 0.5).
			if(startPosition.x + i * _mapData.factor <= position.x && startPosition.x + (i + 1) * _mapData.factor >= position.x)
            {
				y = i;
				break;
			}
        }

		for (int i = 0; i < len1; i++)
		{
			// World y picks the first index; y = 0.7 matches i = 2 (0 to 1), giving tile (2, 1).
			if (startPosition.y + i * _mapData.factor <= position.y && startPosition.y + (i + 1) * _mapData.factor >= position.y)
			{
				x = i;
				break;
			}
		}

		return GetTile(x, y);
    }

	public Vector3 GetPositionByMapTile(GameMapTile tile)
    {
		return GetPositionByMapTile(tile._x, tile._y);
	}

	public Vector3 GetPositionByMapTile(int indexX, int indexY)
	{
		return GetMapPosition(_mapData.factor, _mapData.tiles.GetLength(0), _mapData.tiles.GetLength(1), indexX, indexY);
	}
	#endregion

	#region astar
	protected GameMapTile GetTile(int x, int y)
	{
		if (x >= 0 && x < _tiles.GetLength (0) && y >= 0 && y < _tiles.GetLength (1))
		{
			return _tiles[x, y];
		}
		return null;
	}

	protected GameMapTile GetTileUp(int x, int y)
	{
		return GetTile(x, y + 1);
	}

	protected GameMapTile GetTileDown(int x, int y)
	{
		return GetTile(x, y - 1);
	}

	protected GameMapTile GetTileLeft(int x, int y)
	{
		return GetTile(x - 1, y);
	}

	protected GameMapTile GetTileRight(int x, int y)
	{
		return GetTile(x + 1, y);
	}

	/// <summary>
	/// Only the four orthogonal neighbours, in the order right, left, up, down; tiles off the grid
	/// are left out.
	/// </summary>
	protected List<GameMapTile> GetNeighborList(int x, int y)
	{
		List<GameMapTile> list = new List<GameMapTile>();

		GameMapTile tileR = GetTileRight(x, y);
		if(tileR != null)
			list.Add(tileR);

		GameMapTile tileL = GetTileLeft(x, y);
		if(tileL != null)
			list.Add(tileL);

		GameMapTile tileU = GetTileUp(x, y);
		if(tileU != null)
			list.Add(tileU);
		
		GameMapTile tileD = GetTileDown(x, y);
		if(tileD != null)
			list.Add(tileD);
		return list;
	}

	/// <summary>
	/// Places each tile at (first index × 10, −second index × 10), shifting rows with an odd first
	/// index by −5, and returns the straight-line distance truncated to a whole number. From (0,0)
	/// to (1,0) the offsets are 10 and −5, so sqrt(125) ≈ 11.18 gives 11.
	/// </summary>
	protected float ComputeHValue(GameMapTile from, GameMapTile to)
	{
		int fromy = from._x * 10;
		int fromx = -from._y * 10;
		if( from._x % 2 != 0)
		{
			fromx -= 5;			
		}
		
		int toy = to._x * 10;
		int tox = -to._y * 10;
		if( to._x % 2 != 0)
		{
			tox -= 5;			
		}
		
        int twidth = Mathf.Abs(fromy - toy);
        int theight = Mathf.Abs(fromx - tox);
		
        return (int)Mathf.Sqrt(twidth * twidth + theight *theight);
    }
	
	/// <summary>
	/// Two passes: find the lowest f, then return the first tile holding it, so ties go to the tile
	/// added to the open list earliest. Returns null only on an empty list.
	/// </summary>
	protected GameMapTile FindMinFinOpen()
	{
		float f = int.MaxValue;
		for(int i =0; i < openList.Count; i++)
		{
			if(openList[i]._f < f )
			{
				f = openList[i]._f;
			}
		} 
		for(int i =0; i < openList.Count; i++)
		{
			if(openList[i]._f == f)
			{
				return openList[i];
			}
		}
		return null;
	}
	
	/// <summary>
	/// Closes curC, then gives each passable, unclosed neighbour a new father, g, h and f when the
	/// route through curC is cheaper or it has no father yet. It succeeds as soon as the
	/// destination turns up as a neighbour, not when it is taken from the open list, and fills
	/// pathC from the destination back to the start.
	/// </summary>
	protected bool MakeOne(List<GameMapTile> pathC, GameMapTile curC, GameMapTile desC)
	{
		closeList.Add(curC);
		openList.Remove(curC);
		
		List<GameMapTile> neighbourList =  GetNeighborList(curC._x, curC._y);
		
		foreach(GameMapTile temptile in neighbourList)
		{
			if(temptile== null || !temptile.passable)
				continue;
			
			if(closeList.Contains(temptile))
				continue;
			
			
			float g = curC._g + temptile._cost;
			if(g < temptile._g || temptile._father == null )
			{
				temptile._father = curC;
				temptile._g = g;
				temptile._h = ComputeHValue(temptile,desC) ;
				temptile._f = temptile._g + temptile._h;
			}
			if(!openList.Contains(temptile))
			{
				openList.Add(temptile);
			}
			
			if(temptile._x == desC._x && temptile._y == desC._y)
			{
				temptile.AddToPath(pathC);
				return true;
			}
		}
		return false;
	}
	
	/// <summary>
	/// Returns an empty list when either end is off the grid, when the target cannot be reached,
	/// and when both ends are the same tile, since the start is closed before any neighbour is
	/// checked.
	/// </summary>
	public List<GameMapTile> FindPath(int fromX, int fromY, int toX, int toY)
    {
		GameMapTile sourceTile = GetTile(fromX, fromY);
		GameMapTile targetTile = GetTile(toX, toY);

		if (sourceTile == null || targetTile == null)
		{
            return new List<GameMapTile>();
        }
		GameMapTile[,] tiles = this._tiles;
		int rowUpperBound = tiles.GetUpperBound(0);
		int columnUpperBound = tiles.GetUpperBound(1);
		// MakeOne treats a null father as unvisited, so the fathers and scores left by the last
		// search have to be cleared first.
		for (int i = tiles.GetLowerBound(0); i <= rowUpperBound; i++)
		{
			for (int j = tiles.GetLowerBound(1); j <= columnUpperBound; j++)
			{
				tiles[i, j].Reset();
			}
		}
		this.openList = new List<GameMapTile>();
		this.closeList = new List<GameMapTile>();
		List<GameMapTile> path = new List<GameMapTile>();
		bool found = this.MakeOne(path, sourceTile, targetTile);
		while (!found && this.openList.Count > 0)
		{
			GameMapTile minTile = this.FindMinFinOpen();
			if (minTile != null)
			{
				found = this.MakeOne(path, minTile, this.GetTile(toX, toY));
			}
		}
		if (path.Count > 0)
		{
			// The path runs from target to start; dropping index 0 removes the target, which is
			// why MapManager passes the ends swapped.
			path.RemoveAt(0);
		}
		return path;
	}
	#endregion

	/// <summary>
	/// Centre of tile (heightIndex, widthIndex) in world units. Both branches give -factor × (n −
	/// 1) / 2 for the first centre: for factor 1, height 4 gives -1.5 and width 3 gives -1.
	/// </summary>
	public static Vector3 GetMapPosition(float factor, int height, int width, int heightIndex, int widthIndex)
    {
		float x; 
		float y;
		if (height % 2 == 0)
		{
			y = (-factor) * (height) / 2 + factor / 2;
		}
		else
			y = (-factor) * (height - 1) / 2;

		if (width % 2 == 0)
		{
			x = (-factor) * (width) / 2 + factor / 2;
		}
		else
			x = (-factor) * (width - 1) / 2;
		return new Vector3(x + factor * widthIndex, y + factor * heightIndex);
    }
}

public class GameMapTile
{
	public int _x;
	public int _y;
	public bool passable;
	//g 从这一块开始走到出发点 
	//h 从这一块开始走到目的地 

	public float _cost;
	public float _f = 0;
	public float _g = 0;
	public float _h = 0;
	
	public GameMapTile _father = null; //指向父节点，方便求g

	/// <summary>
	/// Clears only search state; passable and _cost carry over between searches.
	/// </summary>
	public void Reset()
	{
		_f = 0;
		_g = 0;
		_h = 0;
		_father = null;
	}
	
	
	/// <summary>
	/// Appends this tile and then each ancestor, so the list runs from this tile back to the search
	/// start; the recursion is as deep as the path is long.
	/// </summary>
	public void AddToPath(List<GameMapTile> path)
	{
		path.Add(this);
		if(_father != null)
		{
			_father.AddToPath(path);
		}
	}

}
