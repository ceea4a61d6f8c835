/*
 * Drives a set of float blend entries from two float inputs: a value and a multiplier. Whenever
 * either input changes, UpdateBlendOutputs scans the parent node's slots for entry slots and keeps
 * those whose [Min, Max] range holds the value. It writes each kept entry a weight on that entry's
 * first output, and writes zero to entries outside their range. One matching entry gets the whole
 * multiplier; several share a cross-fade set by how their ranges overlap.
 */
namespace SageInternal
{
    using UnityEngine;
    using System.Collections.Generic;
    
    public class SageFloatBlendControllerNodeSlot : SageBaseNodeSlot
    {
        //this type uses 2 inputs to drive the blending values.
        //the first input is the normalized value used to determine the blend value
        //the second input is a multiplier to multiply all blend value by.

        private List<SageFloatBlendEntryNodeSlot> m_oBlendingSlots = new List<SageFloatBlendEntryNodeSlot>(5);

        const int mc_nOutputBlendPortIndex = 0;

        /// <summary>
        /// The current blend value. PostInit sets it to negative infinity, so the first real input
        /// always differs from it and triggers an update.
        /// </summary>
        float m_fValue;
        /// <summary>
        /// Smallest Max and largest Min among the matching entries. UpdateBlendOutputs resets both
        /// before it rescans.
        /// </summary>
        float m_fCurrentBlendingMinOfMaxs;
        float m_fCurrentBlendingMaxOfMins = 1f;
        float m_fOutputMultiplier = 1f;

        public SageFloatBlendControllerNodeSlot()
        {
        }

        static private SageFloatBlendControllerNodeSlot Create(SageNodeSlotConfig nodeConfig)
        {
            return new SageFloatBlendControllerNodeSlot();
        }

        public static void Register()
        {
            SageFactory.RegisterNodeSlotType(SageNodeSlotType.FloatBlendController, new SageNodeSlotDefinition(new CreateNodeSlotDelegate(Create)));
        }

        override public SageNodeSlotType NodeSlotType { get { return SageNodeSlotType.FloatBlendController; } }

        override public void Init()
        {
            base.Init();
            SageFactory.CreateNodePort(this, SageNodePortType.Base, SageVariableType.Float, SageNodePortDirection.Input);
        }

        override public void PostInit()
        {
            base.PostInit();
            m_fValue = float.NegativeInfinity;
        }

        /// <summary>
        /// Brings the slot to the two float inputs that OnInputValueChanged reads by index: 0 is
        /// the blend value and 1 is the multiplier. The first check adds one input when none exist,
        /// and the second adds one when only one exists.
        /// </summary>
        override public void EnsureAllPortsCreated()
        {
            base.EnsureAllPortsCreated();

            if (Inputs.Count == 0)
            {
                SageFactory.CreateNodePort(this, SageNodePortType.Base, SageVariableType.Float, SageNodePortDirection.Input);
            }
            if (Inputs.Count == 1)
            {
                SageFactory.CreateNodePort(this, SageNodePortType.Base, SageVariableType.Float, SageNodePortDirection.Input);
            }

            //outputs will be created by the blend entry nodes this slot is attached to.
        }

