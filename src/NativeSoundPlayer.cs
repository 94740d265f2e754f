using UnityEngine;

/// <summary>
/// Plays one sound file at a time on the device's native player; a new Play stops the one before.
/// </summary>
public class NativeSoundPlayer : MonoBehaviour
{
	private NativeSoundObject nso;

	public void Play(string path, bool loop, float volume)
	{
		if (nso != null)
		{
			nso.Stop();
			nso.Dispose();
		}
		nso = new NativeSoundObject();
		nso.Prepare(path, loop, volume);
		nso.Play();
	}
}
