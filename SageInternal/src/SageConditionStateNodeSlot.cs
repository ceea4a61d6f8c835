/*
 * Implements a state-graph slot that watches a float variable and tests it against one or two
 * thresholds. When the result turns from false to true, it moves the graph to the linked state
 * with the lowest non-negative cost. ReadFromConfig loads the comparison settings and finds the
 * variable by Guid in the Library. The FloatVariable setter and graph status changes subscribe or
 * unsubscribe OnVariableChanged. Each change runs UpdateCondition, which stores the result and
 * flags the rising edge; Update consumes that flag, applies a cooldown and forces or transitions
 * the state.
 */
using System;
using UnityEngine;

namespace SageInternal
{
	public class SageConditionStateNodeSlot : SageBaseStateNodeSlot
	{
		/// <summary>
		/// Applied as "current value OP threshold"; for example, Less with threshold 5 is satisfied
		/// by 4 and not by 5.
		/// </summary>
		public enum SageConditionType
		{
			Less,
			LessEqual,
			Greater,
			GreaterEqual,
			Equal,
			NotEqual
		}

		/// <summary>
		/// DoNothing still keeps ConditionSatisfied and InCost current, but never arms the edge
		/// flag, so Update never changes state.
		/// </summary>
		public enum SageConditionReaction
		{
			DoNothing,
			Transisiton
		}

		/// <summary>
		/// Decides how the second test combines with the first; the second test runs only when its
		/// result can change the outcome.
		/// </summary>
		public enum SageConditionCompoundType
		{
			And,
			Or
		}

		private SageConditionType m_eConditionType = SageConditionType.Equal;
		private SageConditionReaction m_eConditionReaction = SageConditionReaction.Transisiton;
		private float m_fConditionValue;
		
		/// <summary>
		/// The second-condition settings are consulted by UpdateCondition only when this flag is
		/// set.
		/// </summary>
		private bool m_bCondition2Enabled = false;
		private SageConditionCompoundType m_eCondition2CompoundType = SageConditionCompoundType.And;
		private SageConditionType m_eCondition2Type = SageConditionType.Equal;
		private SageConditionReaction m_eCondition2Reaction = SageConditionReaction.Transisiton;
		private float m_fCondition2Value;
		
		// Runtime
		private float m_fCurrentValue;
		private bool m_bConditionSatisfied;
		private bool m_bReactionActive;
		/// <summary>
		/// Seconds left before another transition may fire. Update counts it down by deltaTime and
		/// sets it to 0.1 after each attempt, so it can dip below zero.
		/// </summary>
		private float m_fReactionCooldown;
		/// <summary>
		/// Set by UpdateCondition on a false-to-true change and cleared by Update even when the
		/// cooldown blocks the transition, so an edge arriving inside the cooldown is dropped
		/// rather than delayed.
		/// </summary>
		private bool m_bConditionJustSatisfied = false;
		private ISageFloatVariable m_oFloatVariable;
		private OnSageVariableChangedDelegate m_oOnChangedDelegate;
		/// <summary>
		/// Kept apart from the variable so ReadFromConfig can fall back to the previous Guid when
		/// the config has no "VariableGuid" entry.
		/// </summary>
		private Guid m_oFloatVariableGuid = Guid.Empty;
		
		public bool ConditionSatisfied
		{
			get { return m_bConditionSatisfied; }
		}

		public bool ReactionActive
		{
			// With no incoming links the slot acts as a free-standing trigger, active whenever its
			// reaction is Transisiton. The exception is when its single outgoing link already
			// targets the current state, which stops it re-forcing a running state. With incoming
			// links, the flag set through the setter is returned.
			get
			{
				if(Inputs.Count > 0 && Inputs[0].Links.Count == 0)
				{
					if(Graph != null && Graph is SageStateGraph && Outputs.Count > 0 && Outputs[0].Links.Count == 1 && Outputs[0].Links[0].Target.Parent == ((SageStateGraph)Graph).CurrentStateSlot)
					{
						return false;
					}
					return m_eConditionReaction == SageConditionReaction.Transisiton;
				}
				return m_bReactionActive;
			}
			set
			{
				m_bReactionActive = value;
			}
		}

