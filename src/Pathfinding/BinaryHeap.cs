/*
 * Keeps search nodes in a min-heap ordered by Weight, stored 1-based in a Hashtable keyed by slot
 * number, with a second Hashtable mapping each node's HashCode to its current slot. Add sifts a
 * new node up, Remove takes the root and sifts the last node down, and Update sifts a node up
 * after its Weight has dropped. Every swap rewrites both slots in the key index, so lookup by
 * HashCode stays in step with positions.
 */
using System.Collections;

namespace Assets.Scripts.Pathfinding
{
    public class BinaryHeap
    {
        private readonly Hashtable _binaryHeap;
        /// <summary>
        /// Next free slot, not the node count: it starts at 1 because slot 1 is the root and the
        /// children of slot i are 2i and 2i+1.
        /// </summary>
        private int _numberOfItems;
        private readonly Hashtable _binaryHeapHashCodeIndex;

        public BinaryHeap()
        {
            _binaryHeap = new Hashtable();
            _binaryHeapHashCodeIndex = new Hashtable();
            _numberOfItems = 1;
        }

        public void Add(AStarAdHocPathfinderNode node)
        {
            // The node goes in the first free slot and then climbs while its Weight is at most its
            // parent's, so equal weights also move up. Example: slots 1 to 3 weigh 2, 5, 4; a node
            // of weight 3 lands in slot 4, swaps with slot 2 (5), then stops below slot 1 (2).
            _binaryHeap[_numberOfItems] = node;
            _binaryHeapHashCodeIndex[node.HashCode] = _numberOfItems;
            
            var currentIndex = _numberOfItems;

            while (currentIndex > 1)
            {
                var parentIndex = currentIndex / 2;

                if (((AStarAdHocPathfinderNode) _binaryHeap[currentIndex]).Weight <=
                    ((AStarAdHocPathfinderNode) _binaryHeap[parentIndex]).Weight)
                {
                    var temporalNodeData = _binaryHeap[parentIndex] as AStarAdHocPathfinderNode;

                    _binaryHeap[parentIndex] = _binaryHeap[currentIndex];
                    _binaryHeap[currentIndex] = temporalNodeData;
                    
                    _binaryHeapHashCodeIndex[((AStarAdHocPathfinderNode) _binaryHeap[parentIndex]).HashCode] = parentIndex;
                    _binaryHeapHashCodeIndex[((AStarAdHocPathfinderNode) _binaryHeap[currentIndex]).HashCode] = currentIndex;

                    currentIndex = parentIndex;
                }
                else
                {
                    break;
                }
            }

            _numberOfItems++;
        }

        public AStarAdHocPathfinderNode Remove()
        {
            // Decrementing first turns the counter into the index of the last occupied slot, which
            // is moved to the root before sifting down.
            _numberOfItems--;
            var rootNodeData = _binaryHeap[1] as AStarAdHocPathfinderNode;
            _binaryHeapHashCodeIndex.Remove(rootNodeData.HashCode);

            if (_numberOfItems <= 1) return rootNodeData;

            _binaryHeap[1] = _binaryHeap[_numberOfItems];
            _binaryHeap.Remove(_numberOfItems);
            _binaryHeapHashCodeIndex[((AStarAdHocPathfinderNode) _binaryHeap[1]).HashCode] = 1;

            var parentIndex = 1;
            var childIndex = 1;

            do
            {
                childIndex = parentIndex;
                // With both children present, the smallest of parent and children takes the parent
                // slot, and ties favor the child; with only a left child, it is compared alone.
                if (2 * childIndex + 1 < _numberOfItems)
                {
                    if (((AStarAdHocPathfinderNode) _binaryHeap[childIndex]).Weight >=
                        ((AStarAdHocPathfinderNode) _binaryHeap[2 * childIndex]).Weight)
                        parentIndex = 2 * childIndex;

                    if (((AStarAdHocPathfinderNode) _binaryHeap[parentIndex]).Weight >=
                        ((AStarAdHocPathfinderNode) _binaryHeap[2 * childIndex + 1]).Weight)
                        parentIndex = 2 * childIndex + 1;
                }
                else if (2 * childIndex < _numberOfItems &&
                            ((AStarAdHocPathfinderNode) _binaryHeap[childIndex]).Weight >=
                            ((AStarAdHocPathfinderNode) _binaryHeap[2 * childIndex]).Weight)
                            parentIndex = 2 * childIndex;

                if (childIndex != parentIndex)
                {
                    var temporalNodeData = _binaryHeap[childIndex] as AStarAdHocPathfinderNode;
                    _binaryHeap[childIndex] = _binaryHeap[parentIndex];
                    _binaryHeap[parentIndex] = temporalNodeData;

                    _binaryHeapHashCodeIndex[((AStarAdHocPathfinderNode)_binaryHeap[childIndex]).HashCode] = childIndex;
                    _binaryHeapHashCodeIndex[((AStarAdHocPathfinderNode)_binaryHeap[parentIndex]).HashCode] = parentIndex;
                }
            } while (childIndex != parentIndex);

            return rootNodeData;
        }

        public void Update(AStarAdHocPathfinderNode node)
        {
            // Only moves the node toward the root, so it restores order only when the stored
            // node's Weight has not grown; the node must already be in the heap.
            var currentIndex = IndexOfNodeWithHashCode(node.HashCode);
            
            while (currentIndex != 1)
            {
                var parentIndex = currentIndex / 2;

                if (((AStarAdHocPathfinderNode) _binaryHeap[currentIndex]).Weight <=
                    ((AStarAdHocPathfinderNode) _binaryHeap[parentIndex]).Weight)
                {
                    var temporalNodeData = _binaryHeap[parentIndex] as AStarAdHocPathfinderNode;

                    _binaryHeap[parentIndex] = _binaryHeap[currentIndex];
                    _binaryHeap[currentIndex] = temporalNodeData;
                    
                    _binaryHeapHashCodeIndex[((AStarAdHocPathfinderNode) _binaryHeap[parentIndex]).HashCode] = parentIndex;
                    _binaryHeapHashCodeIndex[((AStarAdHocPathfinderNode) _binaryHeap[currentIndex]).HashCode] = currentIndex;

                    currentIndex = parentIndex;
                }
                else
                {
                    break;
                }
            }
        }
        
        public int IndexOfNodeWithHashCode(string nodeHashCode)
        {
            // A missing key yields null from the Hashtable, which becomes the -1 result.
            var index = (int?)_binaryHeapHashCodeIndex[nodeHashCode];
            
            if (index != null)
                return index.Value;
            
            return -1;
        }


        public AStarAdHocPathfinderNode NodeWithHashCode(string nodeHashCode)
        {
            var nodeIndex = IndexOfNodeWithHashCode(nodeHashCode);

            if (nodeIndex != -1)
                return (AStarAdHocPathfinderNode) _binaryHeap[nodeIndex];

            return null;
        }

        /// <summary>
        /// Returns the next free slot, one more than the stored nodes, so an empty heap reports 1.
        /// </summary>
        public int Count() => _numberOfItems;

        public virtual IDictionaryEnumerator GetEnumerator() => (IDictionaryEnumerator) _binaryHeap.Values.GetEnumerator();
    }
}
