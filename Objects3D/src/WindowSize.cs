/*
 * An immutable width and height pair, fixed at construction.
 */
namespace Objects3D
{
	public class WindowSize : IStorable
	{
		// private
		private int mWidth;
		private int mHeight;
		public int Width
		{
			get
			{
				return mWidth;
			}
		}
		public int Height
		{
			get
			{
				return mHeight;
			}
		}
		public WindowSize(int width,int height)
		{
			mWidth=width;
			mHeight=height;
		}
	}
}
