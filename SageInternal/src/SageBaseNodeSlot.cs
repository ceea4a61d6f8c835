using System.Collections.Generic;

namespace SageInternal
{
	/// <summary>
	/// Base for every node slot: its input and output ports, and the graph and library it works in.
	/// </summary>
	public abstract class SageBaseNodeSlot : ISageNodeSlot
	{
		private SageConfigDictionary m_oConfig = new SageConfigDictionary();
		private ISageEditorNodeSlot m_oEditor;
		private ISageNode m_oParent;
		private List<ISageNodePort> m_oInputs = new List<ISageNodePort>();
		private List<ISageNodePort> m_oOutputs = new List<ISageNodePort>();

		public SageConfigDictionary Config { get { return m_oConfig; } }
		public ISageEditorNodeSlot Editor { set { m_oEditor = value; } }
		public ISageNode Parent { get { return m_oParent; } set { m_oParent = value; } }
		public ISageGraph Graph { get { return m_oParent != null ? m_oParent.Parent : null; } }
		public ISageLibrary Library { get { return Graph != null ? Graph.Library : null; } }
		public List<ISageNodePort> Inputs { get { return m_oInputs; } }
		public List<ISageNodePort> Outputs { get { return m_oOutputs; } }

		public abstract SageNodeSlotType NodeSlotType { get; }

		/// <summary>
		/// Port configs apply in order to the ports the slot already has; any further ones create
		/// ports.
		/// </summary>
		public virtual void ReadFromConfig(SageNodeSlotConfig config)
		{
			m_oConfig = config.NodeSlotConfig;
			ReadPorts(config.NodePortInputs, m_oInputs, SageNodePortDirection.Input);
			ReadPorts(config.NodePortOutputs, m_oOutputs, SageNodePortDirection.Output);
		}

		private void ReadPorts(List<SageNodePortConfig> configs, List<ISageNodePort> ports, SageNodePortDirection direction)
		{
			for (int i = 0; i < configs.Count; i++)
			{
				ISageNodePort port = i < ports.Count ? ports[i] :
					SageFactory.CreateNodePort(this, SageNodePortType.Base, SageVariableType.None, direction);
				port.ReadFromConfig(configs[i]);
			}
		}

		public virtual void OnInputValueChanged(ISageNodePort source, int portIndex, object value)
		{
		}

		public virtual void Init()
		{
		}

		public virtual void PostInit()
		{
			for (int i = 0; i < m_oInputs.Count; i++)
				m_oInputs[i].PostInit();
			for (int i = 0; i < m_oOutputs.Count; i++)
				m_oOutputs[i].PostInit();
		}

		public virtual void EnsureAllPortsCreated()
		{
		}

		public virtual void OnGraphStatusChanged(SageStatus oldStatus, SageStatus newStatus)
		{
			for (int i = 0; i < m_oOutputs.Count; i++)
				m_oOutputs[i].OnGraphStatusChanged(oldStatus, newStatus);
		}

		/// <summary>
		/// A slot on its own runs nothing; slots that play something say so.
		/// </summary>
		public virtual bool IsActive()
		{
			return false;
		}

		public virtual void Update(float deltaTime)
		{
		}

		public bool AddPort(ISageNodePort port)
		{
			List<ISageNodePort> ports = port.PortDirection == SageNodePortDirection.Input ? m_oInputs : m_oOutputs;
			if (ports.Contains(port))
				return false;
			ports.Add(port);
			port.Parent = this;
			return true;
		}
	}
}
