/*
 * Keeps one float of a library in range and reports its changes. ReadFromConfig fills the fields
 * from the variable's own config dictionary, then Init clamps the default into range and makes it
 * current. The library then calls Update every frame to step toward a pending target. Every change
 * of the current value goes through SetCurrent, so OnChanged is raised once per real change and
 * never for a repeat.
 */
using System;
using UnityEngine;

namespace SageInternal
{
	/// <summary>
	/// A float between Min and Max. With LimitChange a new value becomes the target, which Value
	/// moves towards in Update at IncreaseRate or DecreaseRate per second; CommitChange jumps there
	/// at once. OnChanged is raised whenever Value changes.
	/// </summary>
	public class SageFloatVariable : ISageFloatVariable
	{
		private SageConfigDictionary m_oConfig = new SageConfigDictionary();
		/// <summary>
		/// Each instance starts with a fresh Guid, which the config's "Guid" string replaces when
		/// there is one. A string that is not a Guid makes the Guid constructor throw.
		/// </summary>
		private Guid m_oGuid = Guid.NewGuid();
		private string m_szName = "Default";
		private ISageLibrary m_oParent;
		private float m_fMin = 0.0f;
		private float m_fMax = 1.0f;
		private float m_fDefaultValue = 0.0f;
		private float m_fValue = 0.0f;
		private float m_fTargetValue = 0.0f;
		private bool m_bLimitChange = false;
		private float m_fIncreaseRate = 1.0f;
		private float m_fDecreaseRate = 1.0f;
		/// <summary>
		/// True while Value still lags TargetValue under LimitChange. Update clears it on reaching
		/// the target, and so does CommitChange.
		/// </summary>
		private bool m_bChangeActive = false;

		public SageFloatVariable()
		{
		}

		public event OnSageVariableChangedDelegate OnChanged;

		public SageConfigDictionary Config { get { return m_oConfig; } }
		public Guid Guid { get { return m_oGuid; } }
		public string Name { get { return m_szName; } }
		public ISageLibrary Parent { set { m_oParent = value; } }
		public virtual SageVariableType VariableType { get { return SageVariableType.Float; } }

		public float Min { get { return m_fMin; } set { m_fMin = value; } }
		public float Max { get { return m_fMax; } set { m_fMax = value; } }
		public float DefaultValue { get { return m_fDefaultValue; } set { m_fDefaultValue = value; } }
		public float TargetValue { get { return m_fTargetValue; } }
		public bool LimitChange { get { return m_bLimitChange; } }
		public float IncreaseRate { get { return m_fIncreaseRate; } }
		public float DecreaseRate { get { return m_fDecreaseRate; } }
		public bool ChangeActive { get { return m_bChangeActive; } }

		/// <summary>
		/// Kept within Min and Max. Under LimitChange, setting only moves the target.
		/// </summary>
		public float Value
		{
			get { return m_fValue; }
			set
			{
				// With Min 0 and Max 1, setting 1.5 makes the target 1. Under LimitChange, setting
				// the current value again clears ChangeActive and halts a move in progress.
				m_fTargetValue = Mathf.Clamp(value, m_fMin, m_fMax);
				if (m_bLimitChange)
					m_bChangeActive = m_fTargetValue != m_fValue;
				else
					SetCurrent(m_fTargetValue);
			}
		}

		/// <summary>
		/// Where Value lies between Min and Max, 0 to 1.
		/// </summary>
		public float NormalizedValue
		{
			// With Min 2, Max 6 and Value 3 this gives 0.25. When Max is not above Min the result
			// is 0, which avoids dividing by zero or by a negative span.
			get { return m_fMax > m_fMin ? (m_fValue - m_fMin) / (m_fMax - m_fMin) : 0.0f; }
		}

		public void CommitChange()
		{
			m_bChangeActive = false;
			SetCurrent(m_fTargetValue);
		}

		private void SetCurrent(float value)
		{
			if (value != m_fValue)
			{
				m_fValue = value;
				if (OnChanged != null)
					OnChanged(VariableType, m_fValue);
			}
		}

		public virtual void ReadFromConfig(SageVariableConfig config)
		{
			m_oConfig = config.VariableConfig;
			// Each lookup falls back to the field's current value, so a missing key keeps the
			// default. Value is not clamped again here, so Init must follow.
			m_oGuid = new Guid(Config.Strings.Get("Guid", m_oGuid.ToString()));
			m_szName = Config.Strings.Get("Name", m_szName);
			m_fMin = Config.Floats.Get("Min", m_fMin);
			m_fMax = Config.Floats.Get("Max", m_fMax);
			m_fDefaultValue = Config.Floats.Get("DefaultValue", m_fDefaultValue);
			m_bLimitChange = Config.Bools.Get("LimitChange", m_bLimitChange);
			m_fIncreaseRate = Config.Floats.Get("IncreaseRate", m_fIncreaseRate);
			m_fDecreaseRate = Config.Floats.Get("DecreaseRate", m_fDecreaseRate);
		}

		/// <summary>
		/// Starts at the default value.
		/// </summary>
		public virtual void Init()
		{
			m_bChangeActive = false;
			m_fTargetValue = Mathf.Clamp(m_fDefaultValue, m_fMin, m_fMax);
			SetCurrent(m_fTargetValue);
		}

		public virtual void PostInit()
		{
		}

		public virtual void Update(float deltaTime)
		{
			if (m_bChangeActive)
			{
				// With Value 0, target 1, IncreaseRate 2 and deltaTime 0.1, Value becomes 0.2.
				// MoveTowards never passes the target, so the last step lands on it exactly.
				float rate = m_fTargetValue > m_fValue ? m_fIncreaseRate : m_fDecreaseRate;
				float value = Mathf.MoveTowards(m_fValue, m_fTargetValue, rate * deltaTime);
				// Cleared before SetCurrent so that OnChanged handlers already see the move as
				// finished.
				m_bChangeActive = value != m_fTargetValue;
				SetCurrent(value);
			}
		}
	}
}
