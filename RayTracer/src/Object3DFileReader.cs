/*
 * Reads a tab-separated scene description one record at a time and turns each line into a scene
 * object. Get3DObject skips comment and blank lines, then picks a private builder by the
 * lowercased first field. Each builder reads values from fixed field positions with Convert and
 * sets them on a new object. A null return covers end of file, an unrecognized keyword, and a
 * parse failure (after a message box is shown). The stream opens in the constructor and stays open
 * until Close is called, and each call moves it forward by one or more lines.
 */
using Objects3D;
using System;
using System.IO;
using System.Windows.Forms;
using System.Drawing;
namespace RayTracer
{
    /// <summary>
    /// Class to read data from a file and return created objects
    /// </summary>
    public class Object3DFileReader
    {
        /// <summary>
        /// Open stream shared by every call; its position is the only state carried from one record
        /// to the next.
        /// </summary>
        private StreamReader mReader;
        public Object3DFileReader(string path) => mReader = new StreamReader(path);
        /// <summary>
        /// Returns the created 3D object from the file
        /// </summary>
        public IStorable Get3DObject()
        {
            // ReadLine returns null at end of input, which ends reading with a null result.
            string line = mReader.ReadLine();
            if (line == null) return null;
            // Consecutive tabs produce empty fields, which shift every later index. A line
            // starting with a tab gives data[0] = "" and is skipped as blank.
            string[] data = line.Split("\t\r\n".ToCharArray());

            // A line counts as a comment only when its whole first field is "//". A line such as
            // "//note" has no tab after the marker, so it reaches the switch and yields null.
            while (data[0] == "//" || data[0] == "")
            {
                line = mReader.ReadLine();
                if (line == null) return null;
                data = line.Split("\t\r\n".ToCharArray());
            }

            try
            {
                // Keywords match case-insensitively, so "Sphere" and "SPHERE" both reach
                // CreateSphere.
                switch (data[0].ToLower())
                {
                    case "ray":
                        return CreateEyeRay(data);
                    case "sphere":
                        return CreateSphere(data);
                    case "plane":
                        return CreatePlane(data);
                    case "tri":
                        return CreateTriangle(data);
                    case "light":
                        return CreateLightSource(data);
                    case "window":
                        return CreateWindowSize(data);
                    default:
                        // Unknown keywords give the same null as end of file.
                        return null;
                }
            }
            catch (Exception)
            {
                // Reached when a builder finds too few fields (index out of range), text that will
                // not convert, or color values Color.FromArgb rejects. The failed line has already
                // been consumed.
                MessageBox.Show("Invalid file format!");
                return null;
            }

        }

        /// <summary>
        /// Close file
        /// </summary>
        public void Close() => mReader.Close();

