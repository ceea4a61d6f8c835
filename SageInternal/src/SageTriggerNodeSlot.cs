/*
 * Holds a trigger name and a force-transition flag, both read from config, and makes sure the slot
 * has an untyped output port. Register maps the Trigger slot type to a creator that ignores its
 * config argument. The properties only expose the values that ReadFromConfig last stored.
 */
using UnityEngine;

namespace SageInternal
{
    /// <summary>
    /// Broadcasts a trigger signal to the current active state in the graph. The signal only propagates
    /// to other graph state graphs, and is not linked.
    /// </summary>
    public class SageTriggerNodeSlot : SageBaseNodeSlot
    {
        #region Constructors
        public SageTriggerNodeSlot()
        {
        }
        #endregion
        #region Factory Methods

        static private SageTriggerNodeSlot Create(SageNodeSlotConfig nodeConfig)
        {
            return new SageTriggerNodeSlot();
        }

        static public void Register()
        {
            SageFactory.RegisterNodeSlotType(SageNodeSlotType.Trigger, new SageNodeSlotDefinition(new CreateNodeSlotDelegate(Create)));
        }

        #endregion
        #region Data
        /// <summary>
        /// Stays false unless the config sets it.
        /// </summary>
        private bool m_bForceTransition;
        /// <summary>
        /// Kept as the name whenever the config has no TriggerName entry.
        /// </summary>
        private string m_szTriggerName = "TriggerName";
        #endregion
        #region Properties
        public string TriggerName
        {
            get
            {
                return m_szTriggerName;
            }
        }

        public bool ForceTransition
        {
            get
            {
                return m_bForceTransition;
            }
        }
        #endregion
        #region ISageNodeSlot
        public override SageNodeSlotType NodeSlotType
        {
            get
            {
                return SageNodeSlotType.Trigger;
            }
        }

        public override void EnsureAllPortsCreated()
        {
            base.EnsureAllPortsCreated();

            // create missing default outputs
            if (Outputs.Count == 0)
            {
                // The output is added only when none exist, so repeated calls never add a second
                // one.
                SageFactory.CreateNodePort(this, SageNodePortType.Base, SageVariableType.None, true, SageNodePortDirection.Output);
            }
        }

        public override void ReadFromConfig(SageNodeSlotConfig config)
        {
            base.ReadFromConfig(config);

            // The current values serve as defaults, so absent keys leave both fields unchanged.
            m_szTriggerName = Config.Strings.Get("TriggerName", m_szTriggerName);
            m_bForceTransition = Config.Bools.Get("ForceTransition", m_bForceTransition);
        }
        #endregion
    }
}
