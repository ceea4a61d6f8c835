using System;
using System.Collections.Generic;

namespace SageInternal
{
	/// <summary>
	/// An input or output of a slot. Setting an output's Value hands it along each link; an input
	/// that receives one tells its slot through OnInputValueChanged.
	/// </summary>
	public class SageNodePort : ISageNodePort
	{
		private SageConfigDictionary m_oConfig = new SageConfigDictionary();
		private Guid m_oGuid = Guid.NewGuid();
		private ISageNodeSlot m_oParent;
		private SageNodePortType m_ePortType;
		private SageNodePortDirection m_eDirection;
		private SageVariableType m_eVariableType;
		private bool m_bNeverLinked;
		private object m_oValue;
		private List<ISageNodeLink> m_oLinks = new List<ISageNodeLink>();
		private List<string> m_oLinkGuids = new List<string>();

		public SageNodePort(SageNodePortType portType, SageVariableType variableType, SageNodePortDirection direction, bool neverLinked)
		{
			m_ePortType = portType;
			m_eVariableType = variableType;
			m_eDirection = direction;
			m_bNeverLinked = neverLinked;
		}

		public SageConfigDictionary Config { get { return m_oConfig; } }
		public Guid Guid { get { return m_oGuid; } }
		public ISageNodeSlot Parent { get { return m_oParent; } set { m_oParent = value; } }
		public SageNodePortType PortType { get { return m_ePortType; } }
		public SageNodePortDirection PortDirection { get { return m_eDirection; } }
		public SageVariableType VariableType { get { return m_eVariableType; } }
		public List<ISageNodeLink> Links { get { return m_oLinks; } }

		/// <summary>
		/// The Guids of the ports this one is linked to, as the config saved them.
		/// </summary>
		public List<string> LinkGuids { get { return m_oLinkGuids; } }

		public object Value
		{
			get { return m_oValue; }
			set
			{
				m_oValue = value;
				if (m_eDirection == SageNodePortDirection.Output)
				{
					for (int i = 0; i < m_oLinks.Count; i++)
						m_oLinks[i].SetValue(this, value);
				}
			}
		}

		/// <summary>
		/// A value arriving over a link from the source port.
		/// </summary>
		public void Receive(ISageNodePort source, object value)
		{
			m_oValue = value;
			if (m_eDirection == SageNodePortDirection.Input && m_oParent != null)
				m_oParent.OnInputValueChanged(source, m_oParent.Inputs.IndexOf(this), value);
		}

		public void ReadFromConfig(SageNodePortConfig config)
		{
			m_oConfig = config.NodePortConfig;
			m_oGuid = new Guid(Config.Strings.Get("Guid", m_oGuid.ToString()));
			m_eVariableType = (SageVariableType)Config.Ints.Get("VariableType", (int)m_eVariableType);
			m_oLinkGuids = config.NodePortLinkGuids;
		}

		/// <summary>
		/// Only an output to an input of the same variable type, once, and never a port marked as
		/// never linked.
		/// </summary>
		public bool CanLink(ISageNodePort target)
		{
			return target != null && target.PortDirection != m_eDirection && target.VariableType == m_eVariableType &&
				!m_bNeverLinked && !(target is SageNodePort && ((SageNodePort)target).m_bNeverLinked) && GetLink(target) == null;
		}

		public bool AddLink(ISageNodeLink link)
		{
			if (m_oLinks.Contains(link))
				return false;
			m_oLinks.Add(link);
			return true;
		}

		public ISageNodeLink GetLink(ISageNodePort target)
		{
			for (int i = 0; i < m_oLinks.Count; i++)
			{
				if (m_oLinks[i].Source == target || m_oLinks[i].Target == target)
					return m_oLinks[i];
			}
			return null;
		}

		public void Init()
		{
			if (m_eDirection == SageNodePortDirection.Output)
			{
				for (int i = 0; i < m_oLinks.Count; i++)
					m_oLinks[i].Init();
			}
		}

		public void PostInit()
		{
			if (m_eDirection == SageNodePortDirection.Output)
			{
				for (int i = 0; i < m_oLinks.Count; i++)
					m_oLinks[i].PostInit();
			}
		}

		public void OnGraphStatusChanged(SageStatus oldStatus, SageStatus newStatus)
		{
			if (m_eDirection == SageNodePortDirection.Output)
			{
				for (int i = 0; i < m_oLinks.Count; i++)
					m_oLinks[i].OnGraphStatusChanged(oldStatus, newStatus);
			}
		}

		public bool IsActive()
		{
			return m_oParent != null && m_oParent.IsActive();
		}
	}
}
