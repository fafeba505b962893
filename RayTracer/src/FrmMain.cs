using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using Objects3D;

namespace RayTracer
{
	/// <summary>
	/// Summary description for FrmMain.
	/// </summary>
	public class FrmMain : System.Windows.Forms.Form
	{
		private const int MAX_DEPTH = 5;
		public event ProgressUpdateHandler TraceUpdate;
		private DrawControl drawControl;
		private System.Windows.Forms.MainMenu mainMenu;
		private System.Windows.Forms.MenuItem mnuQuit;
		private System.Windows.Forms.MenuItem mnuFile;
		private System.Windows.Forms.MenuItem mnuOpen;
		private System.Windows.Forms.OpenFileDialog dlgOpen;
		private System.Windows.Forms.MenuItem mnuSave;
		private System.Windows.Forms.SaveFileDialog dlgSave;
		private System.Windows.Forms.MenuItem mnuOptions;
		private System.Windows.Forms.MenuItem mnuAliasing;
		private RayTracer.DlgProgress dlgProg;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		private System.Drawing.Bitmap mImage;

		private System.Collections.ArrayList mObjects;
		private float[,] mX;
		private float[,] mY;

		private Ray mEye;
		private System.Collections.ArrayList mLights;
		private System.Windows.Forms.MenuItem mnuRun;

		public FrmMain()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			// Until a WindowSize is read, the image matches the designer size of the control, 592
			// by 368.
			InitImage();

			dlgProg = new DlgProgress(this);
		
			mEye = null;

