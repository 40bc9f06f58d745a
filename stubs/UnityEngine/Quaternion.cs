// Stands in for the Unity engine: rotations. Euler angles are in degrees, applied about z, then x, then y.
using System;

namespace UnityEngine
{
	public struct Quaternion
	{
		public float x;
		public float y;
		public float z;
		public float w;

		public Quaternion(float x, float y, float z, float w)
		{
			this.x = x;
			this.y = y;
			this.z = z;
			this.w = w;
		}

		public static Quaternion identity { get { return new Quaternion(0f, 0f, 0f, 1f); } }

		public static Quaternion AngleAxis(float angle, Vector3 axis)
		{
			Vector3 vAxis = Vector3.Normalize(axis);
			double dHalf = angle * Mathf.Deg2Rad * 0.5;
			float fSin = (float)Math.Sin(dHalf);
			return new Quaternion(vAxis.x * fSin, vAxis.y * fSin, vAxis.z * fSin, (float)Math.Cos(dHalf));
		}

		public static Quaternion Euler(float x, float y, float z)
		{
			return AngleAxis(y, Vector3.up) * AngleAxis(x, Vector3.right) * AngleAxis(z, Vector3.forward);
		}

		public static Quaternion Euler(Vector3 euler)
		{
			return Euler(euler.x, euler.y, euler.z);
		}

		public Vector3 eulerAngles
		{
			get
			{
				// Rotation matrix rows 0-2 (only the needed entries); R = Ry * Rx * Rz.
				float m02 = 2f * (x * z + y * w);
				float m12 = 2f * (y * z - x * w);
				float m22 = 1f - 2f * (x * x + y * y);
				float m10 = 2f * (x * y + z * w);
				float m11 = 1f - 2f * (x * x + z * z);
				float m00 = 1f - 2f * (y * y + z * z);
				float m20 = 2f * (x * z - y * w);
				double dX = Math.Asin(Mathf.Clamp(-m12, -1f, 1f));
				double dY;
				double dZ;
				if (Math.Abs(m12) < 0.99999f)
				{
					dY = Math.Atan2(m02, m22);
					dZ = Math.Atan2(m10, m11);
				}
				else
				{
					dY = Math.Atan2(-m20, m00);
					dZ = 0.0;
				}
				return new Vector3(Wrap(dX), Wrap(dY), Wrap(dZ));
			}
		}

		static float Wrap(double dRadians)
		{
			float fDegrees = (float)(dRadians * Mathf.Rad2Deg) % 360f;
			return fDegrees < 0f ? fDegrees + 360f : fDegrees;
		}

		internal static Quaternion Inverse(Quaternion q)
		{
			float fNorm = q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w;
			if (fNorm < 1e-12f)
				return identity;
			return new Quaternion(-q.x / fNorm, -q.y / fNorm, -q.z / fNorm, q.w / fNorm);
		}

		public static Quaternion LookRotation(Vector3 forward)
		{
			return LookRotation(forward, Vector3.up);
		}

		// The rotation that turns Vector3.forward to forward, keeping up as close to upwards as it can.
		public static Quaternion LookRotation(Vector3 forward, Vector3 upwards)
		{
			Vector3 vZ = Vector3.Normalize(forward);
			if (vZ.sqrMagnitude < 1e-10f)
				return identity;
			Vector3 vX = Vector3.Cross(upwards, vZ);
			if (vX.sqrMagnitude < 1e-10f)
				vX = Vector3.Cross(Math.Abs(vZ.y) < 0.9f ? Vector3.up : Vector3.right, vZ);
			vX = Vector3.Normalize(vX);
			Vector3 vY = Vector3.Cross(vZ, vX);
			return FromBasis(vX, vY, vZ);
		}

		// The rotation whose matrix has the columns vX, vY, vZ.
		static Quaternion FromBasis(Vector3 vX, Vector3 vY, Vector3 vZ)
		{
			float fTrace = vX.x + vY.y + vZ.z;
			Quaternion q;
			if (fTrace > 0f)
			{
				float s = (float)Math.Sqrt(fTrace + 1f) * 2f;
				q = new Quaternion((vY.z - vZ.y) / s, (vZ.x - vX.z) / s, (vX.y - vY.x) / s, 0.25f * s);
			}
			else if (vX.x > vY.y && vX.x > vZ.z)
			{
				float s = (float)Math.Sqrt(1f + vX.x - vY.y - vZ.z) * 2f;
				q = new Quaternion(0.25f * s, (vY.x + vX.y) / s, (vZ.x + vX.z) / s, (vY.z - vZ.y) / s);
			}
			else if (vY.y > vZ.z)
			{
				float s = (float)Math.Sqrt(1f + vY.y - vX.x - vZ.z) * 2f;
				q = new Quaternion((vY.x + vX.y) / s, 0.25f * s, (vZ.y + vY.z) / s, (vZ.x - vX.z) / s);
			}
			else
			{
				float s = (float)Math.Sqrt(1f + vZ.z - vX.x - vY.y) * 2f;
				q = new Quaternion((vZ.x + vX.z) / s, (vZ.y + vY.z) / s, 0.25f * s, (vX.y - vY.x) / s);
			}
			return Normalize(q);
		}

		static Quaternion Normalize(Quaternion q)
		{
			float fLength = (float)Math.Sqrt(q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w);
			return fLength < 1e-10f ? identity : new Quaternion(q.x / fLength, q.y / fLength, q.z / fLength, q.w / fLength);
		}

		public static Quaternion Lerp(Quaternion a, Quaternion b, float t)
		{
			t = Mathf.Clamp01(t);
			float fSign = Dot(a, b) < 0f ? -1f : 1f;
			return Normalize(new Quaternion(a.x + (fSign * b.x - a.x) * t, a.y + (fSign * b.y - a.y) * t, a.z + (fSign * b.z - a.z) * t, a.w + (fSign * b.w - a.w) * t));
		}

		public static Quaternion Slerp(Quaternion a, Quaternion b, float t)
		{
			t = Mathf.Clamp01(t);
			float fDot = Dot(a, b);
			if (fDot < 0f)
			{
				b = new Quaternion(-b.x, -b.y, -b.z, -b.w);
				fDot = -fDot;
			}
			if (fDot > 0.9995f)
				return Lerp(a, b, t);
			double dTheta = Math.Acos(fDot);
			double dSin = Math.Sin(dTheta);
			float fA = (float)(Math.Sin((1 - t) * dTheta) / dSin);
			float fB = (float)(Math.Sin(t * dTheta) / dSin);
			return new Quaternion(a.x * fA + b.x * fB, a.y * fA + b.y * fB, a.z * fA + b.z * fB, a.w * fA + b.w * fB);
		}

		static float Dot(Quaternion a, Quaternion b)
		{
			return a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w;
		}

		public static Quaternion operator *(Quaternion a, Quaternion b)
		{
			return new Quaternion(
				a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
				a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
				a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
				a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
		}

		public static Vector3 operator *(Quaternion q, Vector3 v)
		{
			// v + 2w(u x v) + 2(u x (u x v)), u being the vector part.
			Vector3 u = new Vector3(q.x, q.y, q.z);
			Vector3 c = Vector3.Cross(u, v);
			return v + c * (2f * q.w) + Vector3.Cross(u, c) * 2f;
		}

		public override string ToString() { return string.Format("({0:F1}, {1:F1}, {2:F1}, {3:F1})", x, y, z, w); }
	}
}
