/*
 * Checks the ambient, diffuse and specular terms for one sphere lit from (0,0,100), with the hit
 * point at the origin, so the light lies straight along +Z.
 */
using Objects3D;
using Xunit;

namespace RayTracer.Tests
{
	public class LightSourceTests
	{
		private readonly Sphere mObj = new Sphere { AmbientCoeff = 0.5f, DiffuseCoeff = 0.25f, SpecularCoeff = 0.5f };
		private readonly LightSource mLight = new LightSource(0, 0, 100);
		private readonly Vertex3D mHit = new Vertex3D(0, 0, 0);

		[Fact]
		public void AmbientIsEightTenthsOfTheCoefficient()
		{
			// The ambient coefficient of 0.5 times 0.8 gives 0.4.
			Assert.Equal(0.4f, LightSource.Ambient(mObj), 5);
		}

		[Fact]
		public void DiffuseLightsOnlySurfacesFacingTheLight()
		{
			Assert.Equal(0.5f, mLight.Diffuse(mHit, new Vector3D(0, 0, 1), mObj), 5);
			// With the normal turned away from the light, the diffuse term is exactly zero, not
			// negative.
			Assert.Equal(0f, mLight.Diffuse(mHit, new Vector3D(0, 0, -1), mObj));
		}

		[Fact]
		public void SpecularPeaksWhereTheLightReflectsIntoTheEye()
		{
			Assert.Equal(0.75f, mLight.Specular(mHit, new Vector3D(0, 0, -1), new Vector3D(0, 0, 1), mObj), 5);
			// Reflected away from the eye, or light and normal both toward negative Z: no highlight.
			Assert.Equal(0f, mLight.Specular(mHit, new Vector3D(0, 0, 1), new Vector3D(0, 0, 1), mObj));
			Assert.Equal(0f, mLight.Specular(mHit, new Vector3D(0, 0, -1), new Vector3D(0, 0, -1), mObj));
		}
	}
}
