// Stand-in for AForge.Math (Vector3, Matrix3x3): the vector and rotation types the CAD loader's models carry.
namespace AForge.Math
{
    public struct Vector3
    {
        public float X, Y, Z;
        public Vector3(float x, float y, float z) { X = x; Y = y; Z = z; }
    }

    // Row-major rotation: M[row * 3 + column].
    public class Matrix3x3
    {
        /// <summary>
        /// Here the matrix is a class holding a nine-float array, so assigning one shares it;
        /// AForge's Matrix3x3 is a struct with named fields.
        /// </summary>
        public float[] M = new float[9];

        public static Matrix3x3 Identity => new Matrix3x3 { M = new float[] { 1, 0, 0, 0, 1, 0, 0, 0, 1 } };

        public static Matrix3x3 operator *(Matrix3x3 a, Matrix3x3 b)
        {
            var r = new Matrix3x3();
            for (int i = 0; i < 9; i++)
                r.M[i] = a.M[i / 3 * 3] * b.M[i % 3] + a.M[i / 3 * 3 + 1] * b.M[3 + i % 3] + a.M[i / 3 * 3 + 2] * b.M[6 + i % 3];
            return r;
        }

        public static Vector3 operator *(Matrix3x3 a, Vector3 v) => new Vector3(a.M[0] * v.X + a.M[1] * v.Y + a.M[2] * v.Z,
            a.M[3] * v.X + a.M[4] * v.Y + a.M[5] * v.Z, a.M[6] * v.X + a.M[7] * v.Y + a.M[8] * v.Z);

        // Radians, for M = Ry(yaw) * Rx(pitch) * Rz(roll).
        public void ExtractYawPitchRoll(out float yaw, out float pitch, out float roll)
        {
            pitch = (float)System.Math.Asin(System.Math.Clamp(-M[5], -1f, 1f));
            bool free = System.Math.Abs(M[5]) < 0.99999f;
            yaw = (float)(free ? System.Math.Atan2(M[2], M[8]) : System.Math.Atan2(-M[6], M[0]));
            roll = free ? (float)System.Math.Atan2(M[3], M[4]) : 0;
        }
    }
}
