/// <summary>
/// A sound file played by the device's native player (the BGM). This build has no native player:
/// it keeps the play state.
/// </summary>
public class NativeSoundObject
{
	bool playing;

	public bool Prepare(string path, bool loop, float volume)
	{
		return true;
	}

	public void Play()
	{
		playing = true;
	}

	public void Stop()
	{
		playing = false;
	}

	public bool IsPlaying()
	{
		return playing;
	}

	public void SetVolume(float volume)
	{
	}

	public void Dispose()
	{
		playing = false;
	}
}
