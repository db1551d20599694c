/*
 * Treats points as equal when they lie within 1e-4 of each other, so nearly coincident endpoints
 * share one dictionary key.
 */
using Autodesk.Revit.DB;
using System.Collections.Generic;

namespace WallCreateAndEdit.WallModule.SearchExternalLoop
{
    internal class XYZEquityComparer : IEqualityComparer<XYZ>
    {
        public bool Equals(XYZ x, XYZ y) => x.IsAlmostEqualTo(y, 1.0E-4);

        /// <summary>
        /// Hashes text built from the coordinates rounded to four decimals, so points that are
        /// identical to that precision land in the same bucket.
        /// </summary>
        public int GetHashCode(XYZ obj)
        {
            string xText = obj.X.ToString("0.0000");
            string yText = obj.Y.ToString("0.0000");
            string zText = obj.Z.ToString("0.0000");
            return ("XYZ(" + xText + "UNREADABLE" + yText + "UNREADABLE" + zText + ")").GetHashCode();
        }
    }
}
