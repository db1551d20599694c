/*
 * Works out, from Revit element geometry, where a planar face cuts a floor, footprint roof or
 * family instance, and rebuilds the cut curves against wall reference points. It also switches
 * wall end joins and geometry joins off and back on around an edit, and has helpers that draw
 * curves and solids into the model. FindTopAndBottomPointofElement gathers the element's upward
 * and downward faces and intersects each with the given face. GetLowestOrHighestPoint then reduces
 * the resulting curves to extreme points. The class fields document, commandData,
 * upwardProbeLoops, downwardProbeLoops, pointStart and pointEnd carry the shared state.
 * DisallowWallJoins and UnjoinWallGeometry return values that must later be passed to
 * AllowWallJoins and JoinWallGeometry to undo them.
 */
#pragma warning disable

using Autodesk.Revit.DB;
using System;
using System.Collections.Generic;
using System.Linq;

using WallCreateAndEdit.Assist;
using HYRevitCode.CurveUtility;
using HYArchMethodLibrary.Utils;

namespace WallCreateAndEdit.WallAlignsBeamAndFloor.Managers
{
    /// <summary>
    /// 自动墙梁板对齐管理器
    /// </summary>
    public partial class AlignsManager
    {
        #region Methods


        /// <summary>
        /// 获取构件几何中最长的一条边线
        /// </summary>
        /// <param name="element">楼板</param>
        /// <returns>楼板轮廓线</returns>
        private Curve GetLongestEdge(Element element)
        {
            // Each branch keeps the first edge it meets unless a later edge is longer by more than
            // 1e-06, so of two equally long edges the earlier one wins. The result stays null when
            // no edge is visited.
            Curve longestEdge = null;
            if (element is Floor)
            {
                // Every geometry object returned with GetOptions() is read as a Solid, and the
                // longest edge is taken across all of those solids together.
                foreach (var item in ((element as Floor).get_Geometry(GetOptions())))
                {
                    foreach (Edge edge in (item as Solid).Edges)
                    {
                        Curve curve = edge.AsCurve();
                        if (longestEdge == null)
                        {
                            longestEdge = curve;
                        }
                        else if (curve.Length - longestEdge.Length > 1e-06)
                        {
                            longestEdge = curve;
                        }
                    }
                }
                return longestEdge;

            }
            else if (element is FootPrintRoof)//FootPrintRoof是屋顶，里头有屋顶类型FootPrint和形状图元ModelHardScape，屋顶的底不是一个面。，需特殊处理
            {
                var roof = element as FootPrintRoof;
                if (roof == null)
                {
                    return null;
                }

                // Same scan as the Floor branch, run over the roof's own geometry objects.
                foreach (var item in roof.get_Geometry(GetOptions()))
                {
                    foreach (Edge edge in (item as Solid).Edges)
                    {
                        Curve curve = edge.AsCurve();
                        if (longestEdge == null)
                        {
                            longestEdge = curve;
                        }
                        else if (curve.Length - longestEdge.Length > 1e-06)
                        {
                            longestEdge = curve;
                        }
                    }
                }
                return longestEdge;


            }
            else if (element is FamilyInstance)
            {
                var instance = element as FamilyInstance;
                if (instance == null)
                {
                    return null;
                }
                // Unlike the other two branches, this one builds its own options at Fine detail
                // with references computed rather than calling GetOptions().
                Options options = commandData.Application.Application.Create.NewGeometryOptions();
                options.DetailLevel = ViewDetailLevel.Fine;
                options.ComputeReferences = true;
                List<Solid> solids = new List<Solid>();
                GeometryElement geometry = instance.get_Geometry(options);
                if (null == geometry) return null;
                // Solids with positive volume are taken either directly from the top-level
                // geometry or from inside nested GeometryInstance objects, so family geometry
                // wrapped in an instance is still found.
                foreach (var item in RevitVersionFuncs.GetGeometryObjectArray(geometry))
                {
                    if (item.GetType() == typeof(Solid))
                    {
                        var itemSolid = item as Solid;
                        if (itemSolid != null && HYArchMethodLibrary.Utils.Geometry.GreaterThan(itemSolid.Volume, 0))
                        {
                            solids.Add(itemSolid);
                            // continue stops a solid that has already been collected from also
                            // being tested as a GeometryInstance.
                            continue;
                        }
                    }
                    // Items that are not solids, and solids with no volume, fall through to here;
                    // only GeometryInstance items are expanded, and everything else is skipped.
                    var geometryInstance = item as GeometryInstance;
                    if (null == geometryInstance) continue;
                    foreach (var instanceObject in RevitVersionFuncs.GetGeometryObjectArray(geometryInstance.GetInstanceGeometry()))
                    {
                        var instanceSolid = instanceObject as Solid;
                        if (instanceSolid != null && HYArchMethodLibrary.Utils.Geometry.GreaterThan(instanceSolid.Volume, 0)) solids.Add(instanceSolid);
                    }
                }
                // When no solid with volume was found, this loop does nothing and null is
                // returned.
                foreach (var item in solids)
                {
                    foreach (Edge edge in item.Edges)
                    {
                        Curve curve = edge.AsCurve();
                        if (longestEdge == null)
                        {
                            longestEdge = curve;
                        }
                        else if (curve.Length - longestEdge.Length > 1e-06)
                        {
                            longestEdge = curve;
                        }
                    }
                }
                return longestEdge;
            }

            // Elements that are not a Floor, FootPrintRoof or FamilyInstance have no edge here.
            return null;
        }

