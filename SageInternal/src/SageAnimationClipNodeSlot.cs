/*
 * Drives one Unity AnimationState from a blend graph. It binds the state by looking up the clip
 * name on the library's anim target. Update combines the graph's weight and speed with optional
 * input ports and pushes weight, speed, layer, blend mode and wrap mode to the state whenever
 * weight or speed changes. Outside play mode with library debug active, it advances and samples
 * the clip itself for preview. In play mode it adds movement and rotation to the library
 * accumulators. Graph status changes and renames enable, reset or rebind the state.
 */
using UnityEngine;

namespace SageInternal {

	public class SageAnimationClipNodeSlot : SageBaseNodeSlot {
		#region Constants

		/// <summary>
		/// Input 0 carries weight and input 1 speed; output 0 reports normalized time.
		/// </summary>
		private const int	mc_nWeightInputPortIndex	= 0;
		private const int	mc_nSpeedInputPortIndex		= 1;
		private const int	mc_nTimeOutputPortIndex		= 0;

		#endregion
		#region Fields
		private string				m_szName				= "Default";
		private float				m_fBaseSpeed			= 1.0f;
		private float				m_fMaxSpeed				= 2.0f;

		private float				m_fInputWeight;
		private float				m_fInputSpeed;

		/// <summary>
		/// Last values sent by SetAnimState, compared in Update to skip redundant writes; they are
		/// recorded even when no state is bound.
		/// </summary>
		private float				m_fPreviousFinalWeight	= 0.0f;
		private float				m_fPreviousFinalSpeed	= 0.0f;
		
		private AnimationClip		m_oAnimClip				= null;
		private AnimationState		m_oAnimState			= null;

		/// <summary>
		/// True only while this slot has enabled a bound state; time queries and IsAnimPlaying
		/// report nothing while false.
		/// </summary>
		private bool				m_bEnabled				= false;

		private bool				m_bApplyMovement		= false;
		private Vector3				m_oMovementAmount		= Vector3.zero;

		private Vector3				m_oRotationAmount		= Vector3.zero;

		#endregion
		#region Constructors

		public SageAnimationClipNodeSlot() {
		}

		#endregion
		#region Register

		private static SageAnimationClipNodeSlot Create( SageNodeSlotConfig nodeConfig ) {
			return new SageAnimationClipNodeSlot();
		}

		public static void Register() {
			SageFactory.RegisterNodeSlotType( SageNodeSlotType.AnimationClip,
											   new SageNodeSlotDefinition( Create ) );
		}

		#endregion
		#region Properties

		public bool ApplyMovement {
			get { return m_bApplyMovement; }
			set { m_bApplyMovement = value; }
		}

		public Vector3 MovementAmount {
			get { return m_oMovementAmount; }
			set { m_oMovementAmount = value; }
		}

		public Vector3 RotationAmount {
			get { return m_oRotationAmount; }
			set { m_oRotationAmount = value; }
		}

		public ISageBlendGraph BlendGraph {
			// Null when the owning graph is not a blend graph.
			get { return (Graph != null && Graph is ISageBlendGraph) ? (Graph as ISageBlendGraph) : null; }
		}

		// Only used in base state
		public float BaseSpeed {
			get { return m_fBaseSpeed; }
			set { m_fBaseSpeed = value; }
		}

		// Only used in base state
		public float MaxSpeed {
			get { return m_fMaxSpeed; }
			set { m_fMaxSpeed = value; }
		}

		/// <summary>
		/// LocalSpeed scaled by the library's global speed, e.g. 1.5 with global 2 gives 3; without
		/// a library it stays local.
		/// </summary>
		public float FinalSpeed {
			get {
				float speed = LocalSpeed;
				
				if (Library != null) {
					speed *= Library.GlobalSpeed;
				}
				
				return speed;
			}
		}

