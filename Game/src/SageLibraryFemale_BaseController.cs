/*
 * Exposes five named float parameters and one state machine called "Default", with five states, on
 * top of the inherited SageController API, and picks the library asset named "SageLibraryFemale"
 * in Reset. Callers drive the machine through the Transition_ and Force_ wrappers, and subclasses
 * react by overriding the per-state Entered/Updated/Exited hooks and ApplyMovement. None of the
 * hooks run until Start has registered them with the base class. A subclass that replaces Start
 * must therefore call base.Start first, as SageLibraryFemale_GameController does.
 */
using UnityEngine;

[AddComponentMenu("Sage/Game/Base/SageLibraryFemale_BaseController")]
public abstract class SageLibraryFemale_BaseController : SageController
{	
	/// <summary>
	/// Each property reads and writes through the inherited GetFloat/SetFloat under a string key
	/// that is identical to the property name. Renaming a property does not change the key it uses.
	/// </summary>
	public virtual float DiveOver
	{
		get { return GetFloat  ("DiveOver"); }
		set { SetFloat ("DiveOver", value); }
	}
	
	public virtual float FeetFirst
	{
		get { return GetFloat  ("FeetFirst"); }
		set { SetFloat ("FeetFirst", value); }
	}
	
	public virtual float Jump
	{
		get { return GetFloat  ("Jump"); }
		set { SetFloat ("Jump", value); }
	}
	
	public virtual float Pike
	{
		get { return GetFloat  ("Pike"); }
		set { SetFloat ("Pike", value); }
	}
	
	public virtual float Tuck
	{
		get { return GetFloat  ("Tuck"); }
		set { SetFloat ("Tuck", value); }
	}
	
	/// <summary>
	/// These wrappers pass the fixed machine name "Default" to the inherited calls, so callers
	/// never spell that string themselves.
	/// </summary>
	public bool Is_DefaultSM_Active()
	{
		return IsStateMachineActive("Default");
	}
	
	public string Get_DefaultSM_CurrentState()
	{
		return GetStateMachineCurrentState("Default");
	}
	
	public void Start_DefaultSM(float transitionTime)
	{
		StartStateMachine("Default", transitionTime);
	}
	
	public void Stop_DefaultSM(float transitionTime)
	{
		StopStateMachine("Default", transitionTime);
	}
	
	//--<summary>Transitions the state machine to the Default State</summary>
	public void Transition_DefaultSM_DefaultState()
	{
		TransistionToState("Default", "Default");
	}
	
	/// <summary>
	/// The Force variants take a transition time and the Transition variants do not. Both address
	/// the machine and the state by the same literal strings that Start uses to register the hooks.
	/// </summary>
	public void Force_DefaultSM_DefaultState(float transitionTime)
	{
		ForceState("Default", "Default", transitionTime);
	}
	
	//--<summary>Transitions the state machine to the Dive State</summary>
	public void Transition_DefaultSM_DiveState()
	{
		TransistionToState("Default", "Dive");
	}
	
	public void Force_DefaultSM_DiveState(float transitionTime)
	{
		ForceState("Default", "Dive", transitionTime);
	}
	
	//--<summary>Transitions the state machine to the FrontHandStand State</summary>
	public void Transition_DefaultSM_FrontHandStandState()
	{
		TransistionToState("Default", "FrontHandStand");
	}
	
	public void Force_DefaultSM_FrontHandStandState(float transitionTime)
	{
		ForceState("Default", "FrontHandStand", transitionTime);
	}
	
	//--<summary>Transitions the state machine to the Idle State</summary>
	public void Transition_DefaultSM_IdleState()
	{
		TransistionToState("Default", "Idle");
	}
	
	public void Force_DefaultSM_IdleState(float transitionTime)
	{
		ForceState("Default", "Idle", transitionTime);
	}
	
	//--<summary>Transitions the state machine to the Jump State</summary>
	public void Transition_DefaultSM_JumpState()
	{
		TransistionToState("Default", "Jump");
	}
	
	public void Force_DefaultSM_JumpState(float transitionTime)
	{
		ForceState("Default", "Jump", transitionTime);
	}
	
