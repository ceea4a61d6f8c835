/*
 * Tests the Sage animation runtime on small configs built with SageConfigs. Each test assembles
 * variables, blend graphs and state machines, runs them on a fresh object through SageController,
 * advances time with PlayerLoop and reads the weight, speed and enabled flag of each clip state.
 * The helpers here pick a clip node's slot, make a variable node, add a float blend with one entry
 * per clip, and wrap a graph in a one-state machine. Links address ports by position, so the order
 * in which nodes, ports and links are added decides what each link reaches.
 */
using SageInternal;
using UnityEngine;
using Xunit;

public class SageBlendTests
{
	/// <summary>
	/// BlendGraph adds its clip nodes first, in the order named, so index i reaches the i-th clip.
	/// </summary>
	static SageNodeSlotConfig Clip(SageGraphConfig blend, int index)
	{
		return blend.NodeConfigs[index].NodeSlotConfigs[0];
	}

	/// <summary>
	/// The node finds its variable through the Guid that SageConfigs.Variable stored.
	/// </summary>
	static SageNodeSlotConfig VariableNode(SageGraphConfig blend, SageConfigDictionary variable)
	{
		SageNodeSlotConfig node = SageConfigs.Node(blend, SageNodeType.FloatVariable);
		node.NodeSlotConfig.Strings.Set("VariableGuid", variable.Strings.Get("Guid", ""));
		return node;
	}

	/// <summary>A FloatBlend node driven by the variable, with an entry over each range (min and max
	/// in pairs) that weights the clip of the same index.</summary>
	static void BlendEntries(SageGraphConfig blend, SageConfigDictionary variable, params float[] ranges)
	{
		SageNodeSlotConfig controller = SageConfigs.Node(blend, SageNodeType.FloatBlend);
		// Node appends to NodeConfigs, so the node just made is last. The entries become further
		// slots after its controller slot.
		SageNodeConfig blendNode = blend.NodeConfigs[blend.NodeConfigs.Count - 1];
		for (int i = 0; i < ranges.Length; i += 2)
		{
			SageNodeSlotConfig entry = new SageNodeSlotConfig();
			entry.NodeSlotConfig.Ints.Set("NodeSlotType", (int)SageNodeSlotType.FloatBlendEntry);
			entry.NodeSlotConfig.Floats.Set("Min", ranges[i]);
			entry.NodeSlotConfig.Floats.Set("Max", ranges[i + 1]);
			entry.NodePortOutputs.Add(SageConfigs.Port());
			blendNode.NodeSlotConfigs.Add(entry);
			// This new input port sits at index 1, after the one Node gave the clip. The entry
			// links to port 0, which leaves port 1 free for a speed link like those in the first
			// test.
			Clip(blend, i / 2).NodePortInputs.Add(SageConfigs.Port());
			SageConfigs.Link(entry, Clip(blend, i / 2));
		}
		// The variable feeds the controller slot, which chooses among the entries.
		SageConfigs.Link(VariableNode(blend, variable), controller);
	}

	/// <summary>A state machine whose one state plays the blend graph.</summary>
	static void Play(SageConfigs configs, SageGraphConfig blend)
	{
		SageConfigs.State(configs.StateMachine("Main", "Blend"), "Blend", blend);
	}

