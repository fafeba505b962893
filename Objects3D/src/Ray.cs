/*
 * Holds a ray origin and a direction that the setter normalizes in place; the caller's own
 * Vector3D object gets changed.
 */
using System;

namespace Objects3D
{
	public class Ray : IStorable
	{
		// private
		private Vertex3D mOrigin;
		private Vector3D mDirection;

		public Vertex3D Origin
		{
			get 
			{
				return mOrigin;
			}
		}
		public Vector3D Direction
		{
			set
			{
				mDirection = value;
				mDirection.Normalize();
			}
			get
			{
				return mDirection;
			}
		}
		public Ray(Vertex3D origin, Vector3D direction)
		{
			mOrigin = origin;
			Direction = direction;
		}
	}
}