        /// <summary>
        /// Scanning starts at index 1, which skips the first slot. SageFloatBlendNode.Init creates
        /// the controller before the entries.
        /// </summary>
        public void UpdateBlendOutputs()
        {
            m_fCurrentBlendingMinOfMaxs = 1f;
            m_fCurrentBlendingMaxOfMins = 0f;
            m_oBlendingSlots.Clear();

            //collect slots that alter outputs.
            for (int ii = 1; ii < Parent.Slots.Count; ii++)
            {
                if (Parent.Slots[ii] is SageFloatBlendEntryNodeSlot)
                {
                    SageFloatBlendEntryNodeSlot slot = Parent.Slots[ii] as SageFloatBlendEntryNodeSlot;

                    // Both bounds are inclusive, so a value on an edge that two entries share
                    // matches both of them.
                    if (m_fValue >= slot.Min && m_fValue <= slot.Max)
                    {
                        m_oBlendingSlots.Add(slot);

                        if (slot.Max < m_fCurrentBlendingMinOfMaxs)
                        {
                            m_fCurrentBlendingMinOfMaxs = slot.Max;
                        }
                        if (slot.Min > m_fCurrentBlendingMaxOfMins)
                        {
                            m_fCurrentBlendingMaxOfMins = slot.Min;
                        }
                    }
                    else if (slot.Outputs.Count > 0)
                    {
                        // Out-of-range entries get a plain zero; the multiplier does not apply to
                        // them.
                        slot.Outputs[0].Value = 0f;
                    }
                }
            }

            // The overlap width is zero or negative when the matches overlap. For example, entries
            // [0,0.6] and [0.4,1] with a value between 0.4 and 0.6 give MinOfMaxs 0.6 and
            // MaxOfMins 0.4, so the width is -0.2.
            float fCurrentBlendingMinMaxRange = m_fCurrentBlendingMaxOfMins - m_fCurrentBlendingMinOfMaxs;
            // Continuing that example, a value of 0.45 gives (0.45 - 0.6) / -0.2 = 0.75. Entries that
            // only meet at the value, such as [0,0.5] and [0.5,1] at 0.5, have no range and share it.
            float fBlendRatio = fCurrentBlendingMinMaxRange != 0f ? (m_fValue - m_fCurrentBlendingMinOfMaxs) / fCurrentBlendingMinMaxRange : 0.5f;

            // With no match, the loop below runs zero times, so only the zeroing above takes
            // effect. A single match takes the full multiplier.
            if (m_oBlendingSlots.Count == 1)
            {
                if (m_oBlendingSlots[0].Outputs.Count > 0)
                {
                    m_oBlendingSlots[0].Outputs[0].Value = 1f * m_fOutputMultiplier;
                }
            }
            //multiple blend entries
            else
            {
                for (int ii = 0; ii < m_oBlendingSlots.Count; ii++)
                {
                    float fMinBlendRatioValue = Mathf.Abs(m_oBlendingSlots[ii].Min - m_fCurrentBlendingMinOfMaxs);
                    float fMaxBlendRatioValue = Mathf.Abs(m_oBlendingSlots[ii].Max - m_fCurrentBlendingMaxOfMins);
                    // Compares the distance from the entry's Min to the smallest Max with the
                    // distance from its Max to the largest Min. In the example, [0.4,1] gives 0.2
                    // against 0.6, so at 0.45 it takes 1 - 0.75 = 0.25. [0,0.6] gives 0.6 against
                    // 0.2 and keeps 0.75.
                    bool bIsMinCloser = fMinBlendRatioValue < fMaxBlendRatioValue;

                    //invert the ration if value is closer to the min
                    float fBlendValue = bIsMinCloser ? 1f - fBlendRatio : fBlendRatio;
                    if (m_oBlendingSlots[ii].Outputs.Count > 0)
                    {
                        m_oBlendingSlots[ii].Outputs[0].Value = fBlendValue * m_fOutputMultiplier;
                    }
                }
            }
        }

        /// <summary>
        /// Input port 0 sets the blend value and port 1 sets the multiplier. The unboxing casts
        /// need value to be a boxed float. An unchanged value returns without recomputing.
        /// </summary>
        override public void OnInputValueChanged(ISageNodePort source, int portIndex, object value)
        {
            if (source != null && source.VariableType == SageVariableType.Float && portIndex == mc_nOutputBlendPortIndex)
            {
                float fNewValue = (float) value;

                if (fNewValue != m_fValue)
                {
                    m_fValue = fNewValue;
                    UpdateBlendOutputs();
                }
            }
            else if (source != null && source.VariableType == SageVariableType.Float && portIndex == mc_nOutputBlendPortIndex + 1)
            {
                float fNewValue = (float) value;
                if (fNewValue != m_fOutputMultiplier)
                {
                    m_fOutputMultiplier = fNewValue;
                    UpdateBlendOutputs();
                }
            }
        }
    }
}
