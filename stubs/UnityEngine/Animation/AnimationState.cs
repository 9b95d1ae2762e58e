// Stand-in for Unity's AnimationState (UnityEngine): one clip's playback in an Animation — time, speed, weight, layer, wrap mode.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum AnimationBlendMode { Blend = 0, Additive = 1 }

	public sealed class AnimationState
	{
		readonly Animation owner;
		readonly AnimationClip _clip;
		readonly string _name;
		WrapMode _wrapMode;
		bool _enabled;
		internal float targetWeight, fadeSpeed;
		internal bool stopWhenFaded;
		internal string queuedFrom;
		internal bool queueWaiting, queueStarted;
		internal QueueMode queueMode;
		internal PlayMode queuePlayMode;
		internal float queueFade;
		internal readonly List<Transform> mixingTransforms = new List<Transform>();

		internal AnimationState(Animation owner, AnimationClip clip, string name)
		{
			this.owner = owner; _clip = clip; _name = name;
			_wrapMode = clip.wrapMode != WrapMode.Default ? clip.wrapMode : owner.wrapMode;
		}

		public string name { get { return _name; } }
		public AnimationClip clip { get { return _clip; } }
		public float time;
		public float speed = 1f;
		public float weight;
		public int layer;
		public AnimationBlendMode blendMode;
		public bool enabled
		{
			get { return _enabled; }
			set { _enabled = value; if (!value) { stopWhenFaded = false; fadeSpeed = 0f; } }
		}
		public WrapMode wrapMode { get { return _wrapMode; } set { _wrapMode = value; } }
		public float length { get { return _clip.length; } }

		public void AddMixingTransform(Transform mix) { AddMixingTransform(mix, true); }
		/// <summary>
		/// The recursive flag is ignored and the transform is only recorded. In Unity, a recursive
		/// mixing transform also takes in its children and limits which bones the state animates.
		/// </summary>
		public void AddMixingTransform(Transform mix, bool recursive) { if (mix != null && !mixingTransforms.Contains(mix)) mixingTransforms.Add(mix); }
		public void RemoveMixingTransform(Transform mix) { mixingTransforms.Remove(mix); }

		internal WrapMode EffectiveWrap { get { return _wrapMode == WrapMode.Default ? (owner.wrapMode == WrapMode.Default ? WrapMode.Once : owner.wrapMode) : _wrapMode; } }
		internal bool Ends { get { WrapMode w = EffectiveWrap; return w != WrapMode.Loop && w != WrapMode.PingPong && w != WrapMode.ClampForever; } }

		internal void FadeTo(float target, float fadeLength, bool stop)
		{
			float speed = fadeLength > 0f ? Mathf.Abs(target - weight) / fadeLength : 0f;
			// Asked again each frame for the same target, a fade keeps its pace instead of slowing down.
			fadeSpeed = fadeSpeed > 0f && targetWeight == target ? Mathf.Max(fadeSpeed, speed) : speed;
			targetWeight = target; stopWhenFaded = stop;
			if (fadeLength <= 0f) weight = target;
		}

		internal void Halt() { _enabled = false; time = 0f; weight = 0f; stopWhenFaded = false; fadeSpeed = 0f; }

		// One step: time, weight fades, events passed, end of a clip that does not loop.
		internal void Step(float dt)
		{
			if (!_enabled) return;
			float prev = time;
			time += dt * speed;
			if (fadeSpeed > 0f)
			{
				weight = Mathf.MoveTowards(weight, targetWeight, fadeSpeed * dt);
				if (weight == targetWeight) fadeSpeed = 0f;
			}
			bool ends = Ends && (speed >= 0f ? time >= length - 1e-4f : time <= 0f);
			if (time > prev) FireEvents(prev, ends ? length : time);
			if (!_enabled) return;
			if (ends || stopWhenFaded && fadeSpeed == 0f && weight <= 0f) Halt();
		}

		void FireEvents(float from, float to)
		{
			List<AnimationEvent> evs = _clip.eventList;
			if (evs.Count == 0) return;
			float len = length;
			bool cycles = !Ends && EffectiveWrap != WrapMode.ClampForever && len > 0f;
			int first = cycles ? Mathf.FloorToInt(from / len) : 0, last = cycles ? Mathf.FloorToInt(to / len) : 0;
			if (last - first > 100) first = last - 100;
			for (int k = first; k <= last; k++)
			{
				float offset = cycles ? k * len : 0f;
				foreach (AnimationEvent e in evs.ToArray())
				{
					float t = offset + e.time;
					if ((t > from || t == 0f && from == 0f) && t <= to && e.time <= len)
					{
						owner.SendEvent(this, e);
						if (!_enabled || owner.destroyed) return;
					}
				}
			}
		}
	}
}
