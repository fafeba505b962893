/*
 * Drives a live FrmMain through its menu items, the way a user would, and checks what it paints
 * and saves. Each test gets a new instance of this class, so it gets a fresh form and an emptied
 * temp folder. Ui.Answer answers the file dialogs and message boxes that a menu click opens.
 * Parallel runs are switched off because every test shares that folder and Application.OpenForms.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using RayTracer;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace RayTracer.Tests
{
	/// <summary>
	/// Drives the running program through its own menu items and answers its dialogs as a user would.
	/// </summary>
	public class JobTests : IDisposable
	{
		// The README's example: a red sphere, a green triangle and a blue background plane.
		private const string Scene =
			"//\ta scene for the tests\n\n" +
			"ray\t0\t0\t500\n" +
			"window\t300\t200\n" +
			"light\t200\t200\t400\t255\t255\t255\n" +
			"sphere\t60\t0\t-100\t50\t255\t0\t0\t0.2\t0.6\t0.5\t0\t0\tFalse\tFalse\tFalse\n" +
			"tri\t-150\t-50\t-100\t-50\t-50\t-100\t-100\t50\t-100\t0\t255\t0\t0.3\t0.6\t0\t0\t0\tFalse\tFalse\tFalse\n" +
			"plane\t-1000\t-1000\t-300\t1000\t-1000\t-300\t1000\t1000\t-300\t-1000\t1000\t-300\t0\t0\t255\t0.3\t0.5\t0\t0\t0\tFalse\tFalse\tFalse\n";

		/// <summary>
		/// The folder name is fixed, so every run and every test reuses the same folder.
		/// </summary>
		private readonly string mDir = Path.Combine(Path.GetTempPath(), "raytracer-tests");
		/// <summary>
		/// xUnit builds one instance per test, so each test starts with a new form that has no
		/// scene loaded.
		/// </summary>
		private readonly FrmMain mForm = new FrmMain();

		public JobTests()
		{
			// The folder is emptied, not removed, since Mono's file dialog opens in the folder it was
			// last in, and asks before overwriting a file.
			Directory.CreateDirectory(mDir);
			foreach (string file in Directory.GetFiles(mDir))
				File.Delete(file);
			mForm.Show();
		}

		public void Dispose()
		{
			// QuitClosesTheProgram disposes the form itself, so Dispose checks first and does not
			// dispose it twice.
			if (!mForm.IsDisposed)
				mForm.Dispose();
		}

		/// <summary>
		/// The menu test below pins the indexes: (0,0) Open, (0,1) Save, (0,2) Quit, (1,0) Run
		/// Algorithm and (1,1) Fix Anti-Aliasing.
		/// </summary>
		private MenuItem Item(int menu, int item)
		{
			return mForm.Menu.MenuItems[menu].MenuItems[item];
		}

		/// <summary>
		/// The path is typed into a file dialog, and the type picks a filter. Returns the text of
		/// the last message box, or null if none was shown.
		/// </summary>
		private string Click(MenuItem item, string path = null, string type = null)
		{
			return Ui.Answer(item.PerformClick, path, type);
		}

		private string Write(string text)
		{
			// Every call overwrites the same scene.txt, so a test holds only one scene file at a
			// time.
			string path = Path.Combine(mDir, "scene.txt");
			File.WriteAllText(path, text);
			return path;
		}

		private Bitmap Screen()
		{
			// The drawing surface is taken as the form's first control, just as the Open test
			// reads its size. DrawToBitmap captures what it paints, not an internal buffer.
			Control drawControl = mForm.Controls[0];
			Bitmap b = new Bitmap(drawControl.Width, drawControl.Height);
			drawControl.DrawToBitmap(b, new Rectangle(0, 0, b.Width, b.Height));
			return b;
		}

		private void OpenAndRun()
		{
			// Open must come first because Run refuses to start until a Ray has been loaded.
			Click(Item(0, 0), Write(Scene));
			Click(Item(1, 0));
		}

		[Fact]
		public void StartShowsTheWindowWithItsMenus()
		{
			Assert.Equal("Ray Tracer", mForm.Text);
			Assert.Equal(new[] { "File", "Options" }, mForm.Menu.MenuItems.Cast<MenuItem>().Select(m => m.Text));
			Assert.Equal(new[] { "Open", "Save", "Quit" }, mForm.Menu.MenuItems[0].MenuItems.Cast<MenuItem>().Select(m => m.Text));
			Assert.Equal(new[] { "Run Algorithm", "Fix Anti-Aliasing" }, mForm.Menu.MenuItems[1].MenuItems.Cast<MenuItem>().Select(m => m.Text));
		}

		[Fact]
		public void OpenSizesTheDrawingAreaFromTheWindowLine()
		{
			Click(Item(0, 0), Write(Scene));
			Assert.Equal(new Size(300, 200), mForm.Controls[0].Size);
		}

		[Fact]
		public void OpenStopsAtAMalformedLineAndKeepsWhatWasReadBeforeIt()
		{
			// The sphere line has only two columns, so reading stops there. The first window line
			// has already sized the area to 300 by 200, and the later 100 by 100 line is never
			// applied.
			string shown = Click(Item(0, 0), Write("window\t300\t200\nsphere\t1\t2\nwindow\t100\t100\n"));
			Assert.Equal("Invalid file format!", shown);
			Assert.Equal(new Size(300, 200), mForm.Controls[0].Size);
		}

		[Fact]
		public void RunTracesTheSceneWhileTheProgressDialogCountsTheRows()
		{
			OpenAndRun();
			Bitmap b = Screen();
			Color sphere = b.GetPixel(200, 100), triangle = b.GetPixel(66, 100);
			Color plane = b.GetPixel(20, 20), shadow = b.GetPixel(150, 150), lit = b.GetPixel(250, 190);
			Assert.True(sphere.R > 200 && sphere.G == 0 && sphere.B == 0, sphere.ToString());
			Assert.True(triangle.G > 200 && triangle.R == 0 && triangle.B == 0, triangle.ToString());
			Assert.True(plane.B > 200 && plane.R == 0 && plane.G == 0, plane.ToString());
			// The plane point at (150,150) must be darker than the one at (250,190), which the
			// light reaches.
			Assert.True(shadow.B < 100 && lit.B > 200, shadow + " " + lit);

			// After the run the dialog is hidden but still open. Its bar reached 200, the window's
			// row count, because the last row, 199, sets Value to 199 + 1.
			DlgProgress dlg = Application.OpenForms.OfType<DlgProgress>().Last();
			ProgressBar rows = Ui.Controls(dlg).OfType<ProgressBar>().Single();
			Assert.False(dlg.Visible);
			Assert.Equal(200, rows.Maximum);
			Assert.Equal(200, rows.Value);
		}

		[Fact]
		public void RunTakesTheNearestHitAndShadowsOnlyByWhatLiesBeforeIt()
		{
			// A light on the left; a small green sphere before the red one, though sorted after it,
			// and a blue one beyond the red one as seen from the light.
			Click(Item(0, 0), Write("ray\t0\t0\t500\nwindow\t300\t200\nlight\t-400\t0\t-100\t255\t255\t255\n" +
				"sphere\t0\t0\t-100\t50\t255\t0\t0\t0.3\t0.6\t0\t0\t0\tFalse\tFalse\tFalse\n" +
				"sphere\t40\t0\t-60\t8\t0\t255\t0\t0.3\t0.6\t0\t0\t0\tFalse\tFalse\tFalse\n" +
				"sphere\t150\t0\t-90\t50\t0\t0\t255\t0.3\t0.6\t0\t0\t0\tFalse\tFalse\tFalse\n"));
			Click(Item(1, 0));
			Bitmap b = Screen();
			// The exact green pins the small sphere's shading at that pixel: the nearest hit wins
			// even though the sort puts the red sphere first.
			Assert.Equal(Color.FromArgb(0, 61, 0), b.GetPixel(186, 100));
			// The red sphere stays lit, because the blue sphere lies beyond it from the light and
			// casts no shadow on it.
			Assert.True(b.GetPixel(119, 100).R > 200, b.GetPixel(119, 100).ToString());
		}

		[Fact]
		public void RunAsksForARayFirstAndNeedsNoWindowLine()
		{
			// This is the message shown when Run is clicked with no Ray loaded.
			Assert.Equal("Open a file with a Ray first!", Click(Item(1, 0)));
			// A red sphere with specular light only, above a mirror floor; the image keeps 592 by 368.
			Click(Item(0, 0), Write("ray\t0\t100\t500\nlight\t0\t300\t300\t255\t255\t255\n" +
				"sphere\t0\t0\t-100\t40\t255\t0\t0\t0.3\t0\t1\t0\t0\tFalse\tFalse\tFalse\n" +
				"plane\t-1000\t-50\t1000\t1000\t-50\t1000\t1000\t-50\t-1000\t-1000\t-50\t-1000\t120\t120\t120\t0.3\t0.5\t0\t1\t0\tFalse\tFalse\tFalse\n"));
			Click(Item(1, 0));
			Bitmap b = Screen();
			// Column 296 is half of 592, the centre of the default width.
			Color highlight = b.GetPixel(296, 160), mirrored = b.GetPixel(296, 250);
			Assert.True(highlight.R > 200, highlight.ToString());
			// The plane is neutral grey, so red beating green by over 20 can only come from the
			// mirrored sphere.
			Assert.True(mirrored.R > mirrored.G + 20, mirrored.ToString());
		}

		[Fact]
		public void FixAntiAliasingSmoothsTheEdges()
		{
			OpenAndRun();
			Bitmap before = Screen();
			Click(Item(1, 1));
			Bitmap after = Screen();
			// Down column 200 the plane's blue turns straight to the sphere's red; smoothed, it mixes both.
			int edge = Enumerable.Range(0, 100).First(y => before.GetPixel(200, y + 1).R > 0);
			Color mixed = after.GetPixel(200, edge);
			Assert.True(mixed.R > 0 && mixed.B > 0, mixed.ToString());
			// A pixel in a flat area far from any edge must come through the smoothing unchanged.
			Assert.Equal(before.GetPixel(20, 20), after.GetPixel(20, 20));
		}

		[Fact]
		public void SaveWritesTheFileTypeChosenInTheDialog()
		{
			OpenAndRun();
			// Each filter text must match the dialog's item exactly, including the capital F in
			// "TIFF Files".
			var types = new[] {
				Tuple.Create("Bitmap files (*.bmp)", "a.bmp", ImageFormat.Bmp),
				Tuple.Create("JPEG files (*.jpeg)", "a.jpeg", ImageFormat.Jpeg),
				Tuple.Create("GIF files (*.gif)", "a.gif", ImageFormat.Gif),
				Tuple.Create("TIFF Files (*.tiff)", "a.tiff", ImageFormat.Tiff) };
			foreach (var t in types)
			{
				string path = Path.Combine(mDir, t.Item2);
				Click(Item(0, 1), path, t.Item1);
				using (Bitmap saved = new Bitmap(path))
				{
					// The file's format is told by its RawFormat GUID, not by its extension.
					Assert.Equal(t.Item3.Guid, saved.RawFormat.Guid);
					Assert.Equal(new Size(300, 200), saved.Size);
					// The threshold is loose so that a lossy JPEG or a GIF palette still passes.
					Assert.True(saved.GetPixel(200, 100).R > 200);
				}
			}
		}

		[Fact]
		public void QuitClosesTheProgram()
		{
			Click(Item(0, 2));
			Assert.True(mForm.IsDisposed);
		}
	}
}
