using System;
using Autodesk.Revit.DB;

namespace HYArchMethodLibrary.Utils
{
    /// <summary>
    /// A line or arc as two end points and a bulge (tan of a quarter of the arc's sweep, positive for
    /// counterclockwise arcs seen from +Z, 0 for a line).
    /// </summary>
    public class EdgeInfo
    {
        public EdgeInfo(XYZ startPoint, XYZ endPoint, double bulge)
        {
            StartPoint = startPoint;
            EndPoint = endPoint;
            Bulge = bulge;
        }

        /// <summary>The edge of a curve, or of the curve walked backwards when reverse is set.</summary>
        public EdgeInfo(Curve curve, bool reverse)
        {
            StartPoint = curve.GetEndPoint(reverse ? 1 : 0);
            EndPoint = curve.GetEndPoint(reverse ? 0 : 1);
            if (curve is Arc arc)
            {
                bool anticlockwise = (arc.Normal.Z > 0) != reverse;
                Bulge = Math.Tan(arc.Length / arc.Radius / 4) * (anticlockwise ? 1 : -1);
            }
        }

        public XYZ StartPoint { get; }
        public XYZ EndPoint { get; }
        public double Bulge { get; }
        public bool IsArc => !Geometry.IsEqual(Bulge, 0);
    }
}
