using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB;

namespace HYArchMethodLibrary.Utils
{
    /// <summary>
    /// Plane geometry of the library: tolerant compares, angles in the XY plane measured from +X in
    /// [0, 2π), polylines whose segments carry a bulge (tan of a quarter of the arc's sweep, positive
    /// for counterclockwise arcs seen from +Z), offsets and overlaps of lines and arcs.
    /// </summary>
    public static class Geometry
    {
        public const double Eps = 1e-9;

        /// <summary>How two lines or two arcs lie on each other.</summary>
        public enum OverlapType
        {
            OT_None, OT_Invalid, OT_Part, OT_FirstIncludeSecond, OT_SecondIncludeFirst, OT_Equality
        }

        public static bool IsEqual(double a, double b, double eps = Eps) => Math.Abs(a - b) <= eps;

        public static bool IsEqual(XYZ a, XYZ b, double eps = Eps) => a.IsAlmostEqualTo(b, eps);

        public static bool LessThan(double a, double b, double eps = Eps) => a < b - eps;

        public static bool GreaterThan(double a, double b, double eps = Eps) => a > b + eps;

        public static bool Lessthan_Or_Equal(double a, double b, double eps = Eps) => a < b + eps;

        /// <summary>The angle in [0, 2π).</summary>
        public static double formatAngle(double angle)
        {
            double a = angle % (2 * Math.PI);
            if (a < 0) a += 2 * Math.PI;
            return a >= 2 * Math.PI - Eps ? 0 : a;
        }

        /// <summary>The direction from <paramref name="from"/> to <paramref name="to"/> in the XY plane.</summary>
        public static double getAngle(XYZ from, XYZ to) => formatAngle(Math.Atan2(to.Y - from.Y, to.X - from.X));

        /// <summary>The angle in [0, π] between two directions given by their angles.</summary>
        public static double IntersectionAngle(double angle1, double angle2)
        {
            double a = formatAngle(angle1 - angle2);
            return a > Math.PI ? 2 * Math.PI - a : a;
        }

        /// <summary>The angle turned from angle1 to angle2, counterclockwise or clockwise, in [0, 2π).</summary>
        public static double BetweenTheAngles(double angle1, double angle2, bool anticlockwise) =>
            anticlockwise ? formatAngle(angle2 - angle1) : formatAngle(angle1 - angle2);

        public static XYZ RotateTo(XYZ vector, double angle, XYZ axis) => Transform.CreateRotation(axis, angle).OfVector(vector);

        public static XYZ TransformPoint(XYZ point, Transform transform) => transform.OfPoint(point);

        public static XYZ CalculatMidPoint(XYZ a, XYZ b) => (a + b) / 2;

        /// <summary>The middle of the arc about <paramref name="center"/> from start, counterclockwise
        /// about <paramref name="normal"/>, to end.</summary>
        public static XYZ CalculatMidPoint(XYZ start, XYZ end, XYZ center, XYZ normal)
        {
            double sweep = (start - center).AngleOnPlaneTo(end - center, normal);
            return Transform.CreateRotationAtPoint(normal, sweep / 2, center).OfPoint(start);
        }

        /// <summary>The foot of the perpendicular from the point to the line through start and end.</summary>
        public static XYZ CalculateFootPoint(XYZ start, XYZ end, XYZ point)
        {
            XYZ dir = (end - start).Normalize();
            return start + dir * (point - start).DotProduct(dir);
        }

        public static double GetBulge(XYZ start, XYZ end, XYZ center, bool isAnticlockwise)
        {
            double sweep = BetweenTheAngles(getAngle(center, start), getAngle(center, end), isAnticlockwise);
            return isAnticlockwise ? Math.Tan(sweep / 4) : -Math.Tan(sweep / 4);
        }

        public static void GetCenterWithBulge(XYZ start, XYZ end, double bulge, ref XYZ center)
        {
            XYZ chord = end - start;
            XYZ left = new XYZ(-chord.Y, chord.X, 0);
            center = CalculatMidPoint(start, end) + left * ((1 - bulge * bulge) / (4 * bulge));
        }

