/// <summary>
/// Scene states; None is 0 and the enum's default value.
/// </summary>
public enum SceneState {
	None,
	Loading,
	Ready,
	Tutorial,
	Playing,
	GameOver
}