		public ISageFloatVariable FloatVariable
		{
			set
			{
				// Assigning the same instance does nothing; a different one is unsubscribed before
				// the new one is subscribed, and null simply detaches.
				if (m_oFloatVariable != value)
				{
					if (m_oFloatVariable != null)
					{
						DestroyDelegate();
						m_oFloatVariable = null;
						m_oFloatVariableGuid = Guid.Empty;
					}
					
					m_oFloatVariable = value;
					
					if(m_oFloatVariable != null)
					{
						m_oFloatVariableGuid = m_oFloatVariable.Guid;
						CreateDelegate();
					}
				}
			}
		}

		protected void CreateDelegate()
		{
			// Clearing first means a repeated call never subscribes twice. Subscription happens
			// only while a graph exists and is not Stopped, and the condition is evaluated at once
			// so it reflects the current value.
			DestroyDelegate();
			
			if (m_oFloatVariable != null && m_oOnChangedDelegate == null && Graph != null && Graph.Status != SageStatus.Stopped)
			{
				m_oOnChangedDelegate = OnVariableChanged;
				m_oFloatVariable.OnChanged += m_oOnChangedDelegate;

				UpdateCondition(m_oFloatVariable.Value);
			}
		}

		protected void DestroyDelegate()
		{
			if (m_oFloatVariable != null && m_oOnChangedDelegate != null)
			{
				m_oFloatVariable.OnChanged -= m_oOnChangedDelegate;
				m_oOnChangedDelegate = null;
			}
		}

		public void OnVariableChanged(SageVariableType variableType, object value)
		{
			// Reads the variable's own Value instead of the boxed argument, so the comparison
			// always uses a float.
			if(Graph.Status != SageStatus.Stopped && m_oFloatVariable != null)
			{
				UpdateCondition(m_oFloatVariable.Value);
			}
		}

		public override bool IsFinished { get { return true; } }
		public override SageStatus Status { get { return SageStatus.Stopped; } }

		public override WrapMode WrapMode { get { return WrapMode.Default; } }

		public override float InTime
		{
			get { return 0f; }
		}

		public override float OutTime
		{
			get { return 0f; }
		}

		public override float InCost
		{
			get
			{
				// A negative cost marks this slot as not enterable; the target selection in Update
				// skips slots whose InCost is below zero.
				if (!m_bConditionSatisfied)
				{
					return -1f;
				}
				return 0f;
			}
		}

		public override SageNodeSlotType NodeSlotType { get { return SageNodeSlotType.ConditionState; }}
		
		public override void Start(float startTime)
		{
			base.Start(startTime);
		}

		public override void Stop(float stopTime)
		{
			base.Stop(stopTime);
		}

		public override void SetTargetInputWeight(float targetInputWeight, float fullTransitionTime)
		{
		}

		public override void EnsureAllPortsCreated()
		{
			base.EnsureAllPortsCreated();			
			// Update and ReactionActive index Inputs[0] and Outputs[0], so exactly these base
			// ports must exist.
			if (Inputs.Count == 0)
			{
				SageFactory.CreateNodePort(this, SageNodePortType.Base, SageVariableType.None, SageNodePortDirection.Input);
			}
			
			if (Outputs.Count == 0)
			{
				SageFactory.CreateNodePort(this, SageNodePortType.Base, SageVariableType.None, SageNodePortDirection.Output);
			}
		}

		private static SageConditionStateNodeSlot Create(SageNodeSlotConfig nodeConfig)
		{
			return new SageConditionStateNodeSlot();
		}

		/// <summary>
		/// The factory can build ConditionState slots only after this registration.
		/// </summary>
		public static void Register()
		{
			SageFactory.RegisterNodeSlotType(SageNodeSlotType.ConditionState, new SageNodeSlotDefinition(Create));
		}

		public override void PostInit()
		{
			base.PostInit();
			
			if (Graph.Status != SageStatus.Stopped && m_oFloatVariable != null)
			{
				UpdateCondition(m_oFloatVariable.Value);
			}
		}

		public override bool IsActive()
		{
			return base.IsActive();
		}