        public static void GetRadiusWithBulge(XYZ start, XYZ end, double bulge, ref double radius)
        {
            radius = start.DistanceTo(end) * (1 + bulge * bulge) / (4 * Math.Abs(bulge));
        }

        /// <summary>The line moved sideways by the distance, to the right of its direction.</summary>
        public static Line OffsetLine(Line line, double distance) => (Line)line.CreateOffset(distance, XYZ.BasisZ);

        /// <summary>The arc with the same centre and angles, its radius grown by the distance.</summary>
        public static Arc OffsetArc(Application app, Arc arc, double distance) =>
            Arc.Create(arc.Center, arc.Radius + distance, arc.GetEndParameter(0), arc.GetEndParameter(1), arc.XDirection, arc.YDirection);

        /// <summary>The crossing of the two curves (made unbound where asked) nearest the point; null
        /// when they don't cross.</summary>
        public static XYZ IntersectWithTwoCurves(Curve curve1, Curve curve2, XYZ point, bool extend1, bool extend2, Application app)
        {
            Func<Curve, bool, Curve> prepare = (c, extend) =>
            {
                if (!extend) return c;
                Curve copy = c.Clone();
                copy.MakeUnbound();
                return copy;
            };
            prepare(curve1, extend1).Intersect(prepare(curve2, extend2), out IntersectionResultArray results);
            return results?.Select(r => r.XYZPoint).OrderBy(p => p.DistanceTo(point)).FirstOrDefault();
        }

        public static bool Is_Point_OnSegment(XYZ start, XYZ end, XYZ point, double eps)
        {
            XYZ foot = CalculateFootPoint(start, end, point);
            return foot.DistanceTo(point) <= eps && foot.DistanceTo(start) + foot.DistanceTo(end) <= start.DistanceTo(end) + eps;
        }

        /// <summary>Whether the point lies on the arc about the centre from start, counterclockwise
        /// about the normal, to end.</summary>
        public static bool Is_Point_OnSegment(XYZ start, XYZ end, XYZ center, XYZ normal, XYZ point, double eps)
        {
            double radius = center.DistanceTo(start);
            if (!IsEqual(center.DistanceTo(point), radius, eps)) return false;
            if (point.IsAlmostEqualTo(start, eps) || point.IsAlmostEqualTo(end, eps)) return true;
            XYZ s = start - center;
            return s.AngleOnPlaneTo(point - center, normal) <= s.AngleOnPlaneTo(end - center, normal);
        }

        /// <summary>1 inside the closed polygon, 0 on its boundary, -1 outside.</summary>
        public static int PointInPloygon(List<XYZ> polygon, XYZ point, double distanceEps, double angleEps)
        {
            double winding = 0;
            for (int i = 0; i < polygon.Count; i++)
            {
                XYZ a = polygon[i], b = polygon[(i + 1) % polygon.Count];
                if (a.IsAlmostEqualTo(b, distanceEps)) continue;
                if (Is_Point_OnSegment(a, b, point, distanceEps)) return 0;
                double turn = getAngle(point, b) - getAngle(point, a);
                winding += turn > Math.PI ? turn - 2 * Math.PI : turn < -Math.PI ? turn + 2 * Math.PI : turn;
            }
            return IsEqual(winding, 0, angleEps) ? -1 : 1;
        }

