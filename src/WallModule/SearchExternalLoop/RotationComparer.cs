/*
 * Sorts points by angle on the plane normal to +Z. Each angle is measured from the vector
 * center→refPoint to the vector center→point, and points at the same angle compare as 0.
 */
using Autodesk.Revit.DB;

#region Comparer_RotationComparer
using System;
using System.Collections.Generic;

namespace WallCreateAndEdit.WallModule.SearchExternalLoop
{
    /// <summary>
    /// 比较器：从基准向量开始，以顺时针旋转角度排序的比较器
    /// </summary>
    public class RotationComparer : IComparer<XYZ>
    {
        public RotationComparer(XYZ refPoint, XYZ center)
        {
            this.refPoint = refPoint;
            this.center = center;
        }
        XYZ refPoint;
        XYZ center;

        /// <summary>
        /// 比较两个点在基准向量顺时针旋转角度大小
        /// </summary>
        /// <param name="pt1"></param>
        /// <param name="pt2"></param>
        /// <returns></returns>
        public int Compare(XYZ pt1, XYZ pt2)
        {
            XYZ vector1 = this.refPoint - this.center;
            XYZ vector2 = pt1 - this.center;
            XYZ vector3 = pt2 - this.center;
            double angle1 = vector1.AngleOnPlaneTo(vector2, XYZ.BasisZ);
            // AngleOnPlaneTo can return a value at 2π. An angle within 1e-6 of 2π is set to 0, so
            // a point on the reference direction sorts first rather than last.
            if (Math.Abs(angle1 - 2 * Math.PI) < 1E-6) angle1 = 0;
            double angle2 = vector1.AngleOnPlaneTo(vector3, XYZ.BasisZ);
            if (Math.Abs(angle2 - 2 * Math.PI) < 1E-6) angle2 = 0;
            return angle1.CompareTo(angle2);//对于浮点类型的比较，必须使用CompareTo方法
        }
    }
}
#endregion
