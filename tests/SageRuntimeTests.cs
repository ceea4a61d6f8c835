/*
 * Tests the Sage animation runtime end to end. Each test builds a config library with the
 * SageConfigs helpers, makes its config edits, and then calls Run with name and number pairs. In
 * the Once test, the number acts as the clip length. Frames are then driven with PlayerLoop.Run or
 * Step. The tests check state machine states, callbacks, clip weights and variable values.
 * IdleWalk supplies the two-state machine that several tests reuse and adjust before running.
 */
using System.Collections.Generic;
using SageInternal;
using UnityEngine;
using Xunit;
using Condition = SageInternal.SageConditionStateNodeSlot.SageConditionType;
using Compound = SageInternal.SageConditionStateNodeSlot.SageConditionCompoundType;

/// <summary>
/// Each test builds its own SageConfigs and controller, so no config state carries over between
/// tests.
/// </summary>
public class SageRuntimeTests
{
	/// <summary>Idle and Walk states of "Main", and a condition Speed > 0.5 leading from Idle to Walk.</summary>
	static SageConfigs IdleWalk(out SageNodeSlotConfig idle, out SageNodeSlotConfig walk, out SageNodeSlotConfig condition)
	{
		SageConfigs configs = new SageConfigs();
		SageConfigDictionary speed = configs.Variable("Speed", 0f, 1f);
		SageGraphConfig machine = configs.StateMachine("Main", "Idle");
		idle = SageConfigs.State(machine, "Idle", configs.BlendGraph(WrapMode.Loop, "Idle"));
		walk = SageConfigs.State(machine, "Walk", configs.BlendGraph(WrapMode.Loop, "Walk"));
		// The condition node sits between Idle and Walk, so Idle can be left only once Speed
		// exceeds 0.5. Speed is given the range 0 to 1.
		condition = SageConfigs.Condition(machine, speed, Condition.Greater, 0.5f);
		SageConfigs.Link(idle, condition);
		SageConfigs.Link(condition, walk);
		return configs;
	}

	[Fact]
	public void LibraryIsBuiltFromItsConfigAndStartsItsActiveStateMachine()
	{
		SageNodeSlotConfig idle, walk, condition;
		SageConfigs configs = IdleWalk(out idle, out walk, out condition);
		configs.Library.StateGraphConfigs[0].GraphConfig.Ints.Set("Layer", 2);
		configs.Library.StateGraphConfigs[0].GraphConfig.Ints.Set("BlendMode", (int)AnimationBlendMode.Additive);
		SageController controller = configs.Run("Idle", 1f, "Walk", 1f);

		ISageLibrary library = controller.Library;
		Assert.Single(library.Variables);
		// The two blend graphs are Idle and Walk. The condition node adds no blend graph.
		Assert.Equal(2, library.BlendGraphs.Count);
		SageStateGraph machine = (SageStateGraph)library.FindStateGraph("Main");
		// The three nodes are Idle, Walk and the condition.
		Assert.Equal(3, machine.Nodes.Count);
		// Follows Idle to the condition to Walk through the built graph. A link target's Parent is
		// the slot it enters, and that slot's Parent is its node. So the condition node's first
		// slot must lead on to Walk's own state slot.
		Assert.Same(machine.FindState("Walk").StateSlot, machine.FindState("Idle").StateSlot.Outputs[0].Links[0].Target.Parent.Parent.Slots[0].Outputs[0].Links[0].Target.Parent);
		Assert.True(controller.IsStateMachineActive("Main"));
		Assert.Equal("Idle", controller.GetStateMachineCurrentState("Main"));
		// After half a second with Speed still at 0, Idle plays at full weight and Walk
		// contributes nothing.
		PlayerLoop.Run(0.5f);
		Assert.Equal(1f, controller.animation["Idle"].weight);
		Assert.Equal(2, controller.animation["Idle"].layer);
		Assert.Equal(AnimationBlendMode.Additive, controller.animation["Idle"].blendMode);
		Assert.Equal(0f, controller.animation["Walk"].weight);
		// A graph that has not run holds its clips disabled and rewound.
		Assert.False(controller.animation["Walk"].enabled);
		Assert.Equal(0f, controller.animation["Walk"].time);
	}