        /// <summary>
        /// Layout: position x, y, z in fields 1–3, then color r, g, b in fields 4–6.
        /// </summary>
        private LightSource CreateLightSource(string[] data)
        {
            // Convert.ToSingle parses with the current culture, so the decimal separator in the
            // file must match it.
            float x = Convert.ToSingle(data[1]);
            float y = Convert.ToSingle(data[2]);
            float z = Convert.ToSingle(data[3]);
            int r = Convert.ToInt32(data[4]);
            int g = Convert.ToInt32(data[5]);
            int b = Convert.ToInt32(data[6]);
            LightSource lightSource = new LightSource(x, y, z);
            // Color.FromArgb throws for any component outside 0–255, and Get3DObject catches the
            // exception.
            lightSource.Color = Color.FromArgb(r, g, b);
            return lightSource;
        }
        private Ray CreateEyeRay(string[] data)
        {
            float originX = Convert.ToSingle(data[1]);
            float originY = Convert.ToSingle(data[2]);
            float originZ = Convert.ToSingle(data[3]);

            // Only the origin is read. The direction is a zero vector, and any fields after 3 are
            // ignored.
            return new Ray(new Vertex3D(originX, originY, originZ), new Vector3D(0, 0, 0));
        }
        /// <summary>
        /// Layout: four corner points in fields 1–12, color in 13–15, ambient, diffuse, specular,
        /// reflection and transmission in 16–20, then interpolate, bump map and procedural flags in
        /// 21–23. A line needs at least 24 fields.
        /// </summary>
        private Plane CreatePlane(string[] data)
        {
            float p1x = Convert.ToSingle(data[1]);
            float p1y = Convert.ToSingle(data[2]);
            float p1z = Convert.ToSingle(data[3]);

            float p2x = Convert.ToSingle(data[4]);
            float p2y = Convert.ToSingle(data[5]);
            float p2z = Convert.ToSingle(data[6]);

            float p3x = Convert.ToSingle(data[7]);
            float p3y = Convert.ToSingle(data[8]);
            float p3z = Convert.ToSingle(data[9]);

            float p4x = Convert.ToSingle(data[10]);
            float p4y = Convert.ToSingle(data[11]);
            float p4z = Convert.ToSingle(data[12]);

            int r = Convert.ToInt32(data[13]);
            int g = Convert.ToInt32(data[14]);
            int b = Convert.ToInt32(data[15]);

            float ambientCoeff = Convert.ToSingle(data[16]);
            float diffuseCoeff = Convert.ToSingle(data[17]);
            float specularCoeff = Convert.ToSingle(data[18]);
            float reflectCoeff = Convert.ToSingle(data[19]);
            float transmissionCoeff = Convert.ToSingle(data[20]);
            // Boolean fields must read "True" or "False" in any case. Text such as "1" throws
            // FormatException.
            bool interpolateColor = Convert.ToBoolean(data[21]);
            bool bumpMap = Convert.ToBoolean(data[22]);
            bool procedural = Convert.ToBoolean(data[23]);

            Plane newPlane = new Plane(new Vertex3D(p1x, p1y, p1z), new Vertex3D(p2x, p2y, p2z), new Vertex3D(p3x, p3y, p3z), new Vertex3D(p4x, p4y, p4z));
            newPlane.Color = Color.FromArgb(r, g, b);
            newPlane.AmbientCoeff = ambientCoeff;
            newPlane.DiffuseCoeff = diffuseCoeff;
            newPlane.SpecularCoeff = specularCoeff;
            newPlane.Reflection = reflectCoeff;
            newPlane.Transmission = transmissionCoeff;
            newPlane.InterpolateColor = interpolateColor;
            newPlane.BumpMap = bumpMap;
            newPlane.Procedural = procedural;
            return newPlane;
        }
        /// <summary>
        /// Layout: center in fields 1–3, radius in 4, color in 5–7, coefficients in 8–12, then
        /// interpolate, bump map and procedural flags in 13–15.
        /// </summary>
        private Sphere CreateSphere(string[] data)
        {
            //Vertex3D center, float radius
            float centerX = Convert.ToSingle(data[1]);
            float centerY = Convert.ToSingle(data[2]);
            float centerZ = Convert.ToSingle(data[3]);
            float radius = Convert.ToSingle(data[4]);
            int r = Convert.ToInt32(data[5]);
            int g = Convert.ToInt32(data[6]);
            int b = Convert.ToInt32(data[7]);
            float ka = Convert.ToSingle(data[8]);
            float kd = Convert.ToSingle(data[9]);
            float ks = Convert.ToSingle(data[10]);
            float refl = Convert.ToSingle(data[11]);
            float t = Convert.ToSingle(data[12]);
            bool interpolate = Convert.ToBoolean(data[13]);
            // Procedural is read from field 15 and bump map from field 14, so the flag order
            // matches the plane and triangle layouts.
            bool procedural = Convert.ToBoolean(data[15]);
            bool bumpMap = Convert.ToBoolean(data[14]);

            return new Sphere()
            {
                Center = new Vertex3D(centerX, centerY, centerZ),
                Radius = radius,
                Color = Color.FromArgb(r, g, b),
                AmbientCoeff = ka,
                DiffuseCoeff = kd,
                SpecularCoeff = ks,
                Reflection = refl,
                Transmission = t,
                InterpolateColor = interpolate,
                Procedural = procedural,
                BumpMap = bumpMap
            };
        }
        /// <summary>
        /// Layout: three vertices in fields 1–9, color in 10–12, coefficients in 13–17, then
        /// interpolate, bump map and procedural flags in 18–20.
        /// </summary>
        private Triangle3D CreateTriangle(string[] data)
        {
            float p1x = Convert.ToSingle(data[1]);
            float p1y = Convert.ToSingle(data[2]);
            float p1z = Convert.ToSingle(data[3]);

            float p2x = Convert.ToSingle(data[4]);
            float p2y = Convert.ToSingle(data[5]);
            float p2z = Convert.ToSingle(data[6]);

            float p3x = Convert.ToSingle(data[7]);
            float p3y = Convert.ToSingle(data[8]);
            float p3z = Convert.ToSingle(data[9]);

            int r = Convert.ToInt32(data[10]);
            int g = Convert.ToInt32(data[11]);
            int b = Convert.ToInt32(data[12]);

            float ka = Convert.ToSingle(data[13]);
            float kd = Convert.ToSingle(data[14]);
            float ks = Convert.ToSingle(data[15]);
            float refl = Convert.ToSingle(data[16]);
            float t = Convert.ToSingle(data[17]);
            bool interpolate = Convert.ToBoolean(data[18]);
            bool bumpMap = Convert.ToBoolean(data[19]);

            bool procedural = Convert.ToBoolean(data[20]);

            return new Triangle3D(new Vertex3D(p1x, p1y, p1z), new Vertex3D(p2x, p2y, p2z), new Vertex3D(p3x, p3y, p3z))
            {
                Color = Color.FromArgb(r, g, b),
                AmbientCoeff = ka,
                DiffuseCoeff = kd,
                SpecularCoeff = ks,
                Reflection = refl,
                Transmission = t,
                InterpolateColor = interpolate,
                BumpMap = bumpMap,
                Procedural = procedural
            };
        }
        private WindowSize CreateWindowSize(string[] data)
        {
            // Layout: width in field 1 and height in field 2, both whole numbers. Text like
            // "800.5" throws and is caught by Get3DObject.
            int width = Convert.ToInt32(data[1]);
            int height = Convert.ToInt32(data[2]);
            return new WindowSize(width, height);
        }
    }
}
