/*
 * Abstract base for ray-traceable shapes. Subclasses supply ray intersection, surface normal and
 * surface colour, and the base holds the shared material coefficients and flags exposed as
 * properties. Two helpers serve those overrides: BumpVector perturbs a normal through the virtual
 * Bump, and Interpolate tints the base colour by the normal at a point.
 */
using System;
using System.Drawing;

namespace Objects3D
{
	public abstract class Object3D
	{
		// protected
		protected Color mColor;
		protected float mAmb;
		protected float mDiff;
		protected float mSpec;
		protected float mTrans;
		protected float mRefl;
		protected bool mInterpolate;
		protected bool mBump;
		protected bool mProc;

		public abstract Vertex3D Intersection(Ray r);
		public abstract Vector3D NormalAtPoint(float x, float y, float z);
		public abstract Color GetColorAtPoint(float x, float y, float z);

		public Color Color
		{
			get
			{
				return mColor;
			}
			set
			{
				mColor = value;
			}
		}

		public float AmbientCoeff
		{
			get
			{
				return mAmb;
			}
			set
			{
				mAmb = value;
			}
		}

		public float DiffuseCoeff
		{
			get
			{
				return mDiff;
			}
			set
			{
				mDiff = value;
			}
		}

		public float SpecularCoeff
		{
			get
			{
				return mSpec;
			}
			set
			{
				mSpec = value;
			}
		}

		public float Reflection
		{
			get
			{
				return mRefl;
			}
			set
			{
				mRefl = value;
			}
		}

		public float Transmission
		{
			get
			{
				return mTrans;
			}
			set
			{
				mTrans = value;
			}
		}

		public bool InterpolateColor
		{
			get
			{
				return mInterpolate;
			}
			set
			{
				mInterpolate = value;
			}
		}

		public bool BumpMap
		{
			get
			{
				return mBump;
			}
			set
			{
				mBump = value;
			}
		}

		public bool Procedural
		{
			get
			{
				return mProc;
			}
			set
			{
				mProc = value;
			}
		}

		/// <summary>
		/// Applies Bump to each component on its own and returns a new vector. The result is
		/// generally not unit length, so Sphere normalizes it after calling this.
		/// </summary>
		public Vector3D BumpVector(Vector3D vN)
		{
			return new Vector3D(Bump(vN.X), Bump(vN.Y), Bump(vN.Z));
		}

		protected virtual float Bump(float val)
		{
			return (float) Math.Tan(val) + (float) Math.Abs(Math.Sin(val));
		}

		/// <summary>
		/// Scales each channel by the absolute normal component on the matching axis. With a unit
		/// normal every channel stays within 0..255. Example: normal (0, 0.6, 0.8) on colour
		/// (200,200,200) gives (0,120,160), with alpha 255.
		/// </summary>
		protected Color Interpolate(float x, float y, float z)
		{
			Vector3D vN = NormalAtPoint(x,y,z);

			float r = mColor.R * Math.Abs(vN.X);
			float g = mColor.G * Math.Abs(vN.Y);
			float b = mColor.B * Math.Abs(vN.Z);
			return Color.FromArgb((int)r, (int)g, (int)b);
		}
	}
}