	[Fact]
	public void VariableConditionMovesToTheNextStateWithItsCallbacksAndWeights()
	{
		SageNodeSlotConfig idle, walk, condition;
		SageController controller = IdleWalk(out idle, out walk, out condition).Run("Idle", 1f, "Walk", 1f);
		List<string> calls = new List<string>();
		controller.SetStateExitedDelegate("Main", "Idle", () => calls.Add("Idle exited"));
		controller.SetStateEnteredDelegate("Main", "Walk", () => calls.Add("Walk entered"));
		controller.SetStateUpdatedDelegate("Main", "Walk", deltaTime => calls.Add("Walk updated"));

		// 0.4 does not pass the Greater 0.5 test, so half a second later the machine is still in
		// Idle.
		controller.SetFloat("Speed", 0.4f);
		PlayerLoop.Run(0.5f);
		Assert.Equal("Idle", controller.GetStateMachineCurrentState("Main"));

		controller.SetFloat("Speed", 0.8f);
		// A single 0.02 second step is enough to switch once Speed is 0.8. The exit callback is
		// expected before the enter callback.
		PlayerLoop.Step(0.02f);
		Assert.Equal("Walk", controller.GetStateMachineCurrentState("Main"));
		Assert.Equal(new[] { "Idle exited", "Walk entered" }, calls.GetRange(0, 2));
		PlayerLoop.Run(0.5f);
		Assert.Contains("Walk updated", calls);
		Assert.Equal(1f, controller.animation["Walk"].weight);
		// Once the move has run for half a second, Walk holds full weight and Idle's clip is
		// disabled.
		Assert.False(controller.animation["Idle"].enabled);
	}

	[Fact]
	public void ConditionFiresOnlyOnItsRisingEdgeAndStandaloneOnesFromAnyState()
	{
		SageConfigs configs = new SageConfigs();
		SageConfigDictionary reset = configs.Variable("Reset", 0f, 1f);
		SageGraphConfig machine = configs.StateMachine("Main", "Walk");
		SageNodeSlotConfig idle = SageConfigs.State(machine, "Idle", configs.BlendGraph(WrapMode.Loop, "Idle"));
		SageConfigs.State(machine, "Walk", configs.BlendGraph(WrapMode.Loop, "Walk"));
		// This condition has no incoming link, yet Reset equal to 1 is expected to move the
		// machine into Idle from Walk, the start state.
		SageConfigs.Link(SageConfigs.Condition(machine, reset, Condition.Equal, 1f), idle);
		SageController controller = configs.Run("Idle", 1f, "Walk", 1f);

		controller.SetFloat("Reset", 1f);
		PlayerLoop.Run(0.2f);
		Assert.Equal("Idle", controller.GetStateMachineCurrentState("Main"));

		// ForceState puts the machine back in Walk. Reset is still 1, but the condition does not
		// fire again because its value did not newly become true.
		controller.ForceState("Main", "Walk", 0.1f);
		PlayerLoop.Run(0.2f);
		Assert.Equal("Walk", controller.GetStateMachineCurrentState("Main"));

		controller.SetFloat("Reset", 0f);
		// Dropping Reset to 0 and back to 1 re-arms the condition even though no frame runs
		// between the two calls.
		controller.SetFloat("Reset", 1f);
		PlayerLoop.Run(0.2f);
		Assert.Equal("Idle", controller.GetStateMachineCurrentState("Main"));
	}

	[Theory]
	[InlineData(Compound.And, 0.5f, true)]
	[InlineData(Compound.And, 0.9f, false)]
	[InlineData(Compound.Or, 0.5f, true)]
	[InlineData(Compound.Or, 0.6f, false)]
	public void SecondConditionJoinsTheFirstWithAndOrOr(Compound compound, float speed, bool walks)
	{
		SageNodeSlotConfig idle, walk, condition;
		SageConfigs configs = IdleWalk(out idle, out walk, out condition);
		// And: Speed > 0.2 and Speed < 0.8; Or: Speed > 0.8 or Speed == 0.5.
		bool and = compound == Compound.And;
		// The first condition keeps its Greater type from IdleWalk; only its threshold changes.
		condition.NodeSlotConfig.Floats.Set("ConditionValue", and ? 0.2f : 0.8f);
		condition.NodeSlotConfig.Bools.Set("Condition2Enabled", true);
		condition.NodeSlotConfig.Ints.Set("Condition2CompoundType", (int)compound);
		condition.NodeSlotConfig.Ints.Set("Condition2Type", (int)(and ? Condition.Less : Condition.Equal));
		// For And with 0.5, both tests pass (0.5 > 0.2 and 0.5 < 0.8), so Walk. With 0.9, the
		// second test fails. For Or with 0.5, the Equal test passes. With 0.6, neither passes, so
		// Idle.
		condition.NodeSlotConfig.Floats.Set("Condition2Value", and ? 0.8f : 0.5f);
		SageController controller = configs.Run("Idle", 1f, "Walk", 1f);

		controller.SetFloat("Speed", speed);
		PlayerLoop.Run(0.1f);
		Assert.Equal(walks ? "Walk" : "Idle", controller.GetStateMachineCurrentState("Main"));
	}