        /// <summary>
        /// 求落在底部的线集的顶部/底部顶点
        /// </summary>
        /// <param name="curves">线集</param>
        /// <param name="type">类型，为0时，求得的是线集中Z最小的顶点，为1时返回的是Z最大的点</param>
        /// <returns>顶点</returns>
        private XYZ GetLowestOrHighestPoint(List<Curve> curves, int type)
        {
            // Any type other than 0 or 1, or no curve at all (the element does not meet the wall
            // face), gives the origin point, not null, as FindTopAndBottomPointofElement gives for
            // other elements; callers cannot tell it apart from a real point at the origin.
            if ((type != 0 && type != 1) || curves.Count == 0)
            {
                return new XYZ();
            }
            XYZ highest = null;
            XYZ lowest = null;

            // Every curve is tessellated and all its points are pooled, so curved intersections
            // contribute their interior points as well as their ends.
            List<XYZ> points = new List<XYZ>();

            foreach (Curve item in curves)
            {
                foreach (var point in item.Tessellate())
                {
                    points.Add(point);
                }
            }
            // The test item.Z - lowest.Z < 1e-06 also lets points within 1e-06 above the current
            // lowest replace it, so among near-equal lows the last one wins. For Z values 0, 5, 0
            // the third point is returned.
            foreach (var item in points)
            {
                if (lowest == null)
                {
                    lowest = item;
                }
                else if (item.Z - lowest.Z < 1e-06)
                {
                    lowest = item;
                }
            }

            // For the highest, a point must be more than 1e-06 above the current one, so among
            // equal highs the first one wins. For Z values 0, 5, 5 the second point is returned.
            foreach (var item in points)
            {
                if (highest == null)
                {
                    highest = item;
                }
                else if (item.Z - highest.Z > 1e-06)
                {
                    highest = item;
                }
            }

            if (type == 0)
            {
                return lowest;
            }
            else
            {
                return highest;
            }
        }