        /// <summary>A polygon of the polyline, each arc replaced by chords that stay within the
        /// tolerance of it.</summary>
        public static bool GetFittingPolyline(List<XYZ> polyline, List<double> bulges, ref List<XYZ> fittingPoints, double tolerance)
        {
            fittingPoints = new List<XYZ>();
            for (int i = 0; i + 1 < polyline.Count; i++)
            {
                XYZ start = polyline[i], end = polyline[i + 1];
                fittingPoints.Add(start);
                double bulge = i < bulges.Count ? bulges[i] : 0;
                if (IsEqual(bulge, 0) || start.IsAlmostEqualTo(end)) continue;
                XYZ center = null;
                double radius = 0;
                GetCenterWithBulge(start, end, bulge, ref center);
                GetRadiusWithBulge(start, end, bulge, ref radius);
                double sweep = 4 * Math.Atan(Math.Abs(bulge));
                double step = tolerance < radius ? 2 * Math.Acos(1 - tolerance / radius) : Math.PI / 2;
                int count = (int)Math.Ceiling(sweep / step);
                for (int k = 1; k < count; k++)
                    fittingPoints.Add(RotateTo(start - center, Math.Sign(bulge) * sweep * k / count, XYZ.BasisZ) + center);
            }
            if (polyline.Count > 0) fittingPoints.Add(polyline[polyline.Count - 1]);
            return fittingPoints.Count > 3;
        }

        /// <summary>
        /// Splits a closed polyline that may touch itself into the simple closed polylines that it
        /// encloses (with their bulges) and the curves that enclose nothing (walked out and back).
        /// </summary>
        public static void ConvertToSimpleClosedPolylineAndSimpleCurve(List<XYZ> polyline, List<double> bulges,
            ref List<List<XYZ>> closedPolylines, ref List<List<double>> closedBulges, ref List<EdgeInfo> simpleCurves)
        {
            var points = new List<XYZ>();
            var pointBulges = new List<double>();
            for (int i = 0; i < polyline.Count; i++)
            {
                XYZ p = polyline[i];
                int k = points.FindIndex(q => q.IsAlmostEqualTo(p, 0.0001));
                if (k >= 0)
                {
                    List<XYZ> loop = points.Skip(k).ToList();
                    List<double> loopBulges = pointBulges.Skip(k).ToList();
                    if (loop.Count == 2 && IsEqual(loopBulges[0], -loopBulges[1]))
                        simpleCurves.Add(new EdgeInfo(loop[0], loop[1], loopBulges[0]));
                    else if (loop.Count >= 2)
                    {
                        loop.Add(p);
                        loopBulges.Add(0);
                        closedPolylines.Add(loop);
                        closedBulges.Add(loopBulges);
                    }
                    points.RemoveRange(k, points.Count - k);
                    pointBulges.RemoveRange(k, pointBulges.Count - k);
                }
                points.Add(p);
                pointBulges.Add(i < bulges.Count ? bulges[i] : 0);
            }
            for (int i = 0; i + 1 < points.Count; i++)
                simpleCurves.Add(new EdgeInfo(points[i], points[i + 1], pointBulges[i]));
        }

        public static BoundingBoxUV CalculateBoundingBox2D(Line line) => BoxOf(new List<XYZ> { line.GetEndPoint(0), line.GetEndPoint(1) });

        public static BoundingBoxUV CalculateBoundingBox2D(Arc arc)
        {
            var points = new List<XYZ> { arc.GetEndPoint(0), arc.GetEndPoint(1) };
            foreach (XYZ dir in new[] { XYZ.BasisX, XYZ.BasisY, -XYZ.BasisX, -XYZ.BasisY })
            {
                XYZ extreme = arc.Center + dir * arc.Radius;
                if (arc.Distance(extreme) <= 1e-6) points.Add(extreme);
            }
            return BoxOf(points);
        }

        static BoundingBoxUV BoxOf(List<XYZ> points) =>
            new BoundingBoxUV(points.Min(p => p.X), points.Min(p => p.Y), points.Max(p => p.X), points.Max(p => p.Y));

