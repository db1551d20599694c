/*
 * Edits how Revit walls join, starting from one wall the user picks. The break commands expand a
 * stacked wall into its members and use the click to choose the nearer end. They gather
 * perpendicular walls that are end-joined there or geometry-joined across the wall. They then
 * disallow end joins, remove geometry joins and move location-line endpoints, so one wall stops at
 * or runs through a face of the other. GetCloseWallDistancePoint finds that face point, and
 * SetNewWallLine moves the endpoint nearer to it. Helpers commit their own transactions, and only
 * AutomaticBreakWall groups them into one. Fields set by the entry commands are read later by
 * GetElementSolid and GetVerticalIntersectionWall.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using System;
using System.Collections.Generic;
using System.Linq;
using WelviVio.Revit;
using WelviVio.Controls;
using Utils = HYArchMethodLibrary.Utils;

namespace WallCreateAndEdit.WallModule
{
    /// <summary>
    /// Holds no state beyond the command data and document stored by the entry commands. Each
    /// public command picks its own elements, and most return false only when the pick is
    /// cancelled.
    /// </summary>
    public class WallJoinOperator
    {
        /// <summary>
        /// Set by AutomaticBreakWall and SetSingleUnJoinWall. GetElementSolid reads it to create
        /// geometry options, so one of those commands must run before any face lookup.
        /// </summary>
        private ExternalCommandData m_Revit;

        /// <summary>
        /// _doc and _uiDoc are assigned only in AutomaticBreakWall. GetVerticalIntersectionWall
        /// collects walls from _doc, so it depends on that command having run first.
        /// </summary>
        private Document _doc;
        private UIDocument _uiDoc;

        /// <summary>
        /// 自动打断墙
        /// </summary>
        /// <param name="commandData"></param>
        /// <returns></returns>
        public bool AutomaticBreakWall(ExternalCommandData commandData)
        {
            // The fields are stored before anything else because helpers called later in this run
            // read them instead of taking the document as a parameter.
            m_Revit = commandData;
            _uiDoc = m_Revit.Application.ActiveUIDocument;
            _doc = _uiDoc.Document;
            Reference reference = null;
            // Every transaction that the helpers commit runs inside this group. Assimilate merges
            // them into one undo step, and the finally block rolls the group back whenever the
            // method leaves before reaching Assimilate.
            TransactionGroup transGroup = new TransactionGroup(_doc, "自动打断墙");
            try
            {

                string prompt = "请选择一个墙";
                // PickObject throws when the user cancels. The catch below turns that into a false
                // return before the group has started, so nothing needs undoing.
                reference = _uiDoc.Selection.PickObject(ObjectType.Element, new WallFilter(), prompt);
                // The click point on the wall is reused for every stacked member. All later
                // choices of which end to break, and which crossing is nearest, are measured from
                // it.
                XYZ position = reference.GlobalPoint;

                Wall wall = _doc.GetElement(reference) as Wall;
                if (wall == null)
                {
                    HYMessageBox.Show("选择的对象不是墙");
                    return false;
                }
                List<Wall> wallList = new List<Wall>();
                // A stacked wall becomes its member walls, and any other wall becomes a one-item
                // list. A stacked wall whose members cannot be resolved ends the command here.
                if (!GetWall(_doc, wall, out wallList))
                {
                    return false;
                }
                transGroup.Start();

                //用一堵墙来获取它的rank了和他上面记录的rank
                List<Wall> unBreakWallList = null;
                // The type value string of the first member is the single filter for all members.
                // Only end and crossing walls with the same string are trimmed later.
                var rankStr = wallList[0].get_Parameter(BuiltInParameter.SYMBOL_ID_PARAM).AsValueString();
                if (rankStr != null)
                {
                    unBreakWallList = GetVisibleWall(_doc, rankStr);
                }

                int failedCount = 0;
                foreach (var member in wallList)
                {
                    //处理已经打断的墙，获取已经打断的墙
                    List<Wall> joinedWalls = null;
                    // The list is always created, even when the call returns false, so the Count
                    // test below is valid. It holds walls joined by Join Geometry, not end joins.
                    GetJoinedWall(_doc, member, position, out joinedWalls);

                    //修改自己的
                    double mindis1 = double.MaxValue;
                    int index = 4;
                    // index comes back as 0 (joined walls only at end 0), 1 (only end 1), 2 (both
                    // ends) or 4 (none). It decides which ends of member SetJoinWall releases.
                    // KeepWallsOfType below filters this same list instance in place, and that
                    // filtered list is then excluded from the crossing search.
                    var endWalls = DeterminePerpendicularWallsToBreak(member, position, out index, out mindis1);
                    //处理可见记录的墙
                    var sameTypeEndWalls = KeepWallsOfType(endWalls, rankStr);

                    //查找可见相交的墙
                    var crossingWalls = GetVerticalIntersectionWall(member, sameTypeEndWalls);
                    //处理相交记录
                    var sameTypeCrossingWalls = KeepWallsOfType(crossingWalls, rankStr);
                    // A member with no geometry-joined walls, no same-type end walls and no
                    // same-type crossing walls counts as a failure instead of aborting at once.
                    if (joinedWalls.Count == 0 && sameTypeEndWalls.Count == 0 && sameTypeCrossingWalls.Count == 0)
                    {
                        failedCount++;
                        // The command stops only when every member has failed. Example with three
                        // members: if none finds walls, failedCount goes 1 and 2 (continue), then
                        // reaches 3, so the message shows and the group is rolled back. If the
                        // first member found walls, the counts stay below 3 and the loop just
                        // skips the others.
                        if (failedCount != wallList.Count)
                        {
                            continue;
                        }

                        HYMessageBox.Show("未找到被打断墙，请确保墙的正确性");
                        return false;
                    }

                    foreach (var joinedWall in joinedWalls)
                    {
                        // Returns false, and the whole group is therefore rolled back, as soon as
                        // a joined wall does not pass IsPerpendicularWall.
                        if (!IsPerpendicularWall(member, joinedWall))
                        {
                            HYMessageBox.Show("打断失败,无法修改未打断的墙");
                            return false;
                        }
                        // Removes Join Geometry between the two walls and between all their
                        // stacked members. This runs in a transaction nested inside the group.
                        UnjoinWallGeometry(_doc, member, joinedWall);
                    }

                    // For index 2, or when all end walls belong to one wall, those walls are first
                    // extended through member to its far face. Member's own end or ends are then
                    // released and cut back to the near face of each end wall.
                    SetJoinWall(_uiDoc, sameTypeEndWalls, member, index);
                    // 3 makes SetJoinWall trim the right-angle walls and skip re-snapping `member`.
                    var indexVertical = 3;
                    SetJoinWall(_uiDoc, sameTypeCrossingWalls, member, indexVertical);

                }

                // After Assimilate the group no longer counts as started, so the finally block
                // leaves the merged result in place.
                transGroup.Assimilate();
            }
            catch (Exception)
            {
                // Any exception, including a cancelled pick, yields false. The finally block then
                // rolls back whatever the helpers had committed inside the group.
                return false;
            }
            finally
            {
                if (transGroup.HasStarted())
                {
                    transGroup.RollBack();
                }
            }

            return true;
        }

        //获取可见的墙
        #region

        /// <summary>
        /// 获取同一个规则下的墙
        /// </summary>
        /// <param name="list"></param>
        /// <param name="str"></param>
        /// <returns></returns>
        private List<Wall> KeepWallsOfType(List<Wall> list, string str)
        {

            // Removes non-matching walls from the list that was passed in and returns that same
            // instance, so the caller's list changes too. i steps back after each removal so that
            // the wall shifted into slot i is still checked. A null str keeps only walls whose
            // value string is also null.
            for (int i = 0; i < list.Count; i++)
            {
                var Rank = list[i].get_Parameter(BuiltInParameter.SYMBOL_ID_PARAM).AsValueString();

                if (str != Rank)
                {
                    list.RemoveAt(i);
                    i--;
                }

            }
            return list;
        }

        /// <summary>
        /// 获取可见的墙
        /// </summary>
        /// <param name="doc"></param>
        /// <param name="key"></param>
        /// <returns></returns>
        private List<Wall> GetVisibleWall(Document doc, string key)
        {

            // Passing the active view id limits the collector to elements visible in that view,
            // not the whole model.
            var allWall = new FilteredElementCollector(doc, doc.ActiveView.Id);

            List<Wall> visibleWall = new List<Wall>();
            // OfClass and OfCategory narrow this collector itself, so the loop below sees only
            // walls even though the return value is not kept.
            allWall.OfClass(typeof(Wall)).OfCategory(BuiltInCategory.OST_Walls);
            foreach (var item in allWall)
            {
                Wall temWall = item as Wall;
                // A wall with a null value string never matches, so walls without that parameter
                // value are left out.
                string str = item.get_Parameter(BuiltInParameter.SYMBOL_ID_PARAM).AsValueString();

                //有规则，并且相同
                if (temWall != null && str != null && str == key)
                {
                    visibleWall.Add(temWall);
                }
            }

            return visibleWall;
        }

        #endregion
        /// <summary>
        /// 打断几个指定的墙
        /// </summary>
        /// <param name="uidoc"></param>
        /// <param name="list"></param>
        /// <param name="item"></param>
        /// <param name="index"></param>
        private void SetJoinWall(UIDocument uidoc, List<Wall> list, Wall item, int index)
        {
            // Callers pass lists that are already filtered by type and perpendicularity, and these
            // can be empty. In that case neither the target walls nor item is changed.
            if (list.Count == 0)
            {
                return;
            }


            //获取墙的位置
            XYZ itemDir = null;
            Line itemLine = null;

            // Fails for a wall without a straight location line. The later steps need itemLine's
            // endpoints, so nothing is edited.
            if (!GetWallPositionInfomation(item, ref itemDir, ref itemLine))
            {
                return;
            }
            //doc参数，2表示相垂直两堵墙，，3垂直相交的墙
            XYZ pointPick = null;
            // Callers pass 0, 1 or 2 as end codes from GetJoinedWallsAtEnds, or 3 for walls
            // crossing item. The target walls are edited when they all resolve to one wall (the
            // same stacked owner), or for codes 2 and 3.
            if (BelongToOneWall(uidoc.Document, list) || index == 2 || index == 3)
            {
                for (int i = 0; i < list.Count; i++)
                {
                    var tempWall = list[i];
                    //垂直打断
                    int wallJoinIndex = 0;
                    // wallJoinIndex is the end of tempWall (0 or 1) whose end-joined elements
                    // include item. Walls not end-joined to item are left as they are.
                    if (IsJoinedAtEnd(tempWall, item, out wallJoinIndex))
                    {
                        // DisallowJoinAtEnd commits in its own transaction and also regenerates
                        // and auto-joins the document before the line is moved below.
                        DisallowJoinAtEnd(uidoc, tempWall, wallJoinIndex);
                        //重新吸附方向/
                        if (index == 3)
                        {
                            //从墙左，右边方向寻找相休的墙
                            if (GetCloseWallDistancePoint(uidoc, tempWall, item, true, out pointPick))
                            {
                                // With judge true the point lies on item's face nearest tempWall's
                                // far end. It is only accepted when tempWall would not get longer,
                                // so a crossing wall is cut back to item's near face.
                                SetNewWallLine(uidoc.Document, ref tempWall, pointPick);
                            }
                        }
                        //重新吸附方向，正常情况
                        else if (GetCloseWallDistancePoint(uidoc, tempWall, item, false, out pointPick))
                        {
                            // With judge false the point lies on item's face farthest from
                            // tempWall's far end. It is only accepted when it lies beyond
                            // tempWall's current length, so the wall is extended through item to
                            // item's far face.
                            SetNewWallLine(uidoc.Document, ref tempWall, pointPick);
                        }
                    }
                }
            }

            //重新吸附方向/非打断
            if (index != 3)
            {
                // listPt always holds end 0, and also end 1 for index 0 or 2. For index 1 the loop
                // below runs once per wall, and for 0 or 2 it runs twice, each time against item's
                // current line.
                List<XYZ> listPt = new List<XYZ>();
                var tempPoint = itemLine.GetEndPoint(0);

                listPt.Add(tempPoint);
                //打断指定墙体的方向
                if (index == 0 || index == 2)
                {
                    tempPoint = itemLine.GetEndPoint(1);
                    listPt.Add(tempPoint);
                }
                //修改了自己
                if (index == 0 || index == 1 || index == 2)
                {
                    // For index 2, DisallowJoinAtEnd releases both of item's ends. For 0 or 1 it
                    // releases only that end.
                    DisallowJoinAtEnd(uidoc, item, index);
                }

                foreach (var itemWall in list)
                {
                    foreach (var itemtmpPoint in listPt)
                    {
                        // pointPick and distance are reset for every wall and point pair. Any
                        // point found therefore passes the LessThan test, and item is moved once
                        // per pair that finds a face.
                        pointPick = null;
                        XYZ temPoint = null;
                        double distance = double.MaxValue;
                        if (GetCloseWallDistancePoint(uidoc, item, itemWall, true, out temPoint) && Utils.Geometry.LessThan(itemtmpPoint.DistanceTo(temPoint), distance))
                        {
                            pointPick = temPoint;
                            distance = itemtmpPoint.DistanceTo(temPoint);


                        }
                        if (pointPick != null)
                        {
                            // SetNewWallLine replaces whichever of item's endpoints is nearer
                            // pointPick, so the end facing the target wall is the one that moves.
                            SetNewWallLine(uidoc.Document, ref item, pointPick);
                        }
                    }
                }
            }


        }

        #region 获取垂直墙

        /// <summary>
        /// 获取垂直的墙
        /// </summary>
        /// <param name="wall1"></param>
        /// <param name="walls"></param>
        /// <returns></returns>
        public List<Wall> GetVerticalIntersectionWall(Wall wall1, List<Wall> walls)
        {
            // The search covers the whole document, not just the active view, and keeps only walls
            // whose location curve is a straight line.
            List<Wall> resWall = new List<Wall>();
            var allWallitem = new FilteredElementCollector(_doc);
            var allWall = allWallitem.OfClass(typeof(Wall)).Cast<Wall>().Where(m => (m.Location as LocationCurve).Curve is Line).ToList();
            foreach (var w in allWall)
            {
                if (IsVerticalIntersection(wall1, w))
                {
                    resWall.Add(w);
                }
            }
            // Removes any result that is already in walls (matched by Id), so walls handled as end
            // joins are not handled again as crossings. i steps back after each removal so the
            // next result is still checked.
            for (int i = 0; i < resWall.Count; i++)
            {
                for (int j = 0; j < walls.Count; j++)
                {
                    if (resWall[i].Id == walls[j].Id)
                    {
                        resWall.RemoveAt(i);
                        i--;
                        break;
                    }
                }
            }
            return resWall;
        }

        /// <summary>
        /// 筛选垂直方向墙
        /// </summary>
        /// <param name="wall"></param>
        /// <param name="wall1"></param>
        /// <returns></returns>
        public static bool IsVerticalIntersection(Wall wall, Wall wall1)
        {
            bool isVertical = false;
            var lineWall = wall.Location as LocationCurve;
            var lineWall1 = wall1.Location as LocationCurve;

            Line curveWall = lineWall.Curve as Line;
            Line curveWall1 = lineWall1.Curve as Line;
            var main = (curveWall.GetHYEndPoint(1) - curveWall.GetHYEndPoint(0));
            var refe = (curveWall1.GetHYEndPoint(1) - curveWall1.GetHYEndPoint(0));
            // AngleTo gives the unsigned angle between the vectors, from 0 to π. Either direction
            // of a perpendicular line therefore gives about π/2.
            double radian = main.AngleTo(refe);
            const double rightAngle = 1.571;
            const double tolerance = 0.001;
            // Both checks must hold: the angle must be within 0.001 rad of π/2 and also within
            // 0.001 of 1.571. Since π/2 ≈ 1.5708, an accepted angle falls roughly in the range
            // 1.5700 to 1.5718 rad. The two location lines must also meet.
            if (Math.Abs(radian - Math.PI / 2) < tolerance && Utils.Geometry.IsEqual(radian, rightAngle, tolerance)
                && curveWall.Intersect(curveWall1) != SetComparisonResult.Disjoint)
            {
                isVertical = true;
            }
            return isVertical;
        }


        #endregion

        /// <summary>
        /// 获取墙两侧连接墙数量
        /// </summary>
        /// <param name="doc">Revit引用</param>
        /// <param name="wall">墙</param>
        /// <param name="point">起点或终点</param>
        /// <param name="wallResult">连接的墙</param>
        /// <returns></returns>
        private bool GetJoinedWall(Document doc, Wall wall, XYZ point, out List<Wall> wallResult)
        {
            // The list is created before any exit, so a caller may read Count even when false is
            // returned.
            wallResult = new List<Wall>();

            XYZ itemDir = null;
            Line itemLine = null;

            // A wall without a straight location line yields an empty list and false.
            if (!GetWallPositionInfomation(wall, ref itemDir, ref itemLine))
            {
                return false;
            }

            // Join Geometry relationships are separate from the end joins read through
            // LocationCurve.get_ElementsAtJoin elsewhere in this class.
            foreach (ElementId id1 in JoinGeometryUtils.GetJoinedElements(doc, wall))
            {
                Element e = doc.GetElement(id1);
                if (e == null)
                {
                    continue;
                }

                Wall wall1 = e as Wall;
                // Stacked walls and walls whose type value string is "不可见" are excluded. Members
                // of stacked walls still count.
                if (wall1 != null && wall1.get_Parameter(BuiltInParameter.ELEM_TYPE_PARAM).AsValueString() != "不可见" && !wall1.IsStackedWall)
                {
                    wallResult.Add(wall1);
                }
            }

            if (wallResult.Count == 0)
            {
                return false;
            }

            return true;
        }
        /// <summary>
        ///单墙模式只允许其中一个端点被打断,自动分析距离点位置进行打断
        /// </summary>
        /// <returns></returns>
        public bool SetSingleUnJoinWall(ExternalCommandData commandData)
        {
            Document doc = commandData.Application.ActiveUIDocument.Document;
            UIDocument uidoc = commandData.Application.ActiveUIDocument;

            // m_Revit must be set before GetWallFaces reaches GetElementSolid. _doc and _uiDoc are
            // not set here, so GetVerticalIntersectionWall is not used on this path.
            m_Revit = commandData;
            Reference reference = null;

            Selection sel = commandData.Application.ActiveUIDocument.Selection;

            try
            {
                string prompt = "请选择一个墙";

                // A cancelled pick returns false. Every later outcome returns true, including the
                // failures shown to the user.
                reference = sel.PickObject(ObjectType.Element, new WallFilter(), prompt);
            }
            catch (Exception)
            {
                return false;
            }

            XYZ position = reference.GlobalPoint;
            Wall wall = doc.GetElement(reference) as Wall;

            if (wall == null)
            {
                HYMessageBox.Show("选择的对象不是墙");
                return true;
            }

            //进行堆叠墙判断
            var members = new List<Wall>();
            // Decisions below are based on members[0]. Other stacked members are handled only in
            // the end-join branch.
            if (!GetWall(doc, wall, out members))
            {
                return true;
            }

            //墙操作，找到墙best位置最近的墙把best打断,
            double minDistance = Double.MaxValue;

            Wall joinedWall = null;
            // minDistance is the distance from the click to the crossing point of the nearest
            // geometry-joined wall. It stays MaxValue when no such wall exists.
            var hasCrossingJoin = IsWallConnectWall(doc, members[0], position, out joinedWall, out minDistance);
            //墙操作，
            double minDis = Double.MaxValue;
            int index = 4;
            // minDis is the distance from the click to the nearest location line among the
            // perpendicular walls at the chosen end. GetNearestJoinWall uses one end only, so
            // index is 0, 1 or 4 here.
            var nearWalls = DetermineNearestWallsToBreak(members[0], position, out index, out minDis);
            // `hasCrossingJoin` is false when no geometry-joined wall intersects the picked wall's line at
            // exactly one point.
            if (index != 0 && index != 1 && !hasCrossingJoin)
            {
                HYMessageBox.Show("未找到被打断墙，请确保墙的正确性");
                return true;
            }
            if (Utils.Geometry.LessThan(minDistance, minDis))
            {

                if (!IsPerpendicularWall(members[0], joinedWall))
                {
                    HYMessageBox.Show("打断失败,无法修改未打断的墙");
                    return true;
                }
                // Opens its own transaction. Revit cannot start one while another is open in the
                // document, so this command must be called without an outer transaction.
                UnjoinWallGeometry(doc, members[0], joinedWall);

            }
            else
            {
                // Starts with the count for members[0]. This can be 0 when its chosen end had
                // joined walls but none was perpendicular.
                int handledCount = nearWalls.Count;
                //自己的执行
                SetWallingJoin(uidoc, nearWalls, members[0], index);
                // Other stacked members are processed only when their own nearest end has matching
                // joins. `handledCount` adds up every wall handled.
                for (int i = 1; i < members.Count; i++)
                {
                    nearWalls = DetermineNearestWallsToBreak(members[i], position, out index, out minDis);
                    if (index == 0 || index == 1)
                    {
                        SetWallingJoin(uidoc, nearWalls, members[i], index);
                        handledCount += nearWalls.Count;
                    }
                }
                if (handledCount == 0)
                {
                    HYMessageBox.Show("打断失败,无法修改未打断的墙");
                    return true;
                }
            }
            return true;
        }

        /// <summary>
        /// 判断选择的墙是不是堆叠墙
        /// </summary>
        /// <param name="doc"></param>
        /// <param name="wall"></param>
        /// <returns></returns>
        private bool GetWall(Document doc, Wall wall, out List<Wall> listResult)
        {
            // The out list is always new. A stacked-wall member picked directly is not stacked
            // itself, so it is returned alone like a plain wall.
            listResult = new List<Wall>();
            if (wall.IsStackedWall == true)
            {
                var listWall = wall.GetStackedWallMemberIds();

                if (listWall.Count == 0)
                {
                    return false;
                }
                // Member ids that no longer resolve to walls are skipped. If none resolve, the
                // count check below returns false.
                foreach (var value in listWall)
                {
                    var element = doc.GetElementById(value);
                    if (element == null)
                    {
                        continue;
                    }
                    Wall wall1 = element as Wall;
                    if (wall1 != null)
                    {
                        listResult.Add(wall1);
                    }
                }
            }
            else
            {
                listResult.Add(wall);
            }

            if (listResult.Count == 0)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 判断是否水平平行墙
        /// </summary>
        /// <param name="doc"></param>
        /// <param name="walls"></param>
        /// <returns></returns>
        private bool BelongToOneWall(Document doc, List<Wall> walls)
        {
            // Compares every pair, including each wall with itself. An empty or one-item list
            // therefore returns true, and members of the same stacked wall count as one wall.
            for (int i = 0; i < walls.Count; i++)
            {
                for (int j = i; j < walls.Count; j++)
                {
                    if (!IsSameStackedWall(doc, walls[i], walls[j]))
                    {
                        return false;
                    }
                }
            }
            return true;
        }
        /// <summary>
        /// 判断堆叠墙是否是同一种
        /// </summary>
        /// <param name="wallBest"></param>
        /// <param name="item"></param>
        /// <returns></returns>
        private bool IsSameStackedWall(Document doc, Wall wallBest, Wall item)
        {
            // A member is replaced by its stacked owner, so two members of one stacked wall
            // compare equal, while a plain wall equals only itself.
            if (wallBest.IsStackedWallMember)
            {
                wallBest = doc.GetElementById(wallBest.StackedWallOwnerId) as Wall;
            }
            if (item.IsStackedWallMember)
            {
                item = doc.GetElementById(item.StackedWallOwnerId) as Wall;
            }
            if (wallBest.Id != item.Id)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 给墙打断
        /// </summary>
        /// <param name="uidoc"></param>
        /// <param name="wall"></param>
        /// <param name="tempWall"></param>
        /// <param name="index"></param>
        private void SetWallingJoin(UIDocument uidoc, List<Wall> wall, Wall tempWall, int index)
        {
            //修改了所有墙
            if (wall.Count == 0)
            {
                return;
            }
            //获取墙的位置
            XYZ itemDir = null;
            Line itemLine = null;

            if (!GetWallPositionInfomation(tempWall, ref itemDir, ref itemLine))
            {
                return;
            }
            //修改其它的墙，，应该要打断与他重合的墙
            if (BelongToOneWall(uidoc.Document, wall))
            {
                // When every target wall belongs to one wall, each wall that is end-joined to
                // tempWall has that end released. It is then extended through tempWall to
                // tempWall's far face (judge false).
                for (int i = 0; i < wall.Count; i++)
                {
                    //垂直直角打断
                    var item = wall[i];
                    int wallJoinIndex = 0;
                    if (IsJoinedAtEnd(item, tempWall, out wallJoinIndex))
                    {
                        DisallowJoinAtEnd(uidoc, item, wallJoinIndex);

                        //重新吸附方向
                        XYZ pointPick = null;
                        if (GetCloseWallDistancePoint(uidoc, item, tempWall, false, out pointPick))
                        {
                            SetNewWallLine(uidoc.Document, ref item, pointPick);
                        }
                    }
                }
            }
            //修改自己
            double minDistance = double.MaxValue;
            // itemPoint is the end opposite the released one: end 1 for index 0 and end 0 for
            // index 1. With index 4 the list is empty and the method has already returned.
            var itemPoint = itemLine.GetEndPoint(0);

            if (index == 0)
            {
                itemPoint = itemLine.GetEndPoint(1);
            }
            XYZ pointPick1 = null;
            //修改了自己
            if (index == 0 || index == 1)
            {
                DisallowJoinAtEnd(uidoc, tempWall, index);
            }
            foreach (var item in wall)
            {
                XYZ temPoint = null;

                // Each target wall offers its face nearest tempWall's far end (judge true), and
                // the one closest to itemPoint wins. Example: faces found 10 ft and 14 ft from
                // itemPoint give the 10 ft point, so tempWall stops at the first face it meets.
                if (GetCloseWallDistancePoint(uidoc, tempWall, item, true, out temPoint) && Utils.Geometry.LessThan(itemPoint.DistanceTo(temPoint), minDistance))
                {
                    pointPick1 = temPoint;
                    minDistance = itemPoint.DistanceTo(temPoint);
                }
            }
            if (pointPick1 != null)
            {
                SetNewWallLine(uidoc.Document, ref tempWall, pointPick1);
            }

        }





        /// <summary>
        /// 获取墙是不是是堆叠墙,找到所有堆叠描墙
        /// </summary>
        /// <param name="doc"></param>
        /// <param name="wall"></param>
        /// <returns></returns>
        private List<Wall> GetStackedWall(Document doc, Wall wall)
        {
            List<Wall> walls = new List<Wall>();
            // Returns every member for a stacked wall or for a member of one, and the wall itself
            // otherwise. If a member's owner cannot be resolved, the list is empty.
            if (wall.IsStackedWall == true)
            {
                var listWall = wall.GetStackedWallMemberIds();

                foreach (var value in listWall)
                {
                    var element = doc.GetElementById(value);
                    if (element == null)
                    {
                        continue;
                    }
                    Wall wall1 = element as Wall;
                    if (wall1 != null)
                    {
                        walls.Add(wall1);
                    }
                }
            }

            //修改墙不是基础墙是堆叠墙
            else if (wall.IsStackedWallMember == true)
            {
                var owner = doc.GetElementById(wall.StackedWallOwnerId) as Wall;

                if (owner != null)
                {
                    var listWall = owner.GetStackedWallMemberIds();

                    foreach (var value in listWall)
                    {
                        var element = doc.GetElementById(value);
                        if (element == null)
                        {
                            continue;
                        }
                        Wall wall1 = element as Wall;
                        if (wall1 != null)
                        {
                            walls.Add(wall1);
                        }
                    }
                }
            }
            else
            {
                walls.Add(wall);
            }

            return walls;
        }

        /// <summary>
        /// 取消两堵墙及其堆叠墙之间的连接
        /// </summary>
        /// <param name="doc"></param>
        /// <param name="wall"></param>
        /// <param name="joinWall"></param>
        private void UnjoinWallGeometry(Document doc, Wall wall, Wall joinWall)
        {
            // Both sides are expanded to their stacked members, so joins between any member of one
            // and any member of the other are removed.
            List<Wall> wallList = GetStackedWall(doc, wall);
            List<Wall> joinWallList = GetStackedWall(doc, joinWall);

            // This transaction nests inside AutomaticBreakWall's group. Any exception rolls it
            // back without telling the caller, which continues as if the unjoin had happened.
            Transaction trans = new Transaction(doc, "取消墙连接");
            try
            {
                trans.Start();

                // The two stacked owners themselves are unjoined first, when both are stacked and
                // still joined.
                if (wall.IsStackedWall && joinWall.IsStackedWall && JoinGeometryUtils.AreElementsJoined(doc, wall, joinWall))
                {
                    JoinGeometryUtils.UnjoinGeometry(doc, joinWall, wall);
                }

                for (int i = 0; i < wallList.Count; i++)
                {
                    for (int j = 0; j < joinWallList.Count; j++)
                    {
                        if (JoinGeometryUtils.AreElementsJoined(doc, wallList[i], joinWallList[j]))
                        {
                            JoinGeometryUtils.UnjoinGeometry(doc, wallList[i], joinWallList[j]);
                        }
                    }
                }

                trans.Commit();
            }
            catch
            {
                trans.RollBack();
            }
        }

        /// <summary>
        /// 判断墙落于墙端点
        /// </summary>
        /// <param name="wall"></param>
        /// <param name="item"></param>
        /// <param name="index"></param>
        /// <returns></returns>
        private bool IsJoinedAtEnd(Wall wall, Wall item, out int index)
        {
            // index is 0 while end 0 is searched and 1 afterwards, so it reads 1 on a false
            // result. Callers read it only after true.
            index = 0;
            LocationCurve lineWall = wall.Location as LocationCurve;
            if (lineWall == null)
            {
                return false;
            }

            // get_ElementsAtJoin lists the elements end-joined at that end of the location curve.
            foreach (var item1 in lineWall.get_ElementsAtJoin(0))
            {
                Wall wall1 = item1 as Wall;
                if (item.Id == wall1.Id)
                {
                    return true;
                }
            }
            index = 1;
            foreach (var item1 in lineWall.get_ElementsAtJoin(1))
            {
                Wall wall1 = item1 as Wall;
                if (item.Id == wall1.Id)
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// 关闭允许打断
        /// </summary>
        /// <param name="wall"></param>
        /// <param name="index"></param>
        /// <returns></returns>
        private void DisallowJoinAtEnd(UIDocument uidoc, Wall wall, int index)
        {

            // Runs in its own transaction. An exception rolls it back silently, so callers carry
            // on even if the end stays joined.
            Transaction trans = new Transaction(uidoc.Document, "判断墙打断");
            try
            {
                trans.Start();

                if (index == 2) //两种
                {
                    WallUtils.DisallowWallJoinAtEnd(wall, 0);
                    WallUtils.DisallowWallJoinAtEnd(wall, 1);
                }
                else
                {
                    WallUtils.DisallowWallJoinAtEnd(wall, index);
                }

                // SetJoinAll regenerates and runs AutoJoinElements inside this transaction,
                // because AutoJoinElements changes the model and needs an open transaction.
                SetJoinAll(uidoc, true);
                trans.Commit();
            }
            catch
            {
                trans.RollBack();
            }


        }
        /// <summary>
        /// 修改墙线
        /// </summary>
        /// <param name="doc"></param>
        /// <param name="wall"></param>
        /// <param name="pt"></param>
        private bool SetNewWallLine(Document doc, ref Wall wall, XYZ pt)
        {
            // Returns false without changes for a null wall, or for one whose location is not a
            // straight line.
            if (wall == null)
            {
                return false;
            }
            LocationCurve lcw = wall.Location as LocationCurve;
            if (lcw == null)
            {
                return false;
            }
            Line lw = lcw.Curve as Line;
            if (lw == null)
            {
                return false;
            }

            Transaction trans = new Transaction(doc, "打断墙体");
            try
            {
                // The endpoint nearer pt is replaced and the other is kept. Example: line
                // (0,0)-(10,0) and pt (11,0): end 0 is 11 ft away and end 1 is 1 ft away, so the
                // new line is (0,0)-(11,0).
                if (Utils.Geometry.LessThan(lw.GetEndPoint(0).DistanceTo(pt), lw.GetEndPoint(1).DistanceTo(pt)))
                {
                    lw = Line.CreateBound(pt, lw.GetEndPoint(1));//设置线的最新的属性，就是设置墙打断范围
                }
                else
                {
                    lw = Line.CreateBound(lw.GetEndPoint(0), pt);
                }
                // The new line is built before the transaction starts. If CreateBound throws
                // because the points are too close, no transaction is open yet, which is why the
                // rollback checks HasStarted.
                trans.Start();
                lcw.Curve = lw;
                trans.Commit();
            }
            catch
            {
                if (trans.HasStarted())
                {
                    trans.RollBack();
                }
                return false;
            }
            return true;
        }
        /// <summary>
        /// 获取墙的底部面
        /// </summary>
        /// <param name="uidoc"></param>
        /// <param name="item"></param>
        /// <returns></returns>
        private FaceArray GetWallFaces(UIDocument uidoc, Wall item)
        {
            //生成墙的面域
            FaceArray faceArray = new FaceArray();

            //对组墙进行更正
            if (item.IsStackedWallMember)
            {
                // For a stacked-wall member, the faces of every member of its owner are gathered,
                // so a target face is found whichever member holds it. An unresolved owner gives
                // an empty array.
                var tempStackWall = uidoc.Document.GetElementById(item.StackedWallOwnerId) as Wall;
                if (tempStackWall == null)
                {
                    return faceArray;
                }

                var StackWallIds = tempStackWall.GetStackedWallMemberIds();
                foreach (var Id in StackWallIds)
                {
                    Wall temWall = uidoc.Document.GetElementById(Id) as Wall;

                    if (temWall != null)
                    {

                        // Only the first positive-volume solid of each wall is used, as chosen by
                        // GetElementSolid. A wall without one adds no faces.
                        Solid solid1 = GetElementSolid(temWall);
                        if (solid1 == null)
                        {
                            continue;
                        }
                        foreach (Face face in solid1.Faces)
                        {
                            faceArray.Append(face);
                        }
                    }
                }
            }
            else
            {
                Solid solid = GetElementSolid(item);

                if (solid == null)
                {
                    return faceArray;
                }

                foreach (Face face in solid.Faces)
                {
                    faceArray.Append(face);
                }

            }

            return faceArray;
        }

        #region 获取垂线距离方向位置

        /// <summary>
        /// 通过prompetti点和wall打断所有中间重合的
        /// </summary>
        /// <param name="wall"></param>
        /// <param name="wallBest"></param>
        private bool GetCloseWallDistancePoint(UIDocument uidoc, Wall wallBest, Wall wall, bool judge, out XYZ pt) //默认是在选择的打断的墙方向
        {
            // wallBest is the wall whose end will move, and wall is the one it meets. judge
            // selects the nearer (true) or farther (false) face and also which result is accepted.
            // pt is null whenever false is returned before a face is found.
            pt = null;
            //找到最小，然后进行打断
            XYZ bestDir = null;
            Line bestLine = null;
            if (!GetWallPositionInfomation(wallBest, ref bestDir, ref bestLine))
            {
                return false;
            }


            XYZ wallDir = null;
            Line wallLine = null;
            if (!GetWallPositionInfomation(wall, ref wallDir, ref wallLine))
            {
                return false;
            }

            //找到与线重合的起终点
            XYZ stPoint = null;
            XYZ endPoint = null;

            // stPoint is wallBest's end nearer wall's location line, and endPoint is its other
            // end. All distances below are measured from endPoint.
            if (Utils.Geometry.LessThan(wallLine.Distance(bestLine.GetEndPoint(0)), wallLine.Distance(bestLine.GetEndPoint(1))))
            {
                stPoint = bestLine.GetEndPoint(0);
                endPoint = bestLine.GetEndPoint(1);
            }
            else
            {
                stPoint = bestLine.GetEndPoint(1);
                endPoint = bestLine.GetEndPoint(0);
            }
            // `wallDir` runs along `wall` and points from its far end toward the end nearest
            // `wallBest`. This lets the probe point be moved along `wall` by a fixed amount in a
            // known direction.
            if (Utils.Geometry.LessThan(bestLine.Distance(wallLine.GetEndPoint(0)), bestLine.Distance(wallLine.GetEndPoint(1))))
            {
                wallDir = (wallLine.GetEndPoint(0) - wallLine.GetEndPoint(1)).Normalize();
            }
            else
            {
                wallDir = (wallLine.GetEndPoint(1) - wallLine.GetEndPoint(0)).Normalize();
            }

            int margin = 300;
            // The probe point is moved back 300 mm along `wallDir` before it is projected onto the
            // faces. 304.8 converts millimetres to Revit's internal feet, so 300 / 304.8 ≈ 0.984
            // ft. After the search the projected point is moved forward by the same amount, so the net
            // result stays on the face plane but at the original position along `wall`.
            stPoint = stPoint - Assist.AssistFunc.mmToFeet(margin) * wallDir;

            //生生的面域边的墙方向上的那端点;

            FaceArray wallFaces = GetWallFaces(uidoc, wall);


            double distanceMinBest = Double.MaxValue;

            double distanceMaxbegin = Double.MinValue;


            //找方向上面与方向，距离垂直最近的位置或者是最长方向
            foreach (Face face in wallFaces)
            {
                var pface = face as PlanarFace;
                if (pface == null)
                {
                    continue;
                }

                var faceNormal = pface.FaceNormal;
                // A face qualifies when its normal is parallel to wallBest's direction
                // (IsAlmostEqualTo) or opposite to it (the sum has length zero). These are faces
                // that wallBest's line runs straight into, which for perpendicular walls means
                // wall's two side faces.
                var value = (bestDir + faceNormal).GetLength();

                if (bestDir.IsAlmostEqualTo(faceNormal) || Utils.Geometry.IsEqual(value, 0))
                {
                    // Face.Project returns null when the point's projection falls outside the
                    // face, and such faces are skipped.
                    var projection = face.Project(stPoint);

                    if (projection != null)
                    {
                        XYZ pt2 = projection.XYZPoint;
                        if (judge == true)
                        {
                            if (Utils.Geometry.LessThan(endPoint.DistanceTo(pt2), distanceMinBest))
                            {
                                pt = pt2;
                                distanceMinBest = endPoint.DistanceTo(pt2);
                            }
                        }
                        else
                        {
                            //记录最大值
                            if (Utils.Geometry.LessThan(distanceMaxbegin, endPoint.DistanceTo(pt2)))
                            {
                                pt = pt2;
                                distanceMaxbegin = endPoint.DistanceTo(pt2);
                            }
                        }
                    }

                }
            }
            if (pt == null)
            {
                return false;
            }

            // Adding the same offset back along wallDir moves the point to the position along wall
            // where the probe started, while keeping it on the chosen face.
            pt = pt + Assist.AssistFunc.mmToFeet(margin) * wallDir;

            double resDis = endPoint.DistanceTo(pt);


            // judge true succeeds only when the point is not beyond wallBest's current length from
            // endPoint (a trim). judge false succeeds only when it is beyond it (an extension).
            // Example: wallBest runs (0,0)-(10,0) and wall runs along Y at x=10.5 with faces at
            // x=10 and x=11. judge true gives resDis 10, which is not more than 10, so true. judge
            // false gives 11, which is more than 10, so true.
            if (judge)
            {
                if (!Utils.Geometry.LessThan(bestLine.Length, resDis))
                {
                    return true;
                }
                return false;

            }

            if (!Utils.Geometry.LessThan(bestLine.Length, resDis))
            {
                return false;
            }
            return true;
        }


        #endregion

        #region 根据墙的id集合获取墙的solid

        /// <summary>
        /// 获取图元的solid
        /// </summary>
        /// <param name="curElement"></param>
        /// <returns></returns>
        public Solid GetElementSolid(Element curElement)
        {
            // Reads m_Revit. If no entry command has set it, the call throws inside the try and
            // the method returns null.
            try
            {
                //初始化几何选项
                Options opt = m_Revit.Application.Application.Create.NewGeometryOptions();
                //把详细等级设置为细节,设置参数，以获取geometry几何信息
                opt.DetailLevel = ViewDetailLevel.Fine;
                // Non-visible objects are included, so geometry not shown in views can also be the
                // solid that is returned.
                opt.IncludeNonVisibleObjects = true;
                //目标几何图形
                GeometryElement curEleGeo = null;
                //验证图元是不是构件
                if (curElement.GetType() == typeof(FamilyInstance))
                {
                    //如果是获取变为族类型
                    FamilyInstance curIns = curElement as FamilyInstance;
                    //获取族类型的geometry
                    curEleGeo = curIns.GetOriginalGeometry(opt);
                    //将其geometry由构建坐标系转换成主体图元坐标系
                    curEleGeo = curEleGeo.GetTransformed(curIns.GetTransform());
                }
                else
                {
                    curEleGeo = curElement.get_Geometry(opt);
                }
                //验证geometry,获取Solid
                if (null == curEleGeo) return null;
                else
                {
                    // Only top-level objects are checked, by exact type. The first Solid with
                    // positive volume is returned, and solids nested inside geometry instances are
                    // not reached.
                    foreach (GeometryObject geoObj in curEleGeo)
                    {
                        //测试所有的object是否为solid类型
                        if (geoObj.GetType() == typeof(Solid))
                        {
                            Solid curSolid = geoObj as Solid;
                            if (curSolid != null && Utils.Geometry.GreaterThan(curSolid.Volume, 0))
                            {
                                return curSolid;
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
                return null;
            }

            return null;
        }

        #endregion



        /// <summary>
        ///墙操作判断应该打断那边，
        /// </summary>
        /// <param name="wallBest"></param>
        /// <param name="pointPick"></param>
        /// <returns></returns>
        private List<Wall> DeterminePerpendicularWallsToBreak(Wall wallBest, XYZ pointPick, out int index, out double mindis)
        {
            List<Wall> resWall = new List<Wall>();
            mindis = Double.MaxValue;
            // index is 0, 1, 2 or 4 from GetJoinedWallsAtEnds. mindis stays MaxValue for 4 or an
            // empty list. Otherwise it is the shortest distance from the click to any returned
            // wall's location line.
            resWall = GetJoinedWallsAtEnds(wallBest, pointPick, out index);
            //独立墙
            if (index == 4)
            {
                return resWall;
            }

            //打断独立墙
            XYZ itemDir = null;
            Line itemLineBest = null;
            if (!GetWallPositionInfomation(wallBest, ref itemDir, ref itemLineBest))
            {
                return resWall;
            }

            foreach (var itemWall in resWall)
            {
                XYZ itemDir2 = null;
                Line wallLine = null;
                if (GetWallPositionInfomation(itemWall, ref itemDir2, ref wallLine))
                {
                    if (Utils.Geometry.LessThan(wallLine.Distance(pointPick), mindis))
                    {
                        mindis = wallLine.Distance(pointPick);
                    }
                }
            }

            return resWall;
        }
        /// <summary>
        /// 墙操作
        /// </summary>
        /// <param name="wallBest"></param>
        /// <param name="pointPick"></param>
        /// <returns></returns>
        private List<Wall> GetJoinedWallsAtEnds(Wall wallBest, XYZ pointPick, out int index)
        {
            List<Wall> resWall = new List<Wall>();
            index = 4;
            if (wallBest == null)
            {
                return resWall;
            }


            LocationCurve lineWall = wallBest.Location as LocationCurve;
            if (lineWall == null)
            {
                return resWall;
            }
            Line lw = lineWall.Curve as Line;
            if (lw == null)
            {
                return resWall;
            }

            XYZ pt1 = lw.GetHYEndPoint(0);
            XYZ pt2 = lw.GetHYEndPoint(1);
            (pt1 - pt2).Normalize();
            // The end nearer the click is checked first. index records which ends have joined
            // walls: 0 or 1 for one end, 2 for both, 4 for neither. Example: line (0,0)-(10,0)
            // clicked at (2,1) is about 2.24 ft from end 0 and 8.06 ft from end 1, so end 0 goes
            // first. index is set before the perpendicular filter, so it can be non-4 while the
            // list is empty.
            if (Utils.Geometry.LessThan((pointPick - pt1).GetLength(), (pointPick - pt2).GetLength()))
            {
                var joinedWalls = GetWallJoinWall(lineWall, 0);
                if (joinedWalls.Count > 0)
                {
                    index = 0;
                    resWall.AddRange(GetPerpendicularWalls(joinedWalls, wallBest));
                }

                joinedWalls = GetWallJoinWall(lineWall, 1);
                if (joinedWalls.Count > 0)
                {
                    resWall.AddRange(GetPerpendicularWalls(joinedWalls, wallBest));
                    if (index == 0)
                    {
                        index = 2;
                    }
                    else
                    {
                        index = 1;
                    }
                }
            }
            else
            {
                var joinedWalls = GetWallJoinWall(lineWall, 1);
                if (joinedWalls.Count > 0)
                {
                    index = 1;
                    resWall.AddRange(GetPerpendicularWalls(joinedWalls, wallBest));
                }

                joinedWalls = GetWallJoinWall(lineWall, 0);
                if (joinedWalls.Count > 0)
                {
                    resWall.AddRange(GetPerpendicularWalls(joinedWalls, wallBest));
                    if (index == 1)
                    {
                        index = 2;
                    }
                    else
                    {
                        index = 0;
                    }
                }
            }
            return resWall;
        }

        /// <summary>
        /// 单墙模式判断应该打断那边
        /// </summary>
        /// <param name="wallBest"></param>
        /// <param name="pointPick"></param>
        /// <param name="index"></param>
        /// <param name="mindis"></param>
        /// <returns></returns>
        private List<Wall> DetermineNearestWallsToBreak(Wall wallBest, XYZ pointPick, out int index, out double mindis)
        {
            List<Wall> resWall = new List<Wall>();
            mindis = Double.MaxValue;
            resWall = GetNearestJoinWall(wallBest, pointPick, out index);

            // mindis is the shortest distance from the click to a returned wall's location line,
            // or MaxValue when the list is empty.
            foreach (var itemWall in resWall)
            {
                XYZ itemDir = null;
                Line wallLine = null;
                if (GetWallPositionInfomation(itemWall, ref itemDir, ref wallLine) && Utils.Geometry.LessThan(wallLine.Distance(pointPick), mindis))
                {
                    mindis = wallLine.Distance(pointPick);
                }
            }

            return resWall;
        }

        /// <summary>
        /// 获取距离点较近的一端上连接的墙
        /// </summary>
        /// <param name="wallBest"></param>
        /// <param name="pointPick"></param>
        /// <param name="index"></param>
        /// <returns></returns>
        private List<Wall> GetNearestJoinWall(Wall wallBest, XYZ pointPick, out int index)
        {
            List<Wall> resWall = new List<Wall>();
            index = 4;
            if (wallBest == null)
            {
                return resWall;
            }

            LocationCurve lineWall = wallBest.Location as LocationCurve;
            if (lineWall == null)
            {
                return resWall;
            }
            Line lw = lineWall.Curve as Line;
            if (lw == null)
            {
                return resWall;
            }

            XYZ pt1 = lw.GetHYEndPoint(0);
            XYZ pt2 = lw.GetHYEndPoint(1);
            (pt1 - pt2).Normalize();
            // Only one end is used: the nearer end if it has joined walls, otherwise the other
            // end, so index is 0, 1 or 4 and never 2. index is set before the perpendicular
            // filter, so it can be 0 or 1 with an empty list.
            if (Utils.Geometry.LessThan((pointPick - pt1).GetLength(), (pointPick - pt2).GetLength()))
            {
                var joinedWalls = GetWallJoinWall(lineWall, 0);
                if (joinedWalls.Count > 0)
                {
                    index = 0;
                    return GetPerpendicularWalls(joinedWalls, wallBest);
                }

                joinedWalls = GetWallJoinWall(lineWall, 1);
                if (joinedWalls.Count > 0)
                {
                    index = 1;
                    return GetPerpendicularWalls(joinedWalls, wallBest);
                }
            }
            else
            {
                var joinedWalls = GetWallJoinWall(lineWall, 1);
                if (joinedWalls.Count > 0)
                {
                    index = 1;
                    return GetPerpendicularWalls(joinedWalls, wallBest);
                }

                joinedWalls = GetWallJoinWall(lineWall, 0);
                if (joinedWalls.Count > 0)
                {
                    index = 0;
                    return GetPerpendicularWalls(joinedWalls, wallBest);
                }
            }
            return resWall;
        }

        /// <summary>
        ///筛选相同规则的墙
        /// </summary>
        /// <param name="walls"></param>
        /// <param name="wall"></param>
        /// <returns></returns>
        private List<Wall> GetPerpendicularWalls(List<Wall> walls, Wall wall)
        {
            List<Wall> resWall = new List<Wall>();

            // Keeps the walls that IsPerpendicularWall accepts against wall, in their original
            // order.
            foreach (var itemWall in walls)
            {
                if (IsPerpendicularWall(itemWall, wall))
                {
                    resWall.Add(itemWall);
                }
            }
            return resWall;
        }
        /// <summary>
        /// 判断是否平行墙
        /// </summary>
        /// <param name="w1"></param>
        /// <param name="wall"></param>
        /// <returns></returns>
        private bool IsPerpendicularWall(Wall w1, Wall wall)
        {
            LocationCurve lw = w1.Location as LocationCurve;
            LocationCurve lwall = wall.Location as LocationCurve;
            if (lw == null || lwall == null)
            {
                return false;
            }
            Line l = lw.Curve as Line;
            Line l2 = lwall.Curve as Line;
            if (l == null || l2 == null)
            {
                return false;
            }
            // The vectors are not normalized, so the dot product equals both lengths times the
            // cosine of the angle, and the zero test gets stricter on the angle as the walls get
            // longer. Example: two 10 ft walls at 89° give 100 × cos 89° ≈ 1.75. Curved walls and
            // walls without a location curve return false.
            XYZ dir = l.GetEndPoint(0) - l.GetEndPoint(1);
            XYZ dir2 = l2.GetEndPoint(0) - l2.GetEndPoint(1);
            if (Utils.Geometry.IsEqual(dir.DotProduct(dir2), 0))
            {
                return true;

            }
            return false;
        }
        /// <summary>
        /// 获取让我这堵墙打断的墙并且不能是幕墙
        /// </summary>
        /// <param name="locationCurve"></param>
        /// <param name="index"></param>
        /// <returns></returns>
        private List<Wall> GetWallJoinWall(LocationCurve locationCurve, int index)
        {
            List<Wall> resWall = new List<Wall>();

            // An index other than 0, 1 or 2 returns an empty list without reading joins.
            if (index != 1 && index != 0 && index != 2)
            {
                return resWall;
            }
            foreach (var item1 in locationCurve.get_ElementsAtJoin(index))
            {
                Wall wall1 = item1 as Wall;
                // Walls whose type value string is "不可见" are dropped. Unlike the Join Geometry
                // lookups, stacked walls are kept here.
                if (wall1 != null && wall1.get_Parameter(BuiltInParameter.ELEM_TYPE_PARAM).AsValueString() != "不可见")
                {
                    resWall.Add(wall1);
                }
            }
            return resWall;
        }




        /// <summary>
        /// 用墙的端点和选择的墙获取两个墙有没有端点
        /// </summary>
        /// <param name="wall"></param>
        /// <param name="item"></param>
        /// <returns></returns>
        private bool IsWallConnectWall(Document doc, Wall wall, XYZ point, out Wall nearestWall, out double mindis)
        {
            nearestWall = null;
            mindis = Double.MaxValue;


            XYZ itemDir = null;
            Line itemLine = null;

            if (!GetWallPositionInfomation(wall, ref itemDir, ref itemLine))
            {
                return false;
            }
            //它身上的墙的id

            //它上面打断墙的方向向量
            foreach (ElementId id1 in JoinGeometryUtils.GetJoinedElements(doc, wall))
            {
                Element e = doc.GetElement(id1);
                if (e == null)
                {
                    continue;
                }
                Wall wall1 = e as Wall;
                if (wall1 != null && wall1.get_Parameter(BuiltInParameter.ELEM_TYPE_PARAM).AsValueString() != "不可见" && !wall1.IsStackedWall)
                {

                    XYZ itemDir1 = null;
                    Line itemLine1 = null;

                    if (GetWallPositionInfomation(wall1, ref itemDir1, ref itemLine1))
                    {
                        XYZ pt = null;
                        //CurveIntersectCurve交情况
                        IntersectionResultArray results = new IntersectionResultArray();
                        // Only line pairs whose intersection gives exactly one point count. Among
                        // those, the wall whose point is nearest the click wins, and mindis is set
                        // to that distance.
                        var comparison = itemLine.Intersect(itemLine1, out results);
                        if (comparison != SetComparisonResult.Disjoint && results != null && !results.IsEmpty && results.Size == 1)
                        {
                            pt = results[0].XYZPoint;

                        }

                        if (pt != null && Utils.Geometry.LessThan(pt.DistanceTo(point), mindis))
                        {
                            mindis = pt.DistanceTo(point);
                            nearestWall = wall1;
                        }

                    }
                }
            }

            if (nearestWall != null)
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// 获取墙的位置,墙的方向和墙的中间线
        /// </summary>
        /// <param name="wall"></param>
        /// <param name="itemDir"></param>
        /// <param name="itemLine"></param>
        /// <returns></returns>
        private bool GetWallPositionInfomation(Wall wall, ref XYZ itemDir, ref Line itemLine)
        {
            if (wall == null)
            {
                return false;
            }

            LocationCurve lineWall = wall.Location as LocationCurve;
            if (lineWall == null)
            {
                return false;
            }

            itemLine = lineWall.Curve as Line;
            if (itemLine == null)
            {
                return false;
            }

            // itemDir points from end 1 to end 0. An unbound line falls back to its Direction. On
            // a false return itemLine may already hold null.
            if (itemLine.IsBound)
            {
                itemDir = (itemLine.GetHYEndPoint(0) - itemLine.GetHYEndPoint(1)).Normalize();
            }
            else
            {
                itemDir = itemLine.Direction.Normalize();
            }

            return true;
        }
        #region 单一方向墙体的打断
        /// <summary>
        /// 单一墙体打断
        /// </summary>
        /// <returns></returns>
        public bool SetSingle(ExternalCommandData commandData, JoinType joinType)
        {
            // End joins are changed here without starting a transaction, so the document must
            // already have an open transaction when this is called. SetJoinAll then regenerates
            // and auto-joins inside it.
            Document doc = commandData.Application.ActiveUIDocument.Document;
            Reference reference = null;

            Selection sel = commandData.Application.ActiveUIDocument.Selection;

            try
            {
                string prompt = joinType == JoinType.UnJoin ? "请选择一个墙" : "请选择一个墙";

                reference = sel.PickObject(ObjectType.Element, new WallFilter(), prompt);
            }
            catch (Exception)
            {
                return false;
            }

            XYZ position = reference.GlobalPoint;
            Wall wall = doc.GetElement(reference) as Wall;
            if (wall == null)
            {
                HYMessageBox.Show("选择的对象不是墙");
                return true;
            }

            var location = wall.Location as LocationCurve;
            var curve = location.Curve;

            var startPoint = curve.GetHYEndPoint(0);
            var endPoint = curve.GetHYEndPoint(1);
            var distanceStart = (position - startPoint).GetLength(); //要打断周围墙的方向
            var distanceEnd = (position - endPoint).GetLength(); //要打断的墙的方向

            // The end nearer the click is toggled. UnJoin disallows the join, and any other
            // JoinType allows it. Example: a wall (0,0)-(10,0) clicked at (3,0) changes end 0.
            if (Utils.Geometry.LessThan(distanceStart, distanceEnd))
            {
                if (joinType == JoinType.UnJoin)
                {
                    WallUtils.DisallowWallJoinAtEnd(wall, 0);
                }
                else
                {
                    WallUtils.AllowWallJoinAtEnd(wall, 0);
                }
            }
            else
            {
                if (joinType == JoinType.UnJoin)
                {
                    WallUtils.DisallowWallJoinAtEnd(wall, 1);
                }
                else
                {
                    WallUtils.AllowWallJoinAtEnd(wall, 1);
                }
            }

            SetJoinAll(commandData.Application.ActiveUIDocument, true);
            return true;
        }
        /// <summary>
        /// 单一墙点全打断
        /// </summary>
        /// <param name="commandData"></param>
        /// <param name="joinType"></param>
        /// <returns></returns>
        public bool SetOne(ExternalCommandData commandData, JoinType joinType)
        {
            Document doc = commandData.Application.ActiveUIDocument.Document;
            Reference reference = null;

            Selection sel = commandData.Application.ActiveUIDocument.Selection;

            try
            {
                string prompt = joinType == JoinType.UnJoin ? "请选择一个墙" : "请选择一个墙";

                reference = sel.PickObject(ObjectType.Element, new WallFilter(), prompt);
            }
            catch (Exception)
            {
                return false;
            }

            Wall wall = doc.GetElement(reference) as Wall;

            if (wall == null)
            {
                HYMessageBox.Show("选择的对象不是墙");
                return true;
            }

            // Both ends are toggled wherever the wall was clicked. Like SetSingle, this needs an
            // open transaction.
            if (joinType == JoinType.UnJoin)
            {
                WallUtils.DisallowWallJoinAtEnd(wall, 0);
                WallUtils.DisallowWallJoinAtEnd(wall, 1);
            }
            else
            {
                WallUtils.AllowWallJoinAtEnd(wall, 0);
                WallUtils.AllowWallJoinAtEnd(wall, 1);
            }

            SetJoinAll(commandData.Application.ActiveUIDocument, true);
            return true;
        }
        /// <summary>
        /// 多选打断
        /// </summary>
        /// <param name="commandData"></param>
        /// <param name="joinType"></param>
        /// <returns></returns>
        public bool SetMulti(ExternalCommandData commandData, JoinType joinType)
        {
            Document doc = commandData.Application.ActiveUIDocument.Document;
            IList<Element> listSelectWall = null;

            Selection sel = commandData.Application.ActiveUIDocument.Selection;

            try
            {
                string prompt = joinType == JoinType.UnJoin ? "请框选多道墙" : "请框选多道墙";

                // Returns the elements inside the dragged box that WallFilter allows. A cancelled
                // box ends in the catch with false.
                listSelectWall = sel.PickElementsByRectangle(new WallFilter(), prompt);
            }
            catch (Exception)
            {
                return false;
            }

            foreach (var elementWall in listSelectWall)
            {
                var wall = elementWall as Wall;

                // A non-wall element shows the message once per element, and the remaining
                // elements are still processed.
                if (wall == null)
                {
                    HYMessageBox.Show("选择的对象不是墙");
                    continue;
                }

                if (joinType == JoinType.UnJoin)
                {
                    WallUtils.DisallowWallJoinAtEnd(wall, 0);
                    WallUtils.DisallowWallJoinAtEnd(wall, 1);
                }
                else
                {
                    WallUtils.AllowWallJoinAtEnd(wall, 0);
                    WallUtils.AllowWallJoinAtEnd(wall, 1);
                }
            }

            // Runs once after all walls are toggled, even when the box selected nothing.
            SetJoinAll(commandData.Application.ActiveUIDocument, true);
            return true;
        }

        #endregion
        /// <summary>
        /// 设置允许相交墙的打断
        /// </summary>
        /// <param name="uid"></param>
        /// <param name="autoJoin"></param>
        private void SetJoinAll(UIDocument uid, bool autoJoin)
        {
            // Regeneration comes first, so the changed join settings and location lines are
            // current before AutoJoinElements runs. Every call in this class passes true.
            uid.Document.Regenerate();
            if (autoJoin)
            {
                uid.Document.AutoJoinElements();
            }

            uid.RefreshActiveView();
        }


    }
}
