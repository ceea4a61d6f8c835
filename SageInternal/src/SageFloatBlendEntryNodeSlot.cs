/*
 * Holds one blend entry: a [Min, Max] range that defaults to [0,1], plus one float output. The
 * blend controller in the same node writes this entry's weight to that output. Each setter keeps
 * Min at or below Max by clamping the value being set against the other bound.
 */
namespace SageInternal
{
    public class SageFloatBlendEntryNodeSlot : SageBaseNodeSlot
    {
        float m_fMin;
        float m_fMax = 1f;

        public SageFloatBlendEntryNodeSlot()
        {
        }

        static private SageFloatBlendEntryNodeSlot Create(SageNodeSlotConfig nodeConfig)
        {
            return new SageFloatBlendEntryNodeSlot();
        }

        public static void Register()
        {
            SageFactory.RegisterNodeSlotType(SageNodeSlotType.FloatBlendEntry, new SageNodeSlotDefinition(new CreateNodeSlotDelegate(Create)));
        }

        public float Min
        {
            get { return m_fMin; }
            // Setting Min above Max clamps Min to Max and leaves Max as it is. For example, [0,1]
            // with Min = 2 becomes [1,1].
            set { 
                if (m_fMin != value)
                {
                    m_fMin = value;
                    if (m_fMin > m_fMax)
                    {
                        m_fMin = m_fMax;
                    }
                }
            }
        }

        public float Max
        {
            get { return m_fMax; }
            // Likewise, setting Max below Min raises Max to Min. For example, [0.5,1] with Max =
            // 0.2 becomes [0.5,0.5].
            set
            {
                if (m_fMax != value)
                {
                    m_fMax = value;
                    if (m_fMax < m_fMin)
                    {
                        m_fMax = m_fMin;
                    }
                }

            }
        }

        override public SageNodeSlotType NodeSlotType { get { return SageNodeSlotType.FloatBlendEntry; } }

        override public void Init()
        {
            base.Init();
            SageFactory.CreateNodePort(this, SageNodePortType.Base, SageVariableType.Float, SageNodePortDirection.Output);
        }

        override public void EnsureAllPortsCreated()
        {
            base.EnsureAllPortsCreated();
            // Adds the float output that the controller writes to, but only when the slot has no
            // outputs yet.
            if (Outputs.Count == 0)
            {
                SageFactory.CreateNodePort(this, SageNodePortType.Base, SageVariableType.Float, SageNodePortDirection.Output);
            }
        }

        override public void ReadFromConfig(SageNodeSlotConfig config)
        {
            base.ReadFromConfig(config);
            // Min is read into its field, so the default Max of 1 does not clamp it, and Max is then
            // kept at or above it. A config of Min 2, Max 3 yields [2,3].
            m_fMin = Config.Floats.Get("Min", Min);
            Max = Config.Floats.Get("Max", Max);
        }
    }
}
