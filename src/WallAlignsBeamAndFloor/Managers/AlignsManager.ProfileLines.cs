/*
 * Builds the outline a straight wall should follow where it meets a floor, footprint roof or
 * family instance above or below it. GetWallAlignsLines collects the element's faces, narrowing
 * floors and roofs with probe solids extruded from loops held in fields. It intersects those faces
 * with a wall face to get non-vertical lines, then orients, orders and trims them. AddTopSideLines
 * or AddBottomSideLines casts vertical rays from the wall side's end points to close the outline
 * against the element, and AddEndVerticalLines closes any end that no ray hit. Points are ordered
 * along the wall with PointOnDirectionComparer, and several helpers rewrite one shared curve list
 * in place through ref parameters, so the order of calls matters.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Architecture;
using Autodesk.Revit.DB.Structure;
using HYCodeBase;
using HYRevitCode;
using HYRevitCode.XYZUtility;
using System;
using System.Collections.Generic;
using System.Linq;


namespace WallCreateAndEdit.WallAlignsBeamAndFloor.Managers
{
    /// <summary>
    /// 对齐管理mgr
    /// </summary>
    public partial class AlignsManager
    {
        /// <summary>
        /// Returns null when the element is not a Floor, FootPrintRoof or FamilyInstance, or when
        /// topOrBase is neither 0 nor 1. Returns an empty list when no face yields a usable
        /// intersection line. Otherwise it returns the curves joined by ConnectCurves. The out
        /// distance is set only on the base (0) path: the Z of the point that
        /// GetLowestOrHighestPoint picks with selector 0, minus the related level's elevation. On
        /// every other path it stays 0. The wall's location curve is read as a Line, so the wall is
        /// expected to be straight.
        /// </summary>
        private List<Curve> GetWallAlignsLines(Element element, PlanarFace wall_Face, Wall wall, int topOrBase, ElementId relatedLevelId, out double distance)
        {
            List<Curve> result;
            distance = 0.0;
            if ((!(element is Floor) && !(element is FootPrintRoof)) && !(element is FamilyInstance))
            {
                result = null;
            }
            else
            {
                XYZ lowestPoint = new XYZ();
                // The level is read up front but used only on the base path, to turn the profile's
                // lowest Z into a distance.
                Level relatedLevel = GetLevelById(relatedLevelId);
                LocationCurve wall_Curve = wall.Location as LocationCurve;
                Line wall_Line = wall_Curve.Curve as Line;
                XYZ wall_Direction = wall_Line.Direction;
                XYZ wall_StartPoint = wall_Line.GetEndPoint(0);
                XYZ wall_EndPoint = wall_Line.GetEndPoint(1);
                // The longest edge is handed to TrimIntersectLines, which trims the raw
                // intersection lines against it.
                Curve longestEdge = GetLongestEdge(element);
                List<Curve> profile = new List<Curve>();
                List<Face> elementFaces = new List<Face>();
                // A topOrBase of 1 works upward against the element's lower faces; 0 works
                // downward against its upper faces; any other value returns null.
                if (topOrBase == 1)
                {
                    if (element is Floor)
                    {
                        Solid elementSolid = null;
                        Floor floor = element as Floor;
                        elementFaces = GetFloorFaces(floor, 0, out elementSolid);
                        // The probe is the upward probe loops extruded 300000 units along +Z. The
                        // element's faces that it hits replace the full face list only when at
                        // least one is found, so a miss falls back to all faces returned by
                        // GetFloorFaces.
                        Solid probe = GeometryCreationUtilities.CreateExtrusionGeometry(this.upwardProbeLoops, new XYZ(0.0, 0.0, 1.0), 300000.0);
                        if (GetIntersectSideFaces(elementSolid, probe, topOrBase).Count != 0)
                        {
                            elementFaces = GetIntersectSideFaces(elementSolid, probe, topOrBase);
                        }
                    }
                    if (element is FootPrintRoof)
                    {
                        Solid elementSolid = null;
                        FootPrintRoof roof = element as FootPrintRoof;
                        elementFaces = GetGeometryFacesWithZDirection(roof, 0, out elementSolid);
                        Solid probe = GeometryCreationUtilities.CreateExtrusionGeometry(this.upwardProbeLoops, new XYZ(0.0, 0.0, 1.0), 300000.0);
                        if (GetIntersectSideFaces(elementSolid, probe, topOrBase).Count != 0)
                        {
                            elementFaces = GetIntersectSideFaces(elementSolid, probe, topOrBase);
                        }
                    }
                    // Family instances skip the probe filter and use every face
                    // GetFamilyInstanceFaces returns.
                    if (element is FamilyInstance)
                    {
                        Solid elementSolid = null;
                        FamilyInstance instance = element as FamilyInstance;
                        elementFaces = GetFamilyInstanceFaces(instance, 0, out elementSolid);
                    }
                    List<Curve> intersectLines = new List<Curve>();
                    using (List<Face>.Enumerator enumerator = elementFaces.GetEnumerator())
                    {
                        while (enumerator.MoveNext())
                        {
                            Face face = enumerator.Current;
                            Curve curve = null;
                            // Only straight, non-vertical intersections are kept. Curved results,
                            // vertical segments and faces that do not meet the wall face add
                            // nothing.
                            if (wall_Face.Intersect(face, out curve) == FaceIntersectionFaceResult.Intersecting && curve is Line && !(curve as Line).Direction.IsAlmostEqualTo(XYZ.BasisZ, 1E-06) && !(curve as Line).Direction.IsAlmostEqualTo(-XYZ.BasisZ, 1E-06))
                            {
                                intersectLines.Add(curve);
                            }
                        }
                    }
                    // The order of these three steps matters. First the raw lines are trimmed,
                    // then each is reoriented along the wall and the list is sorted by start
                    // point, so TrimCurvesAtIntersections sees lines already ordered along the
                    // wall.
                    TrimIntersectLines(ref intersectLines, longestEdge, element, wall_StartPoint, wall_EndPoint);
                    intersectLines = SortLinesOnDirection(wall_Direction, intersectLines);
                    TrimCurvesAtIntersections(ref intersectLines);
                    if (intersectLines.Count != 0)
                    {
                        // The top path takes the wall's side curves from GetBoundaryFaceCurves.
                        // The base path uses GetDrawLineCurves instead. sideStart is the first
                        // curve's start and sideEnd is the last curve's end, and
                        // AdjustWallSideEndPoints may move both and rewrite the list against the
                        // wall's location end points.
                        List<Curve> wallSides = GetBoundaryFaceCurves(wall);
                        XYZ sideStart = wallSides[0].GetEndPoint(0);
                        XYZ sideEnd = wallSides[wallSides.Count - 1].GetEndPoint(1);
                        AdjustWallSideEndPoints(ref sideStart, ref sideEnd, wall_StartPoint, wall_EndPoint, ref wallSides);
                        // The first wall side seeds the profile, and ConnectCurves chains the
                        // remaining candidates onto it. That first side is also added to the
                        // candidates in the loop below.
                        profile.Add(wallSides[0]);
                        // Rays are cast from sideStart and sideEnd so the element lines can be
                        // joined to the wall's side ends.
                        intersectLines = AddTopSideLines(wall_Direction, elementFaces, intersectLines, sideStart, sideEnd);
                        foreach (Curve side in wallSides)
                        {
                            intersectLines.Add(side);
                        }
                        profile = ConnectCurves(profile, intersectLines);
                        result = profile;
                    }
                    else
                    {
                        result = new List<Curve>();
                    }
                }
                else
                {
                    if (topOrBase == 0)
                    {
                        if (element is Floor)
                        {
                            Solid elementSolid = null;
                            Floor floor = element as Floor;
                            elementFaces = GetFloorFaces(floor, 1, out elementSolid);
                            Solid probe = GeometryCreationUtilities.CreateExtrusionGeometry(this.downwardProbeLoops, new XYZ(0.0, 0.0, -1.0), 300000.0);
                            if (GetIntersectSideFaces(elementSolid, probe, topOrBase).Count != 0)
                            {
                                elementFaces = GetIntersectSideFaces(elementSolid, probe, topOrBase);
                            }
                        }
                        if (element is FootPrintRoof)
                        {
                            Solid elementSolid = null;
                            FootPrintRoof roof = element as FootPrintRoof;
                            elementFaces = GetGeometryFacesWithZDirection(roof, 1, out elementSolid);
                            Solid probe = GeometryCreationUtilities.CreateExtrusionGeometry(this.downwardProbeLoops, new XYZ(0.0, 0.0, -1.0), 300000.0);
                            if (GetIntersectSideFaces(elementSolid, probe, topOrBase).Count != 0)
                            {
                                elementFaces = GetIntersectSideFaces(elementSolid, probe, topOrBase);
                            }
                        }
                        if (element is FamilyInstance)
                        {
                            Solid elementSolid = null;
                            FamilyInstance instance = element as FamilyInstance;
                            elementFaces = GetFamilyInstanceFaces(instance, 1, out elementSolid);
                        }
                        List<Curve> intersectLines = new List<Curve>();
                        using (List<Face>.Enumerator enumerator = elementFaces.GetEnumerator())
                        {
                            while (enumerator.MoveNext())
                            {
                                Face face = enumerator.Current;
                                Curve curve = null;
                                if (wall_Face.Intersect(face, out curve) == FaceIntersectionFaceResult.Intersecting && curve is Line && !(curve as Line).Direction.IsAlmostEqualTo(XYZ.BasisZ, 1E-06) && !(curve as Line).Direction.IsAlmostEqualTo(-XYZ.BasisZ, 1E-06))
                                {
                                    intersectLines.Add(curve);
                                }
                            }
                        }
                        TrimIntersectLines(ref intersectLines, longestEdge, element, wall_StartPoint, wall_EndPoint);
                        intersectLines = SortLinesOnDirection(wall_Direction, intersectLines);
                        TrimCurvesAtIntersections(ref intersectLines);
                        if (intersectLines.Count != 0)
                        {
                            List<Curve> wallSides = GetDrawLineCurves(wall);
                            XYZ sideStart = wallSides[0].GetEndPoint(0);
                            XYZ sideEnd = wallSides[wallSides.Count - 1].GetEndPoint(1);
                            AdjustWallSideEndPoints(ref sideStart, ref sideEnd, wall_StartPoint, wall_EndPoint, ref wallSides);
                            profile.Add(wallSides[0]);
                            // The bottom variant also takes the wall's location end points, which
                            // it uses to build its lifted reference line.
                            intersectLines = AddBottomSideLines(wall_Direction, wall_StartPoint, wall_EndPoint, elementFaces, intersectLines, sideStart, sideEnd);
                            foreach (Curve side in wallSides)
                            {
                                intersectLines.Add(side);
                            }
                            profile = ConnectCurves(profile, intersectLines);
                            // Worked example: if the chosen point has Z 3.5 and the level
                            // elevation is 3.0, the out distance is 0.5. A point below the level
                            // gives a negative distance.
                            lowestPoint = GetLowestOrHighestPoint(profile, 0);
                            distance = lowestPoint.Z - relatedLevel.Elevation;
                            return profile;
                        }
                        return new List<Curve>();
                    }
                    result = null;
                }
            }
            return result;
        }

    
        /// <summary>
        /// Casts unbounded downward rays from the two side end points and tests them against every
        /// face. For each hit it adds a segment from the side point to the hit and records which
        /// ends were reached. When GetItemHeightPoint reports a height point for a hit,
        /// AdjustLoopEnds reshapes the existing lines first. Because every face is tested, a ray
        /// that crosses several faces adds a segment for each one, and the last hit becomes the
        /// stored point. The returned list is the same list passed in, now changed.
        /// </summary>
        private List<Curve> AddBottomSideLines(XYZ wallDirection, XYZ wall_StartXYZ , XYZ wall_EndXYZ, List<Face> elementFaces, List<Curve> intersectLines, XYZ middleLineStartPoint, XYZ middleLineEndPoint)
        {
            Line startRay = Line.CreateUnbound(new XYZ(middleLineStartPoint.X, middleLineStartPoint.Y, middleLineStartPoint.Z), -XYZ.BasisZ);
            startRay.MakeUnbound();
            Line endRay = Line.CreateUnbound(new XYZ(middleLineEndPoint.X, middleLineEndPoint.Y, middleLineEndPoint.Z), -XYZ.BasisZ);
            endRay.MakeUnbound();
            bool isIntersectStart = false;
            bool isIntersectEnd = false;
            XYZ intersectPointStart = new XYZ();
            XYZ intersectPointEnd = new XYZ();
            bool startHas = false;
            bool endHas = false;
            foreach (Face face in elementFaces)
            {
                if (face.Intersect(startRay) != SetComparisonResult.Disjoint)
                {
                    IntersectionResultArray startResults = null;
                    face.Intersect(startRay, out startResults);
                    // When the face reports contact but returns no points, only the start is
                    // skipped; the end ray is still tested, as in the top-side version.
                    if (startResults != null)
                    {
                        // Only the first point of the intersection result is used.
                        XYZ startHit = startResults[0].XYZPoint;
                        Line startLine = Line.CreateBound(middleLineStartPoint, startHit);
                        XYZ startHeightPoint = null;
                        GetItemHeightPoint(startHit, intersectLines, middleLineStartPoint, middleLineEndPoint, out startHeightPoint);
                        if (startHeightPoint != null)
                        {
                            AdjustLoopEnds(ref intersectLines, startHit);
                        }
                        intersectLines.Add(startLine);
                        isIntersectStart = true;
                        intersectPointStart = startHit;
                        startHas = true;
                    }
                }
                if (face.Intersect(endRay) != SetComparisonResult.Disjoint)
                {
                    IntersectionResultArray endResults = null;
                    face.Intersect(endRay, out endResults);
                    if (endResults != null)
                    {
                        XYZ endHit = endResults[0].XYZPoint;
                        Line endLine = Line.CreateBound(middleLineEndPoint, endHit);
                        XYZ endHeightPoint = null;
                        GetItemHeightPoint(endHit, intersectLines, middleLineStartPoint, middleLineEndPoint, out endHeightPoint);
                        if (endHeightPoint != null)
                        {
                            AdjustLoopEnds(ref intersectLines, endHit);
                        }
                        intersectLines.Add(endLine);
                        isIntersectEnd = true;
                        intersectPointEnd = endHit;
                        endHas = true;
                    }
                }
            }
            // These reads come before any patching and need a non-empty list. The caller only gets
            // here after its own Count check.
            XYZ firstLineStart = intersectLines[0].GetEndPoint(0);
            XYZ firstLineEnd = intersectLines[0].GetEndPoint(1);
            Line firstLineStartRay = Line.CreateUnbound(firstLineStart, XYZ.BasisZ);
            Line firstLineEndRay = Line.CreateUnbound(firstLineEnd, XYZ.BasisZ);
            // The reference line is the wall's location line lifted 10000 units in Z. The upward
            // rays from the first line's ends are tested against it to decide which end of that
            // line to keep.
            Line referenceLine = Line.CreateBound(new XYZ(wall_StartXYZ.X, wall_StartXYZ.Y, wall_StartXYZ.Z + 10000.0), new XYZ(wall_EndXYZ.X, wall_EndXYZ.Y, wall_EndXYZ.Z + 10000.0));
            // Both ends hit and exactly three lines remain: one element line plus the two ray
            // segments. The element line is dropped and replaced by a segment between the two hit
            // points. Example: [L, S, E] becomes [S, E, hitStart→hitEnd].
            if (startHas && endHas && intersectLines.Count == 3)
            {
                intersectLines.RemoveAt(0);
                intersectLines.Add(Line.CreateBound(intersectPointStart, intersectPointEnd));
            }
            // Only the end ray hit and two lines remain. The first line is replaced by a segment
            // from its other end point to the end hit, chosen by which of its end rays misses the
            // reference line. If both rays miss, both branches run, and the second RemoveAt(0)
            // removes whatever has moved to the front by then.
            if (!startHas && endHas && intersectLines.Count == 2)
            {
                if (firstLineStartRay.Intersect(referenceLine) == SetComparisonResult.Disjoint)
                {
                    intersectLines.Add(Line.CreateBound(firstLineEnd, intersectPointEnd));
                    intersectLines.RemoveAt(0);
                }
                if (firstLineEndRay.Intersect(referenceLine) == SetComparisonResult.Disjoint)
                {
                    intersectLines.Add(Line.CreateBound(firstLineStart, intersectPointEnd));
                    intersectLines.RemoveAt(0);
                }
            }
            // Mirrors the case above for when only the start ray hit.
            if (startHas && !endHas && intersectLines.Count == 2)
            {
                if (firstLineStartRay.Intersect(referenceLine) == SetComparisonResult.Disjoint)
                {
                    intersectLines.Add(Line.CreateBound(firstLineEnd, intersectPointStart));
                    intersectLines.RemoveAt(0);
                }
                if (firstLineEndRay.Intersect(referenceLine) == SetComparisonResult.Disjoint)
                {
                    intersectLines.Add(Line.CreateBound(firstLineStart, intersectPointStart));
                    intersectLines.RemoveAt(0);
                }
            }
            // Ends reached by a ray are already closed, so only the flagged-off ends receive
            // vertical closing lines.
            AddEndVerticalLines(wallDirection, ref intersectLines, middleLineStartPoint, middleLineEndPoint, isIntersectStart, isIntersectEnd);
            return intersectLines;
        }

        /// <summary>
        /// Works the same way as AddBottomSideLines, but with the rays reversed. The side-point
        /// rays go up along +Z, and the first line's end rays go down. The reference line is the
        /// unlifted segment between the two side points rather than the lifted wall line.
        /// </summary>
        private List<Curve> AddTopSideLines(XYZ wallDirection, List<Face> elementFaces, List<Curve> intersectLines, XYZ middleLineStartPoint, XYZ middleLineEndPoint)
        {
            Line startRay = Line.CreateUnbound(new XYZ(middleLineStartPoint.X, middleLineStartPoint.Y, middleLineStartPoint.Z), XYZ.BasisZ);
            startRay.MakeUnbound();
            Line endRay = Line.CreateUnbound(new XYZ(middleLineEndPoint.X, middleLineEndPoint.Y, middleLineEndPoint.Z), XYZ.BasisZ);
            endRay.MakeUnbound();
            bool isIntersectStart = false;
            bool isIntersectEnd = false;
            XYZ intersectPointStart = new XYZ();
            XYZ intersectPointEnd = new XYZ();
            bool startHas = false;
            bool endHas = false;
            foreach (Face face in elementFaces)
            {
                if (face.Intersect(startRay) != SetComparisonResult.Disjoint)
                {
                    IntersectionResultArray startResults = null;
                    face.Intersect(startRay, out startResults);
                    if (startResults != null)
                    {
                        XYZ startHit = startResults[0].XYZPoint;
                        Line startLine = Line.CreateBound(middleLineStartPoint, startHit);
                        XYZ startHeightPoint = null;
                        GetItemHeightPoint(startHit, intersectLines, middleLineStartPoint, middleLineEndPoint, out startHeightPoint);
                        if (startHeightPoint != null)
                        {
                            AdjustLoopEnds(ref intersectLines, startHit);
                        }
                        intersectLines.Add(startLine);
                        isIntersectStart = true;
                        intersectPointStart = startHit;
                        startHas = true;
                    }
                }
                if (face.Intersect(endRay) != SetComparisonResult.Disjoint)
                {
                    IntersectionResultArray endResults = null;
                    face.Intersect(endRay, out endResults);
                    if (endResults != null)
                    {
                        XYZ endHit = endResults[0].XYZPoint;
                        Line endLine = Line.CreateBound(middleLineEndPoint, endHit);
                        XYZ endHeightPoint = null;
                        GetItemHeightPoint(endHit, intersectLines, middleLineStartPoint, middleLineEndPoint, out endHeightPoint);
                        if (endHeightPoint != null)
                        {
                            AdjustLoopEnds(ref intersectLines, endHit);
                        }
                        intersectLines.Add(endLine);
                        isIntersectEnd = true;
                        intersectPointEnd = endHit;
                        endHas = true;
                    }
                }
            }
            XYZ firstLineStart = intersectLines[0].GetEndPoint(0);
            XYZ firstLineEnd = intersectLines[0].GetEndPoint(1);
            Line firstLineStartRay = Line.CreateUnbound(firstLineStart, -XYZ.BasisZ);
            Line firstLineEndRay = Line.CreateUnbound(firstLineEnd, -XYZ.BasisZ);
            // Because the first line's rays point down, an end whose ray misses this segment is
            // the one whose plan position lies beyond the side points.
            Line referenceLine = Line.CreateBound(middleLineStartPoint, middleLineEndPoint);
            if (startHas && endHas && intersectLines.Count == 3)
            {
                intersectLines.RemoveAt(0);
                intersectLines.Add(Line.CreateBound(intersectPointStart, intersectPointEnd));
            }
            if (!startHas && endHas && intersectLines.Count == 2)
            {
                if (firstLineStartRay.Intersect(referenceLine) == SetComparisonResult.Disjoint)
                {
                    intersectLines.Add(Line.CreateBound(firstLineEnd, intersectPointEnd));
                    intersectLines.RemoveAt(0);
                }
                if (firstLineEndRay.Intersect(referenceLine) == SetComparisonResult.Disjoint)
                {
                    intersectLines.Add(Line.CreateBound(firstLineStart, intersectPointEnd));
                    intersectLines.RemoveAt(0);
                }
            }
            if (startHas && !endHas && intersectLines.Count == 2)
            {
                if (firstLineStartRay.Intersect(referenceLine) == SetComparisonResult.Disjoint)
                {
                    intersectLines.Add(Line.CreateBound(firstLineEnd, intersectPointStart));
                    intersectLines.RemoveAt(0);
                }
                if (firstLineEndRay.Intersect(referenceLine) == SetComparisonResult.Disjoint)
                {
                    intersectLines.Add(Line.CreateBound(firstLineStart, intersectPointStart));
                    intersectLines.RemoveAt(0);
                }
            }
            AddEndVerticalLines(wallDirection, ref intersectLines, middleLineStartPoint, middleLineEndPoint, isIntersectStart, isIntersectEnd);
            return intersectLines;
        }

        /// <summary>
        /// For each end that no ray reached, this finds the extreme points of the current
        /// non-vertical lines along the wall direction. It picks whichever is nearer the wall
        /// point, adds a vertical line from the wall point to that point's Z, and adds a horizontal
        /// connector when the two differ in plan. Example: wall point (0,0,0), firstPoint (0.5,0,3)
        /// and lastPoint (10,0,3) give distances of about 3.04 and 10.44. firstPoint is chosen,
        /// producing (0,0,0)-(0,0,3) plus the connector (0.5,0,3)-(0,0,3).
        /// </summary>
        private void AddEndVerticalLines(XYZ wallDirection, ref List<Curve> lines, XYZ wall_StartXYZ, XYZ wall_EndXYZ, bool isIntersectStart, bool isIntersectEnd)
        {
            if (!isIntersectStart)
            {
                XYZ firstPoint;
                XYZ lastPoint;
                // GetEndPointsOnDirection also snaps nearby end points in lines onto the wall
                // point's plan position, so the list is changed before any closing line is added.
                this.GetEndPointsOnDirection(wallDirection, lines, out firstPoint, out lastPoint, wall_StartXYZ);
                // The subtraction is below 1E-06 whenever the smaller-end point is not farther
                // from the wall point than the bigger-end point, so ties also pick firstPoint.
                if (wall_StartXYZ.DistanceTo(firstPoint) - wall_StartXYZ.DistanceTo(lastPoint) < 1E-06)
                {
                    Line verticalLine = Line.CreateBound(wall_StartXYZ, new XYZ(wall_StartXYZ.X, wall_StartXYZ.Y, firstPoint.Z));
                    lines.Add(verticalLine);
                    if (!XYZUtilityMethod.IsPointEqual(new XYZ(firstPoint.X, firstPoint.Y, 0.0), new XYZ(wall_StartXYZ.X, wall_StartXYZ.Y, 0.0), 1E-06))
                    {
                        Line connector = Line.CreateBound(firstPoint, new XYZ(wall_StartXYZ.X, wall_StartXYZ.Y, firstPoint.Z));
                        lines.Add(connector);
                    }
                }
                else
                {
                    Line verticalLine = Line.CreateBound(wall_StartXYZ, new XYZ(wall_StartXYZ.X, wall_StartXYZ.Y, lastPoint.Z));
                    lines.Add(verticalLine);
                    if (!XYZUtilityMethod.IsPointEqual(new XYZ(lastPoint.X, lastPoint.Y, 0.0), new XYZ(wall_StartXYZ.X, wall_StartXYZ.Y, 0.0), 1E-06))
                    {
                        Line connector = Line.CreateBound(lastPoint, new XYZ(wall_StartXYZ.X, wall_StartXYZ.Y, lastPoint.Z));
                        lines.Add(connector);
                    }
                }
            }
            if (!isIntersectEnd)
            {
                XYZ firstPoint;
                XYZ lastPoint;
                // The search runs again on the list, which may now hold the lines just added for
                // the start end. Vertical lines among them are ignored when collecting points.
                this.GetEndPointsOnDirection(wallDirection, lines, out firstPoint, out lastPoint, wall_EndXYZ);
                if (wall_EndXYZ.DistanceTo(firstPoint) - wall_EndXYZ.DistanceTo(lastPoint) < 1E-06)
                {
                    Line verticalLine = Line.CreateBound(wall_EndXYZ, new XYZ(wall_EndXYZ.X, wall_EndXYZ.Y, firstPoint.Z));
                    lines.Add(verticalLine);
                    if (!XYZUtilityMethod.IsPointEqual(new XYZ(firstPoint.X, firstPoint.Y, 0.0), new XYZ(wall_EndXYZ.X, wall_EndXYZ.Y, 0.0), 1E-06))
                    {
                        Line connector = Line.CreateBound(firstPoint, new XYZ(wall_EndXYZ.X, wall_EndXYZ.Y, firstPoint.Z));
                        lines.Add(connector);
                        return;
                    }
                }
                else
                {
                    Line verticalLine = Line.CreateBound(wall_EndXYZ, new XYZ(wall_EndXYZ.X, wall_EndXYZ.Y, lastPoint.Z));
                    lines.Add(verticalLine);
                    if (!XYZUtilityMethod.IsPointEqual(new XYZ(lastPoint.X, lastPoint.Y, 0.0), new XYZ(wall_EndXYZ.X, wall_EndXYZ.Y, 0.0), 1E-06))
                    {
                        Line connector = Line.CreateBound(lastPoint, new XYZ(wall_EndXYZ.X, wall_EndXYZ.Y, lastPoint.Z));
                        lines.Add(connector);
                    }
                }
            }
        }

        
        /// <summary>
        /// Works in two passes. The first pass edits the caller's list in place: any line end whose
        /// plan distance to the wall point is within the fixed tolerance is rebuilt at the wall
        /// point's X and Y, keeping its own Z. The second pass collects the end points of
        /// non-vertical lines, sorts them along the wall direction, and returns the first and last.
        /// Every curve is expected to be a Line, and at least one must be non-vertical, or indexing
        /// the empty point list throws.
        /// </summary>
        private void GetEndPointsOnDirection(XYZ wallDirection, List<Curve> lines, out XYZ firstPoint, out XYZ lastPoint, XYZ wall_startXYZ)
        {
            XYZ flatWallStart = new XYZ(wall_startXYZ.X, wall_startXYZ.Y, 0.0);
            for (int i = 0; i < lines.Count; i++)
            {
                double distance = 0.0;
                XYZ lineStart = lines[i].GetEndPoint(0);
                XYZ lineEnd = lines[i].GetEndPoint(1);
                XYZ flatStart = new XYZ(lineStart.X, lineStart.Y, 0.0);
                XYZ flatEnd = new XYZ(lineEnd.X, lineEnd.Y, 0.0);
                // The plan distance minus the tolerance is at most 1E-06 exactly when the end lies
                // within the tolerance of the wall point, ignoring Z.
                distance = flatStart.DistanceTo(flatWallStart) - 0.0026246719160104987;

                if (distance <= 1E-06)
                {
                    Line snappedLine = Line.CreateBound(new XYZ(wall_startXYZ.X, wall_startXYZ.Y, lineStart.Z), lineEnd);
                    lines.RemoveAt(i);
                    lines.Insert(i, snappedLine);
                }

                // This test and the rebuilt line use the original lineStart and lineEnd. If both
                // ends are near the wall point, this replacement overwrites the one made just
                // above.
                if (flatEnd.DistanceTo(flatWallStart) - 0.0026246719160104987 <= 1E-06)
                {
                    Line snappedLine = Line.CreateBound(lineStart, new XYZ(wall_startXYZ.X, wall_startXYZ.Y, lineEnd.Z));
                    lines.RemoveAt(i);
                    lines.Insert(i, snappedLine);
                }
            }
            List<XYZ> points = new List<XYZ>();
            foreach (Curve curve in lines)
            {
                if (!((curve as Line).Direction.IsAlmostEqualTo(XYZ.BasisZ, 1E-06) || (curve as Line).Direction.IsAlmostEqualTo(-XYZ.BasisZ, 1E-06)))
                {
                    points.Add(curve.GetEndPoint(0));
                    points.Add(curve.GetEndPoint(1));
                }
            }
            // The comparer orders points by position along wallDirection. Index 0 and the last
            // index are therefore the two extremes in that direction.
            points.Sort(new PointOnDirectionComparer(wallDirection));
            firstPoint = points[0];
            lastPoint = points[points.Count - 1];
        }

    
        /// <summary>
        /// Rebuilds each line so that its start is the earlier end along the wall direction, then
        /// returns a new list ordered by those start points. The input list is also changed in
        /// place by the first loop. Each start point is mapped back to its line through a
        /// dictionary keyed by the point.
        /// </summary>
        private List<Curve> SortLinesOnDirection(XYZ wallDirection, List<Curve> intersectLines)
        {
            for (int j = 0; j < intersectLines.Count; j++)
            {
                List<XYZ> endPoints = new List<XYZ>();
                endPoints.Add(intersectLines[j].GetEndPoint(0));
                endPoints.Add(intersectLines[j].GetEndPoint(1));
                endPoints.Sort(new PointOnDirectionComparer(wallDirection));
                // Rebuilding from the sorted pair makes every line run the same way along the
                // wall. Later steps read GetEndPoint(0) as the earlier end.
                Line newLine = Line.CreateBound(endPoints[0], endPoints[1]);
                intersectLines.RemoveAt(j);
                intersectLines.Insert(j, newLine);
            }
            Dictionary<XYZ, Curve> linesByStart = new Dictionary<XYZ, Curve>();
            List<XYZ> startPoints = new List<XYZ>();
            foreach (Curve line in intersectLines)
            {
                XYZ point = line.GetEndPoint(0);
                startPoints.Add(point);
                if (!linesByStart.Keys.Contains(point))
                {
                    linesByStart.Add(point, line);
                }
            }
            // Sorting the collected start points and looking each one up gives the lines in wall
            // order, since the comparer sorts points and not curves.
            startPoints.Sort(new PointOnDirectionComparer(wallDirection));
            List<Curve> newLines = new List<Curve>();
            for (int i = 0; i < startPoints.Count; i++)
            {
                newLines.Add(linesByStart[startPoints[i]]);
            }
            return newLines;
        }

    }
}