		/// <summary>
		/// The stored input is used only while the weight port is linked; an unlinked slot
		/// contributes full weight 1.
		/// </summary>
		public float InputWeight {
			get {
				if (Inputs.Count > 0 && Inputs[mc_nWeightInputPortIndex].Links.Count > 0) {
					return m_fInputWeight;
				}
				
				return 1.0f;
			}
		}

		/// <summary>
		/// With the speed port linked, input 0.25 between base 1 and max 2 gives 1.25; Mathf.Lerp
		/// clamps the input to 0..1.
		/// </summary>
		public float LocalSpeed {
			get {
				if (Inputs.Count > 1 && Inputs[mc_nSpeedInputPortIndex].Links.Count > 0) {
					return Mathf.Lerp( BaseSpeed, MaxSpeed, m_fInputSpeed );
				}
				
				return BaseSpeed;
			}
		}

		/// <summary>
		/// The top-most parent blend graph's wrap mode wins, then this graph's, then Loop.
		/// </summary>
		public WrapMode WrapMode {
			get {
				ISageBlendGraph blendGraph = BlendGraph;
				
				if (blendGraph != null) {
					ISageBlendGraph topBlend = blendGraph.TopParentBlendGraph;
				
					if (topBlend != null) {
						return topBlend.WrapMode;
					}
					else {
						return blendGraph.WrapMode;
					}
				}
				
				return UnityEngine.WrapMode.Loop;
			}
		}

		/// <summary>
		/// Assigning the same name does nothing. A new name resets and disables the old state,
		/// removes its mixing transforms, rebinds by name, then enables the new state at weight 0
		/// and re-adds mixing transforms.
		/// </summary>
		public string Name {
			get { return m_szName; }
			set {
				if (value != m_szName) {
					// Must run before ClearCache, which drops the only reference to the old state.
					SetAnimState( 0.0f, 1.0f, 0, AnimationBlendMode.Blend, WrapMode.Default, false );
					DisableAnimState();
					if (BlendGraph != null && BlendGraph.ParentStateGraph != null) {
						BlendGraph.ParentStateGraph.RemoveMixingTransforms( m_oAnimState );
					}
					
					ClearCache();
					m_szName = value;
					InitCache();
					
					EnableAnimState();
					// The new state starts at weight 0; Update raises it on the next frame because
					// the real weight differs from the recorded 0.
					SetAnimState( 0.0f, FinalSpeed, BlendGraph != null && BlendGraph.TopParentStateGraph	!= null ? BlendGraph.TopParentStateGraph.Layer	 : 0,
													BlendGraph != null && BlendGraph.TopParentStateGraph	!= null ? BlendGraph.TopParentStateGraph.BlendMode : AnimationBlendMode.Blend,
													WrapMode, false );
					if (BlendGraph != null && BlendGraph.ParentStateGraph != null) {
						BlendGraph.ParentStateGraph.AddMixingTransforms( m_oAnimState );
					}
				}
			}
		}

		public AnimationState AnimState {
			get { return m_oAnimState; }
		}
		
		#endregion
		#region ISageNodeSlot

		public override SageNodeSlotType NodeSlotType {
			get { return SageNodeSlotType.AnimationClip; }
		}

		/// <summary>
		/// Only float values coming from output ports are kept; the port index decides whether they
		/// set weight or speed.
		/// </summary>
		public override void OnInputValueChanged( ISageNodePort source, int portIndex, object value ) {
			if (source.VariableType == SageVariableType.Float &&
				source.PortDirection == SageNodePortDirection.Output &&
				portIndex == mc_nWeightInputPortIndex) {
				m_fInputWeight = (float)value;
			}
			else if (source.VariableType == SageVariableType.Float &&
					 source.PortDirection == SageNodePortDirection.Output &&
					 portIndex == mc_nSpeedInputPortIndex) {
				m_fInputSpeed = (float)value;
			}
		}

		public override void Init() {
			base.Init();
		}
		
