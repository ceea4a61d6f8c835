namespace SageInternal
{
	/// <summary>
	/// Joins an output port (Source) to an input port (Target) and carries values between them.
	/// </summary>
	public class SageNodeLink : ISageNodeLink
	{
		private SageNodePort m_oSource;
		private SageNodePort m_oTarget;
		private object m_oValue;

		public SageNodeLink(SageNodePort source, SageNodePort target)
		{
			m_oSource = source;
			m_oTarget = target;
		}

		public ISageNodePort Source { get { return m_oSource; } }
		public ISageNodePort Target { get { return m_oTarget; } }
		public object Value { get { return m_oValue; } }

		/// <summary>
		/// The value goes to the other end from the origin; false when the origin is neither end.
		/// </summary>
		public bool SetValue(ISageNodePort origin, object value)
		{
			m_oValue = value;
			if (origin == m_oSource)
				m_oTarget.Receive(m_oSource, value);
			else if (origin == m_oTarget)
				m_oSource.Receive(m_oTarget, value);
			else
				return false;
			return true;
		}

		public void Init()
		{
		}

		/// <summary>
		/// A value the source already held before the link was made reaches the target now.
		/// </summary>
		public void PostInit()
		{
			if (m_oSource.Value != null)
				SetValue(m_oSource, m_oSource.Value);
		}

		public void OnGraphStatusChanged(SageStatus oldStatus, SageStatus newStatus)
		{
		}

		public bool IsActive()
		{
			return m_oSource.IsActive() || m_oTarget.IsActive();
		}
	}
}
