/*
 * Aligns picked Revit walls to the floors, beams and footprint roofs around them, working per wall
 * through instance fields shared by all its methods. AlignsBeamsAndFloor takes the user's pick,
 * runs AlignWalls inside one transaction group, and gives walls queued in wallsToRetry one more
 * pass. For each wall, AlignWalls fills the shared fields (direction, end points, width, extreme
 * points, solid) and releases the wall's joins. It then finds elements inside the wall solid and
 * hands off to one of three paths: single-element, multi-element, or probing above and below the
 * wall's outlines. The joins are restored before commit. On the probe path the form's floor and
 * beam flags pick which kinds count, and a wall top is moved either by adding the gap to a height
 * parameter or by building a wall through CreateNewWall.
 */
using WelviVio.Controls;
using System;
using System.Collections.Generic;
using WallCreateAndEdit.WallAlignsBeamAndFloor.Forms;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using Geometry = HYRGeometry.Geometry;

namespace WallCreateAndEdit.WallAlignsBeamAndFloor.Managers
{
    public partial class AlignsManager
    {
        /// <summary>
        /// Kept for the whole run so AlignsBeamsAndFloor can reach the active UI document's
        /// selection when it asks the user to pick walls.
        /// </summary>
        private ExternalCommandData commandData;
        /// <summary>
        /// Static, so every AlignsManager shares one document reference, and each new instance
        /// replaces it with the active document in its constructor.
        /// </summary>
        private static Document document;
        /// <summary>
        /// Walls queued for a second alignment pass; AlignsBeamsAndFloor reads it once, after the
        /// first AlignWalls pass.
        /// </summary>
        private List<Element> wallsToRetry;
        /// <summary>
        /// Ids returned by UnjoinWallGeometry for the current wall, used after alignment to join
        /// the wall back to the same elements.
        /// </summary>
        private List<ElementId> joinedElemIds;
        /// <summary>
        /// Result of DisallowWallJoins for the current wall, handed back to AllowWallJoins once
        /// alignment is done.
        /// </summary>
        private int disallowedJoinEnds;
        /// <summary>
        /// Set by AlignWalls when any wall throws and is rolled back; nothing here clears it, and
        /// AlignsBeamsAndFloor returns its negation.
        /// </summary>
        private bool isWallFailed;
        /// <summary>
        /// Copied from the form in the constructor; together with m_chkAlignsFloor it picks which
        /// branch of AlignTopToNearestAbove runs and is also handed to AlignToElement and
        /// AlignElements.
        /// </summary>
        public bool m_chkAlignsBeam;
        public bool m_chkAlignsDown;
        public bool m_chkAlignsFloor;
        public bool m_chkAlignsUp;
        public bool m_chkLinkDoc;
        /// <summary>
        /// Start and end of the wall's location line, refreshed for each wall by
        /// GetWallInvolvedInformation.
        /// </summary>
        private XYZ pointStart;
        private XYZ pointEnd;
        /// <summary>
        /// AlignWalls clears this before each wall; if it is non-null after alignment, joins are
        /// restored on it instead of on the picked wall.
        /// </summary>
        private Wall curTargetWall;
        private XYZ wallDirection;
        private double width;
        /// <summary>
        /// Highest and lowest edge endpoints of the wall's solids; every top gap in this class is
        /// measured from wallTopPoint.Z.
        /// </summary>
        private XYZ wallTopPoint;
        private XYZ wallBottomPoint;
        private Solid wallSolid;
        /// <summary>
        /// Outlines filled by GetWallProfileCurveLoops through ref; AlignTopToNearestAbove extrudes
        /// upwardProbeLoops to look for elements above the wall.
        /// </summary>
        private IList<CurveLoop> upwardProbeLoops;
        private IList<CurveLoop> downwardProbeLoops;

        /// <summary>
        /// commandData 传入ExternalCommand Execute方法中的commandData，
        /// 这是调用 addin 要用到的上下文。form 传入本次调用的form。
        /// </summary>
        /// <param name="commandData"></param>
        /// <param name="form"></param>
        public AlignsManager(ExternalCommandData commandData, AlignsSetForm form)
        {
            wallsToRetry = new List<Element>();
            joinedElemIds = new List<ElementId>();
            disallowedJoinEnds = -8;
            // Reads the document from the active UI document, so the walls picked later must
            // belong to it.
            document = commandData.Application.ActiveUIDocument.Document;
            this.commandData = commandData;
            // The flags are copied once here, so later changes on the form are not seen by this
            // instance.
            m_chkAlignsBeam = form.m_chkAlignsBeam;
            m_chkAlignsDown = form.m_chkAlignsDown;
            m_chkAlignsFloor = form.m_chkAlignsFloor;
            m_chkAlignsUp = form.m_chkAlignsUp;
            m_chkLinkDoc = form.m_chkLinkDoc;
        }

