/*
 * A read-only 3D point. ToVector returns a new Vector3D with the same coordinates, which callers
 * may mutate freely.
 */
namespace Objects3D
{
	public class Vertex3D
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
		public Vertex3D()
		{	mX=0.0f;
			mY=0.0f;
			mZ=0.0f;
		}
		public Vertex3D(float x, float y, float z)
		{
			mX=x;
			mY=y;
			mZ=z;
		}
		public Vector3D ToVector()
		{
			return new Vector3D(X, Y, Z);
		}
	}
}
