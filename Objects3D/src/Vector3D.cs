/*
 * A mutable 3D vector. Add, Subtract, Multiply, Divide and Normalize change the instance in place,
 * while CrossProduct, Clone and the static helpers leave their inputs unchanged. Callers therefore
 * clone before mutating a vector they do not own, as CalcD does.
 */
using System;

namespace Objects3D
{
	public class Vector3D
	{
		// private
		private float mX;
		private float mY;
		private float mZ;
		public float X
		{
			get
			{
				return mX;
			}
		}
		public float Y
		{
			get
			{
				return mY;
			}
		}
		public float Z
		{
			get 
			{
				return mZ;
			}
		}
		public Vector3D(float x, float y, float z)
		{
			mX = x;
			mY = y;
			mZ = z;
		}
		public void Add(float x, float y, float z)
		{
			mX+=x;
			mY+=y;
			mZ+=z;
		}
		public void Add(Vector3D v)
		{
			Add(v.X,v.Y,v.Z);
		}
		public void Subtract(float x, float y, float z)
		{
			Add(-x,-y,-z);
		}
		public void Subtract(Vector3D v)
		{
			Add(-v.X,-v.Y,-v.Z);
		}
		public void Divide(float val)
		{
			mX/=val;
			mY/=val;
			mZ/=val;
		}
		public void Multiply(float val)
		{
			mX*=val;
			mY*=val;
			mZ*=val;
		}
		public float Length()
		{
			return (float) Math.Sqrt(mX*mX+mY*mY+mZ*mZ);
		}
		/// <summary>
		/// A zero-length vector divides 0 by 0 here and yields NaN components.
		/// </summary>
		public void Normalize()
		{
			Divide(Length());
		}
		public static Vector3D CrossProduct(Vector3D u, Vector3D v)
		{
			return u.CrossProduct(v);
		}
		/// <summary>
		/// Standard right-handed cross product: (1,0,0) × (0,1,0) gives (0,0,1).
		/// </summary>
		public Vector3D CrossProduct(Vector3D v)
		{
			float i = Y * v.Z - Z * v.Y;
			float j = Z * v.X - X * v.Z;
			float k = X * v.Y - Y * v.X;
			return new Vector3D(i, j, k);
		}
		public static float DotProduct(Vector3D u, Vector3D v)
		{
			return u.DotProduct(v);
		}
		public float DotProduct(Vector3D v)
		{
			return (X*v.X+Y*v.Y+Z*v.Z);
		}
		/// <summary>
		/// Returns object, so callers cast the result back to Vector3D.
		/// </summary>
		public object Clone()
		{
			return new Vector3D(X, Y, Z);
		}
	}
}