	[Fact]
	public void FinishedOnceStateMovesOnToTheCheapestEnterableState()
	{
		SageConfigs configs = new SageConfigs();
		SageGraphConfig machine = configs.StateMachine("Main", "Jump");
		SageNodeSlotConfig jump = SageConfigs.State(machine, "Jump", configs.BlendGraph(WrapMode.Once, "Jump"));
		SageNodeSlotConfig fall = SageConfigs.State(machine, "Fall", configs.BlendGraph(WrapMode.Loop, "Fall"));
		SageNodeSlotConfig land = SageConfigs.State(machine, "Land", configs.BlendGraph(WrapMode.Loop, "Land"));
		// The Never variable is never set, so this condition stays false and its route out of Jump
		// stays closed.
		SageNodeSlotConfig closed = SageConfigs.Condition(machine, configs.Variable("Never", 0f, 1f), Condition.Equal, 1f);
		// Land costs 3 to enter, so Fall is the state expected to be picked when Jump finishes.
		land.NodeSlotConfig.Floats.Set("InCost", 3f);
		jump.NodeSlotConfig.Floats.Set("OutTime", 0f);
		SageConfigs.Link(jump, closed);
		SageConfigs.Link(jump, land);
		SageConfigs.Link(jump, fall);
		SageController controller = configs.Run("Jump", 1f, "Fall", 1f, "Land", 1f);
		// The Once wrap mode of the blend graph reaches the engine clip.
		Assert.Equal(WrapMode.Once, controller.animation["Jump"].wrapMode);

		// With no out time, the state ends when the engine stops its clip at the end.
		PlayerLoop.Run(0.9f);
		// Jump has length 1, so after 0.9 seconds the clip is still playing.
		Assert.Equal("Jump", controller.GetStateMachineCurrentState("Main"));
		PlayerLoop.Run(0.3f);
		// By 1.2 seconds in total the clip has ended and the machine has moved to Fall.
		Assert.Equal("Fall", controller.GetStateMachineCurrentState("Main"));
	}

	[Fact]
	public void TransitionTakesTheCheapestPathAndPlaysEachStateOnIt()
	{
		// A -> B (cost 5) -> D and A -> C (cost 1) -> D, C playing once for a second.
		SageConfigs configs = new SageConfigs();
		SageGraphConfig machine = configs.StateMachine("Main", "A");
		SageNodeSlotConfig a = SageConfigs.State(machine, "A", configs.BlendGraph(WrapMode.Loop, "A"));
		SageNodeSlotConfig b = SageConfigs.State(machine, "B", configs.BlendGraph(WrapMode.Once, "B"));
		SageNodeSlotConfig c = SageConfigs.State(machine, "C", configs.BlendGraph(WrapMode.Once, "C"));
		SageNodeSlotConfig d = SageConfigs.State(machine, "D", configs.BlendGraph(WrapMode.Loop, "D"));
		// B's entry cost of 5 makes the route through C, at the default cost, the cheaper way to
		// D.
		b.NodeSlotConfig.Floats.Set("InCost", 5f);
		SageConfigs.Link(a, b);
		SageConfigs.Link(a, c);
		SageConfigs.Link(b, d);
		SageConfigs.Link(c, d);
		SageController controller = configs.Run("A", 1f, "B", 1f, "C", 1f, "D", 1f);
		List<string> entered = new List<string>();
		foreach (string state in new[] { "B", "C", "D" })
			controller.SetStateEnteredDelegate("Main", state, () => entered.Add(state));

		// The method name is spelled as declared on the controller.
		controller.TransistionToState("Main", "D");
		PlayerLoop.Step(0.02f);
		// The first step already enters C, the first state on the chosen path.
		Assert.Equal("C", controller.GetStateMachineCurrentState("Main"));
		PlayerLoop.Run(1f);
		// C plays once for its one-second length, and then D follows.
		Assert.Equal("D", controller.GetStateMachineCurrentState("Main"));
		// B never appears, because only states on the chosen path are entered.
		Assert.Equal(new[] { "C", "D" }, entered);
	}