        /// <summary>
        /// 对齐梁、板
        /// </summary>
        /// <returns></returns>
        public bool AlignsBeamsAndFloor()
        {
            // times starts at zero and is never reset here, so the second pass below can run at
            // most once per call even if it adds more entries to wallsToRetry.
            int times = 0;
            // The group is started before the pick so that everything done afterwards can be
            // merged or kept as one undo entry.
            TransactionGroup transG = new TransactionGroup(document, "墙与楼面梁对齐");
            transG.Start();
            try
            {
                // PickObjects blocks until the user finishes or cancels; cancelling throws
                // Autodesk.Revit.Exceptions.OperationCanceledException, which the catch below
                // turns into a true result.
                var pickObjrefs = this.commandData.Application.ActiveUIDocument.Selection.PickObjects
                    (ObjectType.Element, new SelectWallFilter(), "请选择需要对齐的墙,模型墙与细化墙只能选择一种,不可同时选两种");
                List<Element> wallElems = new List<Element>();
                foreach (var objref in pickObjrefs)
                {
                    // Each picked reference is resolved to its element in the same document; the
                    // list keeps the order of the pick.
                    Element itemElem = document.GetElement(objref);
                    wallElems.Add(itemElem);
                }
                AlignWalls(wallElems);
                // Walls collected into wallsToRetry during the first pass get one more alignment
                // pass. This is the only place that list is consumed.
                if (wallsToRetry.Count != 0 && times == 0)
                {
                    times++;
                    // AlignWalls is given a copy, so entries added to wallsToRetry while this pass
                    // runs cannot disturb its foreach.
                    AlignWalls(new List<Element>(wallsToRetry));
                }
                // All per-wall transactions are merged into one undo step. Assimilate also runs on
                // failure, so walls already committed are kept instead of rolled back. A wall that
                // failed (and was rolled back) makes the result false.
                transG.Assimilate();
                return !isWallFailed;
            }
            catch (Exception ex)
            {
                // A cancelled pick or any other exception ends up here. Any work already done is
                // still assimilated rather than discarded; only a cancelled pick is no failure.
                if (transG.HasStarted())
                {
                    transG.Assimilate();
                }
                // True only for a user cancel; any other exception, such as a failure during the
                // pick, returns false.
                return ex is Autodesk.Revit.Exceptions.OperationCanceledException;
            }
        }

