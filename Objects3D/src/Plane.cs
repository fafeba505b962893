/*
 * A flat surface given by four vertices. The constructor derives a unit normal from V1, V2 and V3
 * and an offset D through V2, and Intersection solves the plane equation against a ray.
 */
using System;
using System.Drawing;

namespace Objects3D
{
	public class Plane : Object3D, IStorable
	{
		// private
		private float mD;
		private Vertex3D	mV1;
		private Vertex3D	mV2;
		private Vertex3D	mV3;
		private Vertex3D	mV4;
		private Vector3D	mNormal;

		public Vertex3D V1 { get { return mV1; } }
		public Vertex3D V2 { get { return mV2; } }
		public Vertex3D V3 { get { return mV3; } }
		public Vertex3D V4 { get { return mV4; } }

		public Plane(Vertex3D v1, Vertex3D v2, Vertex3D v3, Vertex3D v4)
		{
			mV1 = v1;
			mV2 = v2;
			mV3 = v3;
			mV4 = v4;
			mAmb = 0.0f;
			mDiff = 0.0f;
			mSpec = 0.0f;
			mRefl = 0.0f;
			mTrans = 0.0f;
			mInterpolate = false;
			// Order matters: CalcD reads mNormal, so the normal is computed and normalized first.
			// Calling the public CalcNormal again later leaves an unnormalized normal and the old
			// mD.
			CalcNormal();
			mNormal.Normalize();
			mD = CalcD();
		}

		public void CalcNormal()
		{
			mNormal = new Vector3D(0,0,0);
			Vector3D toV3 = new Vector3D(mV3.X, mV3.Y, mV3.Z);
			Vector3D toV1 = new Vector3D(mV1.X, mV1.Y, mV1.Z);
			toV3.Subtract(mV2.X, mV2.Y, mV2.Z);
			toV1.Subtract(mV2.X, mV2.Y, mV2.Z);
			mNormal = Vector3D.CrossProduct(toV3, toV1);
		}

		/// <summary>
		/// Gives D in n·p + D = 0, so that V2 satisfies the equation with zero.
		/// </summary>
		private float CalcD()
		{
			Vector3D negNormal = mNormal.Clone() as Vector3D;
			negNormal.Multiply(-1);
			return negNormal.DotProduct(V2.ToVector());
		}

		/// <summary>
		/// Rejects rays with n·dir &gt;= 0, meaning parallel rays or rays moving along the normal,
		/// and rejects hits at or behind the origin. Example: normal (0,0,1), D 0, origin (0,0,5),
		/// direction (0,0,-1) gives dotP -1, v -5, t 5 and hit (0,0,0).
		/// </summary>
		public override Vertex3D Intersection(Ray r)
		{
			float dotP = r.Direction.DotProduct(mNormal);

			if (dotP >= 0)
				return null;
			else
			{
				Vector3D origin = r.Origin.ToVector();

				float v = -(mNormal.DotProduct(origin) + mD);
				float t = v / dotP;
				if (t<= 0)
					return null;
				else
				{
					return new Vertex3D(origin.X + r.Direction.X * t, origin.Y + r.Direction.Y * t, origin.Z + r.Direction.Z * t);
				}
			}
		}

		/// <summary>
		/// Returns the stored vector itself, so a caller that mutates it changes the plane's
		/// normal.
		/// </summary>
		public override Vector3D NormalAtPoint(float x, float y, float z)
		{
			return mNormal;
		}

		public override Color GetColorAtPoint(float x, float y, float z)
		{
			Color col = mColor;

			if (InterpolateColor)
				col = Interpolate(x,y,z);

			// The factor |sin x| lies in 0..1, so this darkens the colour in bands along x.
			if (Procedural)
			{
				float multiply = Math.Abs((float)Math.Sin(x));
				float R = col.R * multiply;
				float G = col.G * multiply;
				float B = col.B * multiply;
				if (R > 255)
					R = 255;
				if (G > 255)
					G = 255;
				if (B > 255)
					B = 255;
				col = Color.FromArgb((int)R,(int) G,(int) B);
			}
			return col;
		}
	}
}
