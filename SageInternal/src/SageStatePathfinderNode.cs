/*
 * Records one step of a path search: the state reached, the step it came from, and the accumulated
 * cost. Following Previous back to the node with no predecessor gives the path in reverse, which
 * is how SageStatePathfinder.GetPath builds its result.
 */
using UnityEngine;

namespace SageInternal
{
    /// <summary>
    /// Node for the state pathfinder
    /// </summary>
    public class SageStatePathfinderNode
    {
        #region Constructors

        public SageStatePathfinderNode(SageBaseStateNode state, SageStatePathfinderNode previous)
        {
            m_oState = state;
            m_oPrevious = previous;
            if (m_oState != null && m_oPrevious != null)
            {
                // The start node has no previous step and keeps cost 0. For example, reaching B
                // with InCost 1 and then C with InCost 0.5 gives C a cost of 1.5.
                m_fCost = m_oPrevious.Cost + state.StateSlot.InCost;
            }
        }
        #endregion
        #region Data
        private SageBaseStateNode m_oState;
        private SageStatePathfinderNode m_oPrevious;
        private float m_fCost = 0.0f;
		#endregion
		
        #region Properties
        public SageBaseStateNode State
        {
            get
            {
                return m_oState;
            }
        }

        public SageStatePathfinderNode Previous
        {
            get
            {
                return m_oPrevious;
            }
        }

        public float Cost
        {
            get
            {
                return m_fCost;
            }
        }
        #endregion
    }
}