		public override void OnGraphStatusChanged(SageStatus oldStatus, SageStatus newStatus)
		{
			base.OnGraphStatusChanged(oldStatus, newStatus);

			// Subscription follows the graph lifecycle, so a stopped graph receives no variable
			// callbacks.
			if(newStatus == SageStatus.Starting || newStatus == SageStatus.Active)
			{
				if (m_oOnChangedDelegate == null)
				{
					CreateDelegate();
				}
			}
			else if (newStatus == SageStatus.Stopped)
			{
				DestroyDelegate();
			}
		}
		
		public override void Update(float deltaTime)
		{
			base.Update(deltaTime);
			
			if(m_fReactionCooldown > 0f) m_fReactionCooldown -= deltaTime;
			
			if (m_bConditionSatisfied && m_bConditionJustSatisfied && ReactionActive && m_eConditionReaction == SageConditionReaction.Transisiton)					
			{
				m_bConditionJustSatisfied = false;
				if(m_fReactionCooldown <= 0f)
				{
					m_bReactionActive = false;
					m_fReactionCooldown = 0.1f;
					// Picks the linked state slot with the lowest non-negative InCost, and ties
					// keep the earlier link; for costs -1, 2, 0 the third link wins.
					float inCost = float.MaxValue;
					SageBaseStateNode nextNode = null;

					for(int i = 0; i < Outputs[0].Links.Count; i++)
					{
						ISageNodeLink link = Outputs[0].Links[i];
						
						if(link.Target.Parent is SageBaseStateNodeSlot && link.Target.Parent.Parent is SageBaseStateNode)
						{
							SageBaseStateNodeSlot stateNodeSlot = link.Target.Parent as SageBaseStateNodeSlot;
							SageBaseStateNode stateNode = link.Target.Parent.Parent as SageBaseStateNode;
	
							if(stateNodeSlot.InCost >= 0 && stateNodeSlot.InCost < inCost)
							{
								inCost = stateNodeSlot.InCost;
								nextNode = stateNode;
							}
						}
					}
					
					if(nextNode != null && Graph != null && Graph is ISageStateGraph)
					{
						// An unlinked input means a global trigger, which jumps directly through
						// ForceState starting at the target's InTime; otherwise a normal
						// transition is requested.
						if(Inputs.Count > 0 && Inputs[0].Links.Count == 0)
						{
							((SageStateGraph)Graph).ForceState(nextNode, nextNode.StateSlot.InTime);
						}
						else
						{
							((SageStateGraph)Graph).TransitionToState(nextNode);
						}
					}
				}
			}
		}
		
		public void UpdateCondition()
		{
			if (m_oFloatVariable != null)
			{
				UpdateCondition(m_oFloatVariable.Value);
			}
		}

