// Stand-in for the Unity engine: the phone's speaker. Each sound that starts is reported to the host
// with its clip's name.
namespace UnityEngine
{
	public class AudioClip : Object { }

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1;
		public bool isPlaying { get; private set; }

		public void Play()
		{
			isPlaying = true;
			if (clip != null) Engine.Print("sound " + clip.name);
		}

		public void Stop() { isPlaying = false; }

		public void PlayOneShot(AudioClip oneShot)
		{
			if (oneShot != null) Engine.Print("sound " + oneShot.name);
		}
	}
}