        /// <summary>
        /// 求与对的3个点（一个两个顶底的中间顶点和两个顶底端点）
        /// </summary>
        /// <param name="element">楼板</param>
        /// <param name="planarFace">跟它求交的面</param>
        /// <param name="topPoint">顶点</param>
        /// <param name="bottomPoint">底点</param>
        /// <param name="middlePoint">中间点</param>
        private void FindTopAndBottomPointofElement(Element element, PlanarFace planarFace, out XYZ topPoint, out XYZ bottomPoint, out XYZ middlePoint)
        {
            try
            {
                // All three outputs start at the origin. An unsupported element, and an element
                // whose faces do not meet planarFace, both come back as three origin points.
                topPoint = new XYZ();
                bottomPoint = new XYZ();
                middlePoint = new XYZ();
                if (!(element is Floor) && !(element is FamilyInstance) && (!(element is FootPrintRoof)))
                {
                    return;
                }

                List<Face> downFaces = new List<Face>();
                List<Face> upFaces = new List<Face>();
                List<Curve> findCurves = new List<Curve>();


                if (element is Floor)
                {
                    Floor floor = element as Floor;

                    Curve longestEdge = GetLongestEdge(floor);

                    Solid elementSolid = null;
                    Solid ignoredSolid = null;
                    // Type 0 fills downFaces and also yields the floor solid used below for the
                    // probe cuts; the solid from the type 1 call is not used.
                    downFaces = GetFloorFaces(floor, 0, out elementSolid);
                    upFaces = GetFloorFaces(floor, 1, out ignoredSolid);

                    double probeHeight = 300000;
                    // When an upper profile is set, the floor solid is cut by a prism 300000 feet
                    // high that is extruded upward from it. Its faces then replace the plain downward
                    // faces, but only when the cut finds some.
                    if (upwardProbeLoops != null)
                    {
                        Solid upwardProbe = GeometryCreationUtilities.CreateExtrusionGeometry(upwardProbeLoops, new XYZ(0, 0, 1), probeHeight);
                        var cutFaces = GetIntersectSideFaces(elementSolid, upwardProbe, 1);
                        if (cutFaces.Count != 0)
                        {
                            downFaces = GetIntersectSideFaces(elementSolid, upwardProbe, 1);
                        }
                    }
                    // When a lower profile is set, the same cut is made downward, and the upward
                    // faces are replaced in the same way.
                    if (downwardProbeLoops != null)
                    {
                        Solid downwardProbe = GeometryCreationUtilities.CreateExtrusionGeometry(downwardProbeLoops, new XYZ(0, 0, -1), probeHeight);
                        var cutFaces = GetIntersectSideFaces(elementSolid, downwardProbe, 0);
                        if (cutFaces.Count != 0)
                        {
                            upFaces = GetIntersectSideFaces(elementSolid, downwardProbe, 0);
                        }
                    }



                    // Only pairs that report Intersecting add a curve. Faces that miss planarFace,
                    // or give any other result, add nothing.
                    foreach (Face item in upFaces)
                    {
                        Curve curve = null;
                        if (planarFace.Intersect(item, out curve) == FaceIntersectionFaceResult.Intersecting)
                        {
                            findCurves.Add(curve);
                        }
                    }
                    foreach (Face item in downFaces)
                    {
                        Curve curve = null;
                        if (planarFace.Intersect(item, out curve) == FaceIntersectionFaceResult.Intersecting)
                        {
                            findCurves.Add(curve);
                        }
                    }
                    // Top and bottom come from the pooled curves of both face sets. Any pair of
                    // curves can therefore supply them, and they need not lie on the same vertical
                    // line.
                    topPoint = GetLowestOrHighestPoint(findCurves, 1);
                    bottomPoint = GetLowestOrHighestPoint(findCurves, 0);
                    // The middle point takes the top point's X and Y at mid-height. With a top Z
                    // of 10 and a bottom Z of 4, its Z is (10 - 4) / 2 + 4 = 7.
                    middlePoint = new XYZ(topPoint.X, topPoint.Y, (topPoint.Z - bottomPoint.Z) / 2 + bottomPoint.Z);

                }
                else if (element is FamilyInstance)
                {
                    FamilyInstance instance = element as FamilyInstance;
                    Curve longestEdge = GetLongestEdge(instance);

                    Solid elementSolid = null;
                    Solid ignoredSolid = null;
                    // Family instances follow the floor steps without the probe-loop cuts.
                    downFaces = GetFamilyInstanceFaces(instance, 0, out elementSolid);
                    upFaces = GetFamilyInstanceFaces(instance, 1, out ignoredSolid);

                    foreach (Face item in upFaces)
                    {
                        Curve curve = null;
                        if (planarFace.Intersect(item, out curve) == FaceIntersectionFaceResult.Intersecting)
                        {
                            findCurves.Add(curve);
                        }
                    }
                    foreach (Face item in downFaces)
                    {
                        Curve curve = null;
                        if (planarFace.Intersect(item, out curve) == FaceIntersectionFaceResult.Intersecting)
                        {
                            findCurves.Add(curve);
                        }
                    }
                    topPoint = GetLowestOrHighestPoint(findCurves, 1);
                    bottomPoint = GetLowestOrHighestPoint(findCurves, 0);
                    middlePoint = new XYZ(topPoint.X, topPoint.Y, (topPoint.Z - bottomPoint.Z) / 2 + bottomPoint.Z);

                }
                else if (element is FootPrintRoof)
                {
                    //屋顶

                    var roof = element as FootPrintRoof;

                    Curve longestEdge = GetLongestEdge(roof);

                    Solid elementSolid = null;
                    Solid ignoredSolid = null;
                    // Roof faces are picked by the Z direction of their normals, type 0 for
                    // downward and type 1 for upward, in the same way as the floor and instance
                    // helpers.
                    downFaces = GetGeometryFacesWithZDirection(roof, 0, out elementSolid);
                    upFaces = GetGeometryFacesWithZDirection(roof, 1, out ignoredSolid);

                    foreach (Face item in upFaces)
                    {
                        Curve curve = null;
                        if (planarFace.Intersect(item, out curve) == FaceIntersectionFaceResult.Intersecting)
                        {
                            findCurves.Add(curve);
                        }
                    }
                    foreach (Face item in downFaces)
                    {
                        Curve curve = null;
                        if (planarFace.Intersect(item, out curve) == FaceIntersectionFaceResult.Intersecting)
                        {
                            findCurves.Add(curve);
                        }
                    }

                    // Only the roof path trims the intersection curves, against the roof's longest
                    // edge and the pointStart and pointEnd fields, before the extremes are taken.
                    // Because of this, trimming changes which points can become top and bottom.
                    TrimIntersectLines(ref findCurves, longestEdge, element, pointStart, pointEnd);
                    topPoint = GetLowestOrHighestPoint(findCurves, 1);
                    bottomPoint = GetLowestOrHighestPoint(findCurves, 0);
                    middlePoint = new XYZ(topPoint.X, topPoint.Y, (topPoint.Z - bottomPoint.Z) / 2 + bottomPoint.Z);



                }

            }
            catch (Exception)
            {
                // Rethrows the same exception with its stack trace unchanged; nothing is handled
                // or cleaned up here.
                throw;
            }
        }

