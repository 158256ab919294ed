/// <summary>
/// Reports whether a replay is playing or recording, its version, and whether it is valid.
/// </summary>
public interface BattleReplayInterface
{
	bool isPlaying { get; }
	bool isRecording { get; }
	int version { get; }
	bool isValid();

}