        /// <summary>
        /// 根据所选墙来对齐的基本方法
        /// </summary>
        /// <param name="wallElems"></param>
        private void AlignWalls(List<Element> wallElems)
        {
            // Each wall gets its own transaction, so a failure on one wall does not undo earlier
            // walls. The catch rolls back whatever part of the current wall was changed.
            foreach (var item in wallElems)
            {
                // A non-wall element becomes null here; the first member access in
                // GetWallInvolvedInformation then throws, and the catch marks the run as failed.
                Wall wall = item as Wall;
                curTargetWall = null;
                // Starting the transaction before any reads means even the unjoin steps are undone
                // if this wall fails.
                Transaction transaction = new Transaction(document, "墙与楼面梁对齐事物");
                transaction.Start();
                try
                {
                    // This fills the shared fields (direction, end points, width, wallTopPoint, wallBottomPoint,
                    // wallSolid) that the rest of the loop reads. It must run before anything below
                    // that uses them.
                    GetWallInvolvedInformation(wall);
                    // disallowedJoinEnds is overwritten for every wall before it is read, so the -8 set in
                    // the constructor is never used.
                    disallowedJoinEnds = DisallowWallJoins(wall);
                    // The ids of the elements the wall was joined to are kept so the same joins
                    // can be made again after the wall has moved.
                    joinedElemIds = UnjoinWallGeometry(wall);
                    // Regenerating after the unjoin makes the geometry read next reflect the
                    // unjoined wall; wallSolid and the extreme points were captured before this,
                    // from the joined state.
                    document.Regenerate();

                    // These solids are passed to every alignment path below, while wallSolid alone
                    // is used to find elements.
                    List<Solid> solids = GetWallAllSolidFromRevit(
                        wall);

                    List<Floor> floors = new List<Floor>();
                    List<FamilyInstance> beams = new List<FamilyInstance>();
                    List<FootPrintRoof> roofs = new List<FootPrintRoof>();

                    // The three lists created just above are replaced by the out values; each
                    // holds elements found inside wallSolid.
                    GetElementsInSolid(
                        wallSolid, out floors, out beams, out roofs);
                    // Nothing was found inside the wall solid, so alignment falls back to probing
                    // above and below the wall's outlines.
                    if (floors.Count == 0 && beams.Count == 0 && roofs.Count == 0)
                    {
                        AlignToNearestAboveAndBelow(wall, solids);
                    }
                    else if ((floors.Count == 1 && beams.Count == 0 && roofs.Count == 0)
                        || (floors.Count == 0 && beams.Count == 1 && roofs.Count == 0)
                        || (floors.Count == 0 && beams.Count == 0 && roofs.Count == 1))
                    {
                        // Floor is tested first, then roof, and a beam is assumed when neither
                        // matches, since this branch guarantees exactly one list has one entry.
                        if (floors.Count == 1)
                        {
                            AlignToElement(wall, floors[0], solids,
                                m_chkAlignsUp, m_chkAlignsDown, m_chkAlignsFloor, m_chkAlignsBeam);
                        }
                        else if (roofs.Count == 1)
                        {
                            AlignToElement(wall, roofs[0], solids,
                                m_chkAlignsUp, m_chkAlignsDown, m_chkAlignsFloor, m_chkAlignsBeam);
                        }
                        else
                        {
                            AlignToElement(wall, beams[0], solids,
                                m_chkAlignsUp, m_chkAlignsDown, m_chkAlignsFloor, m_chkAlignsBeam);
                        }
                    }
                    else
                    {
                        // Two or more elements in total, such as one floor and one beam, or two
                        // beams, go to AlignElements.
                        AlignElements(wall, floors, roofs, beams, solids,
                            m_chkAlignsUp, m_chkAlignsDown, m_chkAlignsFloor, m_chkAlignsBeam);
                    }
                    // Joins are restored inside the same transaction, so the commit below saves
                    // the aligned and rejoined wall as one change.
                    if (curTargetWall != null)
                    {
                        // The end-join state taken before alignment is given back, on whichever
                        // wall is now the result.
                        AllowWallJoins(curTargetWall, disallowedJoinEnds);
                        if (joinedElemIds.Count != 0)
                        {
                            JoinWallGeometry(curTargetWall, joinedElemIds);
                        }
                    }
                    else
                    {
                        AllowWallJoins(wall, disallowedJoinEnds);
                        if (joinedElemIds.Count != 0)
                        {
                            JoinWallGeometry(wall, joinedElemIds);
                        }
                    }
                    transaction.Commit();
                }
                catch (Exception)
                {
                    // A failed wall is rolled back whole (its joins with it) and marked as failed;
                    // the next wall goes on.
                    isWallFailed = true;
                    if (transaction.HasStarted())
                    {
                        transaction.RollBack();
                    }
                }
            }
        }

        /// <summary>
        /// 从输入的墙中获取其方向、起终点、宽度、最高点与最低点以及Solid等信息
        /// </summary>
        /// <param name="wall"></param>
        private void GetWallInvolvedInformation(Wall wall)
        {
            // The cast assumes a location curve; a wall without one throws here and is failed by
            // the caller.
            Curve curve = (wall.Location as LocationCurve).Curve;
            // This cast assumes a straight wall. On a curved wall Direction is read through null
            // and throws, and the caller's catch fails that wall.
            wallDirection = (curve as Line).Direction;
            // End 0 is the start and end 1 is the end of the location curve, in the curve's own
            // direction.
            pointStart = curve.GetEndPoint(0);
            pointEnd = curve.GetEndPoint(1);
            width = wall.Width;
            // The list holds [lowest, highest] points. It is empty for a stacked wall or missing
            // geometry, and indexing it then throws.
            wallTopPoint = GetWallLowestAndHighestPoints(wall)[1];
            // The second call walks the wall geometry again; index 0 is the lowest point.
            wallBottomPoint = GetWallLowestAndHighestPoints(wall)[0];
            // wallSolid is the volume that GetElementsInSolid searches for floors,
            // beams and roofs.
            wallSolid = GetWallMaxSolid(wall);
        }

        /// <summary>
        /// 从墙中获取包含墙的Solid
        /// </summary>
        /// <param name="wall"></param>
        /// <returns></returns>
        private List<Solid> GetWallAllSolidFromRevit(Wall wall)
        {
            List<Solid> solidList = new List<Solid>();
            // Fine detail with references is asked for, so the solids carry faces at full detail.
            Options op = new Options
            {
                ComputeReferences = true,
                DetailLevel = ViewDetailLevel.Fine
            };
            // For a stacked wall the member ids are fetched but not used, and the method
            // returns an empty list.
            if (wall.IsStackedWall)
            {
                ICollection<ElementId> memberIds = wall.GetStackedWallMemberIds();
                FilteredElementCollector collector = new FilteredElementCollector(document);
            }
            else
            {
                // Only top-level Solid objects are collected; a null geometry gives an empty list.
                GeometryElement wallGeometry = wall.get_Geometry(op);
                if (wallGeometry == null)
                {
                    return solidList;
                }
                // Other geometry objects in the element, such as curves or instances, are skipped.
                foreach (GeometryObject item in wallGeometry)
                {
                    if (item is Solid solid)
                    {
                        solidList.Add(solid);
                    }
                }
            }
            return solidList;
        }