        /// <summary>
        /// 判断墙的哪一段没有拖拉控制点，让墙不能去拖
        /// </summary>
        /// <param name="wall">墙</param>
        /// <returns>0左-1右-2全</returns>
        private int DisallowWallJoins(Wall wall)
        {
            // The return code says which ends were switched off: 0 for end 0 only, 1 for end 1
            // only, 2 for both, and -1 when neither end allowed joins, in which case nothing is
            // changed.
            int disallowedEnds = -1;
            // Only ends that currently allow joins are disallowed, so the code records exactly
            // what AllowWallJoins must later switch back on.
            if (WallUtils.IsWallJoinAllowedAtEnd(wall, 0) && !WallUtils.IsWallJoinAllowedAtEnd(wall, 1))
            {
                WallUtils.DisallowWallJoinAtEnd(wall, 0);
                disallowedEnds = 0;
                return disallowedEnds;
            }
            else if (WallUtils.IsWallJoinAllowedAtEnd(wall, 1) && !WallUtils.IsWallJoinAllowedAtEnd(wall, 0))
            {
                WallUtils.DisallowWallJoinAtEnd(wall, 1);
                disallowedEnds = 1;
                return disallowedEnds;
            }
            else if (WallUtils.IsWallJoinAllowedAtEnd(wall, 1) && WallUtils.IsWallJoinAllowedAtEnd(wall, 0))
            {
                WallUtils.DisallowWallJoinAtEnd(wall, 0);
                WallUtils.DisallowWallJoinAtEnd(wall, 1);
                disallowedEnds = 2;
                return disallowedEnds;
            }
            return disallowedEnds;
        }

        /// <summary>
        /// 让c的点不能拖拉，内部调用设置墙允许拖拉
        /// </summary>
        /// <param name="wall">墙</param>
        /// <param name="joinType">值（0左-1右-2全）</param>
        private void AllowWallJoins(Wall wall, int joinType)
        {
            // Pass the value returned by DisallowWallJoins. -1 and any other value outside 0 to 2
            // leave the wall untouched.
            if (joinType == 0)
            {
                WallUtils.AllowWallJoinAtEnd(wall, 0);
            }
            if (joinType == 1)
            {
                WallUtils.AllowWallJoinAtEnd(wall, 1);
            }
            if (joinType == 2)
            {
                WallUtils.AllowWallJoinAtEnd(wall, 0);
                WallUtils.AllowWallJoinAtEnd(wall, 1);
            }

        }

