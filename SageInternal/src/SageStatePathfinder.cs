using System;
using System.Collections.Generic;

namespace SageInternal
{
    /// <summary>
    /// Pathfinds between state over multiple hops
    /// </summary>
    public static class SageStatePathfinder
    {
        #region Methods
        /// <summary>
        /// Returns a list of states that will be transitioned to in order to
        /// reach end state from start one, in the lowest cost path.
        /// Returns null if not path was found.
        /// </summary>
        static public List<SageBaseStateNode> GetPath(SageStateGraph graph, SageBaseStateNode start, SageBaseStateNode end)
        {

            // Dijkstra-style search: the heap always yields the cheapest open state, and Tag marks
            // states already reached.
            if (graph == null || start == null || end == null)
            {
                return null;
            } 

            // clear tags
            for (int i=0; i<graph.Nodes.Count; i++)
            {
                if (graph.Nodes[i] is SageBaseStateNode)
                {
                    (graph.Nodes[i] as SageBaseStateNode).Tag = null;
                }
            }

            // push initial state
            SageStatePathfinderNode first = new SageStatePathfinderNode(start, null);
            start.Tag = first;

            SageHeap<SageStatePathfinderNode> heap = new SageHeap<SageStatePathfinderNode>(graph.Nodes.Count, new SageStatePathfinderNodeComparer());
            heap.Add(first);

            // Stops as soon as the cheapest open entry is the end state, so that entry holds the
            // lowest total cost.
            while (heap.Count > 0 && heap.Peek().State != end)
            {
                SageStatePathfinderNode node = heap.Pop();

                // lock state
                node.State.Tag = node;

                // add all outgoing nodes
                if (node.State.StateSlot != null && node.State.StateSlot.Outputs.Count > 0)
                {
                    // Only links from the first output are followed; targets must be state slots
                    // inside state nodes.
                    for (int i = 0; i < node.State.StateSlot.Outputs[0].Links.Count; i++)
                    {
                        ISageNodeLink link = node.State.StateSlot.Outputs[0].Links[i];
                        if (
                            link.Target.Parent is SageBaseStateNodeSlot &&
                            link.Target.Parent.Parent is SageBaseStateNode
                            )
                        {
                            SageBaseStateNode state = link.Target.Parent.Parent as SageBaseStateNode;
                            // only add the state to the heap if its in cost is positive or 0
                            if (state.Tag == null && state.StateSlot.InCost >= 0)
                            {
                                SageStatePathfinderNode newNode = new SageStatePathfinderNode(state, node);
                                newNode.State.Tag = newNode;
                                heap.Add(newNode);
                            }
                        }
                    }
                }
            }

            // clear tags
            for (int i=0; i<graph.Nodes.Count; i++)
            {
                if (graph.Nodes[i] is SageBaseStateNode)
                {
                    (graph.Nodes[i] as SageBaseStateNode).Tag = null;
                }
            }

            if (heap.Count > 0 && heap.Peek().State == end)
            {
                // got the path!
                List<SageBaseStateNode> result = new List<SageBaseStateNode>(graph.Nodes.Count / 2);

                SageStatePathfinderNode node = heap.Pop();
                // Walks back through Previous and inserts at the front, giving start first and end
                // last. Start alone yields a one-item list when start equals end.
                while (node.Previous != null)
                {
                    result.Insert(0, node.State);
                    node = node.Previous;
                }
                result.Insert(0, node.State);

                return result;
            }

            return null;
        }
        #endregion
    }
}