		/// <summary>
		/// If the graph is already running, the freshly bound state is enabled at once at weight 0.
		/// </summary>
		public override void PostInit() {
			base.PostInit();
			InitCache();
			if (Graph.Status != SageStatus.Stopped) {
				EnableAnimState();
				SetAnimState( 0.0f, FinalSpeed, BlendGraph.TopParentStateGraph.Layer,
													BlendGraph.TopParentStateGraph.BlendMode,
													WrapMode, false );
			}
		}

		#region Internal

		public void ClearCache() {
			m_oAnimClip  = null;
			m_oAnimState = null;
		}

		/// <summary>
		/// The state is looked up only when the clip exists, so an unknown name leaves both fields
		/// null.
		/// </summary>
		public void InitCache() {
			if (Library != null && (Library.AnimTarget != null)) {
				m_oAnimClip = Library.AnimTarget.GetClip( m_szName );
				
				if (m_oAnimClip != null) {
					m_oAnimState = Library.AnimTarget[ m_szName ];
				}
			}
		}

		/// <summary>
		/// Ensures two float inputs exist, weight at 0 and speed at 1; a slot that already has one
		/// input gets only the second.
		/// </summary>
		public override void EnsureAllPortsCreated() {
			base.EnsureAllPortsCreated();
			if (Inputs.Count == 0) {
				SageFactory.CreateNodePort( this, 
				                            SageNodePortType.Base, 
			                                SageVariableType.Float,
		                                    SageNodePortDirection.Input );
			}
			if (Inputs.Count == 1) {
				SageFactory.CreateNodePort( this,
				                            SageNodePortType.Base,
			                                SageVariableType.Float,
		                                    SageNodePortDirection.Input );
			}
		}
		
		#endregion
		#region Overrides

		/// <summary>
		/// Starting enables the state at weight 0; Stopped resets speed to 1 and weight to 0, then
		/// disables it, which also rewinds time.
		/// </summary>
		public override void OnGraphStatusChanged( SageStatus oldStatus, SageStatus newStatus ) {
			base.OnGraphStatusChanged( oldStatus, newStatus );

			if (newStatus == SageStatus.Starting) {
				EnableAnimState();
				SetAnimState( 0.0f, FinalSpeed, BlendGraph.TopParentStateGraph.Layer,
												BlendGraph.TopParentStateGraph.BlendMode,
												WrapMode, true );
			}
			else if (newStatus == SageStatus.Stopped) {
				SetAnimState( 0.0f, 1.0f, BlendGraph.TopParentStateGraph.Layer,
										  BlendGraph.TopParentStateGraph.BlendMode,
										  WrapMode, true );
				DisableAnimState();
			}
		}

		/// <summary>
		/// A playing clip keeps the slot active even when the base would report inactive.
		/// </summary>
		public override bool IsActive() {
			if (IsAnimPlaying()) {
				return true;
			}
			
			return base.IsActive();
		}