        /// <summary>
        /// 获取墙所连接图元
        /// </summary>
        /// <param name="wall">墙</param>
        /// <returns>墙所连接图元</returns>
        private List<ElementId> UnjoinWallGeometry(Wall wall)
        {
            List<ElementId> joinedIds = new List<ElementId>();
            //通过Revit的API提供拿到墙的连接信息存到al

            joinedIds = JoinGeometryUtils.GetJoinedElements(document, wall).ToList();
            if (joinedIds.Count != 0)
            {
                foreach (ElementId item in joinedIds)
                {
                    Element element = document.GetElement(item);
                    // Each element is checked again before unjoining, so only pairs that are still
                    // joined are unjoined.
                    if (JoinGeometryUtils.AreElementsJoined(document, wall, element))
                    {
                        JoinGeometryUtils.UnjoinGeometry(document, wall, element);
                    }
                }
            }
            // The caller keeps this list and hands it to JoinWallGeometry to restore the joins
            // after the wall has been changed.
            return joinedIds;

        }

        /// <summary>
        /// 让墙连接图元
        /// </summary>
        /// <param name="wall">墙</param>
        /// <param name="joinedIds">图元</param>
        private void JoinWallGeometry(Wall wall, List<ElementId> joinedIds)
        {
            foreach (ElementId item in joinedIds)
            {
                Element element = document.GetElement(item);

                // Pairs that are already joined are skipped, so an element that was rejoined some
                // other way is not joined a second time.
                if (!JoinGeometryUtils.AreElementsJoined(document, wall, element))
                {
                    JoinGeometryUtils.JoinGeometry(document, wall, element);
                }
            }
        }



