/*
 * Fires hand-built rays at a sphere, a plane and a triangle to check where Intersection reports
 * the nearest point ahead of the origin, and when it returns null. It also sorts shapes with
 * Object3DComparer to pin down their order.
 */
using System.Collections;
using Objects3D;
using Xunit;

namespace RayTracer.Tests
{
	public class ShapeTests
	{
		private static Ray Ray(float x, float y, float z, float dx, float dy, float dz)
		{
			return new Ray(new Vertex3D(x, y, z), new Vector3D(dx, dy, dz));
		}

		private static void AssertAt(float x, float y, float z, Vertex3D hit)
		{
			Assert.NotNull(hit);
			Assert.Equal(x, hit.X, 2);
			Assert.Equal(y, hit.Y, 2);
			Assert.Equal(z, hit.Z, 2);
		}

		[Fact]
		public void SphereIsHitOnItsNearSideAndLeftFromInside()
		{
			Sphere s = new Sphere { Center = new Vertex3D(0, 0, -100), Radius = 50 };
			// From z = 500 along -Z, the first surface reached is centre -100 plus radius 50,
			// which is z = -50.
			AssertAt(0, 0, -50, s.Intersection(Ray(0, 0, 500, 0, 0, -1)));
			// Starting at the centre, the ray leaves through the far side at -100 - 50 = -150.
			AssertAt(0, 0, -150, s.Intersection(Ray(0, 0, -100, 0, 0, -1)));
			// A tangent graze and a sphere behind the origin are misses.
			Assert.Null(s.Intersection(Ray(0, 50, 500, 0, 0, -1)));
			Assert.Null(s.Intersection(Ray(0, 0, 500, 0, 0, 1)));
		}

		[Fact]
		public void PlaneIsHitFromTheFrontOnlyAlongTheRayTraced()
		{
			Plane p = new Plane(new Vertex3D(-1000, -1000, -300), new Vertex3D(1000, -1000, -300),
				new Vertex3D(1000, 1000, -300), new Vertex3D(-1000, 1000, -300));
			// A ray going straight down -Z keeps its x and y, so it meets the plane z = -300 at
			// (100, 50).
			AssertAt(100, 50, -300, p.Intersection(Ray(100, 50, 500, 0, 0, -1)));
			// From behind, and with the plane behind the origin: no hit.
			Assert.Null(p.Intersection(Ray(0, 0, -500, 0, 0, 1)));
			Assert.Null(p.Intersection(Ray(0, 0, -400, 0, 0, -1)));
		}

		[Fact]
		public void TriangleIsHitFromAFarOriginAndMissedOutsideItsEdges()
		{
			Triangle3D t = new Triangle3D(new Vertex3D(-150, -50, -100), new Vertex3D(-50, -50, -100),
				new Vertex3D(-100, 50, -100));
			// The direction reaches z = -100 after one step of (-100, 0, -600), at x = -100. That
			// point lies inside the triangle.
			AssertAt(-100, 0, -100, t.Intersection(Ray(0, 0, 500, -100, 0, -600)));
			// Going straight down from (0,0), the ray passes at x = 0, right of the triangle's x
			// range of -150 to -50.
			Assert.Null(t.Intersection(Ray(0, 0, 500, 0, 0, -1)));
			Assert.Null(t.Intersection(Ray(-100, 0, -200, 0, 0, 1)));
		}

		[Fact]
		public void ComparerPutsTheLargestDepthKeyFirstAndPlanesLast()
		{
			Plane plane = new Plane(new Vertex3D(0, 0, 0), new Vertex3D(1, 0, 0), new Vertex3D(1, 1, 0), new Vertex3D(0, 1, 0));
			Triangle3D tri = new Triangle3D(new Vertex3D(0, 0, -100), new Vertex3D(1, 0, -20), new Vertex3D(0, 1, 0));
			Sphere far = new Sphere { Center = new Vertex3D(0, 0, -100), Radius = 50 };
			Sphere near = new Sphere { Center = new Vertex3D(0, 0, 0), Radius = 10 };
			ArrayList objects = new ArrayList { plane, tri, far, near };
			objects.Sort(new Object3DComparer());
			Assert.Equal(new object[] { near, far, tri, plane }, objects.ToArray());
			// These two spheres compare equal. Both have a centre Z plus radius of -50.
			Assert.Equal(0, new Object3DComparer().Compare(far, new Sphere { Center = new Vertex3D(0, 0, -60), Radius = 10 }));
		}
	}
}
