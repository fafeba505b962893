namespace Objects3D
{
	/// <summary>
	/// Marks whatever a scene file can hold: the eye ray, the window size, lights and shapes.
	/// </summary>
	public interface IStorable
	{
	}
}
