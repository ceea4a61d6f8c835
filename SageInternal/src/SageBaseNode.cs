using System;
using System.Collections.Generic;

namespace SageInternal
{
	/// <summary>
	/// Base for every node: it owns its slots and passes the graph's calls on to them. Init is where
	/// a node type creates its own slots.
	/// </summary>
	public abstract class SageBaseNode : ISageNode
	{
		private SageConfigDictionary m_oConfig = new SageConfigDictionary();
		private ISageEditorNode m_oEditor;
		private Guid m_oGuid = Guid.NewGuid();
		private ISageGraph m_oParent;
		private List<ISageNodeSlot> m_oSlots = new List<ISageNodeSlot>();

		public SageConfigDictionary Config { get { return m_oConfig; } }
		public Guid Guid { get { return m_oGuid; } }
		public ISageEditorNode Editor { set { m_oEditor = value; } }
		public ISageGraph Parent { get { return m_oParent; } set { m_oParent = value; } }
		public List<ISageNodeSlot> Slots { get { return m_oSlots; } }

		public abstract SageNodeType NodeType { get; }

		/// <summary>
		/// Slot configs apply in order to the slots the node made in Init; any further ones create
		/// slots of the type they name.
		/// </summary>
		public virtual void ReadFromConfig(SageNodeConfig config)
		{
			m_oConfig = config.NodeConfig;
			m_oGuid = new Guid(Config.Strings.Get("Guid", m_oGuid.ToString()));
			for (int i = 0; i < config.NodeSlotConfigs.Count; i++)
			{
				SageNodeSlotConfig slotConfig = config.NodeSlotConfigs[i];
				ISageNodeSlot slot = i < m_oSlots.Count ? m_oSlots[i] :
					SageFactory.CreateNodeSlot(this, (SageNodeSlotType)slotConfig.NodeSlotConfig.Ints.Get("NodeSlotType", (int)SageNodeSlotType.Base));
				slot.ReadFromConfig(slotConfig);
				slot.EnsureAllPortsCreated();
			}
		}

		public bool AddSlot(ISageNodeSlot slot)
		{
			if (m_oSlots.Contains(slot))
				return false;
			m_oSlots.Add(slot);
			return true;
		}

		public bool RemoveSlot(ISageNodeSlot slot)
		{
			return m_oSlots.Remove(slot);
		}

		public virtual void Init()
		{
		}

		public virtual void PostInit()
		{
			for (int i = 0; i < m_oSlots.Count; i++)
				m_oSlots[i].PostInit();
		}

		public virtual void OnGraphStatusChanged(SageStatus oldStatus, SageStatus newStatus)
		{
			for (int i = 0; i < m_oSlots.Count; i++)
				m_oSlots[i].OnGraphStatusChanged(oldStatus, newStatus);
		}

		public virtual bool IsActive()
		{
			for (int i = 0; i < m_oSlots.Count; i++)
			{
				if (m_oSlots[i].IsActive())
					return true;
			}
			return false;
		}

		public virtual void Update(float deltaTime)
		{
			for (int i = 0; i < m_oSlots.Count; i++)
				m_oSlots[i].Update(deltaTime);
		}
	}
}
