/*
 * Orders points by their straight-line distance to a reference point fixed at construction, nearer
 * points first, for sorting point lists.
 */
using System.Collections.Generic;
using Autodesk.Revit.DB;
using HYArchMethodLibrary.Utils;

namespace WallCreateAndEdit.WallModule.SearchExternalLoop
{
    public class DistanceComparer : IComparer<XYZ>
    {

        XYZ m_refPoint;
        public DistanceComparer(XYZ refPoint)
        {
            m_refPoint = refPoint;
        }

        public int Compare(XYZ pt1, XYZ pt2)
        {
            return pt1.DistanceTo(m_refPoint).CompareTo(pt2.DistanceTo(m_refPoint));
        }
    }
}
