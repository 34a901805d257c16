/// <summary>
/// The level's states: the intro camera move, waiting for the launch, play, pause and the score.
/// </summary>
public enum GameState { Cinematic, Init, isPlaying, isPaused, isEnding }
