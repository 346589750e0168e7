/*
 * Runs in edit mode and declares types pairing an area with grid coordinates, and a pair of areas
 * with a list of path points.
 */
using System.Collections.Generic;
using UnityEngine;

[ExecuteInEditMode]
public class MapEditor : MonoBehaviour
{
    public class Access
    {
        public EnumArea area;
        public int x;
        public int y;
    }

    public class AccessPath
    {
        public EnumArea from;
        public EnumArea to;
        public List<Vector2> path;
    }
}
