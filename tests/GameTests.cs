/*
 * Drives the female diver's animation controller with no scene: a bare object gets the clips the
 * controller plays, and time moves on only through PlayerLoop.Run. Dive events arrive as messenger
 * broadcasts, and the test reads their effects back from the state machine's current state and the
 * clip weights.
 */
using UnityEngine;
using Xunit;

public class GameTests
{
	static readonly string[] femaleClips = { "Default", "Idle", "Jump", "Dive", "DiveTuck", "DivePike", "DiveHeadFirst", "DiveFeetFirst", "FrontHandStand" };

	[Fact]
	public void FemaleDiverJumpsOnDiveStartedAndIsIdleAgainWhenTheDiveIsOver()
	{
		PlayerLoop.Clear();
		Messenger.Cleanup();
		GameObject diver = new GameObject("DiverFemale");
		Animation animation = diver.AddComponent<Animation>();
		foreach (string clip in femaleClips)
			animation.AddClip(new AnimationClip(clip, 1f), clip);
		SageLibraryFemale_GameController controller = diver.AddComponent<SageLibraryFemale_GameController>();
		Resources.Load("SageLibraryFemale");
		controller.Reset();
		int performances = 0;
		Messenger.AddListener("PerformanceReady", () => performances++);

		PlayerLoop.Run(1.5f);
		Assert.Equal("Idle", controller.Get_DefaultSM_CurrentState());

		// The jump lasts between 0.5 and 1 second. PerformanceReady is broadcast once within that
		// span, not on DiveStarted itself.
		Messenger.Broadcast("DiveStarted");
		PlayerLoop.Run(0.5f);
		Assert.Equal("Jump", controller.Get_DefaultSM_CurrentState());
		Assert.Equal(0, performances);
		PlayerLoop.Run(0.5f);
		Assert.Equal("Dive", controller.Get_DefaultSM_CurrentState());
		Assert.Equal(1, performances);

		// Tuck plus a dive position gives full weight to DiveTuck and DiveHeadFirst and none to
		// their alternatives.
		Messenger.Broadcast("TuckStarting");
		Messenger.Broadcast("DivePositionStarting");
		PlayerLoop.Run(0.5f);
		Assert.Equal(1f, animation["DiveTuck"].weight, 3);
		Assert.Equal(0f, animation["DivePike"].weight, 3);
		Assert.Equal(1f, animation["DiveHeadFirst"].weight, 3);
		Assert.Equal(0f, animation["DiveFeetFirst"].weight, 3);

		// Leaving the dive returns to Idle at full weight and sends no second PerformanceReady.
		Messenger.Broadcast("DiveCompleted");
		PlayerLoop.Run(0.5f);
		Assert.Equal("Idle", controller.Get_DefaultSM_CurrentState());
		Assert.Equal(1f, animation["Idle"].weight);
		Assert.Equal(1, performances);
	}
}
