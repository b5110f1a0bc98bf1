// Stand-in for Unity's audio (UnityEngine): AudioSource and AudioClip. No sound is made; a source
// counts as playing for the length of what it was last asked to play, measured with Time.time.
namespace UnityEngine
{
	public class AudioClip : Object
	{
		private AudioClip() { }

		public int samples { get; private set; }
		public int channels { get; private set; }
		public int frequency { get; private set; }

		// Length in seconds: samples over frequency.
		public float length { get { return frequency > 0 ? (float)samples / frequency : 0f; } }

		// As in Unity; the host's way to make a clip of a given length (lengthSamples / frequency
		// seconds). No sample data is kept.
		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
		{
			AudioClip clip = new AudioClip();
			clip.name = name;
			clip.samples = lengthSamples;
			clip.channels = channels;
			clip.frequency = frequency;
			return clip;
		}
	}

	public class AudioSource : Behaviour
	{
		private float clipEndTime = float.NegativeInfinity;
		private float oneShotEndTime = float.NegativeInfinity;

		public AudioClip clip { get; set; }
		public float volume { get; set; } = 1f;
		public bool mute { get; set; }

		// True while the clip started by Play, or any clip started by PlayOneShot, has time left.
		public bool isPlaying
		{
			get { float now = Time.time; return now < clipEndTime || now < oneShotEndTime; }
		}

		public void Play()
		{
			if (clip == null)
				return;
			clipEndTime = Time.time + clip.length;
		}

		// Plays over whatever is playing; does not change clip.
		public void PlayOneShot(AudioClip clip)
		{
			if (clip == null)
				return;
			float end = Time.time + clip.length;
			if (end > oneShotEndTime)
				oneShotEndTime = end;
		}
	}
}
