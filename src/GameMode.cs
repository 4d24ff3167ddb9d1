/// <summary>
/// Game modes numbered from 0; ModeCount equals 3 and None is -1.
/// </summary>
public enum GameMode {
	None = -1,
	ClassicMode,
	ArcadeMode,
	RelaxMode,
	ModeCount
}