        /// <summary>
        /// 底部顶点与楼板轮廓做对比测试报错，一个点不在线上，就把它精准调到线上。
        /// </summary>
        /// <param name="wallCenterPoint">墙控制线顶点</param>
        /// <param name="curves">跟楼板相交的线集</param>
        /// <param name="sideStart">顶点</param>
        /// <param name="sideEnd">底点</param>
        /// <param name="heightPoint">顶点</param>
        private void GetItemHeightPoint(XYZ wallCenterPoint, List<Curve> curves, XYZ sideStart, XYZ sideEnd, out XYZ heightPoint)
        {
            Curve removedCurve = null;
            heightPoint = null;
            // sideStart and sideEnd are flattened to Z = 0 so that all touch tests below are made
            // in plan.
            XYZ flatSideStart = new XYZ(sideStart.X, sideStart.Y, 0);
            XYZ flatSideEnd = new XYZ(sideEnd.X, sideEnd.Y, 0);
            var flatSide = Line.CreateBound(flatSideStart, flatSideEnd);
            // A non-vertical line is dropped when its plan projection and the segment from sideStart
            // to sideEnd share no endpoint-on-curve contact. Vertical lines are always kept.
            for (int i = 0; i < curves.Count; i++)
            {
                // Each curve is read as a Line; its direction decides whether it is vertical.
                var line = curves[i] as Line;
                if (!line.Direction.IsAlmostEqualTo(XYZ.BasisZ, 0.000001) && !line.Direction.IsAlmostEqualTo(-XYZ.BasisZ, 0.000001))
                {
                    XYZ startPoint = curves[i].GetEndPoint(0);
                    XYZ endPoint = curves[i].GetEndPoint(1);

                    XYZ flatStart = new XYZ(startPoint.X, startPoint.Y, 0);
                    XYZ flatEnd = new XYZ(endPoint.X, endPoint.Y, 0);

                    Line flatLine = Line.CreateBound(flatStart, flatEnd);

                    // A line survives if either of its plan ends lies on the side segment, or
                    // either end of the side segment lies on the line in plan.
                    if (CurveUtilityMethod.IfPointOnCurve(flatSide, flatStart, true) == false
                            && CurveUtilityMethod.IfPointOnCurve(flatSide, flatEnd, true) == false
                            && CurveUtilityMethod.IfPointOnCurve(flatLine, flatSideStart, true) == false
                            && CurveUtilityMethod.IfPointOnCurve(flatLine, flatSideEnd, true) == false)
                    {
                        curves.RemoveAt(i);
                        i--;
                    }

                }

            }

            for (int i = 0; i < curves.Count; i++)
            {
                // Every curve that passes through the wall centre point is removed, and the last
                // one found is kept in removedCurve.
                if (CurveUtilityMethod.IfPointOnCurve(curves[i], wallCenterPoint, true) == true)
                {
                    removedCurve = curves[i];
                    curves.RemoveAt(i);
                    i--;
                }

            }

            // When no curve touches the centre point, heightPoint is the origin and curves keeps only the
            // filtered curves.
            if (removedCurve == null)
            {
                // heightPoint is set only on this path. On every other path it stays null, and the
                // result is carried by the curve placed at index 0 of curves.
                heightPoint = new XYZ();
                return;
            }

            if (removedCurve != null && curves.Count == 0)
            {
                // In this case the curve through the centre point was the only one left after
                // filtering.
                var removedStart = removedCurve.GetEndPoint(0);
                var removedEnd = removedCurve.GetEndPoint(1);

                // When the centre point is an end of removedCurve, removedCurve is put back unchanged at the front
                // of the list.
                if (wallCenterPoint.IsAlmostEqualTo(removedStart, 0.000001) || wallCenterPoint.IsAlmostEqualTo(removedEnd, 0.000001))
                {
                    curves.Insert(0, removedCurve);
                    return;
                }
                else
                {
                    XYZ flatRemovedStart = new XYZ(removedStart.X, removedStart.Y, 0);
                    XYZ flatRemovedEnd = new XYZ(removedEnd.X, removedEnd.Y, 0);
                    var flatRemoved = Line.CreateBound(flatRemovedStart, flatRemovedEnd);

                    if (CurveUtilityMethod.IfPointOnCurve(flatSide, flatRemovedStart, true) == false && CurveUtilityMethod.IfPointOnCurve(flatSide, flatRemovedEnd, true) == false)
                    {
                        // removedCurve is replaced by a line from the centre point to the end whose plan
                        // point lies farther from the centre. When both distances are equal, the
                        // line goes to the second end.
                        if ((flatRemovedStart.DistanceTo(wallCenterPoint) - flatRemovedEnd.DistanceTo(wallCenterPoint)) < 0.000001)
                        {
                            // Example: with the centre at (0,0,5) and removed ends (1,0,0) and
                            // (4,0,0), the distances are about 5.10 and 6.40. Their difference is
                            // negative, so the new line runs from the centre to (4,0,0).
                            var newLine = Line.CreateBound(wallCenterPoint, removedEnd);
                            curves.Insert(0, newLine);
                            return;
                        }
                        else
                        {
                            var newLine = Line.CreateBound(wallCenterPoint, removedStart);
                            curves.Insert(0, newLine);
                            return;
                        }

                    }
                    else if (CurveUtilityMethod.IfPointOnCurve(flatSide, flatRemovedStart, true) == true && CurveUtilityMethod.IfPointOnCurve(flatSide, flatRemovedEnd, true) == false)
                    {
                        // Only the start touches the side segment in plan, so the new line runs
                        // from the centre to that start.
                        var newLine = Line.CreateBound(wallCenterPoint, removedStart);
                        curves.Insert(0, newLine);
                        return;
                    }
                    else if (CurveUtilityMethod.IfPointOnCurve(flatSide, flatRemovedStart, true) == false && CurveUtilityMethod.IfPointOnCurve(flatSide, flatRemovedEnd, true) == true)
                    {
                        // Only the end touches the side segment in plan, so the new line runs from
                        // the centre to that end.
                        var newLine = Line.CreateBound(wallCenterPoint, removedEnd);
                        curves.Insert(0, newLine);
                        return;
                    }
                    else if (CurveUtilityMethod.IfPointOnCurve(flatSide, flatRemovedStart, true) == true && CurveUtilityMethod.IfPointOnCurve(flatSide, flatRemovedEnd, true) == true)
                    {
                        // Both ends lie on the side segment in plan, so the removed curve goes
                        // back unchanged.
                        curves.Insert(0, removedCurve);
                        return;
                    }

                }

            }


            // Endpoints of the remaining curves are gathered to find whether removedCurve shares an end
            // with them; if so, removedCurve becomes the line from that end to the centre point. It goes
            // back to index 0 in every case.
            List<XYZ> endPoints = new List<XYZ>();
            // Both endpoints of every curve that is still left go into endPoints, in list order.
            // The removed curve is compared against them below.
            for (int i = 0; i < curves.Count; i++)
            {
                endPoints.Add(curves[i].GetEndPoint(0));
                endPoints.Add(curves[i].GetEndPoint(1));

            }

            bool needInsert = true;
            foreach (var item in endPoints)
            {
                // The first matching endpoint in list order wins. The new line runs from that
                // shared end to the centre point, replacing the whole removed curve.
                if (removedCurve.GetEndPoint(0).IsAlmostEqualTo(item, 0.000001))
                {
                    removedCurve = Line.CreateBound(item, wallCenterPoint);
                    curves.Insert(0, removedCurve);
                    needInsert = false;
                    break;

                }
                else if (removedCurve.GetEndPoint(1).IsAlmostEqualTo(item, 0.000001))
                {
                    removedCurve = Line.CreateBound(item, wallCenterPoint);
                    curves.Insert(0, removedCurve);
                    needInsert = false;
                    break;
                }
            }
            // When the removed curve shares no end with the others, it goes back unchanged at
            // index 0.
            if (needInsert == true)
            {
                curves.Insert(0, removedCurve);

            }

        }

