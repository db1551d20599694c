/*
 * Rounds or chamfers the corner between two straight walls picked in a plan view. HYExcute shows
 * the DlgResetCorner dialog and then loops, opening one transaction per pass, letting the user
 * pick two walls and checking that their location lines cross. It then calls CreatChamfer or
 * CreatCurveFillet according to the dialog's m_bChamfer flag. Both builders find the crossing with
 * GetIntersectPoint, place a cut point on each wall, shorten basic walls to those points with
 * TrimToCutPoints, and add a straight or arc wall between the cut points using wall1's type, level
 * and height settings.
 */
#region Namespaces
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using WelviVio.Revit;
using WelviVio.Revit.RevitExtension;
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using WallCreateAndEdit.Assist;


#endregion

namespace WallCreateAndEdit.WallModule
{
    [Transaction(TransactionMode.Manual)]
    [Regeneration(RegenerationOption.Manual)]
    [Journaling(JournalingMode.UsingCommandData)]
    public class CmdWallCornerSet : Assist.HYCommandManual
    {
        /// <summary>
        /// Wrapper around Revit's main window handle, created on the first run and kept in this
        /// static field for later runs; it parents the dialog and receives the focus message below.
        /// </summary>
        public static HYCodeBase.WinForm.WindowHandle _hWndRevit = null;
        [DllImport("user32.dll", EntryPoint = "SendMessageA")]
        public static extern int SendMessage(IntPtr hwnd, int wMsg, IntPtr wParam, IntPtr lParam);
        protected override Result HYExcute(ExternalCommandData cmdData, ref string message, ElementSet elements)
        {
          
            // A usable plan view must be set up first; if SetUsableView does not succeed the
            // command returns Failed before the dialog is opened.
            HYView.CmdViewType cmdViewType = HYView.CmdViewType.Plan;

            //正确的视图进行设置
            if(HYView.SwitchView.SetUsableView(cmdViewType, cmdData) != Result.Succeeded)
            {
                return Result.Failed;
               
            }

            if (_hWndRevit == null)
            {
                _hWndRevit = new HYCodeBase.WinForm.WindowHandle(cmdData.Application.MainWindowHandle);
            }
            
            
            Document doc = cmdData.Application.ActiveUIDocument.Document;
            // The dialog stays open across the whole loop, and its Dist1, Dist2, Radius and
            // m_bChamfer values are read again on each pass, so a change made between corners
            // applies to the next corner.
            DlgResetCorner dialog = new DlgResetCorner();
            dialog.Show(_hWndRevit);
            // 7 is the Win32 WM_SETFOCUS message; it is sent to Revit's main window after the
            // dialog is shown, handing focus back to Revit for the picks that follow.
            int WM_SETFOCUS = 7;
            SendMessage(_hWndRevit.Handle, WM_SETFOCUS,
                IntPtr.Zero, IntPtr.Zero);
            Result result = Result.Succeeded;

            // Each pass handles one corner in its own transaction; an invalid pick rolls back only
            // that pass and restarts at the first pick through continue.
            while (true)
            {
                Transaction transaction = new Transaction(m_doc, nameof(transaction));
                transaction.Start();
                try
                {
                    // The first pick's Location is cast to LocationCurve and its curve to Line,
                    // and an arc wall yields a null Line.
                    WallFilter selFilter = new WallFilter();
                    //选择第一条墙角线
                    Reference pickref = m_uiDoc.Selection.PickObject(ObjectType.Element, selFilter, "请选择第一面墙");
                    Element ele = m_doc.GetElement(pickref);
                    Wall wall = ele as Wall;
                    var locationCurve = wall.Location as LocationCurve;
                    Line line = locationCurve.Curve as Line;
                    //这时候的ele还是wall类型的
                    if (null == line)
                    {
                        // Only straight walls are handled here: the pass is rolled back and
                        // picking restarts with the first wall.
                        transaction.RollBack();
                        WelviVio.Controls.HYMessageBox.Show("请选择圆弧墙单独设置成圆弧墙");
                        continue;
                    }

                    //选择第二面墙
                    Reference pickref2 = m_uiDoc.Selection.PickObject(ObjectType.Element, selFilter, "请选择另外一面与之拐角相连的墙");
                    Element ele2 = m_doc.GetElement(pickref2);
                    Wall wall2 = ele2 as Wall;
                    var locationCurve2 = wall2.Location as LocationCurve;
                    Line line2 = locationCurve2.Curve as Line;
                    //这时候的ele还是wall类型的
                    if (null == line2)
                    {
                        transaction.RollBack();
                        WelviVio.Controls.HYMessageBox.Show("请选择圆弧墙单独设置成圆弧墙");
                        continue;
                    }

                    //获取墙端连接的墙
                    ElementArray elementsAtStart = locationCurve.get_ElementsAtJoin(0);
                    ElementArray elementsAtEnd = locationCurve.get_ElementsAtJoin(1);
                    List<ElementId> wallIds = new List<ElementId>();
                    foreach (Autodesk.Revit.DB.Element item in elementsAtStart)
                    {
                        wallIds.Add(item.Id);
                    }

                    foreach (Autodesk.Revit.DB.Element item in elementsAtEnd)
                    {
                        wallIds.Add(item.Id);
                    }
                    // GetIntersectPoint returns null when either wall is not straight or when the
                    // unbounded location lines do not meet in exactly one point, for example two
                    // parallel walls.
                    XYZ intersectPoint = GetIntersectPoint(wall, wall2);
                    //选中相同的墙
                    while (null == intersectPoint || wall.Id == wall2.Id)
                    {
                        //幕墙或叠层墙不再重新选择
                        if (wall.WallType.Kind == WallKind.Curtain || wall2.WallType.Kind == WallKind.Curtain || wall.WallType.Kind == WallKind.Stacked || wall2.WallType.Kind == WallKind.Stacked)
                        {
                            break;
                        }

                        // Only the second wall is picked again; the first pick is kept and the
                        // crossing is recomputed until the walls differ and meet, or one of them
                        // is a curtain or stacked wall.
                        WelviVio.Controls.HYMessageBox.Show("请选择平面上非独立的两条相交的墙");
                        pickref2 = m_uiDoc.Selection.PickObject(ObjectType.Element, selFilter, "请选择另外一面与之拐角相连的墙");
                        wall2 = m_doc.GetElement(pickref2) as Wall;
                        intersectPoint = GetIntersectPoint(wall, wall2);
                    }
                    
                    // Stacked walls that pass this check go on to the build, but only two basic
                    // walls get trimmed in TrimToCutPoints.
                    if (wall.WallType.Kind == WallKind.Curtain || wall2.WallType.Kind == WallKind.Curtain)
                    {
                        WelviVio.Controls.HYMessageBox.Show("不能创建幕墙之间角度");
                        transaction.RollBack();
                        continue;
                    }
                    // A stacked wall left the re-pick above without a crossing: picking starts again.
                    if (null == intersectPoint || wall.Id == wall2.Id)
                    {
                        WelviVio.Controls.HYMessageBox.Show("请选择平面上非独立的两条相交的墙");
                        transaction.RollBack();
                        continue;
                    }
               
                    // Dialog values are in millimetres and are checked against 100 before mmToFeet
                    // converts them to Revit's internal feet, e.g. 1000 mm becomes about 3.28 ft.
                    if (dialog.m_bChamfer)
                    {
                        double minDistance = 100;
                        // Both chamfer setbacks must be at least 100 mm; a smaller one rolls back
                        // the pass and asks for new walls.
                        if (dialog.Dist1 < minDistance || dialog.Dist2 < minDistance)
                        {
                            WelviVio.Controls.HYMessageBox.Show("距离不能小于100mm");
                            transaction.RollBack();
                            continue;
                        }
                        else
                        {
                            // The references are passed rather than the walls, so the builders can
                            // use the points where the user clicked (GlobalPoint) to decide which
                            // arm of each wall to keep; pickref2 is the latest second pick.
                            result = CreatChamfer(pickref, pickref2, Assist.AssistFunc.mmToFeet(dialog.Dist1), Assist.AssistFunc.mmToFeet(dialog.Dist2), ref message);
                        }
                    }
                    else
                    {
                        double minDistance = 100;
                        // The fillet radius must also be at least 100 mm.
                        if (dialog.Radius < minDistance )
                        {
                            WelviVio.Controls.HYMessageBox.Show("半径不能小于100mm");
                            transaction.RollBack();
                            continue;
                        }
                        else
                        {

                            result = CreatCurveFillet(pickref, pickref2, Assist.AssistFunc.mmToFeet(dialog.Radius), ref message);
                        }


                    }

                    // A failed corner closes the dialog and ends the loop, returning the builder's
                    // result with the message it set.
                    if (result == Result.Succeeded)
                    {
                        // Committing per corner keeps each finished corner even if a later pass is
                        // cancelled or fails.
                        transaction.Commit();
                    }
                    else
                    {
                        dialog.Close();
                        transaction.RollBack();
                        break;
                    }



                }
                catch (Autodesk.Revit.Exceptions.OperationCanceledException)
                {

                    // Esc during a pick makes PickObject throw OperationCanceledException; this is
                    // the normal way to finish, so the open pass is rolled back, the dialog closed
                    // and Succeeded returned.
                    transaction.RollBack();
                    dialog.Close();
                    return Result.Succeeded;

                }
                catch (Exception ex)
                {
                    // Any other exception rolls back the current pass and returns Failed with the
                    // exception's message.
                    message = ex.Message;

                    transaction.RollBack();
                    return Result.Failed;
                }

            }

            // Reached only through the break after a builder returned something other than
            // Succeeded, so this returns that result.
            return result;
        }