	/// <summary>
	/// All hooks have empty bodies, so a state whose hooks are not overridden does nothing extra on
	/// enter, update or exit. They are virtual so that the delegates bound in Start dispatch to the
	/// subclass overrides.
	/// </summary>
	protected virtual void On_DefaultSM_DefaultState_Entered()
	{}
	
	protected virtual void On_DefaultSM_DefaultState_Updated(float deltaTime)
	{}
	
	protected virtual void On_DefaultSM_DefaultState_Exited()
	{}
	
	protected virtual void On_DefaultSM_DiveState_Entered()
	{}
	
	protected virtual void On_DefaultSM_DiveState_Updated(float deltaTime)
	{}
	
	protected virtual void On_DefaultSM_DiveState_Exited()
	{}
	
	protected virtual void On_DefaultSM_FrontHandStandState_Entered()
	{}
	
	protected virtual void On_DefaultSM_FrontHandStandState_Updated(float deltaTime)
	{}
	
	protected virtual void On_DefaultSM_FrontHandStandState_Exited()
	{}
	
	protected virtual void On_DefaultSM_IdleState_Entered()
	{}
	
	protected virtual void On_DefaultSM_IdleState_Updated(float deltaTime)
	{}
	
	protected virtual void On_DefaultSM_IdleState_Exited()
	{}
	
	protected virtual void On_DefaultSM_JumpState_Entered()
	{}
	
	protected virtual void On_DefaultSM_JumpState_Updated(float deltaTime)
	{}
	
	protected virtual void On_DefaultSM_JumpState_Exited()
	{}

	/// <summary>
	/// This base version ignores its arguments and returns false. Start hands it to
	/// SetApplyMovementDelegate, so a subclass override takes effect without registering it again.
	/// </summary>
	public virtual bool ApplyMovement(Vector3 movementAmount, Vector3 rotationAmount, GameObject movementTarget)
	{
		return false;
	}
	
	public override void Reset()
	{
		base.Reset();
		
		// The search covers project assets as well as scene objects and compares names
		// case-insensitively under the current culture. The first match wins and the loop stops.
		// If nothing matches, libraryAsset keeps whatever base.Reset left in it.
		SageLibraryAsset[] assets = (SageLibraryAsset[])FindObjectsOfTypeIncludingAssets(typeof(SageLibraryAsset));
		for(int i = 0; i < assets.Length; i++)
		{
			if(assets[i].name.Equals("SageLibraryFemale", System.StringComparison.CurrentCultureIgnoreCase))
			{
				libraryAsset = assets[i];
				break;
			}
		}
	}

	protected virtual void Start()
	{
		// Each of the five states gets exactly three delegates: entered, updated and exited. All
		// are bound to the "Default" machine.
		SetStateEnteredDelegate("Default", "Default", On_DefaultSM_DefaultState_Entered);
		SetStateUpdatedDelegate("Default", "Default", On_DefaultSM_DefaultState_Updated);
		SetStateExitedDelegate("Default", "Default", On_DefaultSM_DefaultState_Exited);
		SetStateEnteredDelegate("Default", "Dive", On_DefaultSM_DiveState_Entered);
		SetStateUpdatedDelegate("Default", "Dive", On_DefaultSM_DiveState_Updated);
		SetStateExitedDelegate("Default", "Dive", On_DefaultSM_DiveState_Exited);
		SetStateEnteredDelegate("Default", "FrontHandStand", On_DefaultSM_FrontHandStandState_Entered);
		SetStateUpdatedDelegate("Default", "FrontHandStand", On_DefaultSM_FrontHandStandState_Updated);
		SetStateExitedDelegate("Default", "FrontHandStand", On_DefaultSM_FrontHandStandState_Exited);
		SetStateEnteredDelegate("Default", "Idle", On_DefaultSM_IdleState_Entered);
		SetStateUpdatedDelegate("Default", "Idle", On_DefaultSM_IdleState_Updated);
		SetStateExitedDelegate("Default", "Idle", On_DefaultSM_IdleState_Exited);
		SetStateEnteredDelegate("Default", "Jump", On_DefaultSM_JumpState_Entered);
		SetStateUpdatedDelegate("Default", "Jump", On_DefaultSM_JumpState_Updated);
		SetStateExitedDelegate("Default", "Jump", On_DefaultSM_JumpState_Exited);
		
		SetApplyMovementDelegate(ApplyMovement);
	}
}
