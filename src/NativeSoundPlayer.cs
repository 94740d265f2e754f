using UnityEngine;

/// <summary>
/// Plays one sound file at a time on the device's native player; a new Play stops the one before.
/// </summary>
public class NativeSoundPlayer : MonoBehaviour
{
	private NativeSoundObject nso;

	public void Play(string path, bool loop, float volume)
	{
		Stop();
		nso = new NativeSoundObject();
		if (!nso.Prepare(path, loop, volume))
		{
			nso.Dispose();
			nso = null;
			return;
		}
		nso.Play();
	}

	public void Stop()
	{
		if (nso != null)
		{
			nso.Stop();
			nso.Dispose();
			nso = null;
		}
	}

	void OnDestroy()
	{
		Stop();
	}
}
