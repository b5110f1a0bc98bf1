// Stand-in for Unity's legacy animation (UnityEngine): Animation, AnimationClip and AnimationState.
// Nothing moves; a clip is a name and a length, and playing one records it as playing for that
// length, measured with Time.time.
using System.Collections.Generic;

namespace UnityEngine
{
	public class AnimationClip : Object
	{
		// Read-only in Unity; settable here so a host can give a clip its length.
		public float length { get; set; }
	}

	// A clip registered on an Animation under a name. It holds no play state, so a copy of the
	// Animation made by Instantiate can share it.
	public class AnimationState
	{
		public AnimationState(AnimationClip clip, string name)
		{
			this.clip = clip;
			this.name = name;
		}

		public AnimationClip clip { get; private set; }
		public string name { get; private set; }
		public float length { get { return clip != null ? clip.length : 0f; } }
	}

	public class Animation : Behaviour
	{
		private List<AnimationState> states = new List<AnimationState>();
		private AnimationClip defaultClip;
		private string playingName;
		private float playStart;

		// The default clip. Setting it also registers it under its name, as the inspector does.
		public AnimationClip clip
		{
			get { return defaultClip; }
			set
			{
				defaultClip = value;
				if (value != null && this[value.name] == null)
					AddClip(value, value.name);
			}
		}

		public AnimationState this[string name]
		{
			get { return states.Find(s => s.name == name); }
		}

		// As in Unity: registers a clip under a name, replacing any state of that name. Here the
		// first clip added also becomes the default clip when none is set.
		public void AddClip(AnimationClip clip, string newName)
		{
			states.RemoveAll(s => s.name == newName);
			states.Add(new AnimationState(clip, newName));
			if (defaultClip == null)
				defaultClip = clip;
		}

		// Plays the named state from its start, stopping whichever one was playing.
		public bool Play(string animation)
		{
			if (this[animation] == null)
			{
				Debug.LogWarning("The animation state " + animation + " could not be played because it couldn't be found!\n" +
					"Please attach an animation clip with the name '" + animation + "' or call this function only for existing animations.");
				return false;
			}
			playingName = animation;
			playStart = Time.time;
			return true;
		}

		public bool isPlaying
		{
			get { return playingName != null && IsPlaying(playingName); }
		}

		// True from Play until the state's length has passed.
		public bool IsPlaying(string name)
		{
			AnimationState state = this[name];
			return state != null && name == playingName && Time.time < playStart + state.length;
		}
	}
}
