// Stand-in for the CAD program's geometry types (the host cannot be had here): plain 3D points,
// vectors and 4x4 affine matrices, with only the members the plug-in and its tests use.
using System;

namespace Autodesk.AutoCAD.Geometry
{
    public struct Point2d
    {
        public Point2d(double x, double y) { X = x; Y = y; }
        public double X { get; private set; }
        public double Y { get; private set; }
    }

    public struct Point3d
    {
        private readonly double m_X, m_Y, m_Z;

        public Point3d(double x, double y, double z) { m_X = x; m_Y = y; m_Z = z; }
        public Point3d(double[] xyz) : this(xyz[0], xyz[1], xyz[2]) { }

        public double X { get { return m_X; } }
        public double Y { get { return m_Y; } }
        public double Z { get { return m_Z; } }

        public double this[int index]
        {
            get
            {
                switch (index)
                {
                    case 0: return m_X;
                    case 1: return m_Y;
                    case 2: return m_Z;
                    default: throw new IndexOutOfRangeException();
                }
            }
        }

        public Point3d TransformBy(Matrix3d m)
        {
            return new Point3d(
                m[0, 0] * m_X + m[0, 1] * m_Y + m[0, 2] * m_Z + m[0, 3],
                m[1, 0] * m_X + m[1, 1] * m_Y + m[1, 2] * m_Z + m[1, 3],
                m[2, 0] * m_X + m[2, 1] * m_Y + m[2, 2] * m_Z + m[2, 3]);
        }

        public override string ToString() { return "(" + m_X + "," + m_Y + "," + m_Z + ")"; }
    }

    public struct Vector3d
    {
        public Vector3d(double x, double y, double z) { X = x; Y = y; Z = z; }
        public Vector3d(double[] xyz) : this(xyz[0], xyz[1], xyz[2]) { }

        public double X { get; private set; }
        public double Y { get; private set; }
        public double Z { get; private set; }

        public static Vector3d ZAxis { get { return new Vector3d(0, 0, 1); } }
    }

    /// <summary>
    /// Row-major affine matrix: a point is transformed as M * (x, y, z, 1).
    /// </summary>
    public struct Matrix3d
    {
        private double[] m_Data;

        private Matrix3d(double[] data) { m_Data = data; }

        public double this[int row, int column]
        {
            get { return m_Data == null ? (row == column ? 1.0 : 0.0) : m_Data[row * 4 + column]; }
        }

        public static Matrix3d Identity
        {
            get { return new Matrix3d(new double[] { 1, 0, 0, 0, 0, 1, 0, 0, 0, 0, 1, 0, 0, 0, 0, 1 }); }
        }

        public static Matrix3d Displacement(Vector3d v)
        {
            return new Matrix3d(new double[] { 1, 0, 0, v.X, 0, 1, 0, v.Y, 0, 0, 1, v.Z, 0, 0, 0, 1 });
        }

        /// <summary>
        /// Rotation by angle (radians, counter-clockwise) about an axis through center.
        /// </summary>
        public static Matrix3d Rotation(double angle, Vector3d axis, Point3d center)
        {
            double len = Math.Sqrt(axis.X * axis.X + axis.Y * axis.Y + axis.Z * axis.Z);
            double x = axis.X / len, y = axis.Y / len, z = axis.Z / len;
            double c = Math.Cos(angle), s = Math.Sin(angle), t = 1 - c;
            Matrix3d r = new Matrix3d(new double[] {
                t * x * x + c, t * x * y - s * z, t * x * z + s * y, 0,
                t * x * y + s * z, t * y * y + c, t * y * z - s * x, 0,
                t * x * z - s * y, t * y * z + s * x, t * z * z + c, 0,
                0, 0, 0, 1 });
            return Displacement(new Vector3d(center.X, center.Y, center.Z)) * r
                * Displacement(new Vector3d(-center.X, -center.Y, -center.Z));
        }

        public static Matrix3d operator *(Matrix3d a, Matrix3d b)
        {
            double[] d = new double[16];
            for (int i = 0; i < 4; i++)
                for (int j = 0; j < 4; j++)
                    for (int k = 0; k < 4; k++)
                        d[i * 4 + j] += a[i, k] * b[k, j];
            return new Matrix3d(d);
        }
    }
}
