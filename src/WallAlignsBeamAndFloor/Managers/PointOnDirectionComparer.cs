using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;

namespace WallCreateAndEdit.WallAlignsBeamAndFloor.Managers
{
    /// <summary>
    /// Orders points along dirRef: a point comes after another when the vector between them points
    /// along dirRef.
    /// </summary>
    public class PointOnDirectionComparer : IComparer<XYZ>
    {
        private XYZ dirRef;
        public PointOnDirectionComparer(XYZ dirRef)
        {
            this.dirRef = dirRef;
        }

        public int Compare(XYZ x, XYZ y)
        {
            // This compares references, so equal coordinates held in separate objects do not
            // return 0.
            if (x == y)
            {
                return 0;
            }

            // A perpendicular difference counts as greater, so points level across the direction
            // get an arbitrary order.
            if ((x - y).AngleTo(dirRef) <= Math.PI / 2)
            {
                return 1;
            }
            return -1;
        }
    }
}