	[Fact]
	public void ClipWeightsAndSpeedsComeFromVariablesThroughBlendMinAndMax()
	{
		SageConfigs configs = new SageConfigs();
		// Mix ranges from 0 to 2, and the weights asserted below match Mix taken as a fraction of
		// that range.
		SageConfigDictionary mix = configs.Variable("Mix", 0f, 2f);
		SageConfigDictionary slow = configs.Variable("Slow", 0f, 1f);
		SageConfigDictionary fast = configs.Variable("Fast", 0f, 1f);
		SageGraphConfig blend = configs.BlendGraph(WrapMode.Loop, "A", "B");
		// Mix blends A over [0, 0.6] into B over [0.4, 1].
		BlendEntries(blend, mix, 0f, 0.6f, 0.4f, 1f);

		// The larger of Slow and Fast drives A's speed, the smaller B's.
		SageNodeSlotConfig max = SageConfigs.Node(blend, SageNodeType.FloatMax);
		SageNodeSlotConfig min = SageConfigs.Node(blend, SageNodeType.FloatMin);
		// Node gave each of these an input at index 0; these second ports, at index 1, take Fast.
		max.NodePortInputs.Add(SageConfigs.Port());
		min.NodePortInputs.Add(SageConfigs.Port());
		SageNodeSlotConfig slowNode = VariableNode(blend, slow);
		SageNodeSlotConfig fastNode = VariableNode(blend, fast);
		SageConfigs.Link(slowNode, max);
		SageConfigs.Link(fastNode, max, 0, 1);
		SageConfigs.Link(slowNode, min);
		SageConfigs.Link(fastNode, min, 0, 1);
		// Max and min go to the clips' speed ports at index 1, not to the ports the entries
		// weight.
		SageConfigs.Link(max, Clip(blend, 0), 0, 1);
		SageConfigs.Link(min, Clip(blend, 1), 0, 1);
		Play(configs, blend);
		SageController sage = configs.Run("A", 1f, "B", 1f);

		// Mix 0.9 over 0 to 2 is 0.45, which lies 0.05 into the overlap from 0.4 to 0.6. That
		// overlap is 0.2 wide, so B gets 0.25 and A gets 0.75. The speeds asserted are 1 plus the
		// linked value: 1.75 for A from max 0.75, and 1.25 for B from min 0.25.
		sage.SetFloat("Mix", 0.9f);
		sage.SetFloat("Slow", 0.25f);
		sage.SetFloat("Fast", 0.75f);
		PlayerLoop.Step(0.02f);
		Assert.Equal(0.75f, sage.animation["A"].weight, 3);
		Assert.Equal(0.25f, sage.animation["B"].weight, 3);
		Assert.Equal(1.75f, sage.animation["A"].speed, 3);
		Assert.Equal(1.25f, sage.animation["B"].speed, 3);

		// Mix 0.2 is 0.1 of the range, which lies inside A's entry only.
		sage.SetFloat("Mix", 0.2f);
		PlayerLoop.Step(0.02f);
		Assert.Equal(1f, sage.animation["A"].weight, 3);
		Assert.Equal(0f, sage.animation["B"].weight, 3);
	}

	[Fact]
	public void BlendEntriesMeetingAtTheValueShareItAndMinAndMaxPassValuesOutsideZeroToOne()
	{
		SageConfigs configs = new SageConfigs();
		SageConfigDictionary mix = configs.Variable("Mix", 0f, 1f);
		SageGraphConfig blend = configs.BlendGraph(WrapMode.Loop, "A", "B", "C", "Back");
		// A over [0, 0.5] meets B over [0.5, 1]; C's range lies above any value of Mix.
		BlendEntries(blend, mix, 0f, 0.5f, 0.5f, 1f, 2f, 3f);
		// The smallest of A's times, past 1 once it loops, and the largest of Back's, below 0 as it
		// plays backwards.
		Clip(blend, 3).NodeSlotConfig.Floats.Set("BaseSpeed", -1f);
		SageNodeSlotConfig min = SageConfigs.Node(blend, SageNodeType.FloatMin);
		SageNodeSlotConfig max = SageConfigs.Node(blend, SageNodeType.FloatMax);
		// Typing the first output port as Float lets A and Back link their time values into min
		// and max.
		foreach (int clip in new[] { 0, 3 })
			Clip(blend, clip).NodePortOutputs[0].NodePortConfig.Ints.Set("VariableType", (int)SageVariableType.Float);
		SageConfigs.Link(Clip(blend, 0), min);
		SageConfigs.Link(Clip(blend, 3), max);
		Play(configs, blend);
		SageController sage = configs.Run("A", 0.5f, "B", 1f, "C", 1f, "Back", 0.5f);

		sage.SetFloat("Mix", 0.5f);
		// At 0.5 the two meeting entries take half the weight each. A, 0.5 s long, has run about
		// two lengths after a second, so min reads near 2. Back plays backwards, so max reads near
		// -2, and neither node clamps these values to 0 to 1.
		PlayerLoop.Run(1f);
		Assert.Equal(0.5f, sage.animation["A"].weight, 3);
		Assert.Equal(0.5f, sage.animation["B"].weight, 3);
		// Min and max were added last, in that order, and they are read by that position among the
		// running graph's nodes.
		System.Collections.Generic.List<ISageNode> nodes = sage.Library.BlendGraphs[0].Nodes;
		Assert.InRange((float)nodes[nodes.Count - 2].Slots[0].Outputs[0].Value, 1.8f, 2.2f);
		Assert.InRange((float)nodes[nodes.Count - 1].Slots[0].Outputs[0].Value, -2.2f, -1.8f);

		// At 1, B's entry takes all the weight, and C's range from 2 to 3 is never reached.
		sage.SetFloat("Mix", 1f);
		PlayerLoop.Step(0.02f);
		Assert.Equal(1f, sage.animation["B"].weight, 3);
		Assert.Equal(0f, sage.animation["C"].weight, 3);
	}