		public override void Update( float deltaTime ) {
			base.Update( deltaTime );

			ISageBlendGraph blend = BlendGraph;

			if (blend != null) {
				ISageStateGraph topState = blend.TopParentStateGraph;
				
				// For example, a blend weight of 0.5 with input weight 0.8 gives 0.4.
				float weight = blend.FinalWeight * InputWeight;
				float speed	 = FinalSpeed;
				
				// Only use top level blend
				ISageBlendGraph targetBlend = BlendGraph;
				if (targetBlend.TopParentBlendGraph != null) {
					targetBlend = targetBlend.TopParentBlendGraph;
				}
				
				// Override Speed
				// If we are syncing normalized speed
				// and syncing times is enabled
				if (targetBlend.SyncAnims && targetBlend.SyncNormalizedSpeed > 0.0f) {
					// Every anim needs to run faster or slower based on its own normalized speed
				
					bool reverse = speed < 0.0f;
					// Speed becomes clip length times the shared normalized speed, so every clip
					// covers the same fraction per second: with 0.5, a 2-second clip gets speed 1
					// and a 4-second clip speed 2, both looping every 2 seconds.
					speed = GetMaxTime() * targetBlend.SyncNormalizedSpeed;
																			
					// Anim with same normalized speed should go the same speed, regardless of total length
					
					if (reverse) {
						speed *= -1.0f;

						if (!Application.isPlaying              && 
							SageFactory.LibraryDebugActive      &&
							targetBlend.SyncNormalizedTime >= 0.0f) {
							// Editor preview pins time to the shared normalized time, mirrored
							// when playing in reverse.
							SetAnimTime( 1.0f - targetBlend.SyncNormalizedTime );
						}
					}
					else if (!Application.isPlaying	            && 
							 SageFactory.LibraryDebugActive     &&
							 targetBlend.SyncNormalizedTime >= 0.0f) {
						SetAnimTime( targetBlend.SyncNormalizedTime );
					}
				}

				// Skips the write when neither weight nor speed changed since the last
				// SetAnimState.
				if (weight != m_fPreviousFinalWeight || speed != m_fPreviousFinalSpeed) {
					SetAnimState( weight, speed, topState.Layer, topState.BlendMode, WrapMode, true );
				}
				
				// Outside play mode this slot advances the state time itself and samples the clip
				// onto the target object.
				if (!Application.isPlaying && 
					SageFactory.LibraryDebugActive && 
					(m_oAnimClip != null)    && 
					(m_oAnimState != null))   {
					// Update state (for sync)
					m_oAnimState.time += deltaTime * speed;
					if (WrapMode == WrapMode.ClampForever && m_oAnimState.normalizedTime > 1.0f) {	// Clamped forever seems to let it go past 1.0f 
						m_oAnimState.normalizedTime = 1.0f;											// where it stops updating the animClip 
					}
		
					// Update animation (for preview)
					Library.AnimTarget.gameObject.SampleAnimation( m_oAnimClip, m_oAnimState.time );
				}

				// Output time
				if (Outputs.Count > 0) {
					// Reports normalized time, or 0 while the state is disabled.
					Outputs[mc_nTimeOutputPortIndex].Value = GetAnimTime();
				}

				// Movement
				if (m_bApplyMovement &&
					weight > 0.0f &&
					Mathf.Abs( speed ) > 0.0f &&
					Application.isPlaying &&
					m_oMovementAmount.sqrMagnitude > 0.0f) {
					
					// Per frame this is amount × |speed| × StatusPerc × InputWeight × deltaTime,
					// e.g. (0,0,2)×1×1×1×0.02 = (0,0,0.04); the absolute speed keeps reversed
					// playback moving the same way.
					Vector3 movementAmount = m_oMovementAmount
											* Mathf.Abs( speed )
											* blend.StatusPerc
											* InputWeight
											* deltaTime;
					
					Library.MovementAccumulator += movementAmount;
				}
				
				// Rotation
				if (m_bApplyMovement &&
					weight > 0.0f &&
					Mathf.Abs( speed ) > 0.0f &&
					Application.isPlaying &&
					m_oRotationAmount.sqrMagnitude > 0.0f) {
					
					// Same formula as movement, applied to the rotation amount.
					Vector3 rotationAmount = m_oRotationAmount
											* Mathf.Abs( speed )
											* blend.StatusPerc
											* InputWeight
											* deltaTime;
					
					Library.RotationAccumulator += rotationAmount;
				}
			}
		}

		#endregion
		#region Anim Util

		/// <summary>
		/// Does nothing when no state is bound, so m_bEnabled stays false.
		/// </summary>
		private void EnableAnimState() {
			if (m_oAnimState != null) {
				m_bEnabled = true;
				m_oAnimState.enabled = true;
			}
		}

		/// <summary>
		/// Also zeroes weight and rewinds time, so a later enable starts from the beginning.
		/// </summary>
		private void DisableAnimState() {
			if (m_oAnimState != null) {
				m_bEnabled = false;
				
				m_oAnimState.enabled   = false;
				m_oAnimState.weight    = 0.0f;
				m_oAnimState.time      = 0.0f;
			}
		}

