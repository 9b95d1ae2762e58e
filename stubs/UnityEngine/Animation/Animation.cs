// Stand-in for Unity's legacy Animation component (UnityEngine): states by clip name, Play/CrossFade/Blend/PlayQueued/Stop, time stepped each frame,
// clip events sent as messages. Nothing is posed.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public enum PlayMode { StopSameLayer = 0, StopAll = 4 }
	public enum QueueMode { CompleteOthers = 0, PlayNow = 2 }

	public sealed class Animation : Behaviour, IEnumerable
	{
		AnimationClip _clip;
		bool _playAutomatically = true;
		bool _animatePhysics;
		WrapMode _wrapMode;
		List<AnimationClip> _clips = new List<AnimationClip>();
		List<string> _clipNames = new List<string>();
		[NonSerialized] List<AnimationState> _states;
		[NonSerialized] bool _autoPlayPending;

		public bool animatePhysics { get { return _animatePhysics; } set { _animatePhysics = value; } }
		public WrapMode wrapMode
		{
			get { return _wrapMode; }
			set { _wrapMode = value; foreach (AnimationState s in States) s.wrapMode = value; }
		}

		List<AnimationState> States
		{
			get
			{
				if (_states == null)
				{
					_states = new List<AnimationState>();
					for (int i = 0; i < _clips.Count; i++) if (_clips[i] != null) _states.Add(new AnimationState(this, _clips[i], _clipNames[i]));
					if (_clip != null && Find(_clip.name) == null) _states.Add(new AnimationState(this, _clip, _clip.name));
				}
				return _states;
			}
		}
		AnimationState Find(string name)
		{
			foreach (AnimationState s in States) if (s.name == name && s.queuedFrom == null) return s;
			return null;
		}

		public AnimationState this[string name] { get { return Find(name); } }
		public IEnumerator GetEnumerator() { return States.ToArray().GetEnumerator(); }

		public void AddClip(AnimationClip clip, string newName)
		{
			if (clip == null) { Debug.LogError("Animation.AddClip: clip is null"); return; }
			RemoveClip(newName);
			_clips.Add(clip); _clipNames.Add(newName);
			States.Add(new AnimationState(this, clip, newName));
		}
		public void RemoveClip(string clipName)
		{
			for (int i = _clips.Count - 1; i >= 0; i--) if (_clipNames[i] == clipName) { _clips.RemoveAt(i); _clipNames.RemoveAt(i); }
			States.RemoveAll(s => s.name == clipName || s.queuedFrom == clipName);
		}

		public bool isPlaying { get { foreach (AnimationState s in States) if (s.enabled) return true; return false; } }
		public bool IsPlaying(string name)
		{
			foreach (AnimationState s in States) if (s.enabled && (s.name == name || s.queuedFrom == name)) return true;
			return false;
		}

		AnimationState Get(string name)
		{
			AnimationState s = this[name];
			if (s == null) Debug.LogWarning("The animation state " + name + " could not be played because it couldn't be found!\nPlease attach an animation clip with the name '" + name + "' or call this function only for existing animations.");
			return s;
		}

		void StopOthers(AnimationState keep, PlayMode mode, float fade)
		{
			foreach (AnimationState s in States.ToArray())
			{
				if (s == keep || !s.enabled || (mode == PlayMode.StopSameLayer && s.layer != keep.layer) || s.queueWaiting) continue;
				if (fade > 0f) s.FadeTo(0f, fade, true);
				else Stop(s);
			}
		}
		void Stop(AnimationState s)
		{
			s.Halt();
			if (s.queuedFrom != null) _states.Remove(s);
		}

		public bool Play() { return Play(PlayMode.StopSameLayer); }
		public bool Play(PlayMode mode) { return _clip != null && Play(_clip.name, mode); }
		public bool Play(string animation) { return Play(animation, PlayMode.StopSameLayer); }
		public bool Play(string animation, PlayMode mode)
		{
			AnimationState s = Get(animation);
			if (s == null) return false;
			StopOthers(s, mode, 0f);
			s.enabled = true;
			s.FadeTo(1f, 0f, false);
			return true;
		}

		public void CrossFade(string animation) { CrossFade(animation, 0.3f, PlayMode.StopSameLayer); }
		public void CrossFade(string animation, float fadeLength) { CrossFade(animation, fadeLength, PlayMode.StopSameLayer); }
		public void CrossFade(string animation, float fadeLength, PlayMode mode)
		{
			AnimationState s = Get(animation);
			if (s == null) return;
			if (!s.enabled) s.weight = 0f;
			s.enabled = true;
			s.FadeTo(1f, fadeLength, false);
			StopOthers(s, mode, fadeLength);
		}

		public void Blend(string animation, float targetWeight) { Blend(animation, targetWeight, 0.3f); }
		public void Blend(string animation, float targetWeight, float fadeLength)
		{
			AnimationState s = Get(animation);
			if (s == null) return;
			if (!s.enabled) s.weight = 0f;
			s.enabled = true;
			s.FadeTo(targetWeight, fadeLength, false);
		}

		public AnimationState PlayQueued(string animation) { return PlayQueued(animation, QueueMode.CompleteOthers, PlayMode.StopSameLayer); }
		public AnimationState PlayQueued(string animation, QueueMode queue, PlayMode mode) { return Queue(animation, 0f, queue, mode); }

		AnimationState Queue(string animation, float fade, QueueMode queue, PlayMode mode)
		{
			AnimationState src = Get(animation);
			if (src == null) return null;
			AnimationState s = new AnimationState(this, src.clip, src.name + " - Queued Clone")
			{ queuedFrom = src.name, layer = src.layer, speed = src.speed, wrapMode = src.wrapMode, blendMode = src.blendMode, queueMode = queue, queuePlayMode = mode, queueFade = fade, queueWaiting = true };
			s.mixingTransforms.AddRange(src.mixingTransforms);
			_states.Add(s);
			StartQueued();
			return s;
		}

		void StartQueued()
		{
			foreach (AnimationState q in _states.ToArray())
			{
				if (!q.queueWaiting) continue;
				if (q.queueMode == QueueMode.CompleteOthers)
				{
					bool busy = false;
					foreach (AnimationState s in _states)
						if (s != q && s.enabled && !s.queueWaiting && (q.queuePlayMode == PlayMode.StopAll || s.layer == q.layer)) busy = true;
					if (busy) continue;
				}
				q.queueWaiting = false; q.queueStarted = true;
				q.enabled = true;
				if (q.queueFade > 0f) { q.weight = 0f; q.FadeTo(1f, q.queueFade, false); }
				else q.FadeTo(1f, 0f, false);
				StopOthers(q, q.queuePlayMode, q.queueFade);
			}
		}

		public void Stop() { foreach (AnimationState s in States.ToArray()) Stop(s); }
		public void Stop(string name)
		{
			foreach (AnimationState s in States.ToArray()) if (s.name == name || s.queuedFrom == name) Stop(s);
		}
		public void Rewind(string name) { AnimationState s = this[name]; if (s != null) s.time = 0f; }
		/// <summary>
		/// Does nothing in this stub, unlike Unity, where Sample immediately applies the current
		/// state of all enabled animations to the object.
		/// </summary>
		public void Sample() { }
		/// <summary>
		/// Empty here, unlike Unity, which synchronizes the playback speed of the animations in the
		/// given layer.
		/// </summary>
		public void SyncLayer(int layer) { }

		// Plays the default clip on enable; a clip set just after AddComponent (by a scene builder) still plays on the first frame.
		internal override void EngineEnabledChanged(bool enabled) { if (enabled) { _autoPlayPending = true; AutoPlay(); } }
		void AutoPlay()
		{
			if (!_autoPlayPending || _clip == null) return;
			_autoPlayPending = false;
			if (_playAutomatically && !isPlaying) Play();
		}
		internal override void EngineUpdate() { if (!_animatePhysics) Advance(Time.deltaTime); }
		internal override void EngineFixedUpdate() { if (_animatePhysics) Advance(Time.deltaTime); }

		void Advance(float dt)
		{
			AutoPlay();
			_autoPlayPending = false;
			foreach (AnimationState s in States.ToArray())
			{
				if (destroyed) return;
				if (!s.enabled || s.queueWaiting) continue;
				s.Step(dt);
				if (!s.enabled && s.queuedFrom != null) _states.Remove(s);
			}
			StartQueued();
		}

		// Sends a clip event to the scripts on this object; the argument is the one the receiver takes.
		internal void SendEvent(AnimationState state, AnimationEvent e)
		{
			if (string.IsNullOrEmpty(e.functionName)) return;
			e.animationState = state;
			object arg = null; bool hasArg = false;
			foreach (Component c in gameObject.GetComponents<MonoBehaviour>())
			{
				foreach (MethodInfo m in c.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
				{
					if (m.Name != e.functionName || m.GetParameters().Length != 1) continue;
					Type p = m.GetParameters()[0].ParameterType;
					hasArg = true;
					if (p == typeof(string)) arg = e.stringParameter;
					else if (p == typeof(float)) arg = e.floatParameter;
					else if (p == typeof(int)) arg = e.intParameter;
					else if (p == typeof(AnimationEvent)) arg = e;
					else if (typeof(Object).IsAssignableFrom(p)) arg = e.objectReferenceParameter;
					else hasArg = false;
					if (hasArg) break;
				}
				if (hasArg) break;
			}
			Messages.Send(gameObject, e.functionName, arg, hasArg, SendMessageOptions.DontRequireReceiver);
		}
	}
}
