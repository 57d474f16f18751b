// Stand-in for the engine's animation: clips are names with lengths set by the host; each state keeps its time from
// the clock, and a clip that does not loop stops once its length has passed at its speed. No pose is computed.
using System;

namespace UnityEngine
{
	public enum WrapMode { Default = 0, Once = 1, Loop = 2, PingPong = 4, ClampForever = 8 }

	public class AnimationClip : Object
	{
		public float length;
		public WrapMode wrapMode;

		public AnimationClip() {}

		/// <summary>
		/// Unity's AnimationClip has only a parameterless constructor and a read-only length; here,
		/// the name, length and looping are all given at construction.
		/// </summary>
		public AnimationClip(string name, float length, bool loop = false)
		{
			this.name = name;
			this.length = length;
			wrapMode = loop ? WrapMode.Loop : WrapMode.Default;
		}
	}

	public class AnimationState : ICloneableState
	{
		public string name;
		public int layer;
		public WrapMode wrapMode;
		float stateSpeed = 1;
		bool playing;
		float baseTime;
		float since;

		internal AnimationState(AnimationClip clip, string name)
		{
			this.clip = clip;
			this.name = name;
			wrapMode = clip.wrapMode;
		}

		public AnimationClip clip { get; private set; }
		public float length { get { return clip.length; } }

		public float speed {
			get { return stateSpeed; }
			set {
				Settle();
				stateSpeed = value;
			}
		}

		public float time {
			get {
				Refresh();
				if (!playing)
					return baseTime;
				float t = Elapsed();
				if (length <= 0)
					return 0;
				if (wrapMode == WrapMode.Loop)
					return Mathf.Repeat(t, length);
				if (wrapMode == WrapMode.PingPong)
					return Mathf.PingPong(t, length);
				return Mathf.Clamp(t, 0, length);
			}
			set {
				baseTime = value;
				since = Time.time;
			}
		}

		public bool enabled {
			get {
				Refresh();
				return playing;
			}
			set {
				Settle();
				playing = value;
			}
		}

		public static implicit operator bool(AnimationState s) { return s != null; }

		float Elapsed() { return baseTime + Mathf.Max(Time.time - since, 0) * stateSpeed; }

		void Settle()
		{
			Refresh();
			if (playing)
				baseTime = Elapsed();
			since = Time.time;
		}

		void Refresh()
		{
			if (!playing || wrapMode == WrapMode.Loop || wrapMode == WrapMode.PingPong || wrapMode == WrapMode.ClampForever)
				return;
			float t = Elapsed();
			if ((stateSpeed > 0 && t >= length) || (stateSpeed < 0 && t <= 0))
				Rewind();
		}

		internal void Rewind()
		{
			playing = false;
			baseTime = 0;
			since = Time.time;
		}

		object ICloneableState.CloneState()
		{
			AnimationState copy = new AnimationState(clip, name);
			copy.layer = layer;
			copy.wrapMode = wrapMode;
			copy.stateSpeed = stateSpeed;
			return copy;
		}
	}

	public class Animation : Behaviour
	{
		public AnimationClip clip;
		AnimationState[] states = new AnimationState[0];

		public AnimationState this[string name] {
			get {
				foreach (AnimationState s in states)
					if (s.name == name)
						return s;
				return null;
			}
		}

		public bool isPlaying {
			get {
				foreach (AnimationState s in states)
					if (s.enabled)
						return true;
				return false;
			}
		}

		public bool IsPlaying(string name)
		{
			AnimationState s = this[name];
			return s != null && s.enabled;
		}

		public bool Play() { return clip != null && Play(clip.name); }

		public bool Play(string animation)
		{
			AnimationState state = this[animation];
			if (state == null)
				return false;
			foreach (AnimationState s in states)
				if (s != state && s.layer == state.layer)
					s.Rewind();
			Begin(state);
			return true;
		}

		/// <summary>
		/// Here Blend just starts the state with no weights or fade, unlike Unity, which moves the
		/// state's weight toward 1 over 0.3 s.
		/// </summary>
		public void Blend(string animation)
		{
			AnimationState state = this[animation];
			if (state != null)
				Begin(state);
		}

		void Begin(AnimationState state)
		{
			if (state.enabled)
				return;
			if (state.speed < 0 && state.time <= 0)
				state.time = state.length;
			state.enabled = true;
		}

		public void Stop()
		{
			foreach (AnimationState s in states)
				s.Rewind();
		}

		public void Stop(string name)
		{
			AnimationState s = this[name];
			if (s != null)
				s.Rewind();
		}

		public void AddClip(AnimationClip clip, string newName)
		{
			AnimationState old = this[newName];
			if (old != null)
				states = Array.FindAll(states, s => s != old);
			AnimationState[] grown = new AnimationState[states.Length + 1];
			states.CopyTo(grown, 0);
			grown[states.Length] = new AnimationState(clip, newName);
			states = grown;
			if (this.clip == null)
				this.clip = clip;
		}

		public AnimationClip GetClip(string name)
		{
			AnimationState s = this[name];
			return s != null ? s.clip : null;
		}
	}
}