		/// <summary>
		/// Writes every property whenever a state is bound. A state this slot enabled is switched
		/// off only while the library is suspended with zero global weight.
		/// </summary>
		private void SetAnimState( float		 weight,
								   float		 speed,
								   int			 layer,
								   AnimationBlendMode blendMode,
								   WrapMode		 wrapMode,
								   bool			 displayError ) {
			if (m_oAnimState != null) {
				m_oAnimState.blendMode = blendMode;
				m_oAnimState.wrapMode  = wrapMode;
				m_oAnimState.weight	   = weight;
				m_oAnimState.speed     = speed;
				m_oAnimState.layer	   = layer;
				
				if (m_bEnabled) {
					// Disable if only used for preview and weight is 0
					// This is so preview can ony preview selected state in Unity
					m_oAnimState.enabled = !Library.IsSuspended || Library.GlobalWeight != 0.0f;
				}
			}
			else if (displayError) {
				// The message tells a missing anim target apart from a clip name missing on that
				// target.
				if (Library == null || Library.AnimTarget == null) {
					Debug.LogError( "[Sage] Trying to set an anim clip weight " +
									"when the anim target doesn't exist, \"" +
									m_szName + "\"!" );
				}
				else {
					Debug.LogError( "[Sage] Trying to set an anim clip weight " + 
									"on an anim clip that doesn't exist, \"" + 
									m_szName + "\"!" );
				}
			}

			m_fPreviousFinalWeight = weight;
			m_fPreviousFinalSpeed  = speed;
		}
		
		private void SetAnimTime( float normalizedTime ) {
			if (m_oAnimState != null) {
				m_oAnimState.normalizedTime = normalizedTime;
			}
		}
		
		private float GetAnimTime() {
			if (m_oAnimState != null && m_bEnabled) {
				return m_oAnimState.normalizedTime;
			}
			
			return 0.0f;
		}
		
		/// <summary>
		/// Default and Once count as playing until normalized time reaches 1; the looping modes
		/// count as playing whenever enabled.
		/// </summary>
		private bool IsAnimPlaying() {
			if (m_oAnimState != null && m_bEnabled) {
				switch (m_oAnimState.wrapMode) {
					case WrapMode.Default:
					case WrapMode.Once:
						return m_oAnimState.normalizedTime < 1.0f;
					case WrapMode.Loop:
					case WrapMode.PingPong:
					case WrapMode.ClampForever:
						return true;
				}
			}
			
			return false;
		}

		public float GetCurrentTime() {
			if (m_oAnimState != null && m_bEnabled) {
				return m_oAnimState.time;
			}
			
			return 0.0f;
		}

		/// <summary>
		/// Clip length in seconds, or float.MaxValue when no state is bound.
		/// </summary>
		public float GetMaxTime() {
			if (m_oAnimState != null) {
				return m_oAnimState.length;
			}
			
			return float.MaxValue;
		}
		
		#endregion
		#region Serialization

		/// <summary>
		/// Each key falls back to the current value, so missing keys keep the existing settings.
		/// Name is read first, so a rename applies the speed known at that moment; the new
		/// BaseSpeed reaches the state on the next Update, when speed differs.
		/// </summary>
		public override void ReadFromConfig( SageNodeSlotConfig config ) {
			base.ReadFromConfig( config );
			
			Name 				 = Config.Strings.Get( "Name",				Name			 );
			BaseSpeed 			 = Config.Floats.Get(  "BaseSpeed",			BaseSpeed		 );
			MaxSpeed  			 = Config.Floats.Get(  "MaxSpeed",			MaxSpeed		 );
			ApplyMovement 		 = Config.Bools.Get(	"ApplyMovement", 	ApplyMovement	 );
			MovementAmount 		 = Config.Vector3s.Get(	"MovementAmount", 	MovementAmount	 );
			RotationAmount 		 = Config.Vector3s.Get(	"RotationAmount", 	RotationAmount	 );

			EnableAnimState();
		}
		#endregion
		#endregion
	}
}
