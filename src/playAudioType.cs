/// <summary>
/// What an audio unit does (the targetType value of PlayAudioUnit's method data and of the audio
/// effect unit's trigger data).
/// </summary>
public enum playAudioType
{
    play,
    stop,
    pause,
    setVolume,
    playAll,
    stopAll,
    pauseAll,
}