	[Fact]
	public void SyncedClipsShareOneNormalizedSpeed()
	{
		SageConfigs configs = new SageConfigs();
		SageGraphConfig blend = configs.BlendGraph(WrapMode.Loop, "Short", "Long");
		// The graph config's SyncAnims flag switches syncing on.
		blend.GraphConfig.Bools.Set("SyncAnims", true);
		Play(configs, blend);
		SageController sage = configs.Run("Short", 1f, "Long", 2f);

		PlayerLoop.Step(0.02f);
		// The mean of 1 and 0.5 cycles a second is 0.75: each clip plays at its length times that.
		Assert.Equal(0.75f, sage.animation["Short"].speed, 3);
		Assert.Equal(1.5f, sage.animation["Long"].speed, 3);
	}

	[Fact]
	public void ClipMovementGoesToTheDelegateOrMovesTheTarget()
	{
		SageConfigs configs = new SageConfigs();
		SageGraphConfig blend = configs.BlendGraph(WrapMode.Loop, "Walk");
		// The 1 s clip carries 2 units forward and a 90 degree turn, so half a second gives the 1
		// and 45 asserted below.
		Clip(blend, 0).NodeSlotConfig.Bools.Set("ApplyMovement", true);
		Clip(blend, 0).NodeSlotConfig.Vector3s.Set("MovementAmount", new Vector3(0f, 0f, 2f));
		Clip(blend, 0).NodeSlotConfig.Vector3s.Set("RotationAmount", new Vector3(0f, 90f, 0f));
		Play(configs, blend);
		SageController sage = configs.Run("Walk", 1f);
		Vector3 start = sage.transform.position;
		Vector3 moved = Vector3.zero;
		Vector3 turned = Vector3.zero;
		// Returning true for the controller's own object leaves the transform where it was, as the
		// assertion below shows.
		sage.SetApplyMovementDelegate((movement, rotation, target) =>
		{
			moved += movement;
			turned += rotation;
			return target == sage.gameObject;
		});

		PlayerLoop.Run(0.5f);
		Assert.Equal(1f, moved.z, 2);
		Assert.Equal(45f, turned.y, 1);
		Assert.Equal(start, sage.transform.position);

		float startAngle = sage.transform.rotation.eulerAngles.y;
		// With no delegate, the controller moves and turns the object itself.
		sage.SetApplyMovementDelegate(null);
		PlayerLoop.Run(0.5f);
		Assert.Equal(0.97f, (sage.transform.position - start).magnitude, 2); // a 45 degree arc of length 1
		Assert.Equal(45f, sage.transform.rotation.eulerAngles.y - startAngle, 1);
	}

	[Fact]
	public void AnimListStatePicksItsClipsByTheirRelativeChance()
	{
		SageConfigs configs = new SageConfigs();
		SageGraphConfig machine = configs.StateMachine("Main", "List");
		SageConfigs.State(machine, "List", configs.BlendGraph(WrapMode.Loop), SageNodeType.AnimListState);
		SageNodeSlotConfig list = new SageNodeSlotConfig();
		// Chances of 1 and 3 give B three quarters of the picks, about 150 of 200. The range from
		// 130 to 170 allows for the draw.
		list.NodeSlotConfig.Ints.Set("AnimCount", 2);
		list.NodeSlotConfig.Strings.Set("AnimName0", "A");
		list.NodeSlotConfig.Floats.Set("AnimChance0", 1f);
		list.NodeSlotConfig.Strings.Set("AnimName1", "B");
		list.NodeSlotConfig.Floats.Set("AnimChance1", 3f);
		list.NodeSlotConfig.Floats.Set("AnimSpeed1", 2f);
		machine.NodeConfigs[0].NodeSlotConfigs.Add(list);
		// A fixed seed makes the picks repeat from run to run.
		Random.InitState(7);
		SageController sage = configs.Run("A", 1f, "B", 1f);

		int b = 0;
		for (int i = 0; i < 200; i++)
		{
			// Forcing the state again each time makes a new pick. When B is picked it plays at its
			// AnimSpeed of 2, and otherwise A has full weight.
			sage.ForceState("Main", "List", 0f);
			PlayerLoop.Step(0.02f);
			if (sage.animation["B"].weight == 1f)
			{
				b++;
				Assert.Equal(2f, sage.animation["B"].speed);
				Assert.Equal(0f, sage.animation["A"].weight);
			}
			else
			{
				Assert.Equal(1f, sage.animation["A"].weight);
			}
		}
		Assert.InRange(b, 130, 170);
	}