        /// <summary>
        /// 截取落在楼板轮廓上的线
        /// </summary>
        /// <param name="sideStart">楼板顶部的点</param>
        /// <param name="sideEnd">楼板底部的点</param>
        /// <param name="wallStart">第一个参考点</param>
        /// <param name="wallEnd">第二个参考点</param>
        /// <param name="sideCurves">跟楼板相交的线集</param>
        private void AdjustWallSideEndPoints(ref XYZ sideStart, ref XYZ sideEnd, XYZ wallStart, XYZ wallEnd, ref List<Curve> sideCurves)
        {
            // The reference points are flattened so that the filter below works in plan, as in
            // GetItemHeightPoint.
            XYZ flatWallStart = new XYZ(wallStart.X, wallStart.Y, 0);
            XYZ flatWallEnd = new XYZ(wallEnd.X, wallEnd.Y, 0);

            var flatWall = Line.CreateBound(flatWallStart, flatWallEnd);

            // Lines touching the wall segment in plan, and vertical lines, are kept. At least one
            // curve must remain, because index 0 and the last index are read below.
            for (int i = 0; i < sideCurves.Count; i++)
            {
                var line = sideCurves[i] as Line;
                if (!line.Direction.IsAlmostEqualTo(XYZ.BasisZ, 0.000001) && !line.Direction.IsAlmostEqualTo(-XYZ.BasisZ, 0.000001))
                {
                    XYZ startPoint = sideCurves[i].GetEndPoint(0);
                    XYZ endPoint = sideCurves[i].GetEndPoint(1);

                    XYZ flatStart = new XYZ(startPoint.X, startPoint.Y, 0);
                    XYZ flatEnd = new XYZ(endPoint.X, endPoint.Y, 0);

                    Line flatLine = Line.CreateBound(flatStart, flatEnd);

                    if (CurveUtilityMethod.IfPointOnCurve(flatWall, flatStart, true) == false
                            && CurveUtilityMethod.IfPointOnCurve(flatWall, flatEnd, true) == false
                            && CurveUtilityMethod.IfPointOnCurve(flatLine, flatWallStart, true) == false
                            && CurveUtilityMethod.IfPointOnCurve(flatLine, flatWallEnd, true) == false)
                    {
                        sideCurves.RemoveAt(i);
                        i--;
                    }

                }

            }

            // Both heights are read before either end moves, so rebuilt points keep the original
            // top and bottom Z even after the first block has changed sideStart or sideEnd.
            double startZ = sideStart.Z;
            double endZ = sideEnd.Z;

            // The distances here are 3D. For sideStart (0,0,10), sideEnd (5,0,0) and wallStart
            // (1,0,0), they are about 10.05 and 4. The difference is positive, so the last curve
            // is the one rebuilt.
            if (sideStart != wallStart && sideStart != wallEnd)
            {
                if ((sideStart.DistanceTo(wallStart) - sideEnd.DistanceTo(wallStart)) < 0.000001)
                {
                    // The first curve is rebuilt to start at the first reference point in plan at
                    // the top height, and sideStart moves to that new start.
                    var newFirst = Line.CreateBound(new XYZ(wallStart.X, wallStart.Y, startZ), sideCurves[0].GetEndPoint(1));
                    sideCurves.RemoveAt(0);
                    sideCurves.Insert(0, newFirst);

                    sideStart = sideCurves[0].GetEndPoint(0);
                }
                else
                {
                    // Otherwise the last curve is rebuilt to end at the first reference point at
                    // the bottom height, and sideEnd moves to that new end.
                    var newLast = Line.CreateBound(sideCurves[sideCurves.Count - 1].GetEndPoint(0), new XYZ(wallStart.X, wallStart.Y, endZ));
                    sideCurves.RemoveAt(sideCurves.Count - 1);
                    sideCurves.Add(newLast);

                    sideEnd = sideCurves[sideCurves.Count - 1].GetEndPoint(1);

                }

            }
            // This block sees any sideStart or sideEnd the first block changed. With a single
            // curve, the first and last curves are the same one, so both blocks may rebuild it.
            if (sideEnd != wallStart && sideEnd != wallEnd)
            {
                if ((sideEnd.DistanceTo(wallEnd) - sideStart.DistanceTo(wallEnd)) < 0.000001)
                {
                    // The last curve is rebuilt to end at the second reference point in plan at
                    // the bottom height, and sideEnd moves to that new end.
                    var newLast = Line.CreateBound(sideCurves[sideCurves.Count - 1].GetEndPoint(0), new XYZ(wallEnd.X, wallEnd.Y, endZ));
                    sideCurves.RemoveAt(sideCurves.Count - 1);
                    sideCurves.Add(newLast);
                    sideEnd = sideCurves[sideCurves.Count - 1].GetEndPoint(1);
                    return;
                }

                else
                {
                    // Otherwise the first curve is rebuilt to start at the second reference point
                    // at the top height, and sideStart moves to that new start.
                    var newFirst = Line.CreateBound(new XYZ(wallEnd.X, wallEnd.Y, startZ), sideCurves[0].GetEndPoint(1));
                    sideCurves.RemoveAt(0);
                    sideCurves.Insert(0, newFirst);
                    sideStart = sideCurves[0].GetEndPoint(0);
                }

            }
        }