        /// <summary>
        /// 获取墙的Solid中所有平面边线端点里的最低点与最高点。
        /// </summary>
        /// <param name="wall"></param>
        /// <returns></returns>
        private List<XYZ> GetWallLowestAndHighestPoints(Wall wall)
        {
            List<XYZ> points = new List<XYZ>();
            List<Solid> solids = new List<Solid>();
            // Same geometry options as GetWallAllSolidFromRevit, so both methods read the same
            // solids.
            Options op = new Options
            {
                ComputeReferences = true,
                DetailLevel = ViewDetailLevel.Fine
            };
            // This returns an empty list early, so callers that index [0] and [1] will throw for
            // a stacked wall.
            if (wall.IsStackedWall)
            {
                ICollection<ElementId> memberIds = wall.GetStackedWallMemberIds();
                FilteredElementCollector collector = new FilteredElementCollector(document);
                return new List<XYZ>();
            }
            GeometryElement wallGeometry = wall.get_Geometry(op);
            if (wallGeometry == null)
            {
                return new List<XYZ>();
            }
            foreach (GeometryObject item in wallGeometry)
            {
                if (item is Solid solid)
                {
                    solids.Add(solid);
                }
            }
            if (solids == null)
            {
                return new List<XYZ>();
            }
            XYZ highest = null;
            XYZ lowest = null;
            // Only planar faces contribute points, and each edge adds both endpoints, so a shared
            // corner appears several times without changing the result.
            List<XYZ> edgePoints = new List<XYZ>();
            foreach (Solid solid in solids)
            {
                foreach (object face in solid.Faces)
                {
                    if (face is PlanarFace planarFace)
                    {
                        foreach (object edgeLoop in planarFace.EdgeLoops)
                        {
                            foreach (Edge edge in edgeLoop as EdgeArray)
                            {
                                edgePoints.Add(edge.AsCurve().GetEndPoint(0));
                                edgePoints.Add(edge.AsCurve().GetEndPoint(1));
                            }
                        }
                    }
                }
            }
            // The first point seeds highest, and the strict comparison keeps the earlier point on
            // ties; for Z values 0, 10, 10 the first point at 10 is kept.
            foreach (XYZ item in edgePoints)
            {
                if (highest == null)
                {
                    highest = item;
                    continue;
                }
                if (item.Z > highest.Z)
                {
                    highest = item;
                }
            }
            // Same scan for the minimum; for Z values 3, 0, 0 the first point at 0 wins.
            foreach (XYZ item in edgePoints)
            {
                if (lowest == null)
                {
                    lowest = item;
                    continue;
                }
                if (item.Z < lowest.Z)
                {
                    lowest = item;
                }
            }
            // The order is fixed as lowest then highest; with no planar edges both entries are
            // null and the caller fails when reading .Z.
            points.Add(lowest);
            points.Add(highest);
            return points;
        }

        /// <summary>
        /// 根据楼板与屋顶的轮廓线对墙进行对齐
        /// </summary>
        /// <param name="tar_wall"></param>
        /// <param name="solids"></param>
        private void AlignToNearestAboveAndBelow(Wall wall, List<Solid> solids)
        {
            // Both probe outline fields are refilled by ref for this wall, replacing outlines left
            // over from the previous wall.
            GetWallProfileCurveLoops(ref upwardProbeLoops, ref downwardProbeLoops);
            Wall newWall = null;
            // The top is aligned first, and a wall it creates is handed to the base step, so the
            // base is aligned on the wall that now exists.
            if (upwardProbeLoops != null)
            {
                AlignTopToNearestAbove(wall, out newWall);
            }
            if (downwardProbeLoops != null)
            {
                AlignBaseToNearestBelow(wall, newWall);
            }
        }

        /// <summary>
        /// 上方无对齐构件时，以墙顶轮廓向上查找最近的构件对齐
        /// </summary>
        private void SearchUpAndAlignTop(Wall wall, out Wall newWall)
        {
            // A local takes the bottom outlines so that only upwardProbeLoops is refreshed and
            // downwardProbeLoops keeps its value.
            IList<CurveLoop> bottomLoops = null;
            GetWallProfileCurveLoops(ref upwardProbeLoops, ref bottomLoops);
            AlignTopToNearestAbove(wall, out newWall);
        }

