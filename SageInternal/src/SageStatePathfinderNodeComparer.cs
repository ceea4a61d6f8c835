/*
 * Orders pathfinder nodes by accumulated Cost, with the lower cost comparing as smaller, for the
 * pathfinder's heap.
 */
using System;
using System.Collections.Generic;

namespace SageInternal
{
    /// <summary>
    /// Comparer for the state pathfinder nodes
    /// </summary>
    public class SageStatePathfinderNodeComparer : IComparer<SageStatePathfinderNode>
    {
        #region Methods
        public int Compare(SageStatePathfinderNode x, SageStatePathfinderNode y)
        {
            return x.Cost.CompareTo(y.Cost);
        }
        #endregion
    }
}
