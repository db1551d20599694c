/*
 * Sorts the walls in the active view into exterior and non-exterior walls by how rooms touch them.
 * Inside a transaction that is rolled back, existing rooms are deleted, a temporary room is placed
 * in each unoccupied plan circuit of the view's level, and the wall segments of each room boundary
 * are copied out. Each wall is reduced to its location curve and two edges offset by half its
 * width, and a side is flagged as found when a boundary segment of the same wall overlaps that
 * edge in plan. WallData.IsOutWall then reads those flags to pick the walls returned.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Architecture;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.UI;
using WelviVio.Revit;
using HYArchMethodLibrary.Utils;
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace WallCreateAndEdit.WallModule.EditWall
{
    public class WallSearchManager
    {
        private ExternalCommandData m_cmdData;
        public WallSearchManager(ExternalCommandData cmdData)
        {
            m_cmdData = cmdData;
        }

        /// <summary>
        /// 查找墙
        /// </summary>
        /// <param name="searchOutWall">true时，只查外墙。false时，查询非外墙</param>
        public bool Search(bool searchOutWall, ref List<WallData> wallDataList)
        {
            // Rooms are gathered before walls; results are appended to wallDataList without
            // clearing it, and false means the room step threw, since GetWallList never returns
            // false.
            List<RoomData> roomDataList = new List<RoomData>();
            if (!GetRoomList(ref roomDataList))
            { return false; }

            List<WallData> wallDatas = new List<WallData>();
            if (!GetWallList(ref wallDatas))
            { return false; }

            return Search(roomDataList, wallDatas, searchOutWall, ref wallDataList);
        }

        /// <summary>
        /// 房间数据
        /// </summary>
        private bool GetRoomList(ref List<RoomData> roomDataList)
        {
            Transaction tempTransaction = null;
            try
            {
                // The transaction exists only so rooms can be deleted and created for the boundary
                // query; it is rolled back on both paths, while roomDataList keeps only curves and
                // wall ids copied out beforehand.
                tempTransaction = new Transaction(m_cmdData.Application.ActiveUIDocument.Document);
                tempTransaction.Start(WallCreateAndEdit.Resource.RoomBoundary);
                // Existing rooms are removed first so their circuits report no room and receive a
                // new one in GetBoundingSegmentList.
                DeleteAllRoom();
                roomDataList = GetBoundingSegmentList();
                if (tempTransaction != null && tempTransaction.HasStarted() && !tempTransaction.HasEnded())
                {
                    tempTransaction.RollBack();
                }
                return true;
            }
            catch (Exception)
            {
                // Any exception is swallowed and reported only as false.
                if (tempTransaction != null && tempTransaction.HasStarted() && !tempTransaction.HasEnded())
                {
                    tempTransaction.RollBack();
                }
                return false;
            }
        }

        /// <summary>
        /// 删除所有的房间
        /// </summary>
        private void DeleteAllRoom()
        {
            FilteredElementCollector filteredElementCollector = new FilteredElementCollector(m_cmdData.Application.ActiveUIDocument.Document, m_cmdData.Application.ActiveUIDocument.ActiveView.Id);
            // SpatialElement also covers areas and spaces; only Room instances in the active view
            // are queued for deletion.
            filteredElementCollector.OfClass(typeof(SpatialElement));

            List<ElementId> deleteElementId = new List<ElementId>();
            foreach (var element in filteredElementCollector)
            {
                Room room = element as Room;
                if (room != null)
                {
                    deleteElementId.Add(room.Id);
                }
            }
            m_cmdData.Application.ActiveUIDocument.Document.Delete(deleteElementId);
        }

        /// <summary>
        /// 使用房间功能，获得每个封闭空间的墙边线信息和墙id
        /// </summary>
        private List<RoomData> GetBoundingSegmentList()
        {
            Autodesk.Revit.DB.Document document = m_cmdData.Application.ActiveUIDocument.Document;
            Level targetLevel = m_cmdData.Application.ActiveUIDocument.ActiveView.GenLevel;

            List<RoomData> roomDataList = new List<RoomData>();
            // Squared to form an area threshold; circuits below it, and circuits that already hold
            // a room, get no room.
            double dLimitArea = Assist.AssistFunc.mmToFeet(10.0);
            dLimitArea = dLimitArea * dLimitArea;
            SpatialElementBoundaryOptions options = new SpatialElementBoundaryOptions();
            foreach (PlanCircuit planCircuit in document.get_PlanTopology(targetLevel).Circuits)
            {
                if (!planCircuit.IsRoomLocated && !HYArchMethodLibrary.Utils.Geometry.LessThan(planCircuit.Area, dLimitArea))
                {
                    // The new room lives only until the rollback in GetRoomList.
                    Room room = document.Create.NewRoom(null, planCircuit);
                    List<RoomData.BoundingSegment> boundingSegmentList = new List<RoomData.BoundingSegment>();
                    foreach (IList<BoundarySegment> roomSegment in room.GetBoundarySegments(options))
                    {
                        foreach (BoundarySegment boundarySegment in roomSegment)
                        {
                            Element element = boundarySegment.GetElement(document);
                            // Exact type comparison keeps only Wall elements; other bounding
                            // elements are dropped, and a room with no wall segments still yields
                            // an empty RoomData.
                            if (element == null || element.GetType() != typeof(Wall))
                            {
                                continue;
                            }

                            // Each kept segment records its curve and the id of its wall, which
                            // SearchBoundingSegmentWithWallData later matches against WallData.Id.
                            RoomData.BoundingSegment boundingSegment = new RoomData.BoundingSegment(
                                new EdgeInfo(boundarySegment.GetCurve(), false),
                                element.Id);

                            boundingSegmentList.Add(boundingSegment);
                        }
                    }
                    RoomData roomData = new RoomData(boundingSegmentList);
                    roomDataList.Add(roomData);
                }
            }

            return roomDataList;
        }

        /// <summary>
        /// 墙列表
        /// </summary>
        private bool GetWallList(ref List<WallData> wallDatas)
        {
            FilteredElementCollector filteredElementCollector = new FilteredElementCollector(m_cmdData.Application.ActiveUIDocument.Document, m_cmdData.Application.ActiveUIDocument.ActiveView.Id);
            // Both filters narrow to wall instances of the Walls category visible in the active
            // view.
            filteredElementCollector.OfClass(typeof(Wall));
            filteredElementCollector.OfCategory(BuiltInCategory.OST_Walls);
            foreach (var element in filteredElementCollector)
            {
                Wall wall = element as Wall;
                if (wall != null)
                {
                    WallData wallData = MakeWallData(wall);
                    if (wallData != null)
                        wallDatas.Add(wallData);
                }
            }
            return true;
        }

        /// <summary>
        /// 墙体数据
        /// </summary>
        private WallData MakeWallData(Wall wall)
        {
            // Each wall becomes its location curve plus copies offset by plus and minus half the
            // width, e.g. a width of 0.8 gives offsets of +0.4 and -0.4, approximating the two
            // faces that room boundaries run along.
            double offsetWidthOfHalf = wall.Width / 2.0;
            LocationCurve locationCurve = wall.Location as LocationCurve;
            Curve locationCurveCv = locationCurve.Curve;
            // Exact type checks: only Line and Arc location curves are handled; anything else
            // falls through to null.
            if (locationCurveCv.GetType() == typeof(Line))
            {
                Line locationCurveLine = locationCurveCv as Line;
                EdgeInfo offsetOfPositive = new EdgeInfo(HYArchMethodLibrary.Utils.Geometry.OffsetLine(locationCurveLine, offsetWidthOfHalf), false);
                EdgeInfo offsetOfNegative = new EdgeInfo(HYArchMethodLibrary.Utils.Geometry.OffsetLine(locationCurveLine, -offsetWidthOfHalf), false);
                EdgeInfo locationLineEdge = new EdgeInfo(locationCurveLine, false);
                return new WallData(offsetOfPositive, offsetOfNegative, locationLineEdge, wall.Id);
            }
            else if (locationCurveCv.GetType() == typeof(Arc))
            {
                Arc locationCurveArc = locationCurveCv as Arc;
                EdgeInfo offsetOfPositive = new EdgeInfo(HYArchMethodLibrary.Utils.Geometry.OffsetArc(m_cmdData.Application.Application, locationCurveArc, offsetWidthOfHalf), false);
                EdgeInfo offsetOfNegative = new EdgeInfo(HYArchMethodLibrary.Utils.Geometry.OffsetArc(m_cmdData.Application.Application, locationCurveArc, -offsetWidthOfHalf), false);
                EdgeInfo locationArcEdge = new EdgeInfo(locationCurveArc, false);
                return new WallData(offsetOfPositive, offsetOfNegative, locationArcEdge, wall.Id);
            }

            // Walls whose location curve is neither a line nor an arc yield null and are left out
            // of the wall list.
            return null;
        }

        /// <summary>
        /// 墙查找计算
        /// </summary>
        /// <param name="roomDataList">房间列表</param>
        /// <param name="wallDatas">墙列表</param>
        /// <param name="searchOutWall">true时查外墙，false时查非外墙</param>
        /// <param name="wallDataList">返回墙列表</param>
        private bool Search(List<RoomData> roomDataList, List<WallData> wallDatas, bool searchOutWall, ref List<WallData> wallDataList)
        {
            // Every boundary segment is tested against every wall, but
            // SearchBoundingSegmentWithWallData returns at once unless the ids match, so only the
            // segment's own wall can be flagged.
            foreach (RoomData roomData in roomDataList)
            {
                foreach (RoomData.BoundingSegment boundingSegment in roomData.WallSegmentList)
                {
                    for (int i = 0; i < wallDatas.Count; ++i)
                    {
                        WallData wallData = wallDatas[i];
                        SearchBoundingSegmentWithWallData(boundingSegment, ref wallData);
                        // Flags from the ref local are written back to the list entry; matching
                        // only ever sets them to true, so a side seen by any room stays marked.
                        wallDatas[i].FindedPositive = wallData.FindedPositive;
                        wallDatas[i].FindedNegative = wallData.FindedNegative;
                    }
                }
            }

            foreach (WallData info in wallDatas)
            {
                // IsOutWall reports the orientation through this ref argument, replacing the
                // two-sided starting value.
                WallData.OutWallOrientations orientation = WallData.OutWallOrientations.OWO_Two_Sided;
                if (searchOutWall)
                {
                    if (info.IsOutWall(ref orientation))
                    {
                        wallDataList.Add(info);
                    }
                }
                else
                {
                    // For inner walls, walls whose orientation comes back as none (no room touches
                    // them) are excluded as well as outer walls.
                    if (!info.IsOutWall(ref orientation) && orientation != WallData.OutWallOrientations.OWO_None)
                    {
                        wallDataList.Add(info);
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// 查找
        /// </summary>
        private void SearchBoundingSegmentWithWallData(RoomData.BoundingSegment boundingSegment, ref WallData wallData)
        {
            if (boundingSegment.WallId.IntegerValue != wallData.Id.IntegerValue)
            {
                return;
            }

            // Tolerance for straight edges only; the arc tests below pass 1e-9 instead.
            double dMinDis = 0.01;

            // Only the positive edge's kind is checked, since MakeWallData builds both offset
            // edges from one curve type; a straight segment against an arc wall, or the reverse,
            // matches nothing.
            if (boundingSegment.Curve.IsArc == false && wallData.PositiveLine.IsArc == false)
            {
                EdgeInfo src = boundingSegment.Curve;
                EdgeInfo judge = wallData.PositiveLine;
                XYZ overlapStart = null, overlapEnd = null;
                var overlapType = HYArchMethodLibrary.Utils.Geometry.IsOverlapOfTwoLine(
                    MakeXYZ(src.StartPoint), MakeXYZ(src.EndPoint),
                    MakeXYZ(judge.StartPoint), MakeXYZ(judge.EndPoint),
                    ref overlapStart, ref overlapEnd, true, dMinDis);
                // OT_None and OT_Invalid both count as no contact; any other overlap type marks
                // the positive side.
                switch (overlapType)
                {
                    case HYArchMethodLibrary.Utils.Geometry.OverlapType.OT_None:
                        break;
                    case HYArchMethodLibrary.Utils.Geometry.OverlapType.OT_Invalid:
                        break;
                    default:
                        wallData.FindedPositive = true;
                        break;
                }

                // The negative side is tested independently with the same segment, so one segment
                // can mark both sides.
                EdgeInfo negative = wallData.NegativeLine;
                overlapType = HYArchMethodLibrary.Utils.Geometry.IsOverlapOfTwoLine(
                    MakeXYZ(src.StartPoint), MakeXYZ(src.EndPoint),
                    MakeXYZ(negative.StartPoint), MakeXYZ(negative.EndPoint),
                    ref overlapStart, ref overlapEnd, true, dMinDis);
                switch (overlapType)
                {
                    case HYArchMethodLibrary.Utils.Geometry.OverlapType.OT_None:
                        return;
                    case HYArchMethodLibrary.Utils.Geometry.OverlapType.OT_Invalid:
                        return;
                    default:
                        wallData.FindedNegative = true;
                        break;
                }
            }
            else if (boundingSegment.Curve.IsArc == true && wallData.PositiveLine.IsArc == true)
            {
                EdgeInfo src = boundingSegment.Curve;
                XYZ srcStartPoint = src.StartPoint, srcEndPoint = src.EndPoint;
                XYZ srcCenter = null;
                // The segment's center is computed once from its original endpoint order and is
                // reused after the swap below.
                HYArchMethodLibrary.Utils.Geometry.GetCenterWithBulge(srcStartPoint, srcEndPoint, src.Bulge, ref srcCenter);

                EdgeInfo judge = wallData.PositiveLine;
                // When the segment's and the positive edge's bulges have opposite signs, the
                // segment's ends are swapped so both arcs run the same way: bulges -0.5 and 0.5,
                // or 0.5 and -0.5, swap, while two positive or two negative bulges do not.
                if (HYArchMethodLibrary.Utils.Geometry.LessThan(src.Bulge, 0.0))
                {
                    if (HYArchMethodLibrary.Utils.Geometry.GreaterThan(judge.Bulge, 0.0))
                    {
                        srcStartPoint = src.EndPoint;
                        srcEndPoint = src.StartPoint;
                    }
                }
                else if (HYArchMethodLibrary.Utils.Geometry.LessThan(judge.Bulge, 0.0))
                {
                    srcStartPoint = src.EndPoint;
                    srcEndPoint = src.StartPoint;
                }

                XYZ judgeCenter = null;
                // Computed from the positive edge and reused for the negative edge, treating both
                // offsets as sharing one center.
                HYArchMethodLibrary.Utils.Geometry.GetCenterWithBulge(judge.StartPoint, judge.EndPoint, judge.Bulge, ref judgeCenter);

                XYZ overlapStart = null, overlapEnd = null;
                var overlapType = HYArchMethodLibrary.Utils.Geometry.IsOverlapOfTwoArc(
                    MakeXYZ(srcStartPoint), MakeXYZ(srcEndPoint), MakeXYZ(srcCenter),
                    MakeXYZ(judge.StartPoint), MakeXYZ(judge.EndPoint), MakeXYZ(judgeCenter),
                    ref overlapStart, ref overlapEnd, 1e-9);
                switch (overlapType)
                {
                    case HYArchMethodLibrary.Utils.Geometry.OverlapType.OT_None:
                        break;
                    case HYArchMethodLibrary.Utils.Geometry.OverlapType.OT_Invalid:
                        break;
                    default:
                        wallData.FindedPositive = true;
                        break;
                }

                // The end swap above was decided by the positive edge's bulge alone and also
                // applies to this negative-edge test.
                EdgeInfo negative = wallData.NegativeLine;
                overlapType = HYArchMethodLibrary.Utils.Geometry.IsOverlapOfTwoArc(
                    MakeXYZ(srcStartPoint), MakeXYZ(srcEndPoint), MakeXYZ(srcCenter),
                    MakeXYZ(negative.StartPoint), MakeXYZ(negative.EndPoint), MakeXYZ(judgeCenter),
                    ref overlapStart, ref overlapEnd, 1e-9);
                switch (overlapType)
                {
                    case HYArchMethodLibrary.Utils.Geometry.OverlapType.OT_None:
                        break;
                    case HYArchMethodLibrary.Utils.Geometry.OverlapType.OT_Invalid:
                        break;
                    default:
                        wallData.FindedNegative = true;
                        break;
                }
            }
        }

        /// <summary>
        /// Drops Z so comparisons happen in plan, letting boundary curves and wall edges at
        /// different elevations still overlap.
        /// </summary>
        private XYZ MakeXYZ(XYZ xyz)
        {
            return new XYZ(xyz.X, xyz.Y, 0.0);
        }
    }
}
