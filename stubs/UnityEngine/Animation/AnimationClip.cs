// Stand-in for Unity's AnimationClip, AnimationEvent and WrapMode (UnityEngine): a blank clip with a name, a length and events.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum WrapMode { Default = 0, Once = 1, Clamp = 1, Loop = 2, PingPong = 4, ClampForever = 8 }

	public sealed class AnimationClip : Object
	{
		float _length = 1f;
		WrapMode _wrapMode;
		readonly List<AnimationEvent> _events = new List<AnimationEvent>();

		/// <summary>
		/// Settable here and clamped at zero; in Unity, AnimationClip.length is read-only.
		/// </summary>
		public float length { get { return _length; } set { _length = Mathf.Max(0f, value); } }
		public WrapMode wrapMode { get { return _wrapMode; } set { _wrapMode = value; } }
		public void AddEvent(AnimationEvent evt)
		{
			if (evt == null) return;
			int i = _events.FindLastIndex(e => e.time <= evt.time);
			_events.Insert(i + 1, evt);
		}
		internal List<AnimationEvent> eventList { get { return _events; } }
	}

	public sealed class AnimationEvent
	{
		public float time;
		public string functionName = "";
		public string stringParameter = "";
		public float floatParameter;
		public int intParameter;
		public Object objectReferenceParameter;
		public AnimationState animationState { get; internal set; }
	}
}
