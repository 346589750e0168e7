// Stand-in for NodeCanvas's graph framework (NodeCanvas.Framework): Graph (an asset holding its
// nodes), Node and GraphOwner/GraphOwner<T> (the component that runs a graph).
using System.Collections.Generic;
using UnityEngine;

namespace NodeCanvas.Framework
{
    public abstract class Node
    {
        // Index in allNodes of the node that follows; -1 ends the graph.
        internal int next = -1;
    }

    public abstract class Graph : Object
    {
        public List<Node> allNodes = new List<Node>();
    }

    public abstract class GraphOwner : MonoBehaviour
    {
        public abstract void StopBehaviour();
    }

    public abstract class GraphOwner<T> : GraphOwner where T : Graph
    {
        public T graph { get; set; }
    }
}
