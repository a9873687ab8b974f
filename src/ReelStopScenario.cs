/// <summary>
/// How one reel stops, built by SlotGame from the spin mode and anticipation; times in seconds.
/// </summary>
public class ReelStopScenario
{
	public bool byStopButton;
	public bool anticipationActive;
	public bool canUseStopSingleSound;
	public float spinStopDelay;
	public float addTimeRotation;
	/// <summary>
	/// Added to the reel's speed once spinStopDelay has passed.
	/// </summary>
	public float reelSpeed;
	public float bounceDuration;
	public float bounceImpositionPxl;
	public int[] activateSymbols = new int[0];

	public void ResetAnticipition(int reel)
	{
		addTimeRotation = 0f;
	}
}
