using System.Windows.Forms;

namespace RayTracer
{
	/// <summary>
	/// The drawing surface of FrmMain. FrmMain paints its image on it through the Paint event.
	/// </summary>
	public class DrawControl : System.Windows.Forms.UserControl
	{
	}
}
