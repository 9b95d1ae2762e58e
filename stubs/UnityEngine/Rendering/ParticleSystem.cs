// Stand-in for Unity's Shuriken ParticleSystem (UnityEngine): particles are counted (emitted by rate or Emit, gone after their lifetime); nothing is drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class ParticleSystem : Component
	{
		bool _playOnAwake = true, _loop = true, _enableEmission = true;
		float _duration = 5f, _emissionRate = 10f, _startLifetime = 5f;
		int _maxParticles = 1000;
		[NonSerialized] bool _playing, _awoken;
		[NonSerialized] float _time, _emitCarry;
		[NonSerialized] List<float> _particles;

		public bool playOnAwake { get { return _playOnAwake; } set { _playOnAwake = value; } }
		public bool loop { get { return _loop; } set { _loop = value; } }
		public float duration { get { return _duration; } set { _duration = value; } }
		public bool enableEmission { get { return _enableEmission; } set { _enableEmission = value; } }
		public float emissionRate { get { return _emissionRate; } set { _emissionRate = value; } }
		public float startLifetime { get { return _startLifetime; } set { _startLifetime = value; } }
		public bool isPlaying { get { return _playing; } }
		public int particleCount { get { return _particles != null ? _particles.Count : 0; } }

		List<ParticleSystem> Systems(bool withChildren)
		{
			List<ParticleSystem> l = new List<ParticleSystem>();
			if (withChildren) l.AddRange(GetComponentsInChildren<ParticleSystem>(true)); else l.Add(this);
			return l;
		}

		public void Play() { Play(true); }
		public void Play(bool withChildren)
		{
			foreach (ParticleSystem p in Systems(withChildren))
			{
				p._awoken = true;
				if (!p._playing) { p._time = 0f; p._emitCarry = 0f; }
				p._playing = true;
			}
		}
		public void Clear(bool withChildren) { foreach (ParticleSystem p in Systems(withChildren)) if (p._particles != null) p._particles.Clear(); }
		/// <summary>
		/// Emit here only adds particles with a lifetime, up to the cap; Unity also gives each new
		/// particle its start position, velocity, size and color.
		/// </summary>
		public void Emit(int count)
		{
			if (_particles == null) _particles = new List<float>();
			for (int i = 0; i < count && _particles.Count < _maxParticles; i++) _particles.Add(_startLifetime);
		}

		internal override void EngineUpdate()
		{
			if (!_awoken) { _awoken = true; if (_playOnAwake) Play(false); }
			float dt = Time.deltaTime;
			if (_particles != null)
				for (int i = _particles.Count - 1; i >= 0; i--) if ((_particles[i] -= dt) <= 0f) _particles.RemoveAt(i);
			if (!_playing) return;
			_time += dt;
			bool emitting = _loop || _time < _duration;
			if (emitting && _enableEmission && _emissionRate > 0f)
			{
				_emitCarry += _emissionRate * dt;
				int n = (int)_emitCarry;
				_emitCarry -= n;
				Emit(n);
			}
			if (_loop && _duration > 0f) _time %= _duration;
			if (!emitting && particleCount == 0) _playing = false;
		}
	}
}
