/*
 * Found paths are indexed in a two-level dictionary, first by start node and then by target node,
 * and each is also held in a flat list used for the size count and for eviction. A lookup hit
 * raises the path's use count, and that count decides which path is dropped once the cache is
 * full. Validation walks the stored path, drops a broken one from both collections, and adds a
 * per-person zone check on top. Every change to the two collections happens inside a lock on the
 * list.
 */
using System.Collections.Generic;

namespace Nodes
{
    /// <summary>
    /// Holds a cloned path array together with its two endpoints, which serve as the cache keys.
    /// </summary>
    public class CachedPath<T> where T : Node
    {
        public T startNode;
        public T targetNode;
        public T[] path;
        /// <summary>
        /// Counts the cache hits. It starts at 0, and GetLeastUsedPath evicts the path with the
        /// lowest count.
        /// </summary>
        public int nbrOfTimesPathUsed;

        public CachedPath(T[] path)
        {
            this.path = path;
            // The path must not be empty, or this line throws. For a one-node path, startNode and
            // targetNode are the same node.
            startNode = path[0];
            targetNode = path[path.Length - 1];
        }
    }

    // Keeps found paths by their start and target node so that a repeated request skips the search.
    public class PathFinderCache<T> where T : Node
    {
        /// <summary>
        /// At 1000 entries, one path is evicted before the next is added, so the list never grows
        /// past this count.
        /// </summary>
        private const int maxCachedPaths = 1000;

        private readonly Dictionary<T, Dictionary<T, CachedPath<T>>> pathsByStartNode = new Dictionary<T, Dictionary<T, CachedPath<T>>>();
        private readonly List<CachedPath<T>> cachedPaths = new List<CachedPath<T>>();

        public CachedPath<T> TryGetCachedPath(T startNode, T targetNode)
        {
            if (startNode == null || targetNode == null)
            {
                return null;
            }

            lock (cachedPaths)
            {
                Dictionary<T, CachedPath<T>> pathsByTargetNode;
                CachedPath<T> cachedPath;
                // A hit needs both levels to match. A path stored from A to B is not found for a
                // request from B to A.
                if (pathsByStartNode.TryGetValue(startNode, out pathsByTargetNode) && pathsByTargetNode.TryGetValue(targetNode, out cachedPath))
                {
                    cachedPath.nbrOfTimesPathUsed++;
                    return cachedPath;
                }
                return null;
            }
        }

        /// <summary>
        /// Null or empty arrays, and arrays with a null first or last node, are ignored. Those
        /// nodes would be dictionary keys.
        /// </summary>
        public void AddToCachedPaths(T[] path)
        {
            if (path == null || path.Length == 0 || path[0] == null || path[path.Length - 1] == null)
            {
                return;
            }

            lock (cachedPaths)
            {
                // Clone copies the array but not the nodes. Later changes to the caller's array do
                // not reach the cache, while the node objects are still shared.
                CachedPath<T> cachedPath = new CachedPath<T>((T[])path.Clone());
                Dictionary<T, CachedPath<T>> pathsByTargetNode;
                if (!pathsByStartNode.TryGetValue(cachedPath.startNode, out pathsByTargetNode))
                {
                    pathsByTargetNode = new Dictionary<T, CachedPath<T>>();
                    pathsByStartNode.Add(cachedPath.startNode, pathsByTargetNode);
                }

                CachedPath<T> existingPath;
                if (pathsByTargetNode.TryGetValue(cachedPath.targetNode, out existingPath))
                {
                    // When the same endpoints already have an entry, only its array is replaced.
                    // The use count and the list position stay as they were.
                    existingPath.path = cachedPath.path;
                    return;
                }

                if (cachedPaths.Count >= maxCachedPaths)
                {
                    RemoveCachedPath(GetLeastUsedPath());
                    if (!pathsByStartNode.ContainsKey(cachedPath.startNode))
                    {
                        // If the evicted path was the only one under this start node,
                        // RemoveCachedPath dropped the inner dictionary. It is put back here so
                        // the new entry stays reachable. For example, if A→B is evicted and A→C is
                        // added, A would otherwise map to nothing.
                        pathsByStartNode.Add(cachedPath.startNode, pathsByTargetNode);
                    }
                }

                pathsByTargetNode.Add(cachedPath.targetNode, cachedPath);
                cachedPaths.Add(cachedPath);
            }
        }

