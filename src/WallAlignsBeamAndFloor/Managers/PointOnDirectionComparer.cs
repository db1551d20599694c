using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;

namespace WallCreateAndEdit.WallAlignsBeamAndFloor.Managers
{
    /// <summary>
    /// Orders points along dirRef: a point comes after another when the vector between them points
    /// along dirRef; points level across dirRef are equal.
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
            // The same object is equal to itself.
            if (x == y)
            {
                return 0;
            }

            // Points at the same place, or level across the direction, are equal; otherwise the
            // sign of the difference along the direction decides, the same either way round.
            double along = (x - y).DotProduct(dirRef);
            if (Math.Abs(along) < 1e-6)
            {
                return 0;
            }
            if (along > 0)
            {
                return 1;
            }
            return -1;
        }
    }
}