			mObjects = new ArrayList();
			mLights = new ArrayList();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.drawControl = new RayTracer.DrawControl();
			this.mainMenu = new System.Windows.Forms.MainMenu();
			this.mnuFile = new System.Windows.Forms.MenuItem();
			this.mnuOpen = new System.Windows.Forms.MenuItem();
			this.mnuSave = new System.Windows.Forms.MenuItem();
			this.mnuQuit = new System.Windows.Forms.MenuItem();
			this.mnuOptions = new System.Windows.Forms.MenuItem();
			this.mnuRun = new System.Windows.Forms.MenuItem();
			this.mnuAliasing = new System.Windows.Forms.MenuItem();
			this.dlgOpen = new System.Windows.Forms.OpenFileDialog();
			this.dlgSave = new System.Windows.Forms.SaveFileDialog();
			this.SuspendLayout();
			// 
			// drawControl
			// 
			this.drawControl.BackColor = System.Drawing.Color.White;
			this.drawControl.Location = new System.Drawing.Point(8, 24);
			this.drawControl.Name = "drawControl";
			this.drawControl.Size = new System.Drawing.Size(592, 368);
			this.drawControl.TabIndex = 0;
			this.drawControl.Paint += new System.Windows.Forms.PaintEventHandler(this.drawControl_Paint);
			// 
			// mainMenu
			// 
			this.mainMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					 this.mnuFile,
              																		 this.mnuOptions});
			// 
			// mnuFile
			// 
			this.mnuFile.Index = 0;
			this.mnuFile.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					  this.mnuOpen,
																					  this.mnuSave,
																					  this.mnuQuit});
			this.mnuFile.Text = "File";
			// 
			// mnuOpen
			// 
			this.mnuOpen.Index = 0;
			this.mnuOpen.Text = "Open";
			this.mnuOpen.Click += new System.EventHandler(this.mnuOpen_Click);
			// 
			// mnuSave
			// 
			this.mnuSave.Index = 1;
			this.mnuSave.Text = "Save";
			this.mnuSave.Click += new System.EventHandler(this.mnuSave_Click);
			// 
			// mnuQuit
			// 
			this.mnuQuit.Index = 2;
			this.mnuQuit.Text = "Quit";
			this.mnuQuit.Click += new System.EventHandler(this.mnuQuit_Click);
			// 
			// mnuOptions
			// 
			this.mnuOptions.Index = 1;
			this.mnuOptions.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					  this.mnuRun,
																					  this.mnuAliasing});
			this.mnuOptions.Text = "Options";
			// 
			// mnuRun
			// 
			this.mnuRun.Index = 0;
			this.mnuRun.Text = "Run Algorithm";
			this.mnuRun.Click += new System.EventHandler(this.mnuRun_Click);
			// 
			// mnuAliasing
			// 
			this.mnuAliasing.Index = 1;
			this.mnuAliasing.Text = "Fix Anti-Aliasing";
			this.mnuAliasing.Click += new System.EventHandler(this.mnuAliasing_Click);
			// 
			// dlgOpen
			// 
			this.dlgOpen.Filter = "Text files (*.txt)|*txt";
			// 
			// dlgSave
			// 
			this.dlgSave.Filter = "Bitmap files (*.bmp)|*.bmp|JPEG files (*.jpeg)|*.jpeg|GIF files (*.gif)|*.gif|TIF" +
				"F Files (*.tiff)|*.tiff";
			// 
			// FrmMain
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.AutoScroll = true;
			this.ClientSize = new System.Drawing.Size(608, 401);
			this.Controls.Add(this.drawControl);
			this.Menu = this.mainMenu;
			this.Name = "FrmMain";
			this.Text = "Ray Tracer";
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// The main entry point for the application.
		/// </summary>
		[STAThread]
		static void Main() 
		{
			Application.Run(new FrmMain());
		}

		public virtual void OnUpdate(UpdateEventArgs e)
		{
			if (TraceUpdate != null)
				TraceUpdate(this, e);
		}

		//****************************************************
		//
		// Control Handlers
		//
		//****************************************************

		private void drawControl_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
		{
			PaintScene(e.Graphics);
		}

		//****************************************************
		//
		// Misc Functions
		//
		//****************************************************		


		private void PaintScene(Graphics g)
		{
			g.DrawImage(mImage, 0, 0);
		}
		private void mnuRun_Click(object sender, System.EventArgs e)
		{
			if(mEye == null) 
			{
				MessageBox.Show("Open a file with a Ray first!");
				return;
			}
			Cursor = Cursors.WaitCursor;
			dlgProg.Show();
			dlgProg.DisplayText = "Tracing Progress ...";
			for(int i=0; i<mImage.Height; i++)
			{
				for(int j=0; j<mImage.Width; j++)
				{
					// Aims from the eye origin at this pixel's point on the z=0 plane. mX and mY
					// are indexed [row, column], while SetPixel below takes (column, row).
					mEye.Direction = 
						new Vector3D(mX[i,j] - mEye.Origin.X, 
						mY[i,j] - mEye.Origin.Y, 
						0 - mEye.Origin.Z);
					System.Drawing.Color col = RayTrace(mEye, 1, null);
					mImage.SetPixel(j,i, col);
				}

				// Progress is reported once per row as (total rows, row index just finished).
				this.OnUpdate(new UpdateEventArgs(mImage.Height, i));
			}

			dlgProg.Visible = false;
			Cursor = Cursors.Default;
			drawControl.Refresh();
		}

		private void mnuQuit_Click(object sender, System.EventArgs e)
		{
			drawControl.Dispose();
			Close();
		}

		private void mnuOpen_Click(object sender, System.EventArgs e)
		{
			if(dlgOpen.ShowDialog() == DialogResult.OK) 
			{			
				// Get3DObject returns null at the end of the file. Lights and objects are cleared
				// first, but mEye keeps the previous eye if the file has no Ray.
				Object3DFileReader r = new Object3DFileReader(dlgOpen.FileName);
				mObjects.Clear();
				mLights.Clear();
				IStorable o;

				while((o = r.Get3DObject()) != null) 
				{				
					if(o is Ray)
						mEye = o as Ray;
					else if(o is WindowSize) {
						drawControl.Width = (o as WindowSize).Width;
						drawControl.Height = (o as WindowSize).Height;
						// This rebuilds the bitmap and coordinate grids at the new size. Without a
						// WindowSize they keep the earlier size.
						InitImage();
					}
					else if(o is LightSource)
						mLights.Add(o);
					else if(o is Object3D)
						mObjects.Add(o);
				}
			
				// SendShadowFeeler depends on the sort below for which object it sees first.
				r.Close();

				// Gives the objects an order.
				mObjects.Sort(new Object3DComparer());
			}
		
		}

		private void mnuSave_Click(object sender, System.EventArgs e)
		{
			if(dlgSave.ShowDialog() == DialogResult.OK) 
			{
				// FilterIndex is 1-based and follows the filter string's order. Any other value
				// saves nothing.
				switch(dlgSave.FilterIndex) 
				{
					case 1:
						mImage.Save(dlgSave.FileName, 
							System.Drawing.Imaging.ImageFormat.Bmp);
						break;
					case 2:
						mImage.Save(dlgSave.FileName, 
							System.Drawing.Imaging.ImageFormat.Jpeg);
						break;
					case 3:
						mImage.Save(dlgSave.FileName, 
							System.Drawing.Imaging.ImageFormat.Gif);
						break;
					case 4:
						mImage.Save(dlgSave.FileName,
							System.Drawing.Imaging.ImageFormat.Tiff);
						break;
				}
			}			
		}


		private void mnuAliasing_Click(object sender, System.EventArgs e)
		{		
			// We will want to average each pixel with all other pixels
			// that have pixels as close as or closer than 2 from it.
			Bitmap newImage = new Bitmap(mImage.Width, mImage.Height);

			Cursor = Cursors.WaitCursor;
			dlgProg.Show();
			dlgProg.DisplayText = "Anti-Aliasing Progress ...";

			// Samples are read from mImage and written to newImage, so smoothed pixels never feed
			// their neighbours. Columns at ±2 take rows -2..+2, while columns at -1, 0 and +1 take
			// rows -1..+1. That is 19 samples inside the image and 7 at a corner.
			for(int k=0; k<newImage.Height; k++)
			{
				for(int l=0; l<newImage.Width; l++)
				{
					float red = 0f;
					float green = 0f;
					float blue = 0f;
					int count = 0;

					System.Drawing.Color pixelColor;

					// Preprocess the adjacent pixels values to add to averages
					if(l>0) 
					{	
						pixelColor = mImage.GetPixel(l-1,k);
						red += pixelColor.R;
						green += pixelColor.G;
						blue += pixelColor.B;
						count++;

						if(k>0) 
						{
							pixelColor = mImage.GetPixel(l-1,k-1);
							red += pixelColor.R;
							green += pixelColor.G;
							blue += pixelColor.B;
							count++;
						}

						if(k<newImage.Height-1) 
						{
							pixelColor = mImage.GetPixel(l-1,k+1);
							red += pixelColor.R;
							green += pixelColor.G;
							blue += pixelColor.B;
							count++;
						}
					}

					if(l<newImage.Width-1) 
					{	
						pixelColor = mImage.GetPixel(l+1,k);
						red += pixelColor.R;
						green += pixelColor.G;
						blue += pixelColor.B;
						count++;

						if(k>0) 
						{
							pixelColor = mImage.GetPixel(l+1,k-1);
							red += pixelColor.R;
							green += pixelColor.G;
							blue += pixelColor.B;
							count++;
						}

						if(k<newImage.Height-1) 
						{
							pixelColor = mImage.GetPixel(l+1,k+1);
							red += pixelColor.R;
							green += pixelColor.G;
							blue += pixelColor.B;
							count++;
						}
					}
				
					pixelColor = mImage.GetPixel(l,k);
					red += pixelColor.R;
					green += pixelColor.G;
					blue += pixelColor.B;
					count++;

					if(k>0) 
					{
						pixelColor = mImage.GetPixel(l,k-1);
						red += pixelColor.R;
						green += pixelColor.G;
						blue += pixelColor.B;
						count++;
					}

					if(k<newImage.Height-1) 
					{
						pixelColor = mImage.GetPixel(l,k+1);
						red += pixelColor.R;
						green += pixelColor.G;
						blue += pixelColor.B;
						count++;
					}

					if(l>1) 
					{	
						pixelColor = mImage.GetPixel(l-2,k);
						red += pixelColor.R;
						green += pixelColor.G;
						blue += pixelColor.B;
						count++;

						if(k>0) 
						{
							pixelColor = mImage.GetPixel(l-2,k-1);
							red += pixelColor.R;
							green += pixelColor.G;
							blue += pixelColor.B;
							count++;
						}

						if(k<newImage.Height-1) 
						{
							pixelColor = mImage.GetPixel(l-2,k+1);
							red += pixelColor.R;
							green += pixelColor.G;
							blue += pixelColor.B;
							count++;
						}

						if(k>1) 
						{	
							pixelColor = mImage.GetPixel(l-2,k-2);
							red += pixelColor.R;
							green += pixelColor.G;
							blue += pixelColor.B;
							count++;
						}

						if(k<newImage.Height-2) 
						{
							pixelColor = mImage.GetPixel(l-2,k+2);
							red += pixelColor.R;
							green += pixelColor.G;
							blue += pixelColor.B;
							count++;
						}
					}

					if(l<newImage.Width-2) 
					{	
						pixelColor = mImage.GetPixel(l+2,k);
						red += pixelColor.R;
						green += pixelColor.G;
						blue += pixelColor.B;
						count++;

						if(k>0) 
						{
							pixelColor = mImage.GetPixel(l+2,k-1);
							red += pixelColor.R;
							green += pixelColor.G;
							blue += pixelColor.B;
							count++;
						}

						if(k<newImage.Height-1) 
						{
							pixelColor = mImage.GetPixel(l+2,k+1);
							red += pixelColor.R;
							green += pixelColor.G;
							blue += pixelColor.B;
							count++;
						}

						if(k>1) 
						{	
							pixelColor = mImage.GetPixel(l+2,k-2);
							red += pixelColor.R;
							green += pixelColor.G;
							blue += pixelColor.B;
							count++;
						}

						if(k<newImage.Height-2) 
						{
							pixelColor = mImage.GetPixel(l+2,k+2);
							red += pixelColor.R;
							green += pixelColor.G;
							blue += pixelColor.B;
							count++;
						}
					}
				
					// Now I've gotten all the values
					red /= count;
					// count is at least 1 because the pixel itself is always added. The int cast
					// below truncates, so 127.9 becomes 127.
					green /= count;
					blue /= count;

					// Set the new image's color;
					newImage.SetPixel(l, k, System.Drawing.Color.FromArgb((int)red,
						(int)green, (int)blue));				
				} 
				this.OnUpdate(new UpdateEventArgs(mImage.Height, k));
			}
	
			// Set the result and draw it.
			mImage.Dispose();
			mImage = newImage;

			dlgProg.Visible = false;
			Cursor = Cursors.Default;
			drawControl.Refresh();
		}

		//******************************************************
		//
		// Ray Tracing Support Funcitons
		//
		//******************************************************

		/// <summary>
		/// Initializes the image and the pixel coordinate arrays from the size of the draw control
		/// </summary>
		private void InitImage()
		{
			// Both of these operations need to be done.
			// When the form is being initialized, no ray to trace should occur anyway.
			if(mImage != null) mImage.Dispose();
			using(Graphics g = drawControl.CreateGraphics())
				mImage = new System.Drawing.Bitmap(drawControl.Width, drawControl.Height, g);
			
			// We want the pixels in pixel coordinates - it makes mapping easier.
			int rows = drawControl.Height;
			int cols = drawControl.Width;

			// The integer division runs before the float conversion, so the grid centres the view
			// on (0,0). For cols=592 and rows=368, pixel (0,0) maps to (-296, 184). For an odd
			// cols=5, -5/2 gives -2, so x runs from -2 to 2.
			float minX = -cols/2;
			float minY = rows/2;

			mX = new float[rows, cols];
			for(int i=0; i<rows; i++) 
			{
				for(int j=0; j<cols; j++) 
					mX[i,j] = minX + j;
			}

			mY = new float[rows, cols];
			for(int i=0; i<rows; i++) 
			{
				for(int j=0; j<cols; j++) 
					mY[i,j] = minY - i;
			}
		}

		/// <summary>
		///  A ray sent with a depth that is too high will return black.
		///
		/// 
		/// The ray keeps track of which thing it last hit to avoid lightning errors.
		/// If last is not null, it will be ignored when calculating.
		/// </summary>
		private System.Drawing.Color  RayTrace(Ray r, int depth, Object3D last)
		{
			// If you've bounced too many times, return black.
			System.Drawing.Color ret = System.Drawing.Color.Black;
			// mnuRun_Click starts at depth 1, so at most MAX_DEPTH levels of rays are traced.
			if(depth > MAX_DEPTH) return ret;

			Object3D hitObj = null;
			Vertex3D hitPoint = null;
			float nearest = float.MaxValue;

			foreach(Object3D o in mObjects) 
			{				
				if((hitPoint = o.Intersection(r)) != null) 
				{
					// Every object is tested and the hit nearest the ray's origin wins, so a
					// farther hit is skipped. The object the ray just left is skipped so a bounced
					// ray starting on its surface does not hit it again at once.
					if(o == last)	continue;
					float dist = new Vector3D(hitPoint.X - r.Origin.X, 
						hitPoint.Y - r.Origin.Y, hitPoint.Z - r.Origin.Z).Length();
					if(dist >= nearest)	continue;
					nearest = dist;

					hitObj = o;
					ret = CalcLighting(hitObj, hitPoint, r.Direction);

					Vector3D refl = null;
					if(hitObj.Reflection > 0) 
						refl = 
							ReflectionRay(hitPoint, r.Direction, o.NormalAtPoint(hitPoint.X, hitPoint.Y, hitPoint.Z));
					

					if(refl != null) 
					{
						// Send the ray out to find what its reflection looks like
						System.Drawing.Color reflCol = 							
							RayTrace(new Ray(hitPoint, refl), depth+1, o);
					
						// A black result adds nothing, so a reflective surface facing empty space
						// keeps its full lit colour instead of being halved toward black.
						if(reflCol.R > 0 || 
							reflCol.G > 0 ||
							reflCol.B > 0) 
						{
							// Reflection above 1 can push a component past 255, which FromArgb
							// rejects.
							reflCol = System.Drawing.Color.FromArgb(
								(int)(reflCol.R * hitObj.Reflection), 
								(int)(reflCol.G * hitObj.Reflection), 
								(int)(reflCol.B * hitObj.Reflection));
							// This is an equal-weight blend. (200,100,0) and (100,100,100) give
							// (150,100,50).
							ret = AverageColors(ret, reflCol);
						}
					}

					Vector3D trans = null;
					if(hitObj.Transmission > 0) 
						trans = 
							TransmissionRay(hitPoint, r.Direction, o.NormalAtPoint(hitPoint.X, hitPoint.Y, hitPoint.Z), 
							hitObj, last);

					if(trans != null) 
					{
						// Send the ray out to find what its transmission looks like
						System.Drawing.Color transCol = 
							RayTrace(new Ray(hitPoint, trans), depth+1, o);

						if(transCol.R > 0 ||
							transCol.G > 0 ||
							transCol.B > 0)
							ret = AverageColors(ret, transCol);
					}				
				}				
			}

			return ret;	
		}

		/// <summary>
		///  Calculates the current pixed'd color
		/// </summary>
		private System.Drawing.Color CalcLighting(Object3D hitObj, Vertex3D hitPoint, Vector3D eye) 
		{
			System.Drawing.Color objCol = hitObj.GetColorAtPoint(hitPoint.X, hitPoint.Y, hitPoint.Z);

			int r = 0, g = 0, b = 0;

			Vector3D norm = hitObj.NormalAtPoint(hitPoint.X, hitPoint.Y, hitPoint.Z);
			norm.Normalize();

			// Each non-ambient color will be a composition of all the light sources.
			float ac = LightSource.Ambient(hitObj);
	
			float dr = 0;
			float dg = 0;
			float db = 0;
			float sr = 0;
			float sg = 0;
			float sb = 0;

			float shadowedDr = 0;
			float shadowedDg = 0;
			float shadowedDb = 0;
			float shadowedSr = 0;
			float shadowedSg = 0;
			float shadowedSb = 0;
			foreach(LightSource l in mLights) 
			{
				float val = 0;

				// For each object this bounces off of vs the distance from the RGB
				if(hitObj.DiffuseCoeff > 0) 
				{
					val = l.Diffuse(hitPoint, norm, hitObj);				
					// This scales by the light's colour fraction. val=0.8 with R=128 gives about
					// 0.4.
					dr = val * l.Color.R / 255;
					dg = val * l.Color.G / 255;
					db = val * l.Color.B / 255;
				}

				if(hitObj.SpecularCoeff > 0) 
				{
					// This uses the direction of the ray that reached the hit point.
					val = l.Specular(hitPoint, eye, norm, hitObj);
					sr = val * l.Color.R / 255;
					sg = val * l.Color.G / 255;
					sb = val * l.Color.B / 255;
				}

				// Check for a shadow if this light gives any diffuse or specular light
				if(dr > 0 || dg > 0 || db > 0 || 
					sr > 0 || sg > 0 || sb > 0) 
				{
					// Make a fake "ray"
					Vector3D fromLight = 
						new Vector3D(hitPoint.X - l.X, 
						hitPoint.Y - l.Y, hitPoint.Z - l.Z);
					fromLight.Normalize();

					Object3D shadowedObj = SendShadowFeeler(l, hitObj, hitPoint, fromLight, objCol);

					if(shadowedObj == null) 
					{
						// If we didn't hit anything and nothing was transparent, take the whole color.
						shadowedDr += dr;
						shadowedDg += dg;
						shadowedDb += db;
						shadowedSr += sr;
						shadowedSg += sg;
						shadowedSb += sb;
					} 
					else if(shadowedObj.Transmission > 0) 
					{
						// If we hit an object, only caclulate lighting if it's tranparent
						objCol = AverageColors(objCol,
							shadowedObj.Color);
					}
				}
			}

			// Get the color components.
			r = (int)(objCol.R * (ac + shadowedDr + shadowedSr));
			g = (int)(objCol.G * (ac + shadowedDg + shadowedSg));
			b = (int)(objCol.B * (ac + shadowedDb + shadowedSb));

			// Caps for RGB
			if(r > 255) r = 255;
			if(g > 255) g = 255;
			if(b > 255) b = 255;

			return System.Drawing.Color.FromArgb(r, g, b);
		}

		private Object3D SendShadowFeeler(LightSource l, 
			Object3D hitObj, Vertex3D hitPoint, Vector3D fromLight, System.Drawing.Color col) 
		{
			float toHit = new Vector3D(hitPoint.X - l.X, hitPoint.Y - l.Y, hitPoint.Z - l.Z).Length();

			// Check every single Object3D to see if they are closer.
			foreach(Object3D o in mObjects) 
			{
				// If we have hit the object in question, clearly no other object should come
				// before it, so we are done looking.
				if(o == hitObj) return null;

				// Planes never cast shadows.
				if(o is Plane)
					continue;

				// Follow the shadow from the light as it hits various objects
				Ray lightShadow = 
					new Ray(new Vertex3D(l.X, l.Y, l.Z), fromLight);

				// If we've hit an object between the light and the hit point, return it.
				Vertex3D shadowHit = o.Intersection(lightShadow);
				if(shadowHit != null && new Vector3D(shadowHit.X - l.X, 
					shadowHit.Y - l.Y, shadowHit.Z - l.Z).Length() < toHit) 
					return o;
			}

			// If we didn't hit anything, return null
			return null;
		}

		/// <summary>
		/// Returns the ray that is perfectly reflected at the given hit point
		/// </summary>		
		private Vector3D ReflectionRay(Vertex3D hitPoint, Vector3D hitV, 
			Vector3D normal) 
		{
			// The copies keep the caller's normal and direction unchanged. The result is unit(d)
			// - 2(n·unit(d))n normalised. For d=(0,0,-1) and n=(0,0,1), that gives (0,0,1),
			// straight back.
			Vector3D n = normal.Clone() as Vector3D;
			Vector3D hit = hitV.Clone() as Vector3D;
			hit.Normalize();
			float cosTheta = n.DotProduct(hit);
			cosTheta *= 2;
			n.Multiply(cosTheta);
						
			hit.Subtract(n);
			hit.Normalize();
									
			return hit;
		}

		/// <summary>
		/// Returns the ray that is transmitted through the object.
		/// </summary>
		private Vector3D TransmissionRay(Vertex3D hitPoint, Vector3D hitV, 
			Vector3D normal, Object3D hitObj, Object3D lastHit) 
		{
			// Similar to finding reflection Ray
			Vector3D n = normal.Clone() as Vector3D;
			Vector3D hit = hitV.Clone() as Vector3D;
			hit.Normalize();
			// The paired negations make cosTheta = -n·d, which is positive when the ray meets the
			// front face, and leave n as it was.
			n.Multiply(-1);
			float cosTheta = n.DotProduct(hit);
			n.Multiply(-1);

			float ti;
			if(lastHit == null) 
				ti = 1;
			else
				ti = lastHit.Transmission;
			float tr = hitObj.Transmission;
			// tr is never zero here because this method is called only when hitObj.Transmission >
			// 0.
			float rat = ti/tr;
						
			// This is Snell's law with Transmission values used as the ratio terms. rad <= 0 is
			// total internal reflection, so no transmitted ray exists. For example, with rat=1 and
			// a front-face hit, rad = cosTheta² and the n term is 0, so the ray passes straight
			// through.
			float rad = 1 + rat*rat*(cosTheta*cosTheta - 1);

			// If negative, then there is no return value.
			if(rad <= 0) 
				return null;

			// non-dispersive materials
			Vector3D A = hit.Clone() as Vector3D;
			A.Multiply(rat);
			n.Multiply(rat * cosTheta - (float)Math.Sqrt(rad));

			A.Add(n);
			return A;
		}
		/// <summary>
		/// Returns an average in the color set
		/// </summary>
		private System.Drawing.Color AverageColors(System.Drawing.Color c1, System.Drawing.Color c2) 
		{
			// Cast as floats to allow decimals
			float red = ((float)c1.R + (float)c2.R)/2;
			float green = ((float)c1.G + (float)c2.G)/2;
			float blue = ((float)c1.B + (float)c2.B)/2;
			
			// Create a new color.
			return System.Drawing.Color.FromArgb((int)red, (int)green, (int)blue);
		}
	}
}
