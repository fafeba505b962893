/*
 * Orders shapes by a depth key, largest key first. A sphere's key is centre Z plus radius, a
 * triangle's key is its smallest vertex Z, and planes get float.MinValue so they sort last.
 * Example: a sphere at Z 10 with radius 2 (key 12) precedes a triangle with Zs 5, 7, 9 (key 5).
 */
using System;
using System.Collections;

namespace Objects3D
{
	public class Object3DComparer : IComparer
	{
		public int Compare(object x, object y)
		{
			float xKey = 0.0f;
			float yKey = 0.0f;

			if (x is Sphere)
			{
				Sphere s = x as Sphere;
				xKey = s.Center.Z + s.Radius;
			}
			else if (x is Plane)
			{
				xKey = float.MinValue;
			}
			else
			{
				Triangle3D tr = x as Triangle3D;
				xKey = Math.Min(tr.V1.Z, Math.Min(tr.V2.Z, tr.V3.Z));
			}
			if (y is Sphere)
			{
				Sphere s = y as Sphere;
				yKey = s.Center.Z + s.Radius;
			}
			else if (y is Plane)
			{
				yKey = float.MinValue;
			}
			else
			{
				Triangle3D tr = y as Triangle3D;
				yKey = Math.Min(tr.V1.Z, Math.Min(tr.V2.Z, tr.V3.Z));
			}

			if (xKey < yKey)
				return 1;
			else if (xKey > yKey)
				return - 1;
			else
				return 0;
		}
	}
}
