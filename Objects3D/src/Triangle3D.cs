/*
 * A single triangle for ray tracing. The constructor derives a unit normal and plane offset as
 * Plane does. Intersection first hits the triangle's plane, then keeps the point only if
 * InsideTriangle places it within all three edges. Colour is the flat base colour.
 */
using System;
using System.Drawing;

namespace Objects3D
{
	public class Triangle3D : Object3D, IStorable
	{
		// private
		private Vertex3D mV1;
		private Vertex3D mV2;
		private Vertex3D mV3;
		private Vector3D mNormal;
		private float mD;
		public Vertex3D V1 { get { return mV1; } }
		public Vertex3D V2 { get { return mV2; } }
		public Vertex3D V3 { get { return mV3; } }
		public Vector3D Normal { get { return mNormal; } }
		public Triangle3D(Vertex3D v1, Vertex3D v2, Vertex3D v3)
		{
			mV1 = v1;
			mV2 = v2;
			mV3 = v3;
			mAmb = 0.0f;
			mDiff = 0.0f;
			mSpec = 0.0f;
			mRefl = 0.0f;
			mTrans = 0.0f;
			mInterpolate = false;
			CalcNormal();
			mNormal.Normalize();
			mD = CalcD();
		}

		/// <summary>
		/// Normal is (V3 - V2) × (V1 - V2), so winding sets its side. Example: V1 (1,0,0), V2
		/// (0,0,0), V3 (0,1,0) gives (0,0,-1).
		/// </summary>
		public void CalcNormal()
		{
			mNormal = new Vector3D(0,0,0);
			Vector3D toV3 = new Vector3D(mV3.X, mV3.Y, mV3.Z);
			Vector3D toV1 = new Vector3D(mV1.X, mV1.Y, mV1.Z);
			toV3.Subtract(mV2.X, mV2.Y, mV2.Z);
			toV1.Subtract(mV2.X, mV2.Y, mV2.Z);
			mNormal = Vector3D.CrossProduct(toV3, toV1);
		}

		private float CalcD()
		{
			Vector3D negNormal = mNormal.Clone() as Vector3D;
			negNormal.Multiply(-1);
			return negNormal.DotProduct(V2.ToVector());
		}

		/// <summary>
		/// Only rays with n·dir &lt; 0 and t &gt; 0 reach the inside test. A plane hit outside the
		/// triangle returns null.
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
					Vertex3D intersection = new Vertex3D(origin.X + r.Direction.X * t, origin.Y + r.Direction.Y * t, origin.Z + r.Direction.Z * t);
					if (InsideTriangle(intersection, r.Origin))
						return intersection;
					else
						return null;
				}
			}
		}

		/// <summary>
		/// For each edge, builds a plane through the ray origin vO and that edge with normal (Vb -
		/// vO) × (Va - vO). It then takes pN·(v - vO), the signed distance of the hit from that
		/// plane. A negative value on any edge rejects the point, and zero counts as inside.
		/// </summary>
		private bool InsideTriangle(Vertex3D v, Vertex3D vO)
		{
			Vector3D tV1, tV2, pN;
			float test, result;
			tV1 = new Vector3D(V1.X - vO.X, V1.Y - vO.Y, V1.Z - vO.Z);
			tV2 = new Vector3D(V2.X - vO.X, V2.Y - vO.Y, V2.Z - vO.Z);
			pN = tV2.CrossProduct(tV1);
			pN.Normalize();
			// -vO is computed once and reused, so test holds -pN·vO for each edge plane.
			Vector3D oTv = vO.ToVector();
			oTv.Multiply(-1);
			test = oTv.DotProduct(pN);
			result = v.ToVector().DotProduct(pN) + test;
			if (result < 0)
				return false;

			tV1 = new Vector3D(V2.X - vO.X, V2.Y - vO.Y, V2.Z - vO.Z);
			tV2 = new Vector3D(V3.X - vO.X, V3.Y - vO.Y, V3.Z - vO.Z);
			pN = tV2.CrossProduct(tV1);
			pN.Normalize();
			test = oTv.DotProduct(pN);
			result = v.ToVector().DotProduct(pN) + test;
			if (result < 0)
				return false;

			tV1 = new Vector3D(V3.X - vO.X, V3.Y - vO.Y, V3.Z - vO.Z);
			tV2 = new Vector3D(V1.X - vO.X, V1.Y - vO.Y, V1.Z - vO.Z);
			pN = tV2.CrossProduct(tV1);
			pN.Normalize();
			test = oTv.DotProduct(pN);
			result = v.ToVector().DotProduct(pN) + test;
			if (result < 0)
				return false;

			return true;
		}

		/// <summary>
		/// Returns a copy, so a caller that normalizes or scales the result leaves mNormal
		/// unchanged.
		/// </summary>
		public override Vector3D NormalAtPoint(float x, float y, float z)
		{
			return mNormal.Clone() as Vector3D;
		}

		/// <summary>
		/// Ignores InterpolateColor and Procedural and always returns the base colour.
		/// </summary>
		public override Color GetColorAtPoint(float x, float y, float z)
		{
			return mColor;
		}
	}
}
