/*
 * Stores one vertex as X, Y, Z and a bulge, taken from a Point3d or from three doubles, and
 * exposes the same values both as public fields and as read-only properties.
 */
using System; // Exception
using System.Collections.Generic; // List<T>
using System.Windows.Forms; // Clipboard
using System.Linq; // Last()
using Autodesk.AutoCAD.Geometry;

namespace AlnoTro
{
    class CoordPoint
    {
        public double m_X;
        public double m_Y;
        public double m_Z;
        /// <summary>
        /// Left at 0 by the two constructors that take no bulge argument.
        /// </summary>
        public double m_Bulge;
        public CoordPoint(Point3d position, double bulge)
        {
            // The Point3d indexer gives X, Y and Z for indexes 0, 1 and 2.
            m_X = position[0];
            m_Y = position[1];
            m_Z = position[2];
            m_Bulge = bulge;
        }
        public CoordPoint(Point3d position)
        {
            m_X = position[0];
            m_Y = position[1];
            m_Z = position[2];
            m_Bulge = 0;
        }
        public CoordPoint(double x, double y, double z)
        {
            m_X = x;
            m_Y = y;
            m_Z = z;
            m_Bulge = 0;
        }
        // Read access
        public double X { get { return m_X; } }
        public double Y { get { return m_Y; } }
        public double Z { get { return m_Z; } }
        public double Bulge { get { return m_Bulge; } }

    }
}
