// Stand-in for Unity's Time (UnityEngine): stepped time, 1/60 s a frame scaled by timeScale, so runs repeat.
namespace UnityEngine
{
	public sealed class Time
	{
		internal const float FrameLength = 1f / 60f;
		static float _time, _fixedTime, _realtime, _levelLoadTime, _deltaTime;
		static float _timeScale = 1f, _fixedDeltaTime = 0.02f;

		public static float deltaTime { get { return Engine.inFixedStep ? _fixedDeltaTime : _deltaTime; } }
		public static float fixedDeltaTime { get { return _fixedDeltaTime; } set { _fixedDeltaTime = value; } }
		public static float time { get { return Engine.inFixedStep ? _fixedTime : _time; } }
		public static float timeScale { get { return _timeScale; } set { _timeScale = Mathf.Max(0f, value); } }
		public static float realtimeSinceStartup { get { return _realtime; } }
		public static float timeSinceLevelLoad { get { return _time - _levelLoadTime; } }

		internal static void BeginFrame()
		{
			// Each frame counts as exactly 1/60 s of scaled time instead of measured wall time,
			// and realtimeSinceStartup advances the same way.
			_deltaTime = FrameLength * _timeScale;
			_time += _deltaTime;
			_realtime += FrameLength;
		}
		internal static void BeginFixed() { _fixedTime += _fixedDeltaTime; }
		internal static void EndFixed() { }
		internal static void LevelLoaded() { _levelLoadTime = _time; }
	}
}
