// Stand-in for the Unity engine: legacy Animation with clips and clip events sent to the GameObject.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum WrapMode { Default = 0, Once = 1, Clamp = 1, Loop = 2, PingPong = 4, ClampForever = 8 }

	/// <summary>
	/// Holds only a function name and a time, so an event here carries no argument. Unity's
	/// AnimationEvent can also pass a float, int, string or object parameter.
	/// </summary>
	public class AnimationEvent
	{
		public string functionName;
		public float time;
	}

	public class AnimationClip : Object
	{
		public WrapMode wrapMode;
		private float clipLength;
		internal List<AnimationEvent> events = new List<AnimationEvent>();

		public AnimationClip() { }
		// For the host: a placeholder clip of the given length.
		public AnimationClip(string name, float length) { this.name = name; clipLength = length; }

		public float length { get { return clipLength; } }

		public void AddEvent(AnimationEvent evt) { events.Add(evt); }
	}

	public class Animation : Behaviour
	{
		public AnimationClip clip;
		public WrapMode wrapMode;
		private Dictionary<string, AnimationClip> clips = new Dictionary<string, AnimationClip>();
		private string playing;
		private float time;
		private bool atEnd; // a ClampForever clip held at its end

		public void AddClip(AnimationClip clip, string newName) { clips[newName] = clip; }

		public bool Play() { return clip != null && Play(clip.name); }
		public bool Play(string animation)
		{
			if (!clips.ContainsKey(animation))
			{
				if (clip == null || clip.name != animation)
				{
					Debug.LogWarning("The animation state " + animation + " could not be played because it couldn't be found!");
					return false;
				}
				clips[animation] = clip;
			}
			playing = animation;
			time = 0f;
			atEnd = false;
			return true;
		}

		public void Stop() { playing = null; }

		// Advances the playing clip; each event is sent when the clip's time passes it.
		internal override void EngineStep(float dt)
		{
			if (playing == null || !enabled || atEnd) return;
			AnimationClip c = clips[playing];
			WrapMode mode = c.wrapMode != WrapMode.Default ? c.wrapMode : wrapMode;
			// In this stub PingPong starts over from the beginning just as Loop does. Unity plays
			// a PingPong clip backwards on every other pass.
			bool loop = mode == WrapMode.Loop || mode == WrapMode.PingPong;
			float end = time + dt;
			if (loop && c.length > 0f)
			{
				while (end >= c.length)
				{
					Fire(c, time, c.length, false);
					time = 0f;
					end -= c.length;
				}
				Fire(c, time, end, false);
				time = end;
			}
			else if (end >= c.length)
			{
				Fire(c, time, c.length, true);
				time = c.length;
				if (mode != WrapMode.ClampForever) playing = null; else atEnd = true;
			}
			else
			{
				Fire(c, time, end, false);
				time = end;
			}
		}

		private void Fire(AnimationClip c, float from, float to, bool includeEnd)
		{
			foreach (AnimationEvent e in c.events.ToArray())
				if (e.time >= from && (e.time < to || includeEnd && e.time <= to) && gameObject != null)
					gameObject.SendMessage(e.functionName);
		}
	}
}