        // A path stays valid while every node on it is still active (walkable for persons) and each road node still leads to the next.
        public bool ValidateCachedPath(CachedPath<T> cachedPath)
        {
            if (IsPathIntact(cachedPath))
            {
                return true;
            }

            // A broken path is removed, so the next TryGetCachedPath for these endpoints misses.
            RemoveCachedPath(cachedPath);
            return false;
        }

        // A person path also needs nodes in zones the person may enter.
        public bool ValidatePersonCachedPath(CachedPath<T> cachedPath, PersonPermissions permissions)
        {
            if (!ValidateCachedPath(cachedPath))
            {
                return false;
            }

            // A failed permission check returns false but keeps the path in the cache. A null
            // permissions object skips the zone check, and nodes that are not PersonNodes are
            // never checked.
            for (int i = 0; i < cachedPath.path.Length; i++)
            {
                PersonNode personNode = cachedPath.path[i] as PersonNode;
                if (personNode != null && permissions != null && !permissions.HasAccess(personNode.genericZoneType, personNode.specificZoneType))
                {
                    return false;
                }
            }
            return true;
        }

        public List<CachedPath<T>> GetCachedPaths()
        {
            // Returns the live list, not a copy.
            return cachedPaths;
        }

        public int GetCachedSize()
        {
            return cachedPaths.Count;
        }

        private bool IsPathIntact(CachedPath<T> cachedPath)
        {
            if (cachedPath == null || cachedPath.path == null || cachedPath.path.Length == 0)
            {
                return false;
            }

            for (int i = 0; i < cachedPath.path.Length; i++)
            {
                T node = cachedPath.path[i];
                if (node == null || !IsNodeActive(node))
                {
                    return false;
                }

                // Each node is checked against the one before it, so a single-node path only needs
                // to be active.
                if (i > 0 && !AreLinked(cachedPath.path[i - 1], node))
                {
                    return false;
                }
            }
            return true;
        }

        private static bool IsNodeActive(Node node)
        {
            RoadNode roadNode = node as RoadNode;
            if (roadNode != null)
            {
                return roadNode.activated;
            }

            PersonNode personNode = node as PersonNode;
            if (personNode != null)
            {
                return personNode.isWalkable;
            }

            // Node types other than road and person nodes always count as active.
            return true;
        }

        private static bool AreLinked(Node from, Node to)
        {
            // Two identical consecutive nodes count as linked.
            if (from == to)
            {
                return true;
            }

            RoadNode roadNode = from as RoadNode;
            if (roadNode != null)
            {
                return roadNode.frontNode == to || roadNode.rightNode == to || roadNode.backNode == to || roadNode.leftNode == to;
            }

            // Only road nodes carry neighbour links. Any other source node counts as linked to any
            // node.
            return true;
        }

        private CachedPath<T> GetLeastUsedPath()
        {
            // Needs a non-empty list. It is only called once the count has reached the maximum.
            // Because the comparison is strict, the earliest-added path wins a tie.
            CachedPath<T> leastUsedPath = cachedPaths[0];
            for (int i = 1; i < cachedPaths.Count; i++)
            {
                if (cachedPaths[i].nbrOfTimesPathUsed < leastUsedPath.nbrOfTimesPathUsed)
                {
                    leastUsedPath = cachedPaths[i];
                }
            }
            return leastUsedPath;
        }

        private void RemoveCachedPath(CachedPath<T> cachedPath)
        {
            if (cachedPath == null)
            {
                return;
            }

            // C# locks are reentrant, so this does not block when AddToCachedPaths already holds
            // the lock.
            lock (cachedPaths)
            {
                Dictionary<T, CachedPath<T>> pathsByTargetNode;
                if (pathsByStartNode.TryGetValue(cachedPath.startNode, out pathsByTargetNode))
                {
                    pathsByTargetNode.Remove(cachedPath.targetNode);
                    if (pathsByTargetNode.Count == 0)
                    {
                        pathsByStartNode.Remove(cachedPath.startNode);
                    }
                }
                // The removal scans the list and matches by reference.
                cachedPaths.Remove(cachedPath);
            }
        }
    }
}