        /// <summary>
        /// 下方无对齐构件时，以墙底轮廓向下查找最近的构件对齐；newWall 为顶部对齐生成的墙
        /// </summary>
        private void SearchDownAndAlignBase(Wall wall, Wall newWall)
        {
            // Mirror of SearchUpAndAlignTop: a local absorbs the top outlines and only
            // downwardProbeLoops is refreshed.
            IList<CurveLoop> topLoops = null;
            GetWallProfileCurveLoops(ref topLoops, ref downwardProbeLoops);
            AlignBaseToNearestBelow(wall, newWall);
        }

        /// <summary>
        /// Moves the wall top to the nearest floor, beam or roof above it. Where the element's
        /// underside is flat, the gap is added to a height parameter; otherwise CreateNewWall
        /// builds a wall, which is returned through newWall.
        /// </summary>
        private void AlignTopToNearestAbove(Wall wall, out Wall newWall)
        {
            // Null on return means the wall was changed in place or left as it was.
            newWall = null;
            // The upward outlines are extruded a very long way along +Z, so the probe solid takes
            // in every element above the wall outline.
            Solid solid = GeometryCreationUtilities.CreateExtrusionGeometry(
                upwardProbeLoops, new XYZ(0, 0, 1), 3e5);
            List<Floor> floors = new List<Floor>();
            List<FamilyInstance> beams = new List<FamilyInstance>();
            List<FootPrintRoof> roofs = new List<FootPrintRoof>();
            GetElementsInSolid(
                solid, out floors, out beams, out roofs);
            // planarFace is the face of the probe solid facing the wall. Every floor, beam and
            // roof choice below is measured against it.
            // Of the elements above the wall top, the lowest (the nearest) is taken.
            PlanarFace planarFace = GetNormalPlanarFace(wall, solid, 1);
            // Each search returns the nearest element of its kind, or null when none was found in
            // the probe.
            Floor floorAbove = FindLowestFloor(floors, planarFace);
            FamilyInstance beamAbove = FindLowestBeam(beams, planarFace);
            FootPrintRoof roofAbove = FindLowestRoof(roofs, planarFace);
            // isRoofTaken is true when the roof, not the floor, is chosen as the structure above the
            // wall.
            bool isRoofTaken = IsRoofUnderSlab(floorAbove, roofAbove, planarFace);
            // Floor-only mode: beams are ignored, and a roof is used only when IsRoofUnderSlab
            // prefers it.
            if (m_chkAlignsFloor && !m_chkAlignsBeam)
            {
                if (!isRoofTaken)
                {
                    if (floorAbove == null)
                    {
                        return;
                    }
                    // The top offset is written when it is editable. While the top is unconnected it
                    // is read-only, and the material version adjusts the unconnected height instead.
                    Parameter topOffset = wall.LookupParameter("顶部偏移");
                    if (!topOffset.IsReadOnly)
                    {
                        // A floor with no shape editing has a flat top, so the parameter is raised
                        // by the gap. For example, a top at 12.0 with wallTopPoint.Z at 10.5 adds 1.5. A
                        // shape-edited floor is cut against its face instead.
                        if (floorAbove.SlabShapeEditor != null && !floorAbove.SlabShapeEditor.IsEnabled)
                        {
                            double undersideZ = GetFloorExtremePoint(floorAbove, 0).Z;
                            double wallTopZ = wallTopPoint.Z;
                            // This adds the gap between the floor underside and wallTopPoint.Z. It assumes
                            // wallTopPoint is the wall top; it is the maximum Z point.
                            topOffset.Set(topOffset.AsDouble() + (undersideZ - wallTopZ));
                        }
                        else
                        {
                            newWall = CreateNewWall(
                                wall, floorAbove, planarFace, 1, false);
                        }
                    }
                    else //材质版本
                    {
                        if (floorAbove.SlabShapeEditor != null && !floorAbove.SlabShapeEditor.IsEnabled)
                        {
                            Parameter unconnectedHeight = wall.LookupParameter("无连接高度");
                            double undersideZ = GetFloorExtremePoint(floorAbove, 0).Z;
                            double wallTopZ = wallTopPoint.Z;
                            unconnectedHeight.Set(unconnectedHeight.AsDouble() + (undersideZ - wallTopZ));
                        }
                        else
                        {
                            newWall = CreateNewWall(
                                wall, floorAbove, planarFace, 1, true);
                        }
                    }
                }
                else
                {
                    // A roof is always met by building a new wall, never by a parameter change,
                    // and the last argument here is true whichever parameter is editable.
                    newWall = CreateNewWall(
                        wall, roofAbove, planarFace, 1, true);
                }
            }
            else if (!m_chkAlignsFloor && m_chkAlignsBeam)
            {
                if (beamAbove == null)
                {
                    return;
                }
                Parameter topOffset = wall.LookupParameter("顶部偏移");
                Parameter startOffset = beamAbove.LookupParameter("起点标高偏移");
                Parameter endOffset = beamAbove.LookupParameter("终点标高偏移");
                // This lookup assumes the beam has both parameters. A missing one gives null, and
                // the throw fails the wall in the caller's catch.
                if (Geometry.IsEqual(startOffset.AsDouble(), endOffset.AsDouble()))
                {
                    // For example, with both beam offsets at 0 the underside is level, so the top
                    // offset or, when that is read-only, the unconnected height is raised by the
                    // gap.
                    if (!topOffset.IsReadOnly)
                    {
                        double undersideZ = GetFamilyInstanceExtremePoint(beamAbove, 0).Z;
                        double wallTopZ = wallTopPoint.Z;
                        topOffset.Set(topOffset.AsDouble() + (undersideZ - wallTopZ));
                    }
                    else
                    {
                        Parameter unconnectedHeight = wall.LookupParameter("无连接高度");
                        double undersideZ = GetFamilyInstanceExtremePoint(beamAbove, 0).Z;
                        double wallTopZ = wallTopPoint.Z;
                        unconnectedHeight.Set(unconnectedHeight.AsDouble() + (undersideZ - wallTopZ));
                    }
                }
                else
                {
                    // When the two offsets differ, the beam's underside is not level, so a new
                    // wall is built against it; the last argument tells CreateNewWall which height
                    // parameter is in use.
                    if (!topOffset.IsReadOnly)
                    {
                        newWall = CreateNewWall(
                            wall, beamAbove, planarFace, 1, false);
                    }
                    else //材质版本
                    {
                        newWall = CreateNewWall(
                            wall, beamAbove, planarFace, 1, true);
                    }
                }
            }
            else if (m_chkAlignsFloor && m_chkAlignsBeam)
            {
                // The offsets stay null when there is no beam; every branch that reads them first
                // checks that beamAbove is set.
                Parameter startOffset = null;
                Parameter endOffset = null;
                if (beamAbove != null)
                {
                    startOffset = beamAbove.LookupParameter("起点标高偏移");
                    endOffset = beamAbove.LookupParameter("终点标高偏移");
                }
                if (isRoofTaken)
                {
                    Parameter topOffset = wall.LookupParameter("顶部偏移");
                    if (!topOffset.IsReadOnly)
                    {
                        if (beamAbove == null && roofAbove == null)
                        {
                            return;
                        }
                        // With only a beam above, it is handled as in beam-only mode.
                        if (beamAbove != null && roofAbove == null)
                        {
                            // startOffset is only assigned when beamAbove is set, and this branch
                            // guarantees that it is.
                            if (Geometry.IsEqual(startOffset.AsDouble(), endOffset.AsDouble()))
                            {
                                double undersideZ = GetFamilyInstanceExtremePoint(beamAbove, 0).Z;
                                double wallTopZ = wallTopPoint.Z;
                                topOffset.Set(topOffset.AsDouble() + (undersideZ - wallTopZ));
                            }
                            else
                            {
                                newWall = CreateNewWall(
                                    wall, beamAbove, planarFace, 1, false);
                            }
                        }
                        else if (beamAbove == null && roofAbove != null)
                        {
                            newWall = CreateNewWall(
                                    wall, roofAbove, planarFace, 1, false);
                        }
                        else
                        {
                            // Beam and roof are both present, so AlignTopToLowerElement compares
                            // their gaps and aligns to the nearer one.
                            newWall = AlignTopToLowerElement(
                                wall, wallTopPoint, planarFace, beamAbove, roofAbove,
                            startOffset, endOffset, topOffset, false);
                        }
                    }
                    else //材质版本
                    {
                        if (beamAbove == null && roofAbove == null)
                        {
                            return;
                        }
                        if (beamAbove != null && roofAbove == null)
                        {
                            if (Geometry.IsEqual(startOffset.AsDouble(), endOffset.AsDouble()))
                            {
                                Parameter unconnectedHeight = wall.LookupParameter("无连接高度");
                                double undersideZ = GetFamilyInstanceExtremePoint(beamAbove, 0).Z;
                                double wallTopZ = wallTopPoint.Z;
                                unconnectedHeight.Set(unconnectedHeight.AsDouble() + (undersideZ - wallTopZ));
                            }
                            else
                            {
                                newWall = CreateNewWall(
                                    wall, beamAbove, planarFace, 1, true);
                            }
                        }
                        else if (beamAbove == null && roofAbove != null)
                        {
                            newWall = CreateNewWall(
                                    wall, roofAbove, planarFace, 1, true);
                        }
                        else
                        {
                            Parameter unconnectedHeight = wall.LookupParameter("无连接高度");
                            // Same comparison as above, but the unconnected height is the
                            // parameter changed, because the top offset is read-only.
                            newWall = AlignTopToLowerElement(
                                wall, wallTopPoint,
                                planarFace, beamAbove, roofAbove,
                                startOffset, endOffset, unconnectedHeight, true);
                        }
                    }
                }
                else
                {
                    Parameter topOffset = wall.LookupParameter("顶部偏移");
                    if (!topOffset.IsReadOnly)
                    {
                        if (beamAbove == null && floorAbove == null)
                        {
                            return;
                        }
                        // With no floor above, a beam alone is handled as in beam-only mode.
                        if (beamAbove != null && floorAbove == null)
                        {
                            if (Geometry.IsEqual(startOffset.AsDouble(), endOffset.AsDouble()))
                            {
                                double undersideZ = GetFamilyInstanceExtremePoint(beamAbove, 0).Z;
                                double wallTopZ = wallTopPoint.Z;
                                topOffset.Set(topOffset.AsDouble() + (undersideZ - wallTopZ));
                            }
                            else
                            {
                                newWall = CreateNewWall(
                                    wall, beamAbove, planarFace, 1, false);
                            }
                        }
                        else if (beamAbove == null && floorAbove != null)
                        {
                            // A floor whose shape editor is present and disabled has a flat
                            // underside, so the gap is added to the parameter; otherwise the wall
                            // is cut by CreateNewWall.
                            if (floorAbove.SlabShapeEditor != null
                                && !floorAbove.SlabShapeEditor.IsEnabled)
                            {
                                double undersideZ = GetFloorExtremePoint(floorAbove, 0).Z;
                                double wallTopZ = wallTopPoint.Z;
                                topOffset.Set(topOffset.AsDouble() + (undersideZ - wallTopZ));
                            }
                            else
                            {
                                newWall = CreateNewWall(
                                wall, floorAbove, planarFace, 1, false);
                            }
                        }
                        else
                        {
                            // Floor and beam are both present; the floor overload of
                            // AlignTopToLowerElement compares their gaps.
                            newWall = AlignTopToLowerElement(
                                wall, wallTopPoint,
                                planarFace, floorAbove, beamAbove,
                                startOffset, endOffset, topOffset, false);
                        }
                    }
                    else //材质版本
                    {
                        if (beamAbove == null && floorAbove == null)
                        {
                            return;
                        }
                        if (beamAbove != null && floorAbove == null)
                        {
                            if (Geometry.IsEqual(startOffset.AsDouble(), endOffset.AsDouble()))
                            {
                                Parameter unconnectedHeight = wall.LookupParameter("无连接高度");
                                double undersideZ = GetFamilyInstanceExtremePoint(beamAbove, 0).Z;
                                double wallTopZ = wallTopPoint.Z;
                                unconnectedHeight.Set(unconnectedHeight.AsDouble() + (undersideZ - wallTopZ));
                            }
                            else
                            {
                                newWall = CreateNewWall(
                                    wall, beamAbove, planarFace, 1, true);
                            }
                        }
                        else if (beamAbove == null && floorAbove != null)
                        {
                            if (floorAbove.SlabShapeEditor != null
                                && !floorAbove.SlabShapeEditor.IsEnabled)
                            {
                                double undersideZ = GetFloorExtremePoint(floorAbove, 0).Z;
                                double wallTopZ = wallTopPoint.Z;
                                Parameter unconnectedHeight = wall.LookupParameter("无连接高度");
                                unconnectedHeight.Set(unconnectedHeight.AsDouble() + (undersideZ - wallTopZ));
                            }
                            else
                            {
                                newWall = CreateNewWall(
                                wall, floorAbove, planarFace, 1, true);
                            }
                        }
                        else
                        {
                            Parameter unconnectedHeight = wall.LookupParameter("无连接高度");
                            // Same comparison, changing the unconnected height because the top
                            // offset is read-only.
                            newWall = AlignTopToLowerElement
                                (wall, wallTopPoint, planarFace, floorAbove, beamAbove,
                            startOffset, endOffset, unconnectedHeight, true);
                        }
                    }
                }
            }
            else
            {
                // With neither floor nor beam selected, only a message is shown and the wall is
                // left unchanged.
                HYMessageBox.Show("当前不允许不连接楼面与梁");
            }
        }

