/*
 * Supplies the shading pieces of the ray tracer: a point light with a color, white by default,
 * that computes ambient, diffuse and specular intensity factors for a hit point, plus event data
 * reporting rendering progress by row. Each factor is scaled by the object's matching coefficient
 * and a fixed constant.
 */
using System;
using System.Drawing;
using Objects3D;

namespace RayTracer {
    /// <summary>
    /// Read-only progress data holding the total row count and the current row, both set once in
    /// the constructor.
    /// </summary>
    public class UpdateEventArgs : EventArgs {
        private int mNumRows;
        private int mCurrRow;

        public int Rows { get { return mNumRows; } }
        public int CurrentRow { get { return mCurrRow; } }

        public UpdateEventArgs(int rows, int curr) {
            mNumRows = rows;
            mCurrRow = curr;
        }
    }

    public class LightSource : IStorable {
        private Vertex3D mLight;
        private Color mColor;

        public float X { get { return mLight.X; } }
        public float Y { get { return mLight.Y; } }
        public float Z { get { return mLight.Z; } }

        public Color Color {
            get { return mColor; }
            set { mColor = value; }
        }

        public LightSource(Vertex3D v) {
            mLight = v;
            mColor = Color.White;
        }

        public LightSource(float x, float y, float z) : this(new Vertex3D(x, y, z)) {
        }

        /// <summary>
        /// Reflects the incoming direction about the normal as iV - 2(n·iV)n; the normal is cloned
        /// first so the caller's normal is not scaled, and the result is built on iV itself.
        /// </summary>
        public Vector3D FindReflectionRay(Vertex3D hitPoint, Vector3D iV, Vector3D normal) {
            Vector3D n = normal.Clone() as Vector3D;
            float cosTheta = n.DotProduct(iV);
            cosTheta *= 2;
            n.Multiply(cosTheta);
            iV.Subtract(n);
            return iV;
        }

        public static float Ambient(Object3D obj) {
            // ambient light is fixed at 80%
            float AMB_LIGHT = 8.0f / 10.0f;
            // For example, an ambient coefficient of 0.5 yields 0.4.
            return obj.AmbientCoeff * AMB_LIGHT;
        }

        public float Diffuse(Vertex3D hitPoint, Vector3D normal, Object3D obj) {
            // Diffuse value that will be multiplied by diffuse coef.
            // and then added to an existing color from ambient only.
            float DIFF = 2.0f;
            float kd = obj.DiffuseCoeff;
            // Forms the unit direction from the hit point toward the light, so its dot product
            // with the normal is the cosine of the incidence angle.
            Vector3D light = mLight.ToVector();
            light.Subtract(hitPoint.X, hitPoint.Y, hitPoint.Z);
            light.Normalize();
            float LdotN = light.DotProduct(normal);
            // Light behind the surface adds nothing; otherwise kd 0.4 and LdotN 0.5 give 2 * 0.4 *
            // 0.5 = 0.4.
            if (LdotN <= 0.0f)
                return 0.0f;
            return DIFF * kd * LdotN;
        }

        public float Specular(Vertex3D hitPoint, Vector3D eye, Vector3D normal, Object3D obj) {
            // Computes specular highlight
            // eye - viewer's eye ray direction
            // normal - normal of object
            // hitPoint - vertex where hit occurred
            // SPEC   - pre-defined intensity
            // kda    - coeff of specular of material
            // intensity = SPEC * kda * (cos(theta))^10
            Vector3D v2 = new Vector3D(hitPoint.X - mLight.X, hitPoint.Y - mLight.Y, hitPoint.Z - mLight.Z);
            v2.Normalize();
            if (v2.Z < 0.0f && normal.Z < 0.0f)
                return 0.0f;
            Vector3D R = FindReflectionRay(hitPoint, v2, normal);
            Vector3D eye2 = eye.Clone() as Vector3D;
            eye2.Multiply(-1);
            float SPEC = 1.5f;
            float kda = obj.SpecularCoeff;
            // With the eye ray reversed, cosTheta 0.9 gives 1.5 * kda * 0.9^10, about 0.52 * kda.
            float cosTheta = eye2.DotProduct(R);
            if (cosTheta <= 0)
                return 0;
            return SPEC * kda * (float)Math.Pow(cosTheta, 10);
        }
    }

}
