// Stand-in for the Unity engine: Matrix4x4 (row-major fields mRC).
namespace UnityEngine
{
	public struct Matrix4x4
	{
		public float m00, m01, m02, m03, m10, m11, m12, m13, m20, m21, m22, m23, m30, m31, m32, m33;

		public static Matrix4x4 identity => new Matrix4x4 { m00 = 1f, m11 = 1f, m22 = 1f, m33 = 1f };

		public void SetRow(int i, Vector4 r)
		{
			switch (i)
			{
				case 0: m00 = r.x; m01 = r.y; m02 = r.z; m03 = r.w; break;
				case 1: m10 = r.x; m11 = r.y; m12 = r.z; m13 = r.w; break;
				case 2: m20 = r.x; m21 = r.y; m22 = r.z; m23 = r.w; break;
				case 3: m30 = r.x; m31 = r.y; m32 = r.z; m33 = r.w; break;
				default: throw new System.IndexOutOfRangeException();
			}
		}

		public static Matrix4x4 TRS(Vector3 t, Quaternion q, Vector3 s)
		{
			float x = q.x, y = q.y, z = q.z, w = q.w;
			return new Matrix4x4
			{
				m00 = (1f - 2f * (y * y + z * z)) * s.x, m01 = 2f * (x * y - w * z) * s.y, m02 = 2f * (x * z + w * y) * s.z, m03 = t.x,
				m10 = 2f * (x * y + w * z) * s.x, m11 = (1f - 2f * (x * x + z * z)) * s.y, m12 = 2f * (y * z - w * x) * s.z, m13 = t.y,
				m20 = 2f * (x * z - w * y) * s.x, m21 = 2f * (y * z + w * x) * s.y, m22 = (1f - 2f * (x * x + y * y)) * s.z, m23 = t.z,
				m33 = 1f
			};
		}

		public Vector3 MultiplyPoint3x4(Vector3 p) => new Vector3(
			m00 * p.x + m01 * p.y + m02 * p.z + m03,
			m10 * p.x + m11 * p.y + m12 * p.z + m13,
			m20 * p.x + m21 * p.y + m22 * p.z + m23);
	}
}