        /// <summary>
        /// This chooses between a beam and a roof by their undersides' heights above the wall top. The
        /// nearer one wins.
        /// </summary>
        private Wall AlignTopToLowerElement(Wall wall, XYZ wallTop,
            PlanarFace wallFace, FamilyInstance beam, FootPrintRoof roof,
            Parameter startOffset, Parameter endOffset, Parameter heightParameter, bool isTopChanged
            )
        {
            Wall newWall = null;
            XYZ beamTop = new XYZ();
            XYZ beamUnderside = new XYZ();
            XYZ beamMiddle = new XYZ();

            XYZ roofTop = new XYZ();
            XYZ roofUnderside = new XYZ();
            XYZ roofMiddle = new XYZ();

            // Top, underside and middle points are found for each element relative to the probe
            // face; only the undersides feed the comparison below.
            FindTopAndBottomPointofElement(roof, wallFace,
                    out roofTop, out roofUnderside, out roofMiddle);
            FindTopAndBottomPointofElement(beam, wallFace,
                out beamTop, out beamUnderside, out beamMiddle);
            double beamUndersideZ = beamUnderside.Z;

            double roofUndersideZ = roofUnderside.Z;
            double wallTopZ = wallTop.Z;

            // Each gap is how far that element's underside sits above the wall top; the smaller
            // gap marks the nearer element.
            double roofGap = roofUndersideZ - wallTopZ;
            double beamGap = beamUndersideZ - wallTopZ;

            // For example, with the wall top at 9.0, the beam underside at 10.0 and the roof
            // underside at 12.0, roofGap 3.0 beats beamGap 1.0 and the beam is used. Equal gaps
            // fall to the roof.
            if (roofGap > beamGap)
            {
                if (Geometry.IsEqual(startOffset.AsDouble(), endOffset.AsDouble()))
                {
                    // For example, with the beam underside at 11.0 and the wall top at 9.0, 2.0 is
                    // added.
                    heightParameter.Set(heightParameter.AsDouble() + beamGap);
                }
                else
                {
                    // Beam ends at different offsets cannot be met by one height change, so a new
                    // wall is built against the beam.
                    newWall = CreateNewWall(
                    wall, beam, wallFace, 1, isTopChanged);
                }
            }
            else
            {
                newWall = CreateNewWall(
                    wall, roof, wallFace, 1, isTopChanged);
            }
            return newWall;
        }

