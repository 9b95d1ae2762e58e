// Stand-in for Unity's AudioSource (UnityEngine): plays a clip for its length (isPlaying), one-shots and PlayClipAtPoint; nothing is heard.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class AudioSource : Behaviour
	{
		AudioClip _clip;
		float _volume = 1f, _pitch = 1f, _minDistance = 1f, _maxDistance = 500f;
		bool _loop, _playOnAwake = true;
		[NonSerialized] bool _playing, _paused, _awakePending;
		[NonSerialized] float _time, _delay, _lastRealtime;
		[NonSerialized] List<float> _oneShots;

		public AudioClip clip { get { return _clip; } set { _clip = value; } }
		public float volume { get { return _volume; } set { _volume = Mathf.Clamp01(value); } }
		public bool loop { get { return _loop; } set { _loop = value; } }
		public bool playOnAwake { get { return _playOnAwake; } set { _playOnAwake = value; } }
		public float minDistance { get { return _minDistance; } set { _minDistance = Mathf.Max(0f, value); } }
		public float maxDistance { get { return _maxDistance; } set { _maxDistance = Mathf.Max(0.01f, value); } }
		public bool isPlaying { get { return _playing && !_paused || _oneShots != null && _oneShots.Count > 0; } }

		public void Play() { Play(0UL); }
		public void Play(ulong delay)
		{
			if (_clip == null) return;
			if (!(_playing && _paused)) _time = 0f;
			_playing = true; _paused = false;
			_delay = delay / 44100f;
			_lastRealtime = Time.realtimeSinceStartup;
		}
		public void Stop() { _playing = false; _paused = false; _time = 0f; _delay = 0f; }
		/// <summary>
		/// The volumeScale argument is ignored in this stub. In Unity it scales the volume of that
		/// one-shot.
		/// </summary>
		public void PlayOneShot(AudioClip clip, float volumeScale)
		{
			if (clip == null) return;
			if (_oneShots == null) _oneShots = new List<float>();
			if (!_playing && _oneShots.Count == 0) _lastRealtime = Time.realtimeSinceStartup;
			_oneShots.Add(clip.length);
		}

		public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume)
		{
			if (clip == null) return;
			GameObject go = new GameObject("One shot audio");
			go.transform.position = position;
			AudioSource source = go.AddComponent<AudioSource>();
			source.clip = clip;
			source.volume = volume;
			source.Play();
			Destroy(go, clip.length * (Time.timeScale < 0.01f ? 0.01f : Time.timeScale));
		}

		internal override void EngineEnabledChanged(bool enabled)
		{
			if (enabled) { _awakePending = _playOnAwake; AwakePlay(); }
			else { Stop(); if (_oneShots != null) _oneShots.Clear(); }
		}

		// Plays on enable; a clip set just after AddComponent (by a scene builder) still plays on the first frame.
		void AwakePlay() { if (_awakePending && _clip != null) { _awakePending = false; if (!_playing) Play(); } }

		// Playback runs on unscaled time (one frame length a frame), as Unity's audio does.
		internal override void EngineUpdate()
		{
			if (_awakePending) { AwakePlay(); _awakePending = false; }
			float now = Time.realtimeSinceStartup, dt = now != _lastRealtime ? Time.FrameLength : 0f;
			_lastRealtime = now;
			if (_oneShots != null)
				for (int i = _oneShots.Count - 1; i >= 0; i--) if ((_oneShots[i] -= dt * Mathf.Abs(_pitch)) <= 1e-4f) _oneShots.RemoveAt(i);
			if (!_playing || _paused) return;
			if (_delay > 0f) { _delay -= dt; if (_delay > 0f) return; dt = -_delay; _delay = 0f; }
			float length = _clip != null ? _clip.length : 0f;
			_time += dt * Mathf.Abs(_pitch);
			if (_time >= length - 1e-4f)
			{
				if (_loop && length > 0f) _time %= length;
				else Stop();
			}
		}
	}
}
