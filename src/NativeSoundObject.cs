/// <summary>
/// A sound file played by the device's native player (the BGM). This build has no native player:
/// it keeps the play state and volume.
/// </summary>
public class NativeSoundObject
{
	public string path { get; private set; }
	public bool loop { get; private set; }
	public float volume { get; private set; }
	bool playing;

	public bool Prepare(string path, bool loop, float volume)
	{
		this.path = path;
		this.loop = loop;
		this.volume = volume;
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
		this.volume = volume;
	}

	public void Dispose()
	{
		playing = false;
	}
}