        /// <summary>
        /// Floor-versus-beam overload: it aligns the wall top to whichever underside is nearer
        /// above the wall, and a tie goes to the floor.
        /// </summary>
        private Wall AlignTopToLowerElement(
            Wall wall, XYZ wallTop, PlanarFace wallFace,
            Floor floor, FamilyInstance beam, Parameter startOffset, Parameter endOffset,
            Parameter heightParameter, bool isTopChanged
            )
        {
            Wall newWall = null;
            XYZ beamTop = new XYZ();
            XYZ beamUnderside = new XYZ();
            XYZ beamMiddle = new XYZ();

            XYZ floorTop = new XYZ();
            XYZ floorUnderside = new XYZ();
            XYZ floorMiddle = new XYZ();

            // Points are taken relative to the probe face; only the undersides are compared.
            FindTopAndBottomPointofElement(floor, wallFace,
                out floorTop, out floorUnderside, out floorMiddle);
            FindTopAndBottomPointofElement(beam, wallFace,
                out beamTop, out beamUnderside, out beamMiddle);

            double beamUndersideZ = beamUnderside.Z;

            double floorUndersideZ = floorUnderside.Z;
            double wallTopZ = wallTop.Z;

            double floorGap = floorUndersideZ - wallTopZ;
            double beamGap = beamUndersideZ - wallTopZ;

            // For example, with the wall top at 10.0, the floor underside at 12.0 and the beam
            // underside at 11.5, floorGap 2.0 exceeds beamGap 1.5, so the beam is used.
            if (floorGap <= beamGap)
            {
                // A flat floor, with its shape editor present and disabled, is met by raising the
                // given parameter by floorGap; a shape-edited floor needs a new wall.
                if (floor.SlabShapeEditor != null && !floor.SlabShapeEditor.IsEnabled)
                {
                    heightParameter.Set(heightParameter.AsDouble() + floorGap);
                }
                else
                {
                    newWall = CreateNewWall(
                        wall, floor, wallFace, 1, isTopChanged);
                }
            }
            else
            {
                // A beam whose two offsets are equal is met by raising the parameter by beamGap;
                // otherwise a new wall is built against it.
                if (Geometry.IsEqual(startOffset.AsDouble(), endOffset.AsDouble()))
                {
                    heightParameter.Set(heightParameter.AsDouble() + beamGap);
                }
                else
                {
                    newWall = CreateNewWall(
                    wall, beam, wallFace, 1, isTopChanged);
                }
            }
            return newWall;
        }
    }
}
