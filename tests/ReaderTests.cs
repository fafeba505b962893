/*
 * Writes scene text to a temp file and reads it back one object per Get3DObject call, in file
 * order. After the last line the reader returns null. On a malformed line it shows a message box
 * and returns null.
 */
using System.Drawing;
using System.IO;
using Objects3D;
using Xunit;

namespace RayTracer.Tests
{
	public class ReaderTests
	{
		private static Object3DFileReader Reader(string text)
		{
			// GetTempFileName creates a new file on each call, so tests never read each other's
			// scenes.
			string path = Path.GetTempFileName();
			File.WriteAllText(path, text);
			return new Object3DFileReader(path);
		}

		[Fact]
		public void EveryKeywordReadsItsColumnsInOrderPastCommentsAndBlankLines()
		{
			// Keywords pass in any case (RAY, Sphere, tri). The comment line and the blank line
			// are skipped.
			Object3DFileReader r = Reader(
				"//\tcomment\n\nRAY\t1\t2\t3\n" +
				"window\t320\t240\n" +
				"light\t4\t5\t6\t10\t20\t30\n" +
				"Sphere\t1\t2\t3\t4\t10\t20\t30\t0.1\t0.2\t0.3\t0.4\t0.5\tTrue\tFalse\tTrue\n" +
				"plane\t0\t0\t0\t1\t0\t0\t1\t1\t0\t0\t1\t0\t10\t20\t30\t0.1\t0.2\t0.3\t0.4\t0.5\tFalse\tTrue\tFalse\n" +
				"tri\t0\t0\t0\t1\t0\t0\t0\t1\t-7\t10\t20\t30\t0.1\t0.2\t0.3\t0.4\t0.5\tTrue\tTrue\tFalse\n");
			Ray eye = (Ray) r.Get3DObject();
			Assert.Equal(3, eye.Origin.Z);
			WindowSize w = (WindowSize) r.Get3DObject();
			Assert.Equal(new Size(320, 240), new Size(w.Width, w.Height));
			LightSource l = (LightSource) r.Get3DObject();
			Assert.Equal(Color.FromArgb(10, 20, 30), l.Color);
			Assert.Equal(6, l.Z);

			// A sphere line gives the centre, the radius, the colour, five coefficients and three
			// flags, in that order.
			Sphere s = (Sphere) r.Get3DObject();
			Assert.Equal(new float[] { 3, 4, 0.1f, 0.2f, 0.3f, 0.4f, 0.5f },
				new[] { s.Center.Z, s.Radius, s.AmbientCoeff, s.DiffuseCoeff, s.SpecularCoeff, s.Reflection, s.Transmission });
			Assert.Equal(new[] { true, false, true }, new[] { s.InterpolateColor, s.BumpMap, s.Procedural });
			Assert.Equal(Color.FromArgb(10, 20, 30), s.Color);

			// A plane line carries four vertices, 12 numbers, before its colour. V4.Y is the
			// eleventh number, 1.
			Plane p = (Plane) r.Get3DObject();
			Assert.Equal(1, p.V4.Y);
			Assert.Equal(new float[] { 0.1f, 0.2f, 0.3f, 0.4f, 0.5f },
				new[] { p.AmbientCoeff, p.DiffuseCoeff, p.SpecularCoeff, p.Reflection, p.Transmission });
			Assert.Equal(new[] { false, true, false }, new[] { p.InterpolateColor, p.BumpMap, p.Procedural });

			// A triangle line carries three vertices, so its ninth number, -7, is V3.Z.
			Triangle3D t = (Triangle3D) r.Get3DObject();
			Assert.Equal(-7, t.V3.Z);
			Assert.Equal(0.5f, t.Transmission);
			Assert.Equal(new[] { true, true, false }, new[] { t.InterpolateColor, t.BumpMap, t.Procedural });
			Assert.Null(r.Get3DObject());
			r.Close();
		}

		[Fact]
		public void ACommentWithoutATabIsAnUnknownKeywordThatEndsTheReadingSilently()
		{
			Object3DFileReader r = Reader("//note\nwindow\t1\t1\n");
			// Without a tab the whole "//note" is read as one unknown keyword. The reader returns
			// null and shows no message box, so the window line is never read.
			Assert.Null(Ui.Answer(() => Assert.Null(r.Get3DObject())));
			r.Close();
		}

		[Fact]
		public void AMissingColumnOrABadBooleanShowsInvalidFileFormat()
		{
			// The first line lacks the window height. The second has 1 where True or False must
			// go.
			foreach (string line in new[] { "window\t1\n", "sphere\t1\t2\t3\t4\t10\t20\t30\t0\t0\t0\t0\t0\t1\t0\t0\n" })
			{
				Object3DFileReader r = Reader(line);
				Assert.Equal("Invalid file format!", Ui.Answer(() => Assert.Null(r.Get3DObject())));
				r.Close();
			}
		}
	}
}