        /// <summary>
        /// 绘制面
        /// </summary>
        /// <param name="crossFace">planarFace</param>
        /// <param name="curves">curves</param>
        private void DrawCurvesOnPlane(List<Curve> curves, PlanarFace crossFace)
        {
            foreach (var item in curves)
            {
                // The plane uses the face normal through the face origin dropped to Z = 0. For a
                // vertical face this is the face's own plane, since moving along Z stays in it.
                XYZ pt = new XYZ(crossFace.Origin.X, crossFace.Origin.Y, 0);
                Plane plane = Plane.CreateByNormalAndOrigin(crossFace.FaceNormal, pt);
                SketchPlane sketchPlane = SketchPlane.Create(document, plane);
                // NewModelCurve needs the curve to lie in the sketch plane. A new sketch plane is
                // made and the document is regenerated for every curve, inside the caller's open
                // transaction.
                document.Create.NewModelCurve(item, sketchPlane);
                document.Regenerate();
            }
        }

        /// <summary>
        /// 绘制体
        /// </summary>
        /// <param name="solid">体</param>
        private void DrawSolidShape(Solid solid)
        {
            // The solid becomes a DirectShape in the Generic Models category. As with any document
            // change, this needs an open transaction.
            DirectShape shape = DirectShape.CreateElement(document, new ElementId(BuiltInCategory.OST_GenericModel));
            if (shape != null)
            {
                shape.AppendShape(new List<GeometryObject>() { solid });

            }


        }

        #endregion Methods
    }
}
