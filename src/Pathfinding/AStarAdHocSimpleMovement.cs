using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.Pathfinding
{
    /// <summary>
    /// Test mover: searches a path with A* over a square grid laid on the fly around its start
    /// (a step is open when a ray along it hits nothing), then walks it at Speed.
    /// </summary>
    public class AStarAdHocSimpleMovement : MonoBehaviour
    {
        public float Speed = 5f;
        public float GridStep = 1f;
        public int MaxSearchedNodes = 100000;

        private readonly List<Vector3> _path = new List<Vector3>();
        private bool _isMoving;
        private Vector3 _gridOrigin;

        /// <summary>
        /// Replaces the path with one to targetPosition; startMoving false only computes it. No
        /// path found leaves the mover standing.
        /// </summary>
        public void SetNewTargetPosition(Vector3 targetPosition, bool startMoving)
        {
            _path.Clear();
            _path.AddRange(FindPath(transform.position, targetPosition));
            _isMoving = startMoving;
        }

        private void Update()
        {
            if (!_isMoving || _path.Count == 0)
                return;

            var toNext = _path[0] - transform.position;
            var step = Speed * Time.deltaTime;
            if (toNext.magnitude <= step)
            {
                transform.position = _path[0];
                _path.RemoveAt(0);
            }
            else
                transform.position += toNext.normalized * step;
        }

        private List<Vector3> FindPath(Vector3 start, Vector3 target)
        {
            _gridOrigin = start;
            // The search runs in the start's plane; the real target is the path's last point.
            var flatTarget = new Vector3(target.x, start.y, target.z);
            var openNodes = new BinaryHeap();
            var closedNodes = new HashSet<string>();
            openNodes.Add(CreateNode(start, null, 0f, flatTarget));

            for (int searched = 0; openNodes.Count() > 1 && searched < MaxSearchedNodes; searched++)
            {
                var node = openNodes.Remove();
                closedNodes.Add(node.HashCode);
                if ((node.NodePosition - flatTarget).sqrMagnitude <= GridStep * GridStep)
                    return BuildPath(node, target);

                for (int dx = -1; dx <= 1; dx++)
                {
                    for (int dz = -1; dz <= 1; dz++)
                    {
                        if (dx == 0 && dz == 0)
                            continue;
                        var position = node.NodePosition + new Vector3(dx * GridStep, 0f, dz * GridStep);
                        var hashCode = GetNodeHashCode(position);
                        if (closedNodes.Contains(hashCode) || !IsOpen(node.NodePosition, position))
                            continue;

                        var originCost = node.OriginCost + (position - node.NodePosition).magnitude;
                        var knownNode = openNodes.NodeWithHashCode(hashCode);
                        if (knownNode == null)
                            openNodes.Add(CreateNode(position, node, originCost, flatTarget));
                        else if (originCost < knownNode.OriginCost)
                        {
                            knownNode.Parent = node;
                            knownNode.OriginCost = originCost;
                            knownNode.UpdateWeight();
                            openNodes.Update(knownNode);
                        }
                    }
                }
            }
            return new List<Vector3>();
        }

        private AStarAdHocPathfinderNode CreateNode(Vector3 position, AStarAdHocPathfinderNode parent, float originCost, Vector3 target)
        {
            // Octile distance, the exact cost on an open grid, raised a little so that of equal
            // paths the one nearer the target is searched first.
            float x = Mathf.Abs(target.x - position.x);
            float z = Mathf.Abs(target.z - position.z);
            var node = new AStarAdHocPathfinderNode
            {
                NodePosition = position,
                Parent = parent,
                OriginCost = originCost,
                DestinCost = (x + z + (Mathf.Sqrt(2f) - 2f) * Mathf.Min(x, z)) * 1.001f,
                HashCode = GetNodeHashCode(position)
            };
            node.UpdateWeight();
            return node;
        }

        private string GetNodeHashCode(Vector3 position)
        {
            return Mathf.RoundToInt((position.x - _gridOrigin.x) / GridStep) + ":" +
                   Mathf.RoundToInt((position.z - _gridOrigin.z) / GridStep);
        }

        private static bool IsOpen(Vector3 from, Vector3 to)
        {
            RaycastHit hit;
            return !Physics.Raycast(new Ray(from, to - from), out hit, (to - from).magnitude);
        }

        private static List<Vector3> BuildPath(AStarAdHocPathfinderNode lastNode, Vector3 target)
        {
            var path = new List<Vector3> { target };
            // The start node itself is left out.
            for (var node = lastNode; node.Parent != null; node = node.Parent)
                path.Insert(0, node.NodePosition);
            return path;
        }
    }
}
