// Stand-in for the Unity engine: AnimationCurve, Keyframe (cubic Hermite between keys, clamped outside).
namespace UnityEngine
{
	public struct Keyframe
	{
		public float time, value, inTangent, outTangent;
		public Keyframe(float time, float value) { this.time = time; this.value = value; inTangent = 0f; outTangent = 0f; }
	}

	public class AnimationCurve
	{
		Keyframe[] m_Keys;

		public AnimationCurve(params Keyframe[] keys)
		{
			m_Keys = (Keyframe[])keys.Clone();
			System.Array.Sort(m_Keys, (a, b) => a.time.CompareTo(b.time));
		}

		public float Evaluate(float t)
		{
			if (m_Keys.Length == 0) return 0f;
			// Outside the keys this stub always clamps to the end value; Unity applies the curve's
			// wrap modes, which clamp by default.
			if (t <= m_Keys[0].time) return m_Keys[0].value;
			int n = m_Keys.Length - 1;
			if (t >= m_Keys[n].time) return m_Keys[n].value;
			int i = 0;
			while (t >= m_Keys[i + 1].time) i++;
			Keyframe k0 = m_Keys[i], k1 = m_Keys[i + 1];
			float dt = k1.time - k0.time, s = (t - k0.time) / dt, s2 = s * s, s3 = s2 * s;
			return (2f * s3 - 3f * s2 + 1f) * k0.value + (s3 - 2f * s2 + s) * dt * k0.outTangent
				+ (-2f * s3 + 3f * s2) * k1.value + (s3 - s2) * dt * k1.inTangent;
		}
	}
}