        /// <summary>
        /// 墙倒角
        /// </summary>
        /// <param name="ref1"></param>
        /// <param name="ref2"></param>
        /// <param name="dist1"></param>
        /// <param name="dist2"></param>
        /// <param name="message"></param>
        /// <returns></returns>
        private Result CreatChamfer(Reference ref1, Reference ref2, double dist1, double dist2, ref string message)
        {
            // Builds a straight wall across the corner. Example: walls crossing at the origin,
            // wall1 picked at (5,0), wall2 at (0,4), dist1 = dist2 = 1000 mm (about 3.28 ft): the
            // cut points are (3.28,0) and (0,3.28), and the new wall joins them.
            try
            {
                //选中墙体的位置
                XYZ p1 = ref1.GlobalPoint;
                XYZ p2 = ref2.GlobalPoint;
                Wall wall1 = m_doc.GetElement(ref1) as Wall;
                Wall wall2 = m_doc.GetElement(ref2) as Wall;

                // The walls are read again from the references here; if either is not a line wall
                // the builder returns Failed with a message, and HYExcute then ends its loop.
                if (Assist.WallAssistFunc.GetWallCurveType(wall1) != Assist.WallCurveType.Line || Assist.WallAssistFunc.GetWallCurveType(wall2) != Assist.WallCurveType.Line)
                {
                    message = "不支持曲线墙或者直线墙转换";
                    return Result.Failed;
                }

                //交点
                XYZ iPoint = GetIntersectPoint(wall1, wall2);
                //判断两墙端点相对交点的方向
                bool isEndToStart = IsEndToStart(wall1, wall2, iPoint);

                //投影到墙中心线
                var p3 = Assist.CurveAssistFunc.GetClosestPointTo(m_uiApp, Assist.WallAssistFunc.GetWallCurve(wall1), p1, false);
                // The click points are projected onto each wall's location curve; the unit vector
                // from the crossing toward that projection selects the arm to keep, and each cut
                // point lies dist along it.
                var p4 = Assist.CurveAssistFunc.GetClosestPointTo(m_uiApp, Assist.WallAssistFunc.GetWallCurve(wall2), p2, false);

                //分成两段
                XYZ cutPoint1 = iPoint + (p3 - iPoint).Normalize() * dist1;
                XYZ cutPoint2 = iPoint + (p4 - iPoint).Normalize() * dist2;

                // Only two basic walls are trimmed; for any other kind the original walls keep
                // their length and the new wall is still added.
                if (wall1.WallType.Kind == WallKind.Basic && wall2.WallType.Kind == WallKind.Basic)
                {
                    TrimToCutPoints(wall1, cutPoint1, wall2, cutPoint2, iPoint);
                }


                // The new wall takes wall1's datum: its type, level and top level.
                Assist.WallDatum wallDatum = WallAssistFunc.GetWallDatum(m_doc, wall1);
                Assist.WallDatum wallDatum2 = WallAssistFunc.GetWallDatum(m_doc, wall2);
                //创建线墙
                //自动判断线的方向
                var borderLine = GetCanBoundLine(cutPoint1, cutPoint2, isEndToStart);
                // isEndToStart orders the line from cutPoint1 to cutPoint2 when wall1 runs into
                // the crossing and wall2 runs out of it, otherwise from cutPoint2 to cutPoint1;
                // wall1's Flipped state is passed on as well.
                Wall joinWall = RevitVersionFuncs.NewWall(m_doc, borderLine, wallDatum.wallType, wallDatum.level, 15, 15, wall1.Flipped, false);
                double baseOffset = wall1.get_Parameter(BuiltInParameter.WALL_BASE_OFFSET).AsDouble();
                joinWall.get_Parameter(BuiltInParameter.WALL_BASE_OFFSET).Set(baseOffset);
                ElementId topConstraintId1 = wall1.get_Parameter(BuiltInParameter.WALL_HEIGHT_TYPE).AsElementId();
                // An invalid top-constraint id means wall1 has an unconnected height, so its user
                // height is copied; otherwise the new wall is constrained to wallDatum's top level
                // and given wall1's top offset.
                if (ElementId.InvalidElementId == topConstraintId1)
                {
                    double height = wall1.get_Parameter(BuiltInParameter.WALL_USER_HEIGHT_PARAM).AsDouble();
                    joinWall.get_Parameter(BuiltInParameter.WALL_USER_HEIGHT_PARAM).Set(height);
                }
                else
                {
                    double topOffset = wall1.get_Parameter(BuiltInParameter.WALL_TOP_OFFSET).AsDouble();
                    joinWall.get_Parameter(BuiltInParameter.WALL_HEIGHT_TYPE).Set(wallDatum.idTopLevel);
                    joinWall.get_Parameter(BuiltInParameter.WALL_TOP_OFFSET).Set(topOffset);

                }
            }
            catch (Exception ex)
            {
                // Edits already made here remain in the caller's transaction, which HYExcute rolls
                // back when it sees Failed.
                message = ex.Message;
                return Result.Failed;
            }
            return Result.Succeeded;
        }
        /// <summary>
        /// 墙圆角
        /// </summary>
        /// <param name="ref1"></param>
        /// <param name="ref2"></param>
        /// <param name="radius"></param>
        /// <param name="message"></param>
        /// <returns></returns>
        private Result CreatCurveFillet(Reference ref1, Reference ref2, double radius, ref string message)
        {
            // Builds an arc wall tangent to both walls. For a 90° corner and radius 1000 mm (about
            // 3.28 ft): tan(45°) = 1, so each cut point lies 3.28 ft from the crossing, and the
            // centre lies r / sin(45°) ≈ 4.64 ft along the bisector.
            try
            {
                //坐标位置
                XYZ p1 = ref1.GlobalPoint;
                XYZ p2 = ref2.GlobalPoint;
                Wall wall1 = m_doc.GetElement(ref1) as Wall;
                Wall wall2 = m_doc.GetElement(ref2) as Wall;

                if (Assist.WallAssistFunc.GetWallCurveType(wall1) != Assist.WallCurveType.Line || Assist.WallAssistFunc.GetWallCurveType(wall2) != Assist.WallCurveType.Line)
                {
                    message = "不支持曲线墙或者直线墙转换";
                    return Result.Failed;
                }

                //交点
                XYZ iPoint = GetIntersectPoint(wall1, wall2);
                //判断两墙端点相对交点的方向
                bool isEndToStart = IsEndToStart(wall1, wall2, iPoint);
                //投影到墙中心线
                var dir1 = (Assist.CurveAssistFunc.GetClosestPointTo(m_uiApp, Assist.WallAssistFunc.GetWallCurve(wall1), p1, false) - iPoint).Normalize();
                var dir2 = (Assist.CurveAssistFunc.GetClosestPointTo(m_uiApp, Assist.WallAssistFunc.GetWallCurve(wall2), p2, false) - iPoint).Normalize();
                // angle is the corner angle between the kept arms, in radians; tangentLength = r /
                // tan(angle / 2) is the distance from the crossing to where a circle of radius r
                // touches both arms, so a narrower corner pushes the cut points farther out.
                double angle = dir1.AngleTo(dir2);
                double tangentLength = radius / Math.Tan(angle / 2);
                XYZ cutPoint1 = iPoint + dir1 * tangentLength;
                XYZ cutPoint2 = iPoint + dir2 * tangentLength;
                // As in CreatChamfer, only two basic walls are shortened to the cut points.
                if (wall1.WallType.Kind == WallKind.Basic && wall2.WallType.Kind == WallKind.Basic)
                {
                    TrimToCutPoints(wall1, cutPoint1, wall2, cutPoint2, iPoint);
                }


                Assist.WallDatum wallDatum1 = WallAssistFunc.GetWallDatum(m_doc, wall1);
                Assist.WallDatum wallDatum2 = WallAssistFunc.GetWallDatum(m_doc, wall2);

                // Directions are recomputed from the trimmed points; bisector halves the corner angle.
                dir1 = (cutPoint1 - iPoint).Normalize();
                dir2 = (cutPoint2 - iPoint).Normalize();
                XYZ bisector = ((dir1 + dir2) / 2).Normalize();
                // centerDistance = r / sin(angle / 2) puts the centre on the bisector at distance
                // r from both arms, which is exactly r from each cut point.
                double centerDistance = radius / Math.Sin(angle / 2);
                XYZ arcCenter = iPoint + bisector * centerDistance;
                XYZ arcMiddle;
                //计算中心点
                Arc circle = RevitDocumentExtension.CreatHYArc(m_doc, arcCenter, radius, 0, 2 * Math.PI, XYZ.BasisX, XYZ.BasisY);
                //创建线
                var line = HYLineEx.HYGetBound(arcCenter, iPoint);
                // The bounded segment from the centre to the crossing leaves the full circle once,
                // at distance r from the centre; that point becomes the arc's middle. Any other
                // intersection result returns Failed and leaves message unchanged.
                IntersectionResultArray intersect = null;
                line.Intersect(circle, out intersect);
                if (null != intersect)
                {
                    if (intersect.Size == 1)
                    {
                        arcMiddle = intersect[0].XYZPoint;
                    }
                    else
                    {
                        return Result.Failed;
                    }
                }
                else
                {
                    return Result.Failed;
                }
                //创建弧
                //自动判断弧的方向
                Arc filletArc = CreatArc(cutPoint1, cutPoint2, arcMiddle, isEndToStart);
                // The arc's ends follow the same isEndToStart ordering as the chamfer line, with
                // arcMiddle fixing which side it bulges toward; the parameter copying below
                // repeats CreatChamfer's.
                Wall filletWall = RevitVersionFuncs.NewWall(m_doc, filletArc, wallDatum1.wallType, wallDatum1.level, 15, 15, wall1.Flipped, false);
                //调整属性参数
                double baseOffset = wall1.get_Parameter(BuiltInParameter.WALL_BASE_OFFSET).AsDouble();
                filletWall.get_Parameter(BuiltInParameter.WALL_BASE_OFFSET).Set(baseOffset);
                ElementId topConstraintId1 = wall1.get_Parameter(BuiltInParameter.WALL_HEIGHT_TYPE).AsElementId();
                if (ElementId.InvalidElementId == topConstraintId1)
                {
                    double height = wall1.get_Parameter(BuiltInParameter.WALL_USER_HEIGHT_PARAM).AsDouble();
                    filletWall.get_Parameter(BuiltInParameter.WALL_USER_HEIGHT_PARAM).Set(height);
                }
                else
                {
                    double topOffset = wall1.get_Parameter(BuiltInParameter.WALL_TOP_OFFSET).AsDouble();
                    filletWall.get_Parameter(BuiltInParameter.WALL_HEIGHT_TYPE).Set(wallDatum1.idTopLevel);
                    filletWall.get_Parameter(BuiltInParameter.WALL_TOP_OFFSET).Set(topOffset);

                }


            }
            catch (Autodesk.Revit.Exceptions.OperationCanceledException)
            {
                // Cancelled goes back to HYExcute, which treats any non-Succeeded result as the
                // end of the loop: it closes the dialog, rolls back and returns it.
                return Result.Cancelled;
            }
            catch (Exception ex)
            {
                message = ex.Message;
                return Result.Failed;
            }


            return Result.Succeeded;
        }
        /// <summary>
        /// 获取两条墙的几何交点
        /// </summary>
        /// <param name="wall1"></param>
        /// <param name="wall2"></param>
        /// <returns></returns>
        private XYZ GetIntersectPoint(Wall wall1, Wall wall2)
        {
            // The location lines are cloned and made unbounded, so a crossing is found even when
            // the wall segments stop short of each other; the walls' own curves are left
            // unchanged.
            Line line1 = (wall1.Location as LocationCurve).Curve as Line;
            Line line2 = (wall2.Location as LocationCurve).Curve as Line;
            if (line1 == null || line2 == null) { return null; }
            XYZ iPoint = null;
            IntersectionResultArray iraArray = null;
            var nLine1 = line1.Clone() as Line;
            var nLine2 = line2.Clone() as Line;
            nLine1.MakeUnbound();
            nLine2.MakeUnbound();
            nLine1.Intersect(nLine2, out iraArray);
            if (iraArray != null)
            {
                // Only a single intersection point counts; any other result leaves iPoint null.
                if (iraArray.Size == 1)
                {
                    iPoint = iraArray[0].XYZPoint;
                }
            }
            return iPoint;
        }
        /// <summary>
        /// 设置墙连接
        /// </summary>
        /// <param name="wall1"></param>
        /// <param name="cutPoint1"></param>
        /// <param name="wall2"></param>
        /// <param name="cutPoint2"></param>
        /// <param name="IntersectPt"></param>
        private void TrimToCutPoints(Wall wall1, XYZ cutPoint1, Wall wall2, XYZ cutPoint2, XYZ IntersectPt)
        {
            //解除墙连接
            WallUtils.DisallowWallJoinAtEnd(wall1, 0);
            WallUtils.DisallowWallJoinAtEnd(wall1, 1);
            WallUtils.DisallowWallJoinAtEnd(wall2, 0);
            WallUtils.DisallowWallJoinAtEnd(wall2, 1);
            // The endpoint nearer the crossing is replaced by the cut point, and the far end stays
            // put. Example: wall1 from (10,0) to (1,0), crossing at the origin, cut point
            // (3.28,0): the end (1,0) is nearer, so the wall is reset to run from (10,0) to
            // (3.28,0).
            XYZ wall1Start = Assist.WallAssistFunc.GetStartPt(wall1);
            XYZ wall1End = Assist.WallAssistFunc.GetEndPt(wall1);
            XYZ wall2Start = Assist.WallAssistFunc.GetStartPt(wall2);
            XYZ wall2End = Assist.WallAssistFunc.GetEndPt(wall2);
            //根据距离判断需要重设哪一侧
            if (wall1Start.DistanceTo(IntersectPt) < wall1End.DistanceTo(IntersectPt))
            {
                Assist.WallAssistFunc.ResetLineWall(m_app, m_doc, wall1, cutPoint1, wall1End);
            }
            else
            {
                Assist.WallAssistFunc.ResetLineWall(m_app, m_doc, wall1, wall1Start, cutPoint1);
            }
            if (wall2Start.DistanceTo(IntersectPt) < wall2End.DistanceTo(IntersectPt))
            {
                Assist.WallAssistFunc.ResetLineWall(m_app, m_doc, wall2, cutPoint2, wall2End);
            }
            else
            {
                Assist.WallAssistFunc.ResetLineWall(m_app, m_doc, wall2, wall2Start, cutPoint2);
            }


            // Joins at all four ends were disallowed before the location lines changed and are
            // allowed again only after both resets, so both moved ends already sit at their cut
            // points when joining is allowed again.
            WallUtils.AllowWallJoinAtEnd(wall1, 0);
            WallUtils.AllowWallJoinAtEnd(wall1, 1);
            WallUtils.AllowWallJoinAtEnd(wall2, 0);
            WallUtils.AllowWallJoinAtEnd(wall2, 1);


        }
        /// <summary>
        /// 两条墙是否方向一致
        /// </summary>
        /// <param name="wall1"></param>
        /// <param name="wall2"></param>
        /// <returns></returns>
        private bool IsSame(Wall wall1, Wall wall2)
        {
            //创建线墙
            Curve curve1 = Assist.WallAssistFunc.GetWallCurve(wall1);
            Curve curve2 = Assist.WallAssistFunc.GetWallCurve(wall2);
            XYZ wall1Start = curve1.GetEndPoint(0);
            XYZ wall1End = curve1.GetEndPoint(1);
            XYZ wall2Start = curve2.GetEndPoint(0);
            XYZ wall2End = curve2.GetEndPoint(1);
            if(wall1End.IsAlmostEqualTo(wall2Start))
            {
                return true;
            }

            return false;
        }
        /// <summary>
        /// 判断墙是否与交点相交（准线与编辑线）
        /// </summary>
        /// <param name="wall1"></param>
        /// <param name="wall2"></param>
        /// <param name="IntersectPt"></param>
        /// <returns></returns>
        private bool IsEndToStart(Wall wall1, Wall wall2, XYZ IntersectPt)
        {
            //创建线墙
            Curve curve1 = Assist.WallAssistFunc.GetWallCurve(wall1);
            // Returns true only when wall1's end point is nearer the crossing than its start and
            // wall2's start is nearer than its end. Example: wall1 (10,0)→(1,0) and wall2
            // (0,1)→(0,10) give true, and reversing either wall gives false.
            Curve curve2 = Assist.WallAssistFunc.GetWallCurve(wall2);
            XYZ wall1Start = curve1.GetEndPoint(0);
            XYZ wall1End = curve1.GetEndPoint(1);
            XYZ wall2Start = curve2.GetEndPoint(0);
            XYZ wall2End = curve2.GetEndPoint(1);
            if (wall1End.DistanceTo(IntersectPt) < wall1Start.DistanceTo(IntersectPt) && wall2Start.DistanceTo(IntersectPt) < wall2End.DistanceTo(IntersectPt))
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        /// <summary>
        /// 判断墙线的可能性
        /// </summary>
        /// <param name="end1"></param>
        /// <param name="end2"></param>
        /// <param name="inOrder"></param>
        /// <returns></returns>
        private Line GetCanBoundLine(XYZ end1, XYZ end2, bool inOrder)
        {
            // inOrder true keeps end1 to end2; false reverses the line to run from end2 to end1.
            Line line = null;
            if (inOrder)
            {
                line = HYLineEx.HYGetBound(end1, end2);
            }
            else
            {
                line = HYLineEx.HYGetBound(end2, end1);
            }
            return line;
        }
        /// <summary>
        /// 获取可用的圆弧线
        /// </summary>
        /// <param name="end1"></param>
        /// <param name="end2"></param>
        /// <param name="pointOnArc"></param>
        /// <param name="inOrder"></param>
        /// <returns></returns>
        private Arc CreatArc(XYZ end1, XYZ end2, XYZ pointOnArc, bool inOrder)
        {
            // Same ordering rule for a three-point arc: pointOnArc stays the middle point either
            // way, and only the arc's start and end swap.
            Arc arc = null;
            if (inOrder)
            {
                arc = RevitDocumentExtension.CreatHYArc(m_doc, end1, end2, pointOnArc);
            }
            else
            {
                arc = RevitDocumentExtension.CreatHYArc(m_doc, end2, end1, pointOnArc);
            }
            return arc;
        }


    }
}
