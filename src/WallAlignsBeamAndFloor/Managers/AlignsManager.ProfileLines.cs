using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Architecture;
using Autodesk.Revit.DB.Structure;
using HYCodeBase;
using HYRevitCode;
using HYRevitCode.XYZUtility;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;


namespace WallCreateAndEdit.WallAlignsBeamAndFloor.Managers
{
    /// <summary>
    /// 对齐管理mgr
    /// </summary>
    public partial class AlignsManager
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        private List<Curve> GetWallAlignsLines(Element element, PlanarFace wall_Face, Wall wall, int wall_Flip, ElementId relatedLevelId, out double distance)
        {
            List<Curve> result;
            distance = 0.0;
            // Only floors, footprint roofs and family instances are handled; any other element
            // returns null, unlike the empty list returned when no contact line is found.
            if ((!(element is Floor) && !(element is FootPrintRoof)) && !(element is FamilyInstance))
            {
                result = null;
            }
            else
            {
                XYZ nullXYZ = new XYZ();
                Level relatedLevel = GetLevelById(relatedLevelId);
                LocationCurve wall_Curve = wall.Location as LocationCurve;
                Line wall_Line = wall_Curve.Curve as Line;
                XYZ wall_Direction = wall_Line.Direction;
                XYZ wall_StartPoint = wall_Line.GetEndPoint(0);
                XYZ wall_EndPoint = wall_Line.GetEndPoint(1);
                Curve wall_Level_Curve = GetLongestEdge(element);
                List<Curve> walls_BaseSets = new List<Curve>();
                List<Face> element_Bottom_SideFaces = new List<Face>();
                // A wall_Flip of 1 works upward against the element's lower faces; 0 works
                // downward against its upper faces; any other value returns null.
                if (wall_Flip == 1)
                {
                    if (element is Floor)
                    {
                        Solid element_BottomSolid = null;
                        Floor f = element as Floor;
                        element_Bottom_SideFaces = GetFloorFaces(f, 0, out element_BottomSolid);
                        // The profile is extruded 300000 feet upward so the solid reaches any
                        // element above; faces are narrowed to those it hits only when there are
                        // some, otherwise all side faces are kept.
                        Solid wall_Extru = GeometryCreationUtilities.CreateExtrusionGeometry(this.upwardProbeLoops, new XYZ(0.0, 0.0, 1.0), 300000.0);
                        if (GetIntersectSideFaces(element_BottomSolid, wall_Extru, wall_Flip).Count != 0)
                        {
                            element_Bottom_SideFaces = GetIntersectSideFaces(element_BottomSolid, wall_Extru, wall_Flip);
                        }
                    }
                    if (element is FootPrintRoof)
                    {
                        Solid element_BottomSolid2 = null;
                        FootPrintRoof roof = element as FootPrintRoof;
                        element_Bottom_SideFaces = GetGeometryFacesWithZDirection(roof, 0, out element_BottomSolid2);
                        Solid wall_Extru2 = GeometryCreationUtilities.CreateExtrusionGeometry(this.upwardProbeLoops, new XYZ(0.0, 0.0, 1.0), 300000.0);
                        if (GetIntersectSideFaces(element_BottomSolid2, wall_Extru2, wall_Flip).Count != 0)
                        {
                            element_Bottom_SideFaces = GetIntersectSideFaces(element_BottomSolid2, wall_Extru2, wall_Flip);
                        }
                    }
                    if (element is FamilyInstance)
                    {
                        Solid element_BottomSolid3 = null;
                        FamilyInstance column = element as FamilyInstance;
                        element_Bottom_SideFaces = GetFamilyInstanceFaces(column, 0, out element_BottomSolid3);
                    }
                    List<Curve> intersectLines = new List<Curve>();
                    using (List<Face>.Enumerator enumerator = element_Bottom_SideFaces.GetEnumerator())
                    {
                        while (enumerator.MoveNext())
                        {
                            Face face = enumerator.Current;
                            Curve curve = null;
                            // Vertical intersection lines are dropped so only edges running along
                            // the wall are kept as contact lines.
                            if (wall_Face.Intersect(face, out curve) == FaceIntersectionFaceResult.Intersecting && curve is Line && !(curve as Line).Direction.IsAlmostEqualTo(XYZ.BasisZ, 1E-06) && !(curve as Line).Direction.IsAlmostEqualTo(-XYZ.BasisZ, 1E-06))
                            {
                                intersectLines.Add(curve);
                            }
                        }
                    }
                    // Trimming, then ordering along the wall, then clearing must run in this order
                    // because clearing works on the sorted list.
                    TrimIntersectLines(ref intersectLines, wall_Level_Curve, element, wall_StartPoint, wall_EndPoint);
                    intersectLines = SortLinesOnDirection(wall_Direction, intersectLines);
                    TrimCurvesAtIntersections(ref intersectLines);
                    if (intersectLines.Count != 0)
                    {
                        List<Curve> wallSides = GetBoundaryFaceCurves(wall);
                        XYZ undetermined_wallSides_firstEndPoint = wallSides[0].GetEndPoint(0);
                        XYZ undetermined_wallSides_lastEndPoint = wallSides[wallSides.Count - 1].GetEndPoint(1);
                        // Adjusts the wall side end points toward the wall location line ends
                        // before they are used as the probe points for the vertical lines.
                        AdjustWallSideEndPoints(ref undetermined_wallSides_firstEndPoint, ref undetermined_wallSides_lastEndPoint, wall_StartPoint, wall_EndPoint, ref wallSides);
                        walls_BaseSets.Add(wallSides[0]);
                        // Top lines are added before the wall side lines so the connecting step
                        // sees the contact edges first.
                        intersectLines = AddTopSideLines(wall_Direction, element_Bottom_SideFaces, intersectLines, undetermined_wallSides_firstEndPoint, undetermined_wallSides_lastEndPoint);
                        foreach (Curve item in wallSides)
                        {
                            intersectLines.Add(item);
                        }
                        walls_BaseSets = ConnectCurves(walls_BaseSets, intersectLines);
                        result = walls_BaseSets;
                    }
                    else
                    {
                        result = new List<Curve>();
                    }
                }
                else
                {
                    if (wall_Flip == 0)
                    {
                        if (element is Floor)
                        {
                            Solid element_BottomSolid4 = null;
                            Floor f2 = element as Floor;
                            element_Bottom_SideFaces = GetFloorFaces(f2, 1, out element_BottomSolid4);
                            // Mirror of the upward case: the other profile is extruded downward to
                            // reach elements below the wall.
                            Solid wall_Extru3 = GeometryCreationUtilities.CreateExtrusionGeometry(this.downwardProbeLoops, new XYZ(0.0, 0.0, -1.0), 300000.0);
                            if (GetIntersectSideFaces(element_BottomSolid4, wall_Extru3, wall_Flip).Count != 0)
                            {
                                element_Bottom_SideFaces = GetIntersectSideFaces(element_BottomSolid4, wall_Extru3, wall_Flip);
                            }
                        }
                        if (element is FootPrintRoof)
                        {
                            Solid element_BottomSolid5 = null;
                            FootPrintRoof roof2 = element as FootPrintRoof;
                            element_Bottom_SideFaces = GetGeometryFacesWithZDirection(roof2, 1, out element_BottomSolid5);
                            Solid wall_Extru4 = GeometryCreationUtilities.CreateExtrusionGeometry(this.downwardProbeLoops, new XYZ(0.0, 0.0, -1.0), 300000.0);
                            if (GetIntersectSideFaces(element_BottomSolid5, wall_Extru4, wall_Flip).Count != 0)
                            {
                                element_Bottom_SideFaces = GetIntersectSideFaces(element_BottomSolid5, wall_Extru4, wall_Flip);
                            }
                        }
                        if (element is FamilyInstance)
                        {
                            Solid element_BottomSolid6 = null;
                            FamilyInstance column2 = element as FamilyInstance;
                            element_Bottom_SideFaces = GetFamilyInstanceFaces(column2, 1, out element_BottomSolid6);
                        }
                        List<Curve> intersectLines2 = new List<Curve>();
                        using (List<Face>.Enumerator enumerator = element_Bottom_SideFaces.GetEnumerator())
                        {
                            while (enumerator.MoveNext())
                            {
                                Face face2 = enumerator.Current;
                                Curve curve2 = null;
                                if (wall_Face.Intersect(face2, out curve2) == FaceIntersectionFaceResult.Intersecting && curve2 is Line && !(curve2 as Line).Direction.IsAlmostEqualTo(XYZ.BasisZ, 1E-06) && !(curve2 as Line).Direction.IsAlmostEqualTo(-XYZ.BasisZ, 1E-06))
                                {
                                    intersectLines2.Add(curve2);
                                }
                            }
                        }
                        TrimIntersectLines(ref intersectLines2, wall_Level_Curve, element, wall_StartPoint, wall_EndPoint);
                        intersectLines2 = SortLinesOnDirection(wall_Direction, intersectLines2);
                        TrimCurvesAtIntersections(ref intersectLines2);
                        if (intersectLines2.Count != 0)
                        {
                            List<Curve> Sides = GetDrawLineCurves(wall);
                            XYZ middleLineStart = Sides[0].GetEndPoint(0);
                            XYZ middleLineEnd = Sides[Sides.Count - 1].GetEndPoint(1);
                            AdjustWallSideEndPoints(ref middleLineStart, ref middleLineEnd, wall_StartPoint, wall_EndPoint, ref Sides);
                            walls_BaseSets.Add(Sides[0]);
                            intersectLines2 = AddBottomSideLines(wall_Direction, wall_StartPoint, wall_EndPoint, element_Bottom_SideFaces, intersectLines2, middleLineStart, middleLineEnd);
                            foreach (Curve item2 in Sides)
                            {
                                intersectLines2.Add(item2);
                            }
                            walls_BaseSets = ConnectCurves(walls_BaseSets, intersectLines2);
                            // The height offset comes only from this downward branch; the upward
                            // branch leaves distance at 0.0. It uses the Z of a point taken from
                            // the first connected line minus the level elevation, e.g. 3.5 - 3.0
                            // gives 0.5 feet.
                            nullXYZ = GetLowestOrHighestPoint(walls_BaseSets, 0);
                            // relatedLevel is taken by id without a null check; this line throws
                            // if no level is found.
                            distance = nullXYZ.Z - relatedLevel.Elevation;
                            return walls_BaseSets;
                        }
                        return new List<Curve>();
                    }
                    result = null;
                }
            }
            return result;
        }

    
        [MethodImpl(MethodImplOptions.NoInlining)]
        private List<Curve> AddBottomSideLines(XYZ wallDirecton, XYZ wall_StartXYZ , XYZ wall_EndXYZ, List<Face> element_Bottom_SideFaces, List<Curve> intersectLines, XYZ middleLineStartPoint, XYZ middleLineEndPoint)
        {
            // A downward ray from the start of the wall side; where it meets an element face, a
            // vertical line from the wall side to that face closes the outline at that end.
            Line middleStartLine = Line.CreateUnbound(new XYZ(middleLineStartPoint.X, middleLineStartPoint.Y, middleLineStartPoint.Z), -XYZ.BasisZ);
            middleStartLine.MakeUnbound();
            Line middleEndLine = Line.CreateUnbound(new XYZ(middleLineEndPoint.X, middleLineEndPoint.Y, middleLineEndPoint.Z), -XYZ.BasisZ);
            middleEndLine.MakeUnbound();
            bool isIntersectStart = false;
            bool isIntersectEnd = false;
            XYZ intersectPointStart = new XYZ();
            XYZ intersectPointEnd = new XYZ();
            bool startHas = false;
            bool endHas = false;
            foreach (Face face in element_Bottom_SideFaces)
            {
                if (face.Intersect(middleStartLine) != SetComparisonResult.Disjoint)
                {
                    IntersectionResultArray results = null;
                    face.Intersect(middleStartLine, out results);
                    // When the face reports contact but returns no points, only the start is
                    // skipped; the end ray is still tested, as in the top-side version.
                    if (results != null)
                    {
                        XYZ intersectPoint = results[0].XYZPoint;
                        Line secondMiddleLine = Line.CreateBound(middleLineStartPoint, intersectPoint);
                        XYZ itemHeightXYZ = null;
                        GetItemHeightPoint(intersectPoint, intersectLines, middleLineStartPoint, middleLineEndPoint, out itemHeightXYZ);
                        if (itemHeightXYZ != null)
                        {
                            // When a contact line already reaches the hit height, lines on that face
                            // are cleared so the vertical line is not doubled by them.
                            AdjustLoopEnds(ref intersectLines, intersectPoint);
                        }
                        intersectLines.Add(secondMiddleLine);
                        isIntersectStart = true;
                        intersectPointStart = intersectPoint;
                        startHas = true;
                    }
                }
                if (face.Intersect(middleEndLine) != SetComparisonResult.Disjoint)
                {
                    IntersectionResultArray results2 = null;
                    face.Intersect(middleEndLine, out results2);
                    if (results2 != null)
                    {
                        XYZ intersectPoint2 = results2[0].XYZPoint;
                        Line secondMiddleLine2 = Line.CreateBound(middleLineEndPoint, intersectPoint2);
                        XYZ itemHeightXYZ2 = null;
                        GetItemHeightPoint(intersectPoint2, intersectLines, middleLineStartPoint, middleLineEndPoint, out itemHeightXYZ2);
                        if (itemHeightXYZ2 != null)
                        {
                            AdjustLoopEnds(ref intersectLines, intersectPoint2);
                        }
                        intersectLines.Add(secondMiddleLine2);
                        isIntersectEnd = true;
                        intersectPointEnd = intersectPoint2;
                        endHas = true;
                    }
                }
            }
            // Assumes at least one line remains; with an empty list this indexing throws.
            XYZ startFirstLinePoint = intersectLines[0].GetEndPoint(0);
            XYZ startSecondLinePoint = intersectLines[0].GetEndPoint(1);
            Line oneTargetStartLineVectorZ = Line.CreateUnbound(startFirstLinePoint, XYZ.BasisZ);
            Line oneTargetEndLineVectorZ = Line.CreateUnbound(startSecondLinePoint, XYZ.BasisZ);
            // The reference line is raised 10000 feet above the wall line so the downward rays
            // from the first line's ends are tested against a line clear of the geometry.
            Line middleLineStart = Line.CreateBound(new XYZ(wall_StartXYZ.X, wall_StartXYZ.Y, wall_StartXYZ.Z + 10000.0), new XYZ(wall_EndXYZ.X, wall_EndXYZ.Y, wall_EndXYZ.Z + 10000.0));
            // Both ends hit and exactly three lines remain: the first contact line is replaced by
            // a straight line between the two hit points.
            if (startHas && endHas && intersectLines.Count == 3)
            {
                intersectLines.RemoveAt(0);
                intersectLines.Add(Line.CreateBound(intersectPointStart, intersectPointEnd));
            }
            if (!startHas && endHas && intersectLines.Count == 2)
            {
                // With only the end hit, whichever end of the first line has a ray that misses the
                // reference line is dropped, and its other end is joined to the hit point.
                if (oneTargetStartLineVectorZ.Intersect(middleLineStart) == SetComparisonResult.Disjoint)
                {
                    intersectLines.Add(Line.CreateBound(startSecondLinePoint, intersectPointEnd));
                    // The new line is appended before removing index 0, so the removal takes the
                    // old first line; if both tests pass, the second removal takes a different
                    // line.
                    intersectLines.RemoveAt(0);
                }
                if (oneTargetEndLineVectorZ.Intersect(middleLineStart) == SetComparisonResult.Disjoint)
                {
                    intersectLines.Add(Line.CreateBound(startFirstLinePoint, intersectPointEnd));
                    intersectLines.RemoveAt(0);
                }
            }
            if (startHas && !endHas && intersectLines.Count == 2)
            {
                if (oneTargetStartLineVectorZ.Intersect(middleLineStart) == SetComparisonResult.Disjoint)
                {
                    intersectLines.Add(Line.CreateBound(startSecondLinePoint, intersectPointStart));
                    intersectLines.RemoveAt(0);
                }
                if (oneTargetEndLineVectorZ.Intersect(middleLineStart) == SetComparisonResult.Disjoint)
                {
                    intersectLines.Add(Line.CreateBound(startFirstLinePoint, intersectPointStart));
                    intersectLines.RemoveAt(0);
                }
            }
            // Ends that hit no face still get vertical closing lines from the extreme contact
            // points.
            AddEndVerticalLines(wallDirecton, ref intersectLines, middleLineStartPoint, middleLineEndPoint, isIntersectStart, isIntersectEnd);
            return intersectLines;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private List<Curve> AddTopSideLines(XYZ wallDirecton, List<Face> element_Bottom_SideFaces, List<Curve> intersectLines, XYZ middleLineStartPoint, XYZ middleLineEndPoint)
        {
            // Upward rays from the wall side ends; same scheme as the bottom case, but with no
            // height lift on the reference line.
            Line middleStartLine = Line.CreateUnbound(new XYZ(middleLineStartPoint.X, middleLineStartPoint.Y, middleLineStartPoint.Z), XYZ.BasisZ);
            middleStartLine.MakeUnbound();
            Line middleEndLine = Line.CreateUnbound(new XYZ(middleLineEndPoint.X, middleLineEndPoint.Y, middleLineEndPoint.Z), XYZ.BasisZ);
            middleEndLine.MakeUnbound();
            bool isIntersectStart = false;
            bool isIntersectEnd = false;
            XYZ intersectPointStart = new XYZ();
            XYZ intersectPointEnd = new XYZ();
            bool startHas = false;
            bool endHas = false;
            foreach (Face face in element_Bottom_SideFaces)
            {
                if (face.Intersect(middleStartLine) != SetComparisonResult.Disjoint)
                {
                    IntersectionResultArray results = null;
                    face.Intersect(middleStartLine, out results);
                    if (results != null)
                    {
                        XYZ intersectPoint = results[0].XYZPoint;
                        Line secondMiddleLine = Line.CreateBound(middleLineStartPoint, intersectPoint);
                        XYZ itemHeightXYZ = null;
                        GetItemHeightPoint(intersectPoint, intersectLines, middleLineStartPoint, middleLineEndPoint, out itemHeightXYZ);
                        if (itemHeightXYZ != null)
                        {
                            AdjustLoopEnds(ref intersectLines, intersectPoint);
                        }
                        intersectLines.Add(secondMiddleLine);
                        isIntersectStart = true;
                        intersectPointStart = intersectPoint;
                        startHas = true;
                    }
                }
                if (face.Intersect(middleEndLine) != SetComparisonResult.Disjoint)
                {
                    IntersectionResultArray results2 = null;
                    face.Intersect(middleEndLine, out results2);
                    if (results2 != null)
                    {
                        XYZ intersectPoint2 = results2[0].XYZPoint;
                        Line secondMiddleLine2 = Line.CreateBound(middleLineEndPoint, intersectPoint2);
                        XYZ itemHeightXYZ2 = null;
                        GetItemHeightPoint(intersectPoint2, intersectLines, middleLineStartPoint, middleLineEndPoint, out itemHeightXYZ2);
                        if (itemHeightXYZ2 != null)
                        {
                            AdjustLoopEnds(ref intersectLines, intersectPoint2);
                        }
                        intersectLines.Add(secondMiddleLine2);
                        isIntersectEnd = true;
                        intersectPointEnd = intersectPoint2;
                        endHas = true;
                    }
                }
            }
            XYZ startFirstLinePoint = intersectLines[0].GetEndPoint(0);
            XYZ startSecondLinePoint = intersectLines[0].GetEndPoint(1);
            Line oneTargetStartLineVectorZ = Line.CreateUnbound(startFirstLinePoint, -XYZ.BasisZ);
            Line oneTargetEndLineVectorZ = Line.CreateUnbound(startSecondLinePoint, -XYZ.BasisZ);
            // The reference line is the wall side itself at its own height, which the downward
            // rays from the first line's ends are tested against.
            Line middleLineStart = Line.CreateBound(middleLineStartPoint, middleLineEndPoint);
            if (startHas && endHas && intersectLines.Count == 3)
            {
                intersectLines.RemoveAt(0);
                intersectLines.Add(Line.CreateBound(intersectPointStart, intersectPointEnd));
            }
            if (!startHas && endHas && intersectLines.Count == 2)
            {
                if (oneTargetStartLineVectorZ.Intersect(middleLineStart) == SetComparisonResult.Disjoint)
                {
                    intersectLines.Add(Line.CreateBound(startSecondLinePoint, intersectPointEnd));
                    intersectLines.RemoveAt(0);
                }
                if (oneTargetEndLineVectorZ.Intersect(middleLineStart) == SetComparisonResult.Disjoint)
                {
                    intersectLines.Add(Line.CreateBound(startFirstLinePoint, intersectPointEnd));
                    intersectLines.RemoveAt(0);
                }
            }
            if (startHas && !endHas && intersectLines.Count == 2)
            {
                if (oneTargetStartLineVectorZ.Intersect(middleLineStart) == SetComparisonResult.Disjoint)
                {
                    intersectLines.Add(Line.CreateBound(startSecondLinePoint, intersectPointStart));
                    intersectLines.RemoveAt(0);
                }
                if (oneTargetEndLineVectorZ.Intersect(middleLineStart) == SetComparisonResult.Disjoint)
                {
                    intersectLines.Add(Line.CreateBound(startFirstLinePoint, intersectPointStart));
                    intersectLines.RemoveAt(0);
                }
            }
            AddEndVerticalLines(wallDirecton, ref intersectLines, middleLineStartPoint, middleLineEndPoint, isIntersectStart, isIntersectEnd);
            return intersectLines;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void AddEndVerticalLines(XYZ wallDirecton, ref List<Curve> lines, XYZ wall_StartXYZ, XYZ wall_EndXYZ, bool isIntersectStart, bool isIntersectEnd)
        {
            if (!isIntersectStart)
            {
                XYZ SmallXYZ;
                XYZ BigXYZ;
                this.GetEndPointsOnDirection(wallDirecton, lines, out SmallXYZ, out BigXYZ, wall_StartXYZ);
                // The subtraction is below 1E-06 whenever the smaller-end point is not farther
                // from the wall point than the bigger-end point, so ties also pick SmallXYZ.
                if (wall_StartXYZ.DistanceTo(SmallXYZ) - wall_StartXYZ.DistanceTo(BigXYZ) < 1E-06)
                {
                    // Vertical line from the wall point up or down to the height of the nearest
                    // contact extreme, closing the outline where no face was hit.
                    Line line = Line.CreateBound(wall_StartXYZ, new XYZ(wall_StartXYZ.X, wall_StartXYZ.Y, SmallXYZ.Z));
                    lines.Add(line);
                    // The horizontal connector is only added when the extreme is offset from the
                    // wall point in plan; a zero-length line would make CreateBound throw.
                    if (!XYZUtilityMethod.IsPointEqual(new XYZ(SmallXYZ.X, SmallXYZ.Y, 0.0), new XYZ(wall_StartXYZ.X, wall_StartXYZ.Y, 0.0), 1E-06))
                    {
                        Line liney = Line.CreateBound(SmallXYZ, new XYZ(wall_StartXYZ.X, wall_StartXYZ.Y, SmallXYZ.Z));
                        lines.Add(liney);
                    }
                }
                else
                {
                    Line line2 = Line.CreateBound(wall_StartXYZ, new XYZ(wall_StartXYZ.X, wall_StartXYZ.Y, BigXYZ.Z));
                    lines.Add(line2);
                    if (!XYZUtilityMethod.IsPointEqual(new XYZ(BigXYZ.X, BigXYZ.Y, 0.0), new XYZ(wall_StartXYZ.X, wall_StartXYZ.Y, 0.0), 1E-06))
                    {
                        Line line3 = Line.CreateBound(BigXYZ, new XYZ(wall_StartXYZ.X, wall_StartXYZ.Y, BigXYZ.Z));
                        lines.Add(line3);
                    }
                }
            }
            if (!isIntersectEnd)
            {
                XYZ SmallXYZ2;
                XYZ BigXYZ2;
                this.GetEndPointsOnDirection(wallDirecton, lines, out SmallXYZ2, out BigXYZ2, wall_EndXYZ);
                if (wall_EndXYZ.DistanceTo(SmallXYZ2) - wall_EndXYZ.DistanceTo(BigXYZ2) < 1E-06)
                {
                    Line line4 = Line.CreateBound(wall_EndXYZ, new XYZ(wall_EndXYZ.X, wall_EndXYZ.Y, SmallXYZ2.Z));
                    lines.Add(line4);
                    if (!XYZUtilityMethod.IsPointEqual(new XYZ(SmallXYZ2.X, SmallXYZ2.Y, 0.0), new XYZ(wall_EndXYZ.X, wall_EndXYZ.Y, 0.0), 1E-06))
                    {
                        Line line5 = Line.CreateBound(SmallXYZ2, new XYZ(wall_EndXYZ.X, wall_EndXYZ.Y, SmallXYZ2.Z));
                        lines.Add(line5);
                        // This return only leaves the end branch early; nothing follows it, so it
                        // changes no result.
                        return;
                    }
                }
                else
                {
                    Line line6 = Line.CreateBound(wall_EndXYZ, new XYZ(wall_EndXYZ.X, wall_EndXYZ.Y, BigXYZ2.Z));
                    lines.Add(line6);
                    if (!XYZUtilityMethod.IsPointEqual(new XYZ(BigXYZ2.X, BigXYZ2.Y, 0.0), new XYZ(wall_EndXYZ.X, wall_EndXYZ.Y, 0.0), 1E-06))
                    {
                        Line line7 = Line.CreateBound(BigXYZ2, new XYZ(wall_EndXYZ.X, wall_EndXYZ.Y, BigXYZ2.Z));
                        lines.Add(line7);
                    }
                }
            }
        }

        
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void GetEndPointsOnDirection(XYZ wallDirecton, List<Curve> lines, out XYZ endXYZ, out XYZ topXYZ, XYZ wall_startXYZ)
        {
            XYZ wall_basePoint = new XYZ(wall_startXYZ.X, wall_startXYZ.Y, 0.0);
            for (int i = 0; i < lines.Count; i++)
            {
                double distance = 0.0;
                XYZ lineStart = lines[i].GetEndPoint(0);
                XYZ lineEnd = lines[i].GetEndPoint(1);
                XYZ lineStart_copy = new XYZ(lineStart.X, lineStart.Y, 0.0);
                XYZ lineEnd_copy = new XYZ(lineEnd.X, lineEnd.Y, 0.0);
                // A start point within 0.0026246719160104987 feet (0.8 mm) of the wall start in
                // plan is snapped onto the wall start's X and Y, keeping its own Z, so
                // near-coincident ends meet exactly.
                distance = lineStart_copy.DistanceTo(wall_basePoint) - 0.0026246719160104987;

                if (distance <= 1E-06)
                {
                    Line line = Line.CreateBound(new XYZ(wall_startXYZ.X, wall_startXYZ.Y, lineStart.Z), lineEnd);
                    lines.RemoveAt(i);
                    lines.Insert(i, line);
                }

                // Same snap for the end point; this reads the original line's start, so a line
                // snapped at both ends keeps only this second replacement.
                if (lineEnd_copy.DistanceTo(wall_basePoint) - 0.0026246719160104987 <= 1E-06)
                {
                    Line line2 = Line.CreateBound(lineStart, new XYZ(wall_startXYZ.X, wall_startXYZ.Y, lineEnd.Z));
                    lines.RemoveAt(i);
                    lines.Insert(i, line2);
                }
            }
            List<XYZ> orderedLineXyz = new List<XYZ>();
            foreach (Curve line3 in lines)
            {
                // Vertical lines are skipped because they add no extent along the wall direction;
                // if every line is vertical, the list is empty and the indexing below throws.
                if (!((line3 as Line).Direction.IsAlmostEqualTo(XYZ.BasisZ, 1E-06) || (line3 as Line).Direction.IsAlmostEqualTo(-XYZ.BasisZ, 1E-06)))
                {
                    orderedLineXyz.Add(line3.GetEndPoint(0));
                    orderedLineXyz.Add(line3.GetEndPoint(1));
                }
            }
            // After sorting along the wall direction, the first point is the extreme at the wall
            // start side and the last is the extreme at the far side.
            orderedLineXyz.Sort(new PointOnDirectionComparer(wallDirecton));
            endXYZ = orderedLineXyz[0];
            topXYZ = orderedLineXyz[orderedLineXyz.Count - 1];
        }

    
        [MethodImpl(MethodImplOptions.NoInlining)]
        private List<Curve> SortLinesOnDirection(XYZ wallDirecton, List<Curve> intersectLines)
        {
            // Each line is rebuilt so its start is the point lying first along the wall direction;
            // a zero-length line would make CreateBound throw.
            for (int j = 0; j < intersectLines.Count; j++)
            {
                List<XYZ> orderedLinePoint = new List<XYZ>();
                orderedLinePoint.Add(intersectLines[j].GetEndPoint(0));
                orderedLinePoint.Add(intersectLines[j].GetEndPoint(1));
                orderedLinePoint.Sort(new PointOnDirectionComparer(wallDirecton));
                Line newLine = Line.CreateBound(orderedLinePoint[0], orderedLinePoint[1]);
                intersectLines.RemoveAt(j);
                intersectLines.Insert(j, newLine);
            }
            Dictionary<XYZ, Curve> dict = new Dictionary<XYZ, Curve>();
            List<XYZ> keyXyZs = new List<XYZ>();
            foreach (Curve l in intersectLines)
            {
                XYZ point = l.GetEndPoint(0);
                keyXyZs.Add(point);
                // Lines sharing a start point keep only the first one in the dictionary, but the
                // duplicate key stays in keyXyZs, so that line is emitted twice.
                if (!dict.Keys.Contains(point))
                {
                    dict.Add(point, l);
                }
            }
            // Sorting by start point orders the lines along the wall, which the connecting and
            // trimming steps that follow depend on.
            keyXyZs.Sort(new PointOnDirectionComparer(wallDirecton));
            List<Curve> newLines = new List<Curve>();
            for (int i = 0; i < keyXyZs.Count; i++)
            {
                newLines.Add(dict[keyXyZs[i]]);
            }
            return newLines;
        }

    }
}