	[Fact]
	public void UnenterableStatesAreLeftOffThePath()
	{
		SageNodeSlotConfig idle, walk, condition;
		SageController controller = IdleWalk(out idle, out walk, out condition).Run("Idle", 1f, "Walk", 1f);

		// Walk is reachable only through the closed condition, since Speed is 0. So no path exists
		// and the machine stays in Idle.
		controller.TransistionToState("Main", "Walk");
		PlayerLoop.Step(0.02f);
		Assert.Equal("Idle", controller.GetStateMachineCurrentState("Main"));

		// ForceState skips the conditions. With a last argument of 0, Walk is at full weight after
		// one step.
		controller.ForceState("Main", "Walk", 0f);
		PlayerLoop.Step(0.02f);
		Assert.Equal("Walk", controller.GetStateMachineCurrentState("Main"));
		Assert.Equal(1f, controller.animation["Walk"].weight);
	}

	[Fact]
	public void VariablesKeepToTheirRangeAndLimitedOnesChangeAtTheirRate()
	{
		SageConfigs configs = new SageConfigs();
		SageConfigDictionary lean = configs.Variable("Lean", -1f, 1f);
		lean.Bools.Set("LimitChange", true);
		lean.Floats.Set("IncreaseRate", 2f);
		// Lean may rise at 2 per second and fall at 0.5 per second. Its range is -1 to 1.
		lean.Floats.Set("DecreaseRate", 0.5f);
		SageController controller = configs.Run();
		ISageFloatVariable variable = (ISageFloatVariable)controller.Library.FindVariable("Lean");
		int changes = 0;
		variable.OnChanged += (type, value) => changes++;

		controller.SetFloat("Lean", 5f);
		// The request of 5 is clamped, so the target becomes the range top of 1.
		Assert.Equal(1f, variable.TargetValue);
		PlayerLoop.Run(0.25f);
		// Rising from 0 at 2 per second for 0.25 seconds gives 0.5. Normalized over -1 to 1, that
		// is (0.5 + 1) / 2 = 0.75.
		Assert.Equal(0.5f, controller.GetFloat("Lean"), 3);
		Assert.Equal(0.75f, variable.NormalizedValue, 3);
		// OnChanged fires on more than one frame while the value moves, not only when it arrives.
		Assert.True(changes > 1);
		PlayerLoop.Run(0.5f);
		// Another 0.5 seconds would add 1, but the value stops at the target of 1, and the change
		// is no longer active.
		Assert.Equal(1f, controller.GetFloat("Lean"));
		Assert.False(variable.ChangeActive);

		controller.SetFloat("Lean", 0f);
		PlayerLoop.Run(1f);
		// Falling at 0.5 per second for one second takes the value from 1 to 0.5.
		Assert.Equal(0.5f, controller.GetFloat("Lean"), 3);
		// CommitChange jumps straight to the target of 0 without waiting for the rate.
		variable.CommitChange();
		Assert.Equal(0f, controller.GetFloat("Lean"));
	}

	[Fact]
	public void InputVariablesReadButtonsAxesAndSticks()
	{
		SageConfigs configs = new SageConfigs();
		configs.Variable("Fire", 0f, 1f).Ints.Set("VariableType", (int)SageVariableType.Input);
		// VariableConfigs[0] is the Fire variable's config, so this sets Fire's input type.
		configs.Library.VariableConfigs[0].VariableConfig.Ints.Set("InputType", (int)SageInputType.Button);
		configs.Library.VariableConfigs[0].VariableConfig.Strings.Set("InputName1", "Fire1");
		SageConfigDictionary steer = configs.Variable("Steer", 0f, 1f);
		steer.Ints.Set("VariableType", (int)SageVariableType.Input);
		// Steer has no InputType set, and its Horizontal axis value comes through unchanged as
		// -0.5.
		steer.Strings.Set("InputName1", "Horizontal");
		SageConfigDictionary stick = configs.Variable("Stick", 0f, 1f);
		stick.Ints.Set("VariableType", (int)SageVariableType.Input);
		stick.Ints.Set("InputType", (int)SageInputType.Stick);
		stick.Strings.Set("InputName1", "StickX");
		stick.Strings.Set("InputName2", "StickY");
		SageController controller = configs.Run();

		Input.SetButton("Fire1", true);
		Input.SetAxis("Horizontal", -0.5f);
		Input.SetAxis("StickX", 1f);
		PlayerLoop.Step(0.02f);
		// The inputs are cleared after the step, yet the variables still hold what they read
		// during that step.
		Input.SetButton("Fire1", false);
		Input.SetAxis("Horizontal", 0f);
		Input.SetAxis("StickX", 0f);
		Assert.Equal(1f, controller.GetFloat("Fire"));
		Assert.Equal(-0.5f, controller.GetFloat("Steer"));
		// Stick reads X 1 and Y 0 as 90, an angle in degrees measured from the Y axis toward X.
		Assert.Equal(90f, controller.GetFloat("Stick"), 3);
	}
}