		/// <summary>
		/// For example, with first Greater 0, second Less 10 and And: the value 5 passes both
		/// tests, while -1 fails the first and skips the second. With Or, a failing first test
		/// leaves the second to decide alone.
		/// </summary>
		public void UpdateCondition(float value)
		{
			m_fCurrentValue = value;
			
			if (m_oFloatVariable != null)
			{
				bool lastValue = m_bConditionSatisfied;
				
				switch(m_eConditionType)
				{
					case SageConditionType.Less:
					{
						m_bConditionSatisfied = m_fCurrentValue < m_fConditionValue;
						break;
					}
					case SageConditionType.LessEqual:
					{
						m_bConditionSatisfied = m_fCurrentValue <= m_fConditionValue;
						break;
					}
					case SageConditionType.Greater:
					{
						m_bConditionSatisfied = m_fCurrentValue > m_fConditionValue;
						break;
					}
					case SageConditionType.GreaterEqual:
					{
						m_bConditionSatisfied = m_fCurrentValue >= m_fConditionValue;
						break;
					}
					case SageConditionType.Equal:
					{
						m_bConditionSatisfied = m_fCurrentValue == m_fConditionValue;
						break;
					}
					case SageConditionType.NotEqual:
					{
						m_bConditionSatisfied = m_fCurrentValue != m_fConditionValue;
						break;
					}
				}
				
				if(m_bCondition2Enabled)
				{
					// Don't check second condition for And if already false or for Or if already true
					if( (m_bConditionSatisfied && m_eCondition2CompoundType == SageConditionCompoundType.And) ||
						(!m_bConditionSatisfied && m_eCondition2CompoundType == SageConditionCompoundType.Or))
					{
						switch(m_eCondition2Type)
						{
							case SageConditionType.Less:
							{
								m_bConditionSatisfied = m_fCurrentValue < m_fCondition2Value;
								break;
							}
							case SageConditionType.LessEqual:
							{
								m_bConditionSatisfied = m_fCurrentValue <= m_fCondition2Value;
								break;
							}
							case SageConditionType.Greater:
							{
								m_bConditionSatisfied = m_fCurrentValue > m_fCondition2Value;
								break;
							}
							case SageConditionType.GreaterEqual:
							{
								m_bConditionSatisfied = m_fCurrentValue >= m_fCondition2Value;
								break;
							}
							case SageConditionType.Equal:
							{
								m_bConditionSatisfied = m_fCurrentValue == m_fCondition2Value;
								break;
							}
							case SageConditionType.NotEqual:
							{
								m_bConditionSatisfied = m_fCurrentValue != m_fCondition2Value;
								break;
							}
						}
					}
				}
				
				// Only a rising edge arms the trigger; a condition that stays true across updates
				// does not fire again.
				if (m_eConditionReaction == SageConditionReaction.Transisiton && !lastValue && m_bConditionSatisfied)
				{
					m_bConditionJustSatisfied = true;
				}
			}
			else
			{
				// Without a bound variable the value is still stored, but the condition always
				// reads false, so InCost becomes -1.
				m_bConditionSatisfied = false;
			}
		}

		public override void ReadFromConfig(SageNodeSlotConfig config)
		{
			base.ReadFromConfig(config);
			{
				// Missing keys fall back to Equal, Transisiton, 0 and And, matching the field
				// defaults.
				m_eConditionType = (SageConditionType)Config.Ints.Get("ConditionType", (int)SageConditionType.Equal);
				m_eConditionReaction = (SageConditionReaction)Config.Ints.Get("ConditionReaction", (int)SageConditionReaction.Transisiton);

				m_fConditionValue = Config.Floats.Get("ConditionValue", 0f);
				
				m_bCondition2Enabled = Config.Bools.Get("Condition2Enabled", false);
				m_eCondition2CompoundType = (SageConditionCompoundType)Config.Ints.Get("Condition2CompoundType", (int)SageConditionCompoundType.And);
				m_eCondition2Type = (SageConditionType)Config.Ints.Get("Condition2Type", (int)SageConditionType.Equal);
				m_eCondition2Reaction = (SageConditionReaction)Config.Ints.Get("Condition2Reaction", (int)SageConditionReaction.Transisiton);
				m_fCondition2Value = Config.Floats.Get("Condition2Value", 0f);
				
				DestroyDelegate();
				m_oFloatVariable = null;
				// A malformed Guid string makes the Guid constructor throw. If no float variable
				// in the Library matches, the Guid is kept but no variable is bound.
				m_oFloatVariableGuid = new Guid(Config.Strings.Get("VariableGuid", m_oFloatVariableGuid.ToString()));
				
				if (m_oFloatVariableGuid != Guid.Empty && Library != null)
				{
					for (int i = 0; i < Library.Variables.Count; i++)
					{
						if (Library.Variables[i] is ISageFloatVariable)
						{
							if (Library.Variables[i].Guid == m_oFloatVariableGuid)
							{
								// The setter stores the Guid and subscribes if the graph is
								// running.
								FloatVariable = Library.Variables[i] as ISageFloatVariable;
								break;
							}
						}
					}
				}

				if(Graph.Status != SageStatus.Stopped && m_oFloatVariable != null)
				{
					UpdateCondition(m_oFloatVariable.Value);
					// The edge flag is cleared so that loading a config whose condition already
					// holds does not fire a transition, including an edge raised inside the
					// setter's own evaluation.
					m_bConditionJustSatisfied = false;
				}
			}
		}
	}
}