	[Fact]
	public void StateMachineStatesRunTheirNestedStateMachine()
	{
		SageConfigs configs = new SageConfigs();
		SageGraphConfig inner = configs.StateMachine("Inner", "Idle");
		SageGraphConfig upper = configs.StateMachine("Upper", "Wave");
		// Neither nested machine starts on its own. Inner runs as Outer's Sub state and Upper as a
		// parallel state.
		inner.GraphConfig.Bools.Set("StartActive", false);
		upper.GraphConfig.Bools.Set("StartActive", false);
		SageConfigs.State(inner, "Idle", configs.BlendGraph(WrapMode.Loop, "Idle"));
		SageConfigs.State(upper, "Wave", configs.BlendGraph(WrapMode.Loop, "Wave"));
		SageGraphConfig outer = configs.StateMachine("Outer", "Sub");
		SageConfigs.Node(outer, SageNodeType.StateMachineState, "Sub").NodeSlotConfig.Strings.Set("StateGraphGuid", inner.GraphConfig.Strings.Get("Guid", ""));
		SageGraphConfig rest = configs.BlendGraph(WrapMode.Loop, "Rest");
		SageConfigs.State(outer, "Rest", rest);
		// A state machine state in a blend graph whose state machine is not found takes its weight and
		// plays nothing.
		SageConfigs.Link(VariableNode(rest, configs.Variable("Lost", 0f, 1f)), SageConfigs.Node(rest, SageNodeType.StateMachineState));
		SageConfigs.Node(outer, SageNodeType.ParallelStateMachineState, "Upper").NodeSlotConfig.Strings.Set("StateGraphGuid", upper.GraphConfig.Strings.Get("Guid", ""));
		SageController sage = configs.Run("Idle", 1f, "Wave", 1f, "Rest", 1f);

		PlayerLoop.Run(0.5f);
		Assert.Equal("Idle", sage.GetStateMachineCurrentState("Inner"));
		Assert.Equal(1f, sage.animation["Idle"].weight);
		Assert.Equal(1f, sage.animation["Wave"].weight);

		// Leaving Sub for Rest deactivates Inner and drops Idle to 0, while the parallel Upper
		// keeps Wave at 1.
		sage.ForceState("Outer", "Rest", 0.25f);
		PlayerLoop.Run(0.5f);
		Assert.False(sage.IsStateMachineActive("Inner"));
		Assert.Equal(0f, sage.animation["Idle"].weight);
		Assert.Equal(1f, sage.animation["Rest"].weight);
		Assert.Equal(1f, sage.animation["Wave"].weight);
	}

	[Fact]
	public void SuspendedLibraryPlaysItsOwnClipsThenResumesAtItsGlobalSpeed()
	{
		SageConfigs configs = new SageConfigs();
		Play(configs, configs.BlendGraph(WrapMode.Loop, "Idle"));
		SageController sage = configs.Run("Idle", 1f, "Wave", 1f, "Bow", 1f);
		// This is set before suspending, so Idle resumes at 0.5.
		sage.Library.GlobalSpeed = 0.5f;

		// Half a second in, Idle is at 0 and Wave at full weight. By 1.3 seconds Bow has taken
		// over and Wave is disabled. By 2.3 seconds the library has resumed Idle at the global
		// speed of 0.5, and Bow is disabled.
		Assert.True(sage.Library.SuspendAndPlayAnimations(new System.Collections.Generic.List<string> { "Wave", "Bow" }, 1f, 0.1f, 0.2f, 0.1f));
		PlayerLoop.Run(0.5f);
		Assert.True(sage.Library.IsSuspended);
		Assert.Equal(0f, sage.animation["Idle"].weight);
		Assert.Equal(1f, sage.animation["Wave"].weight);
		PlayerLoop.Run(0.8f);
		Assert.Equal(1f, sage.animation["Bow"].weight);
		Assert.False(sage.animation["Wave"].enabled);
		PlayerLoop.Run(1f);
		Assert.False(sage.Library.IsSuspended);
		Assert.Equal(1f, sage.animation["Idle"].weight);
		Assert.Equal(0.5f, sage.animation["Idle"].speed);
		Assert.False(sage.animation["Bow"].enabled);
		// A clip the Animation does not hold is refused with false.
		Assert.False(sage.Library.SuspendAndPlayAnimation("Missing", 1f, 0.1f, 0.1f));

		// With no cross-blend or in time, a clip that the engine has stopped at its end counts as ended.
		Assert.True(sage.Library.SuspendAndPlayAnimations(new System.Collections.Generic.List<string> { "Wave", "Bow" }, 1f, 0.1f, 0f, 0f));
		// Bow has full weight by 1.2 seconds, and the library has resumed by 2.2 seconds.
		PlayerLoop.Run(1.2f);
		Assert.Equal(1f, sage.animation["Bow"].weight);
		PlayerLoop.Run(1f);
		Assert.False(sage.Library.IsSuspended);
		Assert.Equal(1f, sage.animation["Idle"].weight);
	}
}
