// Stand-in for the Unity engine's Matrix4x4: a 4x4 transform matrix (mRowColumn fields; points are
// columns, so A * B applies B first), computed for real.
using System;

namespace UnityEngine
{
	public struct Matrix4x4
	{
		public float m00;
		public float m01;
		public float m02;
		public float m03;
		public float m10;
		public float m11;
		public float m12;
		public float m13;
		public float m20;
		public float m21;
		public float m22;
		public float m23;
		public float m30;
		public float m31;
		public float m32;
		public float m33;

		public static Matrix4x4 identity
		{
			get
			{
				Matrix4x4 m = new Matrix4x4();
				m.m00 = 1f;
				m.m11 = 1f;
				m.m22 = 1f;
				m.m33 = 1f;
				return m;
			}
		}

		/// <summary>Element at row, column (0..3 each).</summary>
		public float this[int row, int column]
		{
			get
			{
				switch (row * 4 + column)
				{
					case 0: return m00;
					case 1: return m01;
					case 2: return m02;
					case 3: return m03;
					case 4: return m10;
					case 5: return m11;
					case 6: return m12;
					case 7: return m13;
					case 8: return m20;
					case 9: return m21;
					case 10: return m22;
					case 11: return m23;
					case 12: return m30;
					case 13: return m31;
					case 14: return m32;
					case 15: return m33;
					default: throw new IndexOutOfRangeException("Matrix4x4 index out of range");
				}
			}
			set
			{
				switch (row * 4 + column)
				{
					case 0: m00 = value; break;
					case 1: m01 = value; break;
					case 2: m02 = value; break;
					case 3: m03 = value; break;
					case 4: m10 = value; break;
					case 5: m11 = value; break;
					case 6: m12 = value; break;
					case 7: m13 = value; break;
					case 8: m20 = value; break;
					case 9: m21 = value; break;
					case 10: m22 = value; break;
					case 11: m23 = value; break;
					case 12: m30 = value; break;
					case 13: m31 = value; break;
					case 14: m32 = value; break;
					case 15: m33 = value; break;
					default: throw new IndexOutOfRangeException("Matrix4x4 index out of range");
				}
			}
		}

		/// <summary>Translation * rotation * scale: scales a point, then rotates it, then moves it.</summary>
		public static Matrix4x4 TRS(Vector3 pos, Quaternion q, Vector3 s)
		{
			float x = q.x;
			float y = q.y;
			float z = q.z;
			float w = q.w;
			Matrix4x4 m = new Matrix4x4();
			m.m00 = (1f - 2f * (y * y + z * z)) * s.x;
			m.m01 = 2f * (x * y - w * z) * s.y;
			m.m02 = 2f * (x * z + w * y) * s.z;
			m.m03 = pos.x;
			m.m10 = 2f * (x * y + w * z) * s.x;
			m.m11 = (1f - 2f * (x * x + z * z)) * s.y;
			m.m12 = 2f * (y * z - w * x) * s.z;
			m.m13 = pos.y;
			m.m20 = 2f * (x * z - w * y) * s.x;
			m.m21 = 2f * (y * z + w * x) * s.y;
			m.m22 = (1f - 2f * (x * x + y * y)) * s.z;
			m.m23 = pos.z;
			m.m33 = 1f;
			return m;
		}

		/// <summary>Orthographic projection onto -1..1 in x, y and z (OpenGL style, as the engine uses).</summary>
		public static Matrix4x4 Ortho(float left, float right, float bottom, float top, float zNear, float zFar)
		{
			Matrix4x4 m = new Matrix4x4();
			m.m00 = 2f / (right - left);
			m.m03 = -(right + left) / (right - left);
			m.m11 = 2f / (top - bottom);
			m.m13 = -(top + bottom) / (top - bottom);
			m.m22 = -2f / (zFar - zNear);
			m.m23 = -(zFar + zNear) / (zFar - zNear);
			m.m33 = 1f;
			return m;
		}

		/// <summary>The inverse matrix, or the zero matrix when there is none.</summary>
		public Matrix4x4 inverse
		{
			get
			{
				// Gauss-Jordan elimination with partial pivoting on [this | identity].
				double[,] a = new double[4, 8];
				for (int row = 0; row < 4; row++)
				{
					for (int column = 0; column < 4; column++)
					{
						a[row, column] = this[row, column];
					}
					a[row, row + 4] = 1.0;
				}
				for (int column = 0; column < 4; column++)
				{
					int pivot = column;
					for (int row = column + 1; row < 4; row++)
					{
						if (Math.Abs(a[row, column]) > Math.Abs(a[pivot, column]))
						{
							pivot = row;
						}
					}
					if (Math.Abs(a[pivot, column]) < 1e-12)
					{
						return new Matrix4x4();
					}
					if (pivot != column)
					{
						for (int k = 0; k < 8; k++)
						{
							double swap = a[column, k];
							a[column, k] = a[pivot, k];
							a[pivot, k] = swap;
						}
					}
					double divisor = a[column, column];
					for (int k = 0; k < 8; k++)
					{
						a[column, k] /= divisor;
					}
					for (int row = 0; row < 4; row++)
					{
						if (row != column && a[row, column] != 0.0)
						{
							double factor = a[row, column];
							for (int k = 0; k < 8; k++)
							{
								a[row, k] -= factor * a[column, k];
							}
						}
					}
				}
				Matrix4x4 result = new Matrix4x4();
				for (int row = 0; row < 4; row++)
				{
					for (int column = 0; column < 4; column++)
					{
						result[row, column] = (float)a[row, column + 4];
					}
				}
				return result;
			}
		}

		/// <summary>Transforms a point, with the perspective divide.</summary>
		public Vector3 MultiplyPoint(Vector3 point)
		{
			float px = m00 * point.x + m01 * point.y + m02 * point.z + m03;
			float py = m10 * point.x + m11 * point.y + m12 * point.z + m13;
			float pz = m20 * point.x + m21 * point.y + m22 * point.z + m23;
			float pw = m30 * point.x + m31 * point.y + m32 * point.z + m33;
			// When w is zero, the coordinates come back undivided. The engine divides by w
			// regardless, so there a zero w gives infinities or NaN.
			if (pw != 0f)
			{
				pw = 1f / pw;
			}
			return new Vector3(px * pw, py * pw, pz * pw);
		}

		/// <summary>Transforms a point by the rotation, scale and translation only (no projection).</summary>
		public Vector3 MultiplyPoint3x4(Vector3 point)
		{
			return new Vector3(
				m00 * point.x + m01 * point.y + m02 * point.z + m03,
				m10 * point.x + m11 * point.y + m12 * point.z + m13,
				m20 * point.x + m21 * point.y + m22 * point.z + m23);
		}

		/// <summary>Transforms a direction (no translation).</summary>
		public Vector3 MultiplyVector(Vector3 vector)
		{
			return new Vector3(
				m00 * vector.x + m01 * vector.y + m02 * vector.z,
				m10 * vector.x + m11 * vector.y + m12 * vector.z,
				m20 * vector.x + m21 * vector.y + m22 * vector.z);
		}

		public static Matrix4x4 operator *(Matrix4x4 lhs, Matrix4x4 rhs)
		{
			Matrix4x4 result = new Matrix4x4();
			for (int row = 0; row < 4; row++)
			{
				for (int column = 0; column < 4; column++)
				{
					float sum = 0f;
					for (int k = 0; k < 4; k++)
					{
						sum += lhs[row, k] * rhs[k, column];
					}
					result[row, column] = sum;
				}
			}
			return result;
		}
	}
}
