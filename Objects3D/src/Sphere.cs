/*
 * A sphere for ray tracing. Radius keeps a cached squared radius that Intersection and
 * PointOnSphere use. Intersection solves the ray–sphere quadratic, NormalAtPoint returns the
 * outward unit normal (optionally bump-perturbed), and GetColorAtPoint applies the optional
 * interpolation and procedural banding.
 */
using System;
using System.Drawing;

namespace Objects3D
{
	public class Sphere : Object3D, IStorable
	{
		// private
		private Vertex3D mCenter;
		private float mRadius;
		private float mRadiusSquared;

		public Vertex3D Center
		{
			set
			{
				mCenter = value;
			}
			get
			{
				return mCenter;
			}
		}
		/// <summary>
		/// Setting Radius also refreshes mRadiusSquared, so the radius must change only through
		/// this setter.
		/// </summary>
		public float Radius
		{
			set
			{
				mRadius = value;
				mRadiusSquared = mRadius*mRadius;
			}
			get
			{
				return mRadius;
			}
		}

		/// <summary>
		/// Center stays null until it is set, and every geometric method dereferences it, so Center
		/// and Radius must be assigned before use.
		/// </summary>
		public Sphere() : base()
		{
			mCenter = null;
			mRadius = 0.0f;
			mColor = Color.Empty;
			mRadiusSquared = 0.0f;
			mAmb = 0.0f;
			mDiff = 0.0f;
			mSpec = 0.0f;
			mRefl = 0.0f;
			mInterpolate = false;
			mTrans = 0.0f;
		}

		/// <summary>
		/// Compares the squared distance to the cached squared radius with ==, with no tolerance.
		/// </summary>
		public bool PointOnSphere(Vertex3D v)
		{
			return 
				(
				(((v.X - mCenter.X) * (v.X - mCenter.X)) +
				((v.Y - mCenter.Y) * (v.Y - mCenter.Y))+
				((v.Z - mCenter.Z) * (v.Z - mCenter.Z)) == this.mRadiusSquared)
				);
		}

		/// <summary>
		/// For a point on the surface, (p - c) / r is already unit length. The final Normalize
		/// matters after bump mapping.
		/// </summary>
		public override Vector3D NormalAtPoint(float x, float y, float z)
		{
			float v1 = (x - this.Center.X) / this.Radius;
			float v2 = (y - this.Center.Y) / this.Radius;
			float v3 = (z - this.Center.Z) / this.Radius;

			Vector3D nV = new Vector3D(v1, v2, v3);
			if (BumpMap)
				nV = BumpVector(nV);
			nV.Normalize();

			return nV;
		}

		public override Color GetColorAtPoint(float x, float y, float z)
		{
			Color col = mColor;

			if (InterpolateColor)
				col = Interpolate(x,y,z);

			// The factor (r/200)·|sin(x·r)| can exceed 1 once r is over 200, which is what the
			// clamps handle. Example: r 400 at peak gives a factor of 2, so R 200 becomes 400 and
			// is clamped to 255.
			if (Procedural)
			{
				float multiply = (Radius/200) * Math.Abs((float)Math.Sin(x*Radius));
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
			
		/// <summary>
		/// With a unit direction, a is 1. A tangent ray (det 0) counts as a miss. Example: origin
		/// (0,0,-10), direction (0,0,1), centre at origin, r 2 gives b -20, c 96, det 16, t 8 and
		/// hit (0,0,-2).
		/// </summary>
		public override Vertex3D Intersection(Ray r)
		{
			Vector3D d = r.Direction;
			Vertex3D origin = r.Origin;
			float a=1.0f,b=1.0f,c=1.0f;

			b=2.0f*( 
				d.X*(origin.X-mCenter.X)+
				d.Y*(origin.Y-mCenter.Y)+
				d.Z*(origin.Z-mCenter.Z)
				);
			c = (origin.X - mCenter.X) * (origin.X - mCenter.X) +  
				(origin.Y - mCenter.Y) * (origin.Y - mCenter.Y) + 
				(origin.Z - mCenter.Z) * (origin.Z - mCenter.Z) - 
				mRadiusSquared;
			float det=b*b-4.0f*c;
			if(det<=0.0f)
				return null;

			// The smaller root is the nearer hit. If it lies behind the origin, as when the origin
			// is inside the sphere, the larger root is tried next.
			float t=Quadratic(a,b, c, -1);
			if(t>0)
				return IntersectionPoint(r,t);

			t=Quadratic(a,b, c, 1);
			if(t>0)
				return IntersectionPoint(r,t);
			else
				return null;
		}

		/// <summary>
		/// Same formula as the base Bump, but the input is scaled by Radius.
		/// </summary>
		protected override float Bump(float val)
		{
			return (float) Math.Tan(val * Radius) + (float) Math.Abs(Math.Sin(val * Radius));
		}

		private Vertex3D IntersectionPoint(Ray r, float t)
		{
			Vector3D d = r.Direction;
			Vertex3D origin = r.Origin;
			return new Vertex3D(origin.X + d.X * t, origin.Y + d.Y * t, origin.Z + d.Z * t);
		}

		/// <summary>
		/// sign -1 picks the smaller root and +1 the larger one.
		/// </summary>
		private float Quadratic(float A, float B, float C, int sign)
		{

			//Using quadratic formula
			// The denominator is 2 rather than 2A, which is correct only while A is 1.
			return (-B + sign*((float)Math.Sqrt(B*B - 4.0f*A*C)))/2.0f;
		
		}

	}
}
