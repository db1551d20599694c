/*
 * Derives alignment geometry from Revit elements: a wall's face outline as a chain of lines moved
 * half a thickness into the wall, in-place trimming and extending of consecutive curves, and
 * upward or downward faces and extreme points of floors and family instances. The two wall-outline
 * methods delete hosted elements inside a sub-transaction and read straight edges from the face
 * that GetLargestPlanarFace picks on the solid from GetWallMaxSolid. They then roll back and order
 * the edges into a chain with ConnectCurves. TrimCurvesAtIntersections and AdjustLoopEnds rewrite
 * a caller's curve list in place. The face and extreme-point methods take a 0/1 direction flag,
 * and several of them return the origin as their not-found value.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using WallCreateAndEdit.Assist;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using HYArchMethodLibrary;
using HYRGeometry;

namespace WallCreateAndEdit.WallAlignsBeamAndFloor.Managers
{
    /// <summary>
    /// 构件定位操作类
    /// </summary>
    public partial class AlignsManager
    {
        /// <summary>
        /// 布局处理
        /// </summary>
        /// <param name="curves"></param>
        void TrimCurvesAtIntersections(ref List<Curve> curves)
        {
            // Walks each adjacent pair (i, i+1) in order. Replacements are written back into the
            // list, so the rebuilt curve i+1 of one step becomes curve0 of the next. The list
            // length never changes, and a list of zero or one curve is left untouched.
            for (var i = 0; i < curves.Count - 1; i++)
            {
                var curve0 = curves[i];
                var start0 = curve0.GetEndPoint(0);
                var end0 = curve0.GetEndPoint(1);
                // Only lines have a direction. For any other curve type this stays the zero
                // vector, so the extension further down leaves that curve's end where it is.
                var direction0 = new XYZ();
                if (curve0 is Line)
                    direction0 = (curve0 as Line).Direction;
                var curve1 = curves[i + 1];
                var start1 = curve1.GetEndPoint(0);
                var end1 = curve1.GetEndPoint(1);
                var direction1 = new XYZ();
                if (curve1 is Line)
                    direction1 = (curve1 as Line).Direction;
                IntersectionResultArray results = null;
                // Pairs that already meet end to start, within 1e-6, are skipped. Only gaps or
                // crossings between consecutive curves are reworked.
                if (!end0.IsAlmostEqualTo(start1, 1e-6))
                {
                    // Any result other than Disjoint counts as touching. If the result array still
                    // comes back null, the pair is left as it is.
                    if (curve0.Intersect(curve1, out results) != SetComparisonResult.Disjoint)
                    {
                        if (results != null)
                        {
                            // Only the first intersection is used. Both curves are rebuilt as
                            // straight lines: curve i from its own start to the point, and curve
                            // i+1 from the point to its own end, so an arc in the pair becomes a
                            // chord. Example: (0,0)-(10,0) and (8,-2)-(8,5) cross at (8,0), giving
                            // (0,0)-(8,0) and (8,0)-(8,5).
                            var point = results[0].XYZPoint;
                            var curve0n = Line.CreateBound(start0, point);
                            var curve1n = Line.CreateBound(point, end1);
                            // RemoveAt followed by Insert at the same index replaces the element
                            // without shifting the other curves.
                            curves.RemoveAt(i);
                            curves.Insert(i, curve0n);
                            curves.RemoveAt(i + 1);
                            curves.Insert(i + 1, curve1n);
                        }

                    }
                    else
                    {
                        // When the curves don't touch, curve i is extended 5000 units past its end
                        // and curve i+1 5000 units back before its start, and the two long lines
                        // are intersected instead. Example: (0,0)-(8,0) and (10,2)-(10,5) meet on
                        // the extensions at (10,0), giving (0,0)-(10,0) and (10,0)-(10,5).
                        curve0 = Line.CreateBound(start0, end0 + direction0 * 5000);
                        curve1 = Line.CreateBound(start1 - direction1 * 5000, end1);
                        IntersectionResultArray retryResults = null;
                        // If even the extended lines miss, as parallel lines do, the pair stays
                        // unchanged.
                        if (curve0.Intersect(curve1, out retryResults) != SetComparisonResult.Disjoint && (retryResults != null))
                        {
                            var point = retryResults[0].XYZPoint;
                            var curve0n = Line.CreateBound(start0, point);
                            var curve1n = Line.CreateBound(point, end1);
                            curves.RemoveAt(i);
                            curves.Insert(i, curve0n);
                            curves.RemoveAt(i + 1);
                            curves.Insert(i + 1, curve1n);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 回路处理
        /// </summary>
        /// <param name="curves"></param>
        /// <param name="point"></param>
        void AdjustLoopEnds(ref List<Curve> curves, XYZ point)
        {
            // The list must not be empty. The point is snapped onto whichever end of the chain
            // lies nearer: the first curve's start or the last curve's end.
            var start = curves[0].GetEndPoint(0);
            var end = curves[curves.Count - 1].GetEndPoint(1);
            // This is a signed difference, so a tie, or a start that is up to 1e-6 farther, goes
            // to the start. Example: a point 2 from the start and 5 from the end gives 2 - 5 = -3,
            // so the first curve is rebuilt.
            if (point.DistanceTo(start) - point.DistanceTo(end) < 1e-6)
            {
                // The first curve becomes a straight line from the point to its original end, so
                // the chain starts exactly at the point. An arc here becomes a line.
                var curve = Line.CreateBound(point, curves[0].GetEndPoint(1));
                curves.RemoveAt(0);
                curves.Insert(0, curve);
            }
            else
            {
                // Otherwise the last curve keeps its start and is redrawn as a line ending at the
                // point.
                var curve = Line.CreateBound(curves[curves.Count - 1].GetEndPoint(0), point);
                curves.RemoveAt(curves.Count - 1);
                curves.Add(curve);
            }
        }

        /// <summary>
        /// 以边界面贴靠
        /// </summary>
        /// <param name="wall"></param>
        List<Curve> GetBoundaryFaceCurves(Wall wall)//以边界面贴靠
        {
            // The hosted elements are deleted inside a sub-transaction so the wall's solid is read without them.
            // The sub-transaction is rolled back once the edges are collected (or when a failure
            // leaves the method), so the deletion never reaches the document.
            using var sub = new SubTransaction(document);
            sub.Start();
            var hostedIds = GetHostedElementIds(wall);
            document.Delete(hostedIds);
            try
            {
                // Regeneration failures are ignored here, so the geometry read next may not
                // reflect the deleted hosted elements. The draw-line variant does not catch them.
                document.Regenerate();
            }
            catch (Exception)
            {
            }
            // The face normal is normalised because it serves further down as a unit offset
            // direction.
            var solid = GetWallMaxSolid(wall);
            var face = GetLargestPlanarFace(solid);
            var normal = face.FaceNormal.Normalize();
            List<Curve> curves = new List<Curve>();
            // This holds the upward vertical edge that fixes where the chain begins.
            Line anchorEdge = null;
            foreach (EdgeArray array in face.EdgeLoops)
            {
                foreach (Edge edge in array)
                {
                    // Only straight edges are kept, so arcs and other curved edges of the face
                    // never reach the outline.
                    if (edge.AsCurve() is Line)
                    {
                        var line = edge.AsCurve() as Line;
                        // Edges running straight up become anchor candidates and edges running
                        // straight down are dropped, so vertical sides never enter the chain.
                        // Every other line, horizontal or sloped, is collected. The longest upward
                        // edge wins, and on equal length the first one found stays.
                        if (line.Direction.IsAlmostEqualTo(XYZ.BasisZ, 1e-6))
                        {
                            if (anchorEdge == null)
                                anchorEdge = line;
                            if (line.Length > anchorEdge.Length)
                                anchorEdge = line;
                        }
                        else if (!line.Direction.IsAlmostEqualTo(-XYZ.BasisZ, 1e-6))
                        {
                            curves.Add(line);
                        }
                    }
                }
            }
            // Rolling back restores the hosted elements. Only the curves already copied out of the face are
            // used after this point.
            sub.RollBack();
            var chain = new List<Curve>();
            for (var i = 0; i < curves.Count; i++)
            {
                // The face needs at least one upward vertical line edge, since anchorEdge is
                // dereferenced here. The chain starts at the curve touching the top end of that
                // edge. It is reversed when needed so the chain runs away from that point.
                if (curves[i].GetEndPoint(0).IsAlmostEqualTo(anchorEdge.GetEndPoint(1)))
                {
                    // Removing the matched curve before ConnectCurves stops it from being chained
                    // twice. If no curve touches the anchor point, the chain stays empty and the
                    // method returns an empty list.
                    chain.Add(curves[i]);
                    curves.Remove(curves[i]);
                    break;
                }
                if (curves[i].GetEndPoint(1).IsAlmostEqualTo(anchorEdge.GetEndPoint(1)))
                {
                    chain.Add(curves[i].CreateReversed());
                    curves.Remove(curves[i]);
                    break;
                }
            }
            // ConnectCurves extends the chain end to start from the remaining curves and removes
            // them from the list. Curves that never connect to the chain are left out of the
            // result.
            chain = ConnectCurves(chain, curves);
            var centredCurves = new List<Curve>();
            for (var i = 0; i < chain.Count; i++)
            {
                // Both end points are shifted half the wall width against the face normal. Face
                // normals point out of the solid, so this moves the outline half a thickness into
                // the wall. Example: width 0.6 and normal (0,1,0) move a point at Y = 2 to Y =
                // 1.7.
                var p1 = chain[i].GetEndPoint(0) - normal * wall.Width / 2;
                var p2 = chain[i].GetEndPoint(1) - normal * wall.Width / 2;
                var curve = Line.CreateBound(p1, p2);
                centredCurves.Add(curve);
            }
            return centredCurves;
        }

        /// <summary>
        /// 以绘制线贴靠(顶面）
        /// </summary>
        /// <param name="wall"></param>
        List<Curve> GetDrawLineCurves(Wall wall)
        {
            // This runs like GetBoundaryFaceCurves with two differences: the anchor is the lowest
            // upward edge, and the chain starts at that edge's bottom end rather than the top of
            // the longest one.
            using var sub = new SubTransaction(document);
            sub.Start();
            var hostedIds = GetHostedElementIds(wall);
            document.Delete(hostedIds);
            // Unlike the boundary-face variant, an exception thrown by Regenerate is not caught
            // here and leaves the method.
            document.Regenerate();
            var solid = GetWallMaxSolid(wall);
            var face = GetLargestPlanarFace(solid);
            var normal = face.FaceNormal.Normalize();
            List<Curve> curves = new List<Curve>();
            Line anchorEdge = null;
            foreach (EdgeArray array in face.EdgeLoops)
            {
                foreach (Edge edge in array)
                {
                    if (edge.AsCurve() is Line)
                    {
                        var line = edge.AsCurve() as Line;
                        if (line.Direction.IsAlmostEqualTo(XYZ.BasisZ, 1e-6))
                        {
                            if (anchorEdge == null)
                                anchorEdge = line;
                            // An upward edge becomes the anchor when its start, the lower end,
                            // lies below or within 1e-6 of the current anchor's start. So the
                            // lowest edge wins, and among equal heights the last one met wins.
                            // Example: edges starting at Z 3, 0 and 0 leave the third edge as
                            // anchor.
                            if (line.GetEndPoint(0).Z - anchorEdge.GetEndPoint(0).Z < 1e-6)
                                anchorEdge = line;
                        }
                        else if (!line.Direction.IsAlmostEqualTo(-XYZ.BasisZ, 1e-6))
                        {
                            curves.Add(line);
                        }
                    }
                }
            }
            sub.RollBack();
            var chain = new List<Curve>();
            for (var i = 0; i < curves.Count; i++)
            {
                // The chain begins at the curve touching the anchor's start point, the bottom of
                // that upward edge. A curve that ends there is reversed so the chain runs away
                // from it.
                if (curves[i].GetEndPoint(0).IsAlmostEqualTo(anchorEdge.GetEndPoint(0)))
                {
                    chain.Add(curves[i]);
                    curves.Remove(curves[i]);
                    break;
                }
                if (curves[i].GetEndPoint(1).IsAlmostEqualTo(anchorEdge.GetEndPoint(0)))
                {
                    chain.Add(curves[i].CreateReversed());
                    curves.Remove(curves[i]);
                    break;
                }
            }
            chain = ConnectCurves(chain, curves);
            var centredCurves = new List<Curve>();
            for (var i = 0; i < chain.Count; i++)
            {
                // This applies the same half-width shift against the face normal as the
                // boundary-face variant, so both return outlines on the same offset plane.
                var p1 = chain[i].GetEndPoint(0) - normal * wall.Width / 2;
                var p2 = chain[i].GetEndPoint(1) - normal * wall.Width / 2;
                var curve = Line.CreateBound(p1, p2);
                centredCurves.Add(curve);
            }
            return centredCurves;
        }

        /// <summary>
        /// 获取最大体积
        /// </summary>
        /// <param name="wall"></param>
        /// <returns></returns>
        Solid GetWallMaxSolid(Wall wall)
        {
            // A later solid replaces the current one only when Geometry.GreaterThan reports its
            // volume as larger. An empty collection returns null.
            Solid solid = null;
            var solids = GetWallAllSolidFromRevit(wall);
            foreach (var item in solids)
            {
                if (solid == null)
                {
                    solid = item;
                }
                else
                {
                    if (Geometry.GreaterThan(item.Volume, solid.Volume))
                        solid = item;
                }
            }
            return solid;
        }

        /// <summary>
        /// 获取底部标高
        /// </summary>
        /// <param name="levelId"></param>
        /// <returns></returns>
        private static Level GetLevelById(ElementId levelId)
        {
            Level level = null;
            // Every level instance in the document is scanned and compared by id. No match returns
            // null.
            foreach (var item in System.Linq.Enumerable.ToList(new FilteredElementCollector(document)
                         .OfCategory(BuiltInCategory.OST_Levels).WhereElementIsNotElementType()
                         .ToElements()))
            {
                var lev = item as Level;
                if (item.Id == levelId)
                    level = lev;
            }
            return level;
        }

        /// <summary>
        /// 首尾连接曲线
        /// </summary>
        /// <param name="boundary"></param>
        /// <param name="butCurves"></param>
        /// <returns></returns>
        List<Curve> ConnectCurves(List<Curve> boundary, List<Curve> butCurves)
        {
            //处理墙体包络线绘制后面脱节相差错误
            for (var i = 0; i < boundary.Count; i++)
            {
                // The boundary list grows while it is walked, so the loop also visits each curve
                // appended to it and keeps extending until nothing touches the last end point. An
                // empty boundary returns at once and leaves butCurves untouched. Both lists are
                // changed in place, and the same boundary instance is returned.
                var endPoint = boundary.ElementAt(i).GetEndPoint(1);
                //此方法嵌套循环算法会消耗性能
                for (var j = 0; j < butCurves.Count; j++)
                {
                    var candidate = butCurves[j];
                    // A candidate with the same two end points as the current chain curve, in
                    // either direction, duplicates that segment. It is removed, and j steps back
                    // so that the curve shifting into slot j is still checked.
                    if (candidate.GetEndPoint(0).IsAlmostEqualTo(boundary[i].GetEndPoint(0), 0.000001) &&
                        candidate.GetEndPoint(1).IsAlmostEqualTo(boundary[i].GetEndPoint(1), 0.000001) ||
                        candidate.GetEndPoint(0).IsAlmostEqualTo(boundary[i].GetEndPoint(1), 0.000001) &&
                        candidate.GetEndPoint(1).IsAlmostEqualTo(boundary[i].GetEndPoint(0), 0.000001)
                       )
                    {
                        butCurves.RemoveAt(j);
                        j--;
                        continue;
                    }
                    // A candidate starting at the chain end is appended as it is; one ending there
                    // is appended reversed, so every chain curve runs start to end. The first
                    // match in list order is taken. Example: chain (0,0)-(1,0) with (2,0)-(1,0)
                    // then (2,0)-(3,0) becomes (0,0)-(1,0), (1,0)-(2,0), (2,0)-(3,0).
                    if (endPoint.IsAlmostEqualTo(candidate.GetEndPoint(0), 0.000001))
                    {
                        boundary.Add(candidate);
                        butCurves.RemoveAt(j);
                        break;
                    }
                    if (endPoint.IsAlmostEqualTo(candidate.GetEndPoint(1), 0.000001))
                    {
                        boundary.Add(candidate.CreateReversed());
                        butCurves.RemoveAt(j);
                        break;
                    }
                }
            }
            return boundary;
        }

        /// <summary>
        /// 获取构建最上/最下面的面域
        /// </summary>
        /// <param name="floor"></param>
        /// <param name="direction">方向 0顶面，1底面</param>
        /// <returns></returns>
        List<Face> GetFloorFaces(Floor floor, int direction, out Solid solid)
        {
            // The out solid ends as the largest-volume solid, replaced only when a later one is
            // more than 1e-6 larger. Faces, however, are gathered from every solid, not just that
            // one.
            solid = null;
            var faces = new List<Face>();
            foreach (var obj in floor.get_Geometry(GetOptions()))
            {
                var tempSolid = obj as Solid;
                if (solid == null)
                {
                    solid = tempSolid;
                }
                else
                {
                    if (tempSolid.Volume - solid.Volume > 0.000001)
                    {
                        solid = tempSolid;
                    }
                }
                foreach (Face fac in tempSolid.Faces)
                {
                    // Only planar and ruled faces are sorted by direction, so any other face type
                    // is never returned.
                    if (fac is PlanarFace)
                    {
                        var face = fac as PlanarFace;
                        if (face != null)
                        {
                            // Direction 0 takes only faces pointing downward and direction 1
                            // only faces pointing upward; vertical side faces are in neither.
                            if (face.FaceNormal.Z < -0.000001 && direction == 0)
                            {
                                faces.Add(face);
                            }
                            if (face.FaceNormal.Z > 0.000001 && direction == 1)
                            {
                                faces.Add(face);
                            }
                        }
                    }
                    if (fac is RuledFace)
                    {
                        var face = fac as RuledFace;
                        // For ruled faces the up/down choice comes from
                        // RevitVersionFuncs.GetRuledFaceOrientation: false goes with direction 0
                        // and true with direction 1. A direction other than 0 or 1 matches no face
                        // and gives an empty list.
                        var orientation = RevitVersionFuncs.GetRuledFaceOrientation(face);
                        if (face != null)
                        {
                            if (!orientation && direction == 0)
                            {
                                faces.Add(face);
                            }
                            if (orientation && direction == 1)
                            {
                                faces.Add(face);
                            }
                        }
                    }
                }
            }
            return faces;
        }

        /// <summary>
        /// 获取族构建最上/最下面的面域
        /// </summary>
        /// <param name="instance"></param>
        /// <param name="direction">方向 0顶面，1底面</param>
        /// <returns></returns>
        List<Face> GetFamilyInstanceFaces(FamilyInstance instance, int direction, out Solid solid)
        {
            solid = null;
            var faces = new List<Face>();

            // A null geometry returns an empty list and leaves the out solid null.
            Options options = commandData.Application.Application.Create.NewGeometryOptions();
            options.DetailLevel = ViewDetailLevel.Fine;
            options.ComputeReferences = true;
            var solids = new List<Solid>();
            var geometry = instance.get_Geometry(options);
            if (null == geometry) { return new List<Face>(); }

            // Solids come from the top level of the geometry and from one level of nested
            // GeometryInstance objects; deeper instances are not searched. A top-level object
            // counts only when its runtime type is exactly Solid. Solids whose volume is not
            // greater than zero are skipped at both levels.
            foreach (var geometryObject in RevitVersionFuncs.GetGeometryObjectArray(geometry))
            {
                if (geometryObject.GetType() == typeof(Solid))
                {
                    var solidShape = geometryObject as Solid;
                    if (null != solidShape && HYArchMethodLibrary.Utils.Geometry.GreaterThan(solidShape.Volume, 0))
                    {
                        solids.Add(solidShape);
                        continue;
                    }
                }

                var instanceShape = geometryObject as GeometryInstance;
                if (null == instanceShape)
                    continue;
                foreach (var instanceObject in RevitVersionFuncs.GetGeometryObjectArray(instanceShape.GetInstanceGeometry()))
                {
                    var instanceSolid = instanceObject as Solid;
                    if (instanceSolid != null && HYArchMethodLibrary.Utils.Geometry.GreaterThan(instanceSolid.Volume, 0))
                    {
                        solids.Add(instanceSolid);
                    }
                }
            }

            // The out solid is the largest-volume one, replaced only when a later solid is more
            // than 1e-6 larger.
            foreach (var tempSolid in solids)
            {
                if (tempSolid.Volume != 0)
                {
                    if (solid == null)
                    {
                        solid = tempSolid;
                    }
                    else
                    {
                        if (tempSolid.Volume - solid.Volume > 0.000001)
                        {
                            solid = tempSolid;
                        }
                    }
                }
                foreach (Face fac in tempSolid.Faces)
                {
                    var face = fac as PlanarFace;
                    if (face != null)
                    {
                        // Direction 0 accepts any planar face whose normal Z is below 1e-6, which
                        // includes vertical side faces. Direction 1 needs a normal pointing
                        // upward.
                        if (face.FaceNormal.Z < 0.000001 && direction == 0)
                        {
                            faces.Add(face);
                        }
                        if (face.FaceNormal.Z > 0.000001 && direction == 1)
                        {
                            faces.Add(face);
                        }
                    }
                }
            }
            // For direction 1, the one face kept is the one whose normal is nearest straight up,
            // scored as |Z - 1|. A later face that scores the same, within 1e-6, replaces the
            // earlier one. Example: normals with Z 0.7 then 1.0 give 0 - 0.3 < 1e-6, so the flat
            // upward face is kept.
            if (direction == 1) //底面
            {
                PlanarFace planarFaceMaxZ = null;
                foreach (var face in faces)
                {
                    if (face is PlanarFace)
                    {
                        var tmpFace = face as PlanarFace;
                        if (planarFaceMaxZ == null)
                        {
                            planarFaceMaxZ = tmpFace;
                        }
                        else
                        {
                            if (Math.Abs(tmpFace.FaceNormal.Z - 1) - Math.Abs(planarFaceMaxZ.FaceNormal.Z - 1) < 1e-6)
                            {
                                planarFaceMaxZ = tmpFace;
                            }
                        }
                    }
                }
                // The list is cut to exactly one entry. If no face passed the filter, that entry
                // is null.
                faces.Clear();
                faces.Add(planarFaceMaxZ);
            }
            // Direction 0 mirrors the direction 1 case with |Z + 1|, so a vertical face (score 1)
            // loses to any face tilted downward. For any other direction no face was collected and
            // an empty list is returned.
            if (direction == 0) //顶面
            {
                PlanarFace planarFaceMinZ = null;
                foreach (var face in faces)
                {
                    if (face is PlanarFace)
                    {
                        var tmpFace = face as PlanarFace;
                        if (planarFaceMinZ == null)
                        {
                            planarFaceMinZ = tmpFace;
                        }
                        else
                        {
                            if (Math.Abs(tmpFace.FaceNormal.Z + 1) - Math.Abs(planarFaceMinZ.FaceNormal.Z + 1) < 1e-6)
                            {
                                planarFaceMinZ = tmpFace;
                            }
                        }
                    }
                }
                faces.Clear();
                faces.Add(planarFaceMinZ);
            }

            return faces;
        }

        /// <summary>
        /// 获取面域最上/最下点
        /// </summary>
        /// <param name="solids"></param>
        /// <param name="direction">方向 0顶面，1底面</param>
        /// <returns></returns>
        XYZ GetSolidsExtremePoint(List<Solid> solids, int direction)
        {
            // A null list, or a direction other than 0 or 1, returns new XYZ(), the origin.
            if (solids == null)
            {
                return new XYZ();
            }
            XYZ maxPoint = null;
            XYZ minPoint = null;
            var listPoint = new List<XYZ>();
            if (direction != 1 && direction != 0)
            {
                return new XYZ(); //方向
            }
            foreach (var tempSolid in solids)
            {
                foreach (Face fac in tempSolid.Faces)
                {
                    // The edges of every face, planar or curved, are read.
                    foreach (EdgeArray edgeLoop in fac.EdgeLoops)
                    {
                        foreach (Edge edge in edgeLoop)
                        {
                            // Every edge contributes both of its end points, so shared vertices
                            // appear several times. This does not change which extreme is found.
                            listPoint.Add(edge.AsCurve().GetEndPoint(0));
                            listPoint.Add(edge.AsCurve().GetEndPoint(1));
                        }
                    }
                }
            }
            // Direction 1 returns the highest point and direction 0 the lowest. The comparison is
            // strict, so among equal Z values the first point collected is returned. With no edges
            // at all the result is null, not the origin.
            if (direction == 1 && listPoint != null)
            {
                foreach (var point in listPoint)
                {
                    if (maxPoint == null)
                    {
                        maxPoint = point;
                    }
                    else
                    {
                        if (point.Z > maxPoint.Z)
                        {
                            maxPoint = point;
                        }
                    }
                }
                return maxPoint;
            }
            if (direction == 0 && listPoint != null)
            {
                foreach (var point in listPoint)
                {
                    if (minPoint == null)
                    {
                        minPoint = point;
                    }
                    else
                    {
                        if (point.Z < minPoint.Z)
                        {
                            minPoint = point;
                        }
                    }
                }
                return minPoint;
            }
            return new XYZ();
        }

        /// <summary>
        /// 获取族面域最上/最下点
        /// </summary>
        /// <param name="instance"></param>
        /// <param name="direction">方向 0顶面，1底面</param>
        /// <returns></returns>
        XYZ GetFamilyInstanceExtremePoint(FamilyInstance instance, int direction)
        {
            // A null instance, an invalid direction, null geometry, an exception while reading
            // geometry, or no matching face each return the origin. A caller cannot tell these
            // apart from a real point at (0,0,0).
            if (instance == null)
            {
                return new XYZ();
            }
            if (direction != 1 && direction != 0)
            {
                return new XYZ(); //方向
            }

            try
            {
                Options options = commandData.Application.Application.Create.NewGeometryOptions();
                options.DetailLevel = ViewDetailLevel.Fine;
                options.ComputeReferences = true;
                var solids = new List<Solid>();
                var geometry = instance.get_Geometry(options);
                if (null == geometry) { return new XYZ(); }

                // Solids are gathered the same way as in GetFamilyInstanceFaces.
                foreach (var geometryObject in RevitVersionFuncs.GetGeometryObjectArray(geometry))
                {
                    if (geometryObject.GetType() == typeof(Solid))
                    {
                        var solidShape = geometryObject as Solid;
                        if (null != solidShape && HYArchMethodLibrary.Utils.Geometry.GreaterThan(solidShape.Volume, 0))
                        {
                            solids.Add(solidShape);
                            continue;
                        }
                    }

                    var instanceShape = geometryObject as GeometryInstance;
                    if (null == instanceShape)
                        continue;
                    foreach (var instanceObject in RevitVersionFuncs.GetGeometryObjectArray(instanceShape.GetInstanceGeometry()))
                    {
                        var instanceSolid = instanceObject as Solid;
                        if (instanceSolid != null && HYArchMethodLibrary.Utils.Geometry.GreaterThan(instanceSolid.Volume, 0))
                        {
                            solids.Add(instanceSolid);
                        }
                    }
                }

                foreach (var solidTmp in solids)
                {
                    foreach (Face face in solidTmp.Faces)
                    {
                        // The normal is sampled at UV (0,0). For a planar face it is the same
                        // everywhere; for a curved face it is just that one sample.
                        var normal = face.ComputeNormal(new UV(0, 0));
                        // The first face, in solid and face order, whose normal matches straight
                        // down (direction 0) or straight up (direction 1) ends the search with the
                        // start of its first edge. On a planar horizontal face every vertex has
                        // the same Z, so this gives the face's height. If reading that edge
                        // throws, the next face is tried.
                        if (normal.IsAlmostEqualTo(-XYZ.BasisZ) && direction == 0)
                        {
                            try
                            {
                                return face.EdgeLoops[0][0].AsCurve().GetEndPoint(0);
                            }
                            catch (Exception)
                            {
                                continue;
                            }

                        }
                        if (normal.IsAlmostEqualTo(XYZ.BasisZ) && direction == 1)
                        {
                            try
                            {
                                return face.EdgeLoops[0][0].AsCurve().GetEndPoint(0);
                            }
                            catch (Exception)
                            {
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
                return new XYZ();
            }

            return new XYZ();
        }

        /// <summary>
        /// 获取楼板面域最上/最下点
        /// </summary>
        /// <param name="floor"></param>
        /// <param name="direction">方向 0底面，1顶面</param>
        /// <returns></returns>
        XYZ GetFloorExtremePoint(Floor floor, int direction)
        {
            // An invalid direction returns the origin, while finding no matching face returns
            // null.
            if (direction != 1 && direction != 0)
            {
                return new XYZ(); //方向
            }
            var listPoint = new List<XYZ>();
            XYZ maxPoint = null;
            XYZ minPoint = null;
            foreach (var obj in floor.get_Geometry(GetOptions()))
            {
                var tempSolid = (obj as Solid);
                foreach (Face fac in tempSolid.Faces)
                {
                    var face = fac as PlanarFace;
                    if (face != null)
                    {
                        // Direction 1 reads planar faces whose normal points up. Direction 0 reads
                        // those with normal Z below 1e-6, which also takes in vertical side faces.
                        // An exception while reading a face's edges abandons the search and
                        // returns the origin.
                        if (direction == 1 && face.FaceNormal.Z > 0.000001) //顶面
                        {
                            try
                            {
                                foreach (EdgeArray edgeLoop in face.EdgeLoops)
                                {
                                    foreach (Edge edge in edgeLoop)
                                    {
                                        listPoint.Add(edge.AsCurve().GetEndPoint(0));
                                        listPoint.Add(edge.AsCurve().GetEndPoint(1));
                                    }
                                }
                            }
                            catch (Exception)
                            {
                                return new XYZ();
                            }
                        }
                        if (direction == 0 && face.FaceNormal.Z < 0.000001) //底面
                        {
                            try
                            {
                                foreach (EdgeArray edgeLoop in face.EdgeLoops)
                                {
                                    foreach (Edge edge in edgeLoop)
                                    {
                                        listPoint.Add(edge.AsCurve().GetEndPoint(0));
                                        listPoint.Add(edge.AsCurve().GetEndPoint(1));
                                    }
                                }
                            }
                            catch (Exception)
                            {
                                return new XYZ();
                            }
                        }

                    }
                }
            }
            // The maximum is replaced only when a later point is more than 1e-6 higher, so the
            // first of near-equal points stays. Example: Z 3.0 then 3.0000005 keeps the first
            // point.
            if (direction == 1)
            {
                foreach (var point in listPoint)
                {
                    if (maxPoint == null)
                    {
                        maxPoint = point;
                    }
                    else
                    {
                        if (point.Z - maxPoint.Z > 0.000001)
                        {
                            maxPoint = point;
                        }
                    }
                }
            }
            if (direction == 0)
            {

                foreach (var point in listPoint)
                {
                    if (minPoint == null)
                    {
                        minPoint = point;
                    }
                    else
                    {
                        // The minimum is replaced when a point is lower or within 1e-6, so the
                        // last of near-equal points wins. Example: Z 1.0 then 1.0000005 gives 5e-7
                        // < 1e-6, so the second point replaces the first.
                        if (point.Z - minPoint.Z < 0.000001)
                        {
                            minPoint = point;
                        }
                    }
                }
            }
            // The result is null when no face of the chosen kind supplied any edge point.
            return direction == 1 ? maxPoint : minPoint;
        }
    }
}