        /// <summary>How the segment s2-e2 lies on s1-e1 (both collinear within eps); the shared part
        /// goes to overlapStart and overlapEnd. Segments that only touch don't overlap.</summary>
        public static OverlapType IsOverlapOfTwoLine(XYZ s1, XYZ e1, XYZ s2, XYZ e2, ref XYZ overlapStart, ref XYZ overlapEnd,
            bool ignoreDirection, double eps)
        {
            double length1 = s1.DistanceTo(e1);
            if (length1 <= eps || s2.DistanceTo(e2) <= eps) return OverlapType.OT_Invalid;
            XYZ dir = (e1 - s1) / length1;
            if (CalculateFootPoint(s1, e1, s2).DistanceTo(s2) > eps || CalculateFootPoint(s1, e1, e2).DistanceTo(e2) > eps)
                return OverlapType.OT_None;
            if (!ignoreDirection && (e2 - s2).DotProduct(dir) < 0) return OverlapType.OT_None;
            double t0 = (s2 - s1).DotProduct(dir), t1 = (e2 - s1).DotProduct(dir);
            return Overlap(Math.Min(t0, t1), Math.Max(t0, t1), length1, eps, t => s1 + dir * t, ref overlapStart, ref overlapEnd);
        }

        /// <summary>How the arc s2-e2 about c2 lies on the arc s1-e1 about c1, both counterclockwise
        /// seen from +Z; the shared part goes to overlapStart and overlapEnd.</summary>
        public static OverlapType IsOverlapOfTwoArc(XYZ s1, XYZ e1, XYZ c1, XYZ s2, XYZ e2, XYZ c2,
            ref XYZ overlapStart, ref XYZ overlapEnd, double eps)
        {
            double radius = c1.DistanceTo(s1);
            if (radius <= eps || s1.IsAlmostEqualTo(e1, eps) || s2.IsAlmostEqualTo(e2, eps)) return OverlapType.OT_Invalid;
            if (!c1.IsAlmostEqualTo(c2, eps) || !IsEqual(c2.DistanceTo(s2), radius, eps)) return OverlapType.OT_None;
            double a1 = getAngle(c1, s1), sweep1 = BetweenTheAngles(a1, getAngle(c1, e1), true);
            double from = BetweenTheAngles(a1, getAngle(c1, s2), true);
            double to = from + BetweenTheAngles(getAngle(c1, s2), getAngle(c1, e2), true);
            if (to > 2 * Math.PI && to - 2 * Math.PI > sweep1 - from)
            {
                from -= 2 * Math.PI;
                to -= 2 * Math.PI;
            }
            return Overlap(from, to, sweep1, eps / radius, t => RotateTo(s1 - c1, t, XYZ.BasisZ) + c1, ref overlapStart, ref overlapEnd);
        }

        /// <summary>Compares the interval [from, to] of the second curve with [0, length] of the first.</summary>
        static OverlapType Overlap(double from, double to, double length, double eps, Func<double, XYZ> at,
            ref XYZ overlapStart, ref XYZ overlapEnd)
        {
            double lo = Math.Max(0, from), hi = Math.Min(length, to);
            if (hi - lo <= eps) return OverlapType.OT_None;
            overlapStart = at(lo);
            overlapEnd = at(hi);
            bool firstInside = from <= eps && to >= length - eps, secondInside = from >= -eps && to <= length + eps;
            return firstInside && secondInside ? OverlapType.OT_Equality
                : secondInside ? OverlapType.OT_FirstIncludeSecond
                : firstInside ? OverlapType.OT_SecondIncludeFirst : OverlapType.OT_Part;
        }
    }

    /// <summary>
    /// The compares of <see cref="Geometry"/> as extension methods.
    /// </summary>
    public static class GeometryExtension
    {
        public static bool IsEqual(this double a, double b, double eps = Geometry.Eps) => Geometry.IsEqual(a, b, eps);

        public static bool IsEqual(this XYZ a, XYZ b, double eps = Geometry.Eps) => Geometry.IsEqual(a, b, eps);

        public static bool LessThan(this double a, double b, double eps = Geometry.Eps) => Geometry.LessThan(a, b, eps);

        public static bool GreaterThan(this double a, double b, double eps = Geometry.Eps) => Geometry.GreaterThan(a, b, eps);

        public static bool Lessthan_Or_Equal(this double a, double b, double eps = Geometry.Eps) => Geometry.Lessthan_Or_Equal(a, b, eps);
    }
}
