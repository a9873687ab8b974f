/*
 * Draws a player experience bar and level label. Progress is experience_current divided by the
 * span experience_next minus experience_prev. It is redrawn when anchors update, and tweened over
 * 0.6s, capped at 1, when experience changes.
 */
using UnityEngine;

public class ExperienceControl : MonoBehaviour {
	public SpriteAnimationAtlas animation;
	public UI2DSprite frame_progress;
	public UI2DSprite progress;
	public UILabel levelText;

	private void Start () {
		frame_progress.OnUpdateAnchors += OnUpdateAnchors;

		Player.OnPlayerExperienceChanged += OnExperienceChange;
		Player.OnPlayerLevelChanged += OnLevelChange;
		
		float width = Player.current.experience_next - Player.current.experience_prev;
		SetProgress (Player.current.experience_current / width);

		OnLevelChange (Player.current.level);
	}

	void OnDestroy () {
		frame_progress.OnUpdateAnchors -= OnUpdateAnchors;

		Player.OnPlayerExperienceChanged -= OnExperienceChange;
		Player.OnPlayerLevelChanged -= OnLevelChange;
	}

	private void OnUpdateAnchors () {
		float width = Player.current.experience_next - Player.current.experience_prev;
		SetProgress (Player.current.experience_current / width);
	}

	private void OnExperienceChange (long oldExp, long newExp) {
		animation.PlayAnimation ();

		float width = Player.current.experience_next - Player.current.experience_prev;

		// The start value is not capped, only the end value.
		float fromValue = oldExp / width;
		float toValue = Mathf.Min (newExp / width, 1f);

		TweenValue.Begin (gameObject, 0.6f, fromValue, toValue).OnValueChange = SetProgress;
	}

	private void OnLevelChange (int newLevel) {
		animation.PlayAnimation ();
		levelText.text = newLevel.ToString ();
	}

	private void Update () {
	}

	private void SetProgress (float value) {
		// Maps 0..1 onto the frame: a 40-pixel minimum plus the frame width less 70. Example:
		// frame 270 and value 0.5 give 40 + 200*0.5 = 140.
		progress.width = 40 + (int)((frame_progress.width - 70) * value);
	}
}
