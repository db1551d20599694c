#pragma warning disable

using Autodesk.Revit.DB;
using System;
using System.Collections.Generic;
using System.Linq;

using WallCreateAndEdit.Assist;
using HYRevitCode.CurveUtility;
using HYArchMethodLibrary.Utils;
using System.Runtime.CompilerServices;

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
        [MethodImpl(MethodImplOptions.NoInlining)]
        private Curve GetLongestEdge(Element element)
        {
            Curve floorCurve = null;
            if (element is Floor)
            {
                foreach (var item in ((element as Floor).get_Geometry(GetOptions())))
                {
                    foreach (Edge item1 in (item as Solid).Edges)
                    {
                        Curve curve = item1.AsCurve();
                        if (floorCurve == null)
                        {
                            floorCurve = curve;
                        }
                        else if (curve.Length - floorCurve.Length > 1e-06)
                        {
                            floorCurve = curve;
                        }
                    }
                }
                return floorCurve;

            }
            else if (element is FootPrintRoof)//FootPrintRoof是屋顶，里头有屋顶类型FootPrint和形状图元ModelHardScape，屋顶的底不是一个面。，需特殊处理
            {
                var wj = element as FootPrintRoof;
                if (wj == null)
                {
                    return null;
                }

                foreach (var item in wj.get_Geometry(GetOptions()))
                {
                    foreach (Edge item1 in (item as Solid).Edges)
                    {
                        Curve curve = item1.AsCurve();
                        if (floorCurve == null)
                        {
                            floorCurve = curve;
                        }
                        else if (curve.Length - floorCurve.Length > 1e-06)
                        {
                            floorCurve = curve;
                        }
                    }
                }
                return floorCurve;


            }
            else if (element is FamilyInstance)
            {
                var fi = element as FamilyInstance;
                if (fi == null)
                {
                    return null;
                }
                // Family instances are read at Fine detail with references computed, while floors
                // and roofs use the shared options from GetOptions.
                Options options = commandData.Application.Application.Create.NewGeometryOptions();
                options.DetailLevel = ViewDetailLevel.Fine;
                options.ComputeReferences = true;
                List<Solid> solids = new List<Solid>();
                GeometryElement ele = fi.get_Geometry(options);
                if (null == ele) return null;
                foreach (var item in RevitVersionFuncs.GetGeometryObjectArray(ele))
                {
                    // Only solids with positive volume count, because zero-volume solids carry
                    // stray edges that would distort the longest-edge search.
                    if (item.GetType() == typeof(Solid))
                    {
                        var itemSolid = item as Solid;
                        if (itemSolid != null && HYArchMethodLibrary.Utils.Geometry.GreaterThan(itemSolid.Volume, 0))
                        {
                            solids.Add(itemSolid);
                            continue;
                        }
                    }
                    // Family geometry is usually nested in an instance, so one level of instance
                    // geometry is opened in world coordinates.
                    var gi = item as GeometryInstance;
                    if (null == gi) continue;
                    foreach (var item1 in RevitVersionFuncs.GetGeometryObjectArray(gi.GetInstanceGeometry()))
                    {
                        var sodid = item1 as Solid;
                        if (sodid != null && HYArchMethodLibrary.Utils.Geometry.GreaterThan(sodid.Volume, 0)) solids.Add(sodid);
                    }
                }
                foreach (var item in solids)
                {
                    foreach (Edge item1 in item.Edges)
                    {
                        Curve curve = item1.AsCurve();
                        if (floorCurve == null)
                        {
                            floorCurve = curve;
                        }
                        else if (curve.Length - floorCurve.Length > 1e-06)
                        {
                            floorCurve = curve;
                        }
                    }
                }
                return floorCurve;
            }

            return null;
        }

        /// <summary>
        /// 求落在底部的线集的顶部/底部顶点
        /// </summary>
        /// <param name="ales">线集</param>
        /// <param name="type">类型，为0时，求得的是线集中Z最小的顶点，为1时返回的是Z最大的点</param>
        /// <returns>顶点</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private XYZ GetLowestOrHighestPoint(List<Curve> ales, int type)
        {
            // Any type other than 0 or 1, or no curve at all (the element does not meet the wall
            // face), gives the origin point, not null, as FindTopAndBottomPointofElement gives for
            // other elements; callers cannot tell it apart from a real point at the origin.
            if ((type != 0 && type != 1) || ales.Count == 0)
            {
                return new XYZ();
            }
            XYZ dtop = null;
            XYZ dlow = null;

            // Curves are tessellated so that the highest or lowest point can lie inside a curved
            // intersection, not only at its ends.
            List<XYZ> LXYZ = new List<XYZ>();

            foreach (Curve item in ales)
            {
                foreach (var item1 in item.Tessellate())
                {
                    LXYZ.Add(item1);
                }
            }
            foreach (var item in LXYZ)
            {
                if (dlow == null)
                {
                    dlow = item;
                }
                else if (item.Z - dlow.Z < 1e-06)
                {
                    dlow = item;
                }
            }

            foreach (var item in LXYZ)
            {
                if (dtop == null)
                {
                    dtop = item;
                }
                else if (item.Z - dtop.Z > 1e-06)
                {
                    dtop = item;
                }
            }

            if (type == 0)
            {
                return dlow;
            }
            else
            {
                return dtop;
            }
        }

        /// <summary>
        /// 求与对的3个点（一个两个顶底的中间顶点和两个顶底端点）
        /// </summary>
        /// <param name="element">楼板</param>
        /// <param name="planarFace">跟它求交的面</param>
        /// <param name="fromXYZ">顶点</param>
        /// <param name="endXYZ">底点</param>
        /// <param name="midXYZ">中间点</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void FindTopAndBottomPointofElement(Element element, PlanarFace planarFace, out XYZ fromXYZ, out XYZ endXYZ, out XYZ midXYZ)
        {
            try
            {
                fromXYZ = new XYZ();
                endXYZ = new XYZ();
                midXYZ = new XYZ();
                // For any other element type all three points stay at the origin.
                if (!(element is Floor) && !(element is FamilyInstance) && (!(element is FootPrintRoof)))
                {
                    return;
                }

                List<Face> topface = new List<Face>();
                List<Face> botface = new List<Face>();
                List<Curve> findCurves = new List<Curve>();


                if (element is Floor)
                {
                    Floor floor = element as Floor;

                    Curve floorCurve = GetLongestEdge(floor);

                    Solid solid = null;
                    Solid solid1 = null;
                    topface = GetFloorFaces(floor, 0, out solid);
                    botface = GetFloorFaces(floor, 1, out solid1);

                    double height = 300000;
                    // When an upper profile is set, the floor solid is cut by a prism 300000 feet
                    // high that is extruded upward from it. Its faces then replace the plain top
                    // faces, but only when the cut finds some.
                    if (upwardProbeLoops != null)
                    {
                        Solid solid2 = GeometryCreationUtilities.CreateExtrusionGeometry(upwardProbeLoops, new XYZ(0, 0, 1), height);
                        var tp = GetIntersectSideFaces(solid, solid2, 1);
                        if (tp.Count != 0)
                        {
                            topface = GetIntersectSideFaces(solid, solid2, 1);
                        }
                    }
                    // When a lower profile is set, the same cut is made downward, and the bottom
                    // faces are replaced in the same way.
                    if (downwardProbeLoops != null)
                    {
                        Solid solid3 = GeometryCreationUtilities.CreateExtrusionGeometry(downwardProbeLoops, new XYZ(0, 0, -1), height);
                        var tp = GetIntersectSideFaces(solid, solid3, 0);
                        if (tp.Count != 0)
                        {
                            botface = GetIntersectSideFaces(solid, solid3, 0);
                        }
                    }



                    foreach (Face item in botface)
                    {
                        Curve curve = null;
                        // Only true intersections are kept; faces parallel to or apart from the
                        // wall plane add no curve.
                        if (planarFace.Intersect(item, out curve) == FaceIntersectionFaceResult.Intersecting)
                        {
                            findCurves.Add(curve);
                        }
                    }
                    foreach (Face item in topface)
                    {
                        Curve curve = null;
                        if (planarFace.Intersect(item, out curve) == FaceIntersectionFaceResult.Intersecting)
                        {
                            findCurves.Add(curve);
                        }
                    }
                    fromXYZ = GetLowestOrHighestPoint(findCurves, 1);
                    endXYZ = GetLowestOrHighestPoint(findCurves, 0);
                    // The middle point takes X and Y from the top point and only Z from halfway
                    // between the two, e.g. top Z 10 and bottom Z 4 give middle Z 7 under the top
                    // point.
                    midXYZ = new XYZ(fromXYZ.X, fromXYZ.Y, (fromXYZ.Z - endXYZ.Z) / 2 + endXYZ.Z);

                }
                else if (element is FamilyInstance)
                {
                    FamilyInstance fi = element as FamilyInstance;
                    Curve floorCurve = GetLongestEdge(fi);

                    Solid solid = null;
                    Solid solid1 = null;
                    topface = GetFamilyInstanceFaces(fi, 0, out solid);
                    botface = GetFamilyInstanceFaces(fi, 1, out solid1);

                    foreach (Face item in botface)
                    {
                        Curve curve = null;
                        if (planarFace.Intersect(item, out curve) == FaceIntersectionFaceResult.Intersecting)
                        {
                            findCurves.Add(curve);
                        }
                    }
                    foreach (Face item in topface)
                    {
                        Curve curve = null;
                        if (planarFace.Intersect(item, out curve) == FaceIntersectionFaceResult.Intersecting)
                        {
                            findCurves.Add(curve);
                        }
                    }
                    fromXYZ = GetLowestOrHighestPoint(findCurves, 1);
                    endXYZ = GetLowestOrHighestPoint(findCurves, 0);
                    midXYZ = new XYZ(fromXYZ.X, fromXYZ.Y, (fromXYZ.Z - endXYZ.Z) / 2 + endXYZ.Z);

                }
                else if (element is FootPrintRoof)
                {
                    //屋顶

                    var fr = element as FootPrintRoof;

                    Curve floorCurve = GetLongestEdge(fr);

                    Solid solid = null;
                    Solid solid1 = null;
                    topface = GetGeometryFacesWithZDirection(fr, 0, out solid);
                    botface = GetGeometryFacesWithZDirection(fr, 1, out solid1);

                    foreach (Face item in botface)
                    {
                        Curve curve = null;
                        if (planarFace.Intersect(item, out curve) == FaceIntersectionFaceResult.Intersecting)
                        {
                            findCurves.Add(curve);
                        }
                    }
                    foreach (Face item in topface)
                    {
                        Curve curve = null;
                        if (planarFace.Intersect(item, out curve) == FaceIntersectionFaceResult.Intersecting)
                        {
                            findCurves.Add(curve);
                        }
                    }

                    // For roofs, the intersection curves are adjusted against the longest roof
                    // edge before the points are read, because a roof bottom is not a single face.
                    TrimIntersectLines(ref findCurves, floorCurve, element, pointStart, pointEnd);
                    fromXYZ = GetLowestOrHighestPoint(findCurves, 1);
                    endXYZ = GetLowestOrHighestPoint(findCurves, 0);
                    midXYZ = new XYZ(fromXYZ.X, fromXYZ.Y, (fromXYZ.Z - endXYZ.Z) / 2 + endXYZ.Z);



                }

            }
            catch (Exception)
            {
                // The bare throw rethrows with the original stack trace.
                throw;
            }
        }

        /// <summary>
        /// 判断墙的哪一段没有拖拉控制点，让墙不能去拖
        /// </summary>
        /// <param name="wall">墙</param>
        /// <returns>0左-1右-2全</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private int DisallowWallJoins(Wall wall)
        {
            int wallType = -1;
            if (WallUtils.IsWallJoinAllowedAtEnd(wall, 0) && !WallUtils.IsWallJoinAllowedAtEnd(wall, 1))
            {
                // Disallowing joins at an end removes its drag control and frees the wall from its
                // neighbour while it is moved.
                WallUtils.DisallowWallJoinAtEnd(wall, 0);
                wallType = 0;
                return wallType;
            }
            else if (WallUtils.IsWallJoinAllowedAtEnd(wall, 1) && !WallUtils.IsWallJoinAllowedAtEnd(wall, 0))
            {
                WallUtils.DisallowWallJoinAtEnd(wall, 1);
                wallType = 1;
                return wallType;
            }
            else if (WallUtils.IsWallJoinAllowedAtEnd(wall, 1) && WallUtils.IsWallJoinAllowedAtEnd(wall, 0))
            {
                WallUtils.DisallowWallJoinAtEnd(wall, 0);
                WallUtils.DisallowWallJoinAtEnd(wall, 1);
                wallType = 2;
                return wallType;
            }
            return wallType;
        }

        /// <summary>
        /// 让c的点不能拖拉，内部调用设置墙允许拖拉
        /// </summary>
        /// <param name="wall">墙</param>
        /// <param name="joinType">值（0左-1右-2全）</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void AllowWallJoins(Wall wall, int joinType)
        {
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
        [MethodImpl(MethodImplOptions.NoInlining)]
        private List<ElementId> UnjoinWallGeometry(Wall wall)
        {
            List<ElementId> al = new List<ElementId>();
            //通过Revit的API提供拿到墙的连接信息存到al

            al = JoinGeometryUtils.GetJoinedElements(document, wall).ToList();
            if (al.Count != 0)
            {
                foreach (ElementId item in al)
                {
                    Element element = document.GetElement((ElementId)item);
                    // The join is checked first, because unjoining a pair that is not joined
                    // raises an error in the Revit API.
                    if (JoinGeometryUtils.AreElementsJoined(document, (Element)wall, element))
                    {
                        JoinGeometryUtils.UnjoinGeometry(document, (Element)wall, element);
                    }
                }
            }
            return al;

        }

        /// <summary>
        /// 让墙连接图元
        /// </summary>
        /// <param name="wall">墙</param>
        /// <param name="al">图元</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void JoinWallGeometry(Wall wall, List<ElementId> al)
        {
            foreach (ElementId item in al)
            {
                Element element = document.GetElement((ElementId)item);

                // Elements that are already joined are skipped, because JoinGeometry raises an
                // error on a pair that is already joined.
                if (!JoinGeometryUtils.AreElementsJoined(document, (Element)wall, element))
                {
                    JoinGeometryUtils.JoinGeometry(document, (Element)wall, element);
                }
            }
        }



        /// <summary>
        /// 底部顶点与楼板轮廓做对比测试报错，一个点不在线上，就把它精准调到线上。
        /// </summary>
        /// <param name="wallCenterPoint">墙控制线顶点</param>
        /// <param name="ali">跟楼板相交的线集</param>
        /// <param name="fromXYZ">顶点</param>
        /// <param name="endXYZ">底点</param>
        /// <param name="zf">顶点</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void GetItemHeightPoint(XYZ wallCenterPoint, List<Curve> ali, XYZ fromXYZ, XYZ endXYZ, out XYZ zf)
        {
            Curve del = null;
            zf = null;
            XYZ f2 = new XYZ(fromXYZ.X, fromXYZ.Y, 0);
            XYZ e2 = new XYZ(endXYZ.X, endXYZ.Y, 0);
            var line2 = Line.CreateBound(f2, e2);
            // A non-vertical line is dropped when its plan projection and the segment from fromXYZ
            // to endXYZ share no endpoint-on-curve contact. Vertical lines are always kept.
            for (int i = 0; i < ali.Count; i++)
            {
                var ht = ali[i] as Line;
                if (!ht.Direction.IsAlmostEqualTo(XYZ.BasisZ, 0.000001) && !ht.Direction.IsAlmostEqualTo(-XYZ.BasisZ, 0.000001))
                {
                    XYZ startPoint = ali[i].GetEndPoint(0);
                    XYZ endPoint = ali[i].GetEndPoint(1);

                    XYZ flatStart = new XYZ(startPoint.X, startPoint.Y, 0);
                    XYZ flatEnd = new XYZ(endPoint.X, endPoint.Y, 0);

                    Line al = Line.CreateBound(flatStart, flatEnd);

                    if (CurveUtilityMethod.IfPointOnCurve(line2, flatStart, true) == false
                            && CurveUtilityMethod.IfPointOnCurve(line2, flatEnd, true) == false
                            && CurveUtilityMethod.IfPointOnCurve(al, f2, true) == false
                            && CurveUtilityMethod.IfPointOnCurve(al, e2, true) == false)
                    {
                        ali.RemoveAt(i);
                        // The index steps back after a removal so that the element shifted into
                        // this slot is not skipped.
                        i--;
                    }

                }

            }

            for (int i = 0; i < ali.Count; i++)
            {
                // Every curve that passes through the wall centre point is removed, and the last
                // one found is kept in del.
                if (CurveUtilityMethod.IfPointOnCurve(ali[i], wallCenterPoint, true) == true)
                {
                    del = ali[i];
                    ali.RemoveAt(i);
                    i--;
                }

            }

            // When no curve touches the centre point, zf is the origin and ali keeps only the
            // filtered curves.
            if (del == null)
            {
                zf = new XYZ();
                return;
            }

            if (del != null && ali.Count == 0)
            {
                var pf = del.GetEndPoint(0);
                var ef = del.GetEndPoint(1);

                // When the centre point is an end of del, del is put back unchanged at the front
                // of the list.
                if (wallCenterPoint.IsAlmostEqualTo(pf, 0.000001) || wallCenterPoint.IsAlmostEqualTo(ef, 0.000001))
                {
                    ali.Insert(0, del);
                    return;
                }
                else
                {
                    XYZ p2 = new XYZ(pf.X, pf.Y, 0);
                    XYZ e3 = new XYZ(ef.X, ef.Y, 0);
                    var li = Line.CreateBound(p2, e3);

                    if (CurveUtilityMethod.IfPointOnCurve(line2, p2, true) == false && CurveUtilityMethod.IfPointOnCurve(line2, e3, true) == false)
                    {
                        // del is replaced by a line from the centre point to the end whose plan
                        // point lies farther from the centre. When both distances are equal, the
                        // line goes to the second end.
                        if ((p2.DistanceTo(wallCenterPoint) - e3.DistanceTo(wallCenterPoint)) < 0.000001)
                        {
                            var add = Line.CreateBound(wallCenterPoint, ef);
                            ali.Insert(0, add);
                            return;
                        }
                        else
                        {
                            var add = Line.CreateBound(wallCenterPoint, pf);
                            ali.Insert(0, add);
                            return;
                        }

                    }
                    else if (CurveUtilityMethod.IfPointOnCurve(line2, p2, true) == true && CurveUtilityMethod.IfPointOnCurve(line2, e3, true) == false)
                    {
                        var add = Line.CreateBound(wallCenterPoint, pf);
                        ali.Insert(0, add);
                        return;
                    }
                    else if (CurveUtilityMethod.IfPointOnCurve(line2, p2, true) == false && CurveUtilityMethod.IfPointOnCurve(line2, e3, true) == true)
                    {
                        var add = Line.CreateBound(wallCenterPoint, ef);
                        ali.Insert(0, add);
                        return;
                    }
                    else if (CurveUtilityMethod.IfPointOnCurve(line2, p2, true) == true && CurveUtilityMethod.IfPointOnCurve(line2, e3, true) == true)
                    {
                        ali.Insert(0, del);
                        return;
                    }

                }

            }


            // Endpoints of the remaining curves are gathered to find whether del shares an end
            // with them; if so, del becomes the line from that end to the centre point. It goes
            // back to index 0 in every case.
            List<XYZ> l1 = new List<XYZ>();
            for (int i = 0; i < ali.Count; i++)
            {
                l1.Add(ali[i].GetEndPoint(0));
                l1.Add(ali[i].GetEndPoint(1));

            }

            bool needInsert = true;
            foreach (var item in l1)
            {
                if (del.GetEndPoint(0).IsAlmostEqualTo(item, 0.000001))
                {
                    del = Line.CreateBound(item, wallCenterPoint);
                    ali.Insert(0, del);
                    needInsert = false;
                    break;

                }
                else if (del.GetEndPoint(1).IsAlmostEqualTo(item, 0.000001))
                {
                    del = Line.CreateBound(item, wallCenterPoint);
                    ali.Insert(0, del);
                    needInsert = false;
                    break;
                }
            }
            if (needInsert == true)
            {
                ali.Insert(0, del);

            }

        }

        /// <summary>
        /// 截取落在楼板轮廓上的线
        /// </summary>
        /// <param name="dingPoint">楼板顶部的点</param>
        /// <param name="dinPoint">楼板底部的点</param>
        /// <param name="dinPointx">第一个参考点</param>
        /// <param name="dingPointx">第二个参考点</param>
        /// <param name="findCurves">跟楼板相交的线集</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void AdjustWallSideEndPoints(ref XYZ dingPoint, ref XYZ dinPoint, XYZ dinPointx, XYZ dingPointx, ref List<Curve> findCurves)
        {
            XYZ f2 = new XYZ(dinPointx.X, dinPointx.Y, 0);
            XYZ e2 = new XYZ(dingPointx.X, dingPointx.Y, 0);

            var line2 = Line.CreateBound(f2, e2);

            for (int i = 0; i < findCurves.Count; i++)
            {
                var ht = findCurves[i] as Line;
                if (!ht.Direction.IsAlmostEqualTo(XYZ.BasisZ, 0.000001) && !ht.Direction.IsAlmostEqualTo(-XYZ.BasisZ, 0.000001))
                {
                    XYZ startPoint = findCurves[i].GetEndPoint(0);
                    XYZ endPoint = findCurves[i].GetEndPoint(1);

                    XYZ flatStart = new XYZ(startPoint.X, startPoint.Y, 0);
                    XYZ flatEnd = new XYZ(endPoint.X, endPoint.Y, 0);

                    Line al = Line.CreateBound(flatStart, flatEnd);

                    if (CurveUtilityMethod.IfPointOnCurve(line2, flatStart, true) == false
                            && CurveUtilityMethod.IfPointOnCurve(line2, flatEnd, true) == false
                            && CurveUtilityMethod.IfPointOnCurve(al, f2, true) == false
                            && CurveUtilityMethod.IfPointOnCurve(al, e2, true) == false)
                    {
                        findCurves.RemoveAt(i);
                        i--;
                    }

                }

            }

            // The top and bottom heights are captured before any curve is replaced, so each
            // rebuilt line keeps the original Z values.
            double zDingBest = dingPoint.Z;
            double zDinBest = dinPoint.Z;

            // These are reference comparisons of XYZ instances, not coordinate checks, so an equal
            // point held in another object still counts as different.
            if ((object)dingPoint != dinPointx && (object)dingPoint != dingPointx)
            {
                if ((dingPoint.DistanceTo(dinPointx) - dinPoint.DistanceTo(dinPointx)) < 0.000001)
                {
                    // The first curve is rebuilt to start at the first reference point in plan at
                    // the top height, and dingPoint moves to that new start.
                    var add = Line.CreateBound(new XYZ(dinPointx.X, dinPointx.Y, zDingBest), findCurves[0].GetEndPoint(1));
                    findCurves.RemoveAt(0);
                    findCurves.Insert(0, add);

                    dingPoint = findCurves[0].GetEndPoint(0);
                }
                else
                {
                    // Otherwise the last curve is rebuilt to end at the first reference point at
                    // the bottom height, and dinPoint moves to that new end.
                    var minAdd = Line.CreateBound(findCurves[findCurves.Count - 1].GetEndPoint(0), new XYZ(dinPointx.X, dinPointx.Y, zDinBest));
                    findCurves.RemoveAt(findCurves.Count - 1);
                    findCurves.Add(minAdd);

                    dinPoint = findCurves[findCurves.Count - 1].GetEndPoint(1);

                }

            }
            if ((object)dinPoint != dinPointx && (object)dinPoint != dingPointx)
            {
                // The bottom end is then matched against the second reference point in the same
                // way; when the last curve is rebuilt, the method returns without changing the
                // first.
                if ((dinPoint.DistanceTo(dingPointx) - dingPoint.DistanceTo(dingPointx)) < 0.000001)
                {
                    var minAdd = Line.CreateBound(findCurves[findCurves.Count - 1].GetEndPoint(0), new XYZ(dingPointx.X, dingPointx.Y, zDinBest));
                    findCurves.RemoveAt(findCurves.Count - 1);
                    findCurves.Add(minAdd);
                    dinPoint = findCurves[findCurves.Count - 1].GetEndPoint(1);
                    return;
                }

                else
                {
                    var add = Line.CreateBound(new XYZ(dingPointx.X, dingPointx.Y, zDingBest), findCurves[0].GetEndPoint(1));
                    findCurves.RemoveAt(0);
                    findCurves.Insert(0, add);
                    dingPoint = findCurves[0].GetEndPoint(0);
                }

            }
        }

        /// <summary>
        /// 绘制面
        /// </summary>
        /// <param name="crossFace">planarFace</param>
        /// <param name="findCurves">findCurves</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void DrawCurvesOnPlane(List<Curve> findCurves, PlanarFace crossFace)
        {
            foreach (var item in findCurves)
            {
                // The sketch plane keeps the face normal but moves its origin to Z 0 in plan. A
                // new sketch plane is created for every curve.
                XYZ pt = new XYZ(crossFace.Origin.X, crossFace.Origin.Y, 0);
                Plane plane = Plane.CreateByNormalAndOrigin(crossFace.FaceNormal, pt);
                SketchPlane sketchPlane = SketchPlane.Create(document, plane);
                document.Create.NewModelCurve(item, sketchPlane);
                // Regenerating after each curve makes every helper curve appear at once. Like the
                // other model changes here, it needs an open transaction.
                document.Regenerate();
            }
        }

        /// <summary>
        /// 绘制体
        /// </summary>
        /// <param name="solid">体</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void DrawSolidShape(Solid solid)
        {
            // The checking solid is added as a DirectShape in the Generic Models category.
            // DirectShape creation also needs an open transaction.
            DirectShape dsc = DirectShape.CreateElement(document, new ElementId(BuiltInCategory.OST_GenericModel));
            if (dsc != null)
            {
                dsc.AppendShape(new List<GeometryObject>() { solid });

            }


        }

        #endregion Methods
    }
}
