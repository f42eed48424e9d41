using System;
using Autodesk.AutoCAD.Interop.Common;
using Autodesk.AutoCAD.Geometry;

namespace WelneNix
{
    /// <summary>
    /// COM-side counterparts of the DatabaseServices helpers, where ids and handles are both plain
    /// integers.
    /// </summary>
    public class AeccDatabaseServices
    {
        /// <summary>
        /// Convert given object id to handle
        /// </summary>
        /// <param name="id">given object id</param>
        /// <returns>handle</returns>
        public static long ObjectIdToHandle(int id)
        {
            // On the COM side an id and a handle are the same number, so these conversions only
            // widen the value.
            return id;
        }


        /// <summary>
        /// Convert given object id to handle
        /// </summary>
        /// <param name="id">given object id</param>
        /// <returns>handle</returns>
        public static long ObjectIdToHandle(long id)
        {
            return id;
        }

        /// <summary>
        /// Convert given handle to object id
        /// </summary>
        /// <param name="handle">given handle</param>
        /// <returns>object id</returns>
        public static long HandleToObjectId(long handle)
        {
            return handle;
        }

        /// <summary>
        /// Return block reference's transformation matrix
        /// </summary>
        /// <param name="br">given block reference</param>
        /// <param name="block">block definition of the block reference</param>
        /// <returns>transformation matrix</returns>
        public static Matrix3d GetTransformMatrix(AcadBlockReference br, AcadBlock block)
        {
            // A failure in the COM calls or casts, for example a null point array, falls back to
            // the identity matrix instead of throwing.
            try
            {
                double[] pt = br.InsertionPoint as double[];
                double[] origin = block.Origin as double[];

                double[] vec = new double[3];
                for (int i = 0; i < 3; i++)
                {
                    // Offset that carries the block origin onto the insertion point, e.g.
                    // insertion (10,5,0) and origin (2,1,0) give (8,4,0).
                    vec[i] = pt[i] - origin[i];
                }

                Matrix3d mM = Matrix3d.Rotation(br.Rotation, Vector3d.ZAxis, new Point3d(origin));
                Matrix3d mT = Matrix3d.Displacement(new Vector3d(vec));
                // The rotation about the block origin is applied first, then the displacement;
                // swapping the product order would rotate around the wrong point.
                Matrix3d mTr = mT * mM;
                return mTr;
            }
            catch
            {

            }
            return Matrix3d.Identity;
        }


    }
}
