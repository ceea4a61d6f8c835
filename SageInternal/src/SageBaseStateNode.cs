/*
 * Base for state-graph nodes that adds a name read from config, an arbitrary tag object, and typed
 * access to the node's first slot.
 */
using UnityEngine;

namespace SageInternal
{
	public abstract class SageBaseStateNode : SageBaseNode
	{
		private object m_oTag = null;
		private string m_szName = "Default";

		#region Public
		public string Name
		{
			get { return m_szName; }
			set { m_szName = value; }
		}

		public object Tag
		{
			get { return m_oTag; }
			set { m_oTag = value; }
		}

		public SageBaseStateNodeSlot StateSlot
		{
			get
			{
				// Only the first slot is checked. If it is missing or is another slot type, null
				// is returned.
				if (Slots.Count > 0 && Slots[0] is SageBaseStateNodeSlot)
					return Slots[0] as SageBaseStateNodeSlot;
				return null;
			}
		}

		public override void Update(float deltaTime)
		{
			base.Update(deltaTime);
		}

		public override void ReadFromConfig(SageNodeConfig config)
		{
			base.ReadFromConfig(config);

			// Name keeps its current value ("Default" unless set earlier) when the config has no
			// Name entry.
			Name = Config.Strings.Get("Name", Name);
		}
		#endregion
	}
}
