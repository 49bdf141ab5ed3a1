// Stand-in of the Unity engine's AnimationCurve: keys joined by cubic Hermite segments.
using System.Collections.Generic;

namespace UnityEngine
{
	public struct Keyframe
	{
		public float time, value, inTangent, outTangent;

		public Keyframe(float time, float value) { this.time = time; this.value = value; inTangent = 0; outTangent = 0; }

		public Keyframe(float time, float value, float inTangent, float outTangent)
		{
			this.time = time; this.value = value; this.inTangent = inTangent; this.outTangent = outTangent;
		}
	}

	public class AnimationCurve
	{
		readonly List<Keyframe> m_keys = new List<Keyframe>();

		public AnimationCurve() { }

		public AnimationCurve(params Keyframe[] keys)
		{
			m_keys.AddRange(keys);
			m_keys.Sort((a, b) => a.time.CompareTo(b.time));
		}

		public Keyframe[] keys { get { return m_keys.ToArray(); } }

		/// <summary>The value at a time; before the first key and after the last the end values hold.</summary>
		public float Evaluate(float time)
		{
			if (m_keys.Count == 0) return 0f;
			if (time <= m_keys[0].time) return m_keys[0].value;
			Keyframe last = m_keys[m_keys.Count - 1];
			if (time >= last.time) return last.value;
			int i = 1;
			while (m_keys[i].time < time) i++;
			Keyframe k0 = m_keys[i - 1], k1 = m_keys[i];
			float dt = k1.time - k0.time;
			float t = (time - k0.time) / dt;
			float t2 = t * t, t3 = t2 * t;
			return (2 * t3 - 3 * t2 + 1) * k0.value + (t3 - 2 * t2 + t) * dt * k0.outTangent
				+ (-2 * t3 + 3 * t2) * k1.value + (t3 - t2) * dt * k1.inTangent;
		}
	}
}
