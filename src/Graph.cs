/*
 * A directed graph of values, each node keeping parent and child links. Add(parent, child) creates
 * missing nodes and links them once. ListToRoot returns every ancestor of a value, with ancestors
 * ahead of their descendants, built recursively and cached per value until an edge or node
 * changes.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public class Graph<T> {
    Dictionary<T, GraphNode<T>> nodeSet = new Dictionary<T, GraphNode<T>>();
    /// <summary>
    /// Ancestor lists are cached per value; Add(parent, child) and Remove clear the cache.
    /// </summary>
    Dictionary<T, List<T>> _listCache = new Dictionary<T, List<T>>();

    public int Count => nodeSet.Count;
    public bool Contains(T value) => Find(value) != null;

    public void Add(T value) {
        GetNode(value);
    }
    public void Add(T parent, T child) {
        var ch = GetNode(child);
        var par = GetNode(parent);
        Relate(par, ch);
        _listCache.Clear();
    }

    public void Remove(T value) {
        var node = Find(value);
        if (node != null) {
            nodeSet.Remove(value);
            _listCache.Clear();
            foreach (var item in nodeSet) {
                if (item.Value.parents.Contains(node)) {
                    item.Value.parents.Remove(node);
                }
                if (item.Value.children.Contains(node)) {
                    item.Value.children.Remove(node);
                }
            }
        }
    }

    public List<T> UnorderedNodeList() {
        return nodeSet.Keys.ToList();
    }
    public List<T> ListToRoot(T value) {
        return ListToRootRec(value);
    } 

    List<T> ListToRootRec(T value) {
        // Callers receive the cached list instance itself, and an unknown value yields an empty
        // list that is also cached.
        if (_listCache.TryGetValue(value, out var res)) {
            return res;
        }

        var ls = new List<T>();
        var node= Find(value);
        if (node != null) {
            foreach (var parent in node.parents) {
                // Skips a parent already pulled in as an ancestor of an earlier parent. Example:
                // edges A→B, B→C and A→C, with C's parents in order [B, A], give [A] and then [A,
                // B]; A is then skipped, so the result is [A, B].
                if (!ls.Contains(parent.value)) {
                    ls = ListMerge(ls, ListToRootRec(parent.value));
                    ls.Add(parent.value);
                }
            }
        }

        _listCache.Add(value, ls);
        return ls;
    }

    /// <summary>
    /// Interleaves l2 into l1, keeping each list's own order around shared items. Example:
    /// l1=[X,A], l2=[Y,A] gives X; then Y, which precedes A in l2; then A: [X,Y,A]. When one list
    /// is empty a copy of the other comes back, and two empty lists give a new empty list.
    /// </summary>
    List<T> ListMerge(List<T> l1, List<T> l2) {
        if (l1.Count == 0 && l2.Count > 0) {
            return l2.ToList();
        }
        if (l2.Count == 0 && l1.Count > 0) {
            return l1.ToList();
        }
        var combined = new List<T>();
        int start = 0;

        foreach (var item in l1) {
            var index = l2.FindIndex(e1 => e1.Equals(item));
            if (index > 0 && index > start) {
                // Copies l2's items that come before this shared item and are not yet placed,
                // stopping at the first one already placed.
                for (int i = start; i < index; i++) {
                    if (!combined.Contains(l2[i])) {
                        combined.Add(l2[i]);
                        start = i;
                    } else {
                        break;
                    }
                }
            }
            combined.Add(item);
            if (index >= 0) {
                // Follows the shared item with l2's later items, up to the next one also in l1.
                for (int i = index + 1; i < l2.Count; i++) {
                    if (l1.Contains(l2[i])) {
                        break; // OPTIMIZATION : ASSUMING EACH ITERATON OF l2 WILL HAVE DIFFERENT ELEMENTS
                    } else if (combined.Contains(l2[i])) {
                        continue; // OPTIMIZATION : SOMETIMES THE PREVIOUS STEP MIGHT CATCH THESE ELEMENTS
                    }
                    combined.Add(l2[i]);
                }
            }
            

        }
        // Appends whatever of l2 is still missing, so every item of both lists ends up in the
        // result.
        foreach (var item in l2) {
            if (!combined.Contains(item)) {
                combined.Add(item);
            }
        }

        return combined;
    }

    /// <summary>
    /// Each link is recorded once on each side, so repeated Add(parent, child) calls do not
    /// duplicate edges.
    /// </summary>
    void Relate(GraphNode<T> _parent, GraphNode<T> _child) {
        if (!_parent.children.Contains(_child)) {
            _parent.children.Add(_child);
        } 
        if(!_child.parents.Contains(_parent)) {
            _child.parents.Add(_parent);
        }  
    }

    GraphNode<T> GetNode(T value) {
        var curr = Find(value);
        if (curr == null) {
            curr = new GraphNode<T> { value = value};
            nodeSet.Add(value, curr);
        }
        return curr;
    }

    GraphNode<T> Find(T value) {
        nodeSet.TryGetValue(value, out var result);
        return result;
    }

    class GraphNode<G> {
        internal G value;
        internal List<GraphNode<G>> parents = new List<GraphNode<G>>();
        internal List<GraphNode<G>> children = new List<GraphNode<G>>();
    }

}
