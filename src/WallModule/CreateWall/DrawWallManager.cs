/*
 * Runs an interactive wall-drawing session in Revit, where a modeless form supplies the wall
 * settings and a jig collects clicked points. Each finished chain of segments becomes walls.
 * DrawWallLoop drives the session inside one transaction group. It calls pickWallPoints to gather
 * a batch of segments, then createMoreWallsAuto, which joins neighbouring segments with identical
 * settings through reSetCurveList and creates the batch's walls in a single transaction. For each
 * wall, getLevelAndHeigt turns the requested height into a top level and top offset, kept in
 * m_chooseLevel and m_LeveloffsetHeigt, and the wall's parameters are set from them right
 * afterwards. Level lookups read m_levelElevations, which GetAllLevels fills.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using WelviVio.Controls;
using HYArchMethodLibrary.Utils;
using HYCodeBase.WinForm;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using Autodesk.Revit.UI.Selection;
using WallCreateAndEdit.WallModule.AssistPara;
using WallCreateAndEdit.Assist;
using HYJig;
using System.Windows.Forms;

namespace WallCreateAndEdit.WallModule.CreateWall
{
    /// <summary>
    /// 绘制墙管理器
    /// </summary>
    public class DrawWallManager
    {
        Document m_doc;//文档
        UIDocument m_UIdoc;
        ExternalCommandData m_commandData;
        /// <summary>
        /// 表示当前句柄
        /// </summary>
        public static WindowHandle _hWndRevit;
        /// <summary>
        /// 是否是第一次绘制墙
        /// </summary>
        private bool m_bFirstDraw;
        /// <summary>
        /// 墙类型
        /// </summary>
        private List<WallType> m_wallTypes;
        /// <summary>
        /// 墙顶部约束标高
        /// </summary>
        private Level m_chooseLevel;
        /// <summary>
        /// 墙顶部偏移
        /// </summary>
        private double m_LeveloffsetHeigt;
        /// <summary>
        /// 标高及其高程
        /// </summary>
        private List<KeyValuePair<Level, double>> m_levelElevations;

        /// <summary>
        /// 获取imessage的消息参数
        /// </summary>
        /// <param name="hwnd">句柄</param>
        /// <param name="wMsg">消息</param>
        /// <param name="wParam">参数1</param>
        /// <param name="lParam">参数2</param>
        /// <returns></returns>
        [DllImport("user32.dll", EntryPoint = "SendMessageA")]
        public static extern int SendMessage(IntPtr hwnd, int wMsg, IntPtr wParam, IntPtr lParam);

        #region 方法
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="commandData">command传递的值</param>
        public DrawWallManager(ExternalCommandData commandData)
        {
            m_bFirstDraw = true;
            m_wallTypes = new List<WallType>();
            m_levelElevations = new List<KeyValuePair<Level, double>>();
            m_commandData = commandData;
            m_UIdoc = commandData.Application.ActiveUIDocument;
            m_doc = m_UIdoc.Document;
            // The handle is static, so it is wrapped once and shared by every manager; later
            // instances reuse the first Revit main window handle.
            if (null == _hWndRevit)
            {
                _hWndRevit = new WindowHandle(commandData.Application.MainWindowHandle);
            }
            //获取墙类型
            m_wallTypes = getWallType();
        }
        /// <summary>
        /// 循环绘制
        /// </summary>
        /// <param name="strWallFSType">墙材质类型</param>
        /// <returns>Revit Api返回值</returns>
        public Result DrawWallLoop(string strWallFSType = null)
        {
            DrawWallForm df = null;
            try
            {
                // Show with an owner keeps the form above Revit while staying modeless, so the jig
                // can take clicks while the form is open.
                df = new DrawWallForm(m_doc, m_wallTypes, strWallFSType);
                df.Show(_hWndRevit);
            }
            catch (System.Exception)
            {
                // If the form's constructor threw, df is still null, and the null-conditional call
                // skips Close.
                df?.Close();
                return Result.Failed;
            }


            //窗体显示后，向Revit主窗口发送消息7，避免预览的墙被遮挡
            int WM_SETFOCUS = 7;
            // SendMessage returns only after the Revit window has handled the message, so focus is
            // back on Revit before the jig starts.
            SendMessage(_hWndRevit.Handle, WM_SETFOCUS, IntPtr.Zero, IntPtr.Zero);

            JigLineOperator jlo = new JigLineOperator(m_doc, df, m_commandData);
            // Every batch transaction runs inside this group. Assimilate merges the session into
            // one undo step, and RollBack undoes every wall drawn in the session.
            TransactionGroup tg = new TransactionGroup(m_doc, DrawWallResource.WallJig0002);
            try
            {
                tg.Start();
                using (HYJigExtend hyjig = new HYJigExtend(m_UIdoc, df))
                {
                    hyjig.SetPromptState(string.Empty, false, true);
                    try
                    {
                        List<UseData> pointDatas = new List<UseData>();//保存交互过程中的鼠标点 容易出现多段内被捕捉鼠标点改为捕捉端点的情况
                        // Each pass of this loop handles one chain of segments. The loop keeps
                        // going for as long as the form reports m_isExist.
                        while (df.m_isExist)
                        {
                            if (m_bFirstDraw)
                                jlo.ClearSelectPt();
                            try
                            {
                                // A failed or cancelled pick throws out of pickWallPoints;
                                // whatever segments were already added to pointDatas are still
                                // used below.
                                pickWallPoints(jlo, hyjig, df, ref pointDatas);
                            }
                            catch (System.Exception)
                            { }

                            // An empty batch means picking ended before any segment was formed.
                            // This ends the whole session and closes the form.
                            if (pointDatas.Count == 0)
                            {
                                df.Close();
                                break;//选取不成功退出
                            }
                            // A failed batch has already rolled back its own transaction and shown
                            // its message inside createMoreWallsAuto, so the loop simply goes on.
                            createMoreWallsAuto(pointDatas);//绘制
                            //默认为下一次第一次绘制
                            jlo.deleteDetailCures();//删除线
                            // Resetting the flag makes the next pass clear the jig's selected
                            // point, so the next chain starts from a freshly picked start point.
                            m_bFirstDraw = true;
                            pointDatas.Clear();
                        }
                        tg.Assimilate();
                        return Result.Succeeded;
                    }
                    catch (System.Exception ex)
                    {
                        // Rolling back the group removes the walls of earlier batches in this
                        // session too, not only the current one.
                        if (TransactionStatus.Started == tg.GetStatus())
                            tg.RollBack();
                        jlo.deleteDetailCures();
                        df.Close();
                        HYMessageBox.Show(ex.Message);
                        return Result.Succeeded;
                    }
                }
            }
            catch (Exception)
            {
                // Reached when tg.Start or the jig setup throws, or when a step of the inner catch
                // throws.
                if (TransactionStatus.Started == tg.GetStatus())
                    tg.RollBack();
                jlo.deleteDetailCures();
                return Result.Failed;
            }
        }

        /// <summary>
        /// 根据数据绘制墙
        /// </summary>
        /// <param name="pointDatas">墙交互数据</param>
        /// <returns>Result Revit Api返回值</returns>
        private Result createMoreWallsAuto(List<UseData> pointDatas)
        {
            double wallHeight = 0;
            double wallOffset = 0;
            // Merging needs at least two segments.
            if (pointDatas.Count > 1)
                reSetCurveList(ref pointDatas);
            Transaction transaction = new Transaction(m_doc, DrawWallResource.WallJig0003);
            transaction.Start();
            foreach (var item in pointDatas)
            {
                try
                {
                    // An empty offset string keeps the offset of the previous segment in this
                    // batch, starting from 0; one that is not a number fails the batch.
                    if (item.strWallOffset != DataDefine.m_strEmpty)
                        wallOffset = HYArchMethodLibrary.Utils.Common.MMToFeet(double.Parse(item.strWallOffset));
                    // This sets m_chooseLevel and m_LeveloffsetHeigt for the current item, so it
                    // must run before the parameter assignments below read them.
                    getLevelAndHeigt(item, out wallHeight);
                    // The base goes on the active view's level. Setting WALL_HEIGHT_TYPE
                    // afterwards ties the top to m_chooseLevel plus m_LeveloffsetHeigt, and those
                    // two values define the final top.
                    Wall wall = Wall.Create(m_doc, item.wallCurve, item.wallTypeId,
                        m_doc.ActiveView.GenLevel.Id, wallHeight, wallOffset, false, false);
                    if (wall != null)
                    {
                        if (wall.get_Parameter(BuiltInParameter.WALL_BASE_OFFSET) != null)
                            wall.get_Parameter(BuiltInParameter.WALL_BASE_OFFSET).Set(wallOffset);
                        if (wall.get_Parameter(BuiltInParameter.WALL_HEIGHT_TYPE) != null)
                            wall.get_Parameter(BuiltInParameter.WALL_HEIGHT_TYPE).Set(m_chooseLevel.Id);
                        if (wall.get_Parameter(BuiltInParameter.WALL_TOP_OFFSET) != null)
                            wall.get_Parameter(BuiltInParameter.WALL_TOP_OFFSET).Set(m_LeveloffsetHeigt);
                        // The location line is stored as the integer that getLocation maps from
                        // the enum.
                        if (wall.get_Parameter(BuiltInParameter.WALL_KEY_REF_PARAM) != null)
                            wall.get_Parameter(BuiltInParameter.WALL_KEY_REF_PARAM).Set(getLocation(item.location));
                        // Only the fill key decides this. Walls whose fill key is not Hatching
                        // keep the structural usage they were created with.
                        if (item.strMaterial2FillName.Key == DataDefine.Hatching && wall.get_Parameter(BuiltInParameter.WALL_STRUCTURAL_USAGE_PARAM) != null)
                            wall.get_Parameter(BuiltInParameter.WALL_STRUCTURAL_USAGE_PARAM).Set(1);
                        // FUNCTION_PARAM is set on the WallType, not the wall, so it changes every
                        // wall of that type. Within a batch, the last item using the type decides
                        // its value.
                        if (wall.WallType.get_Parameter(BuiltInParameter.FUNCTION_PARAM) != null)
                            wall.WallType.get_Parameter(BuiltInParameter.FUNCTION_PARAM).Set(wallPurpose(item.strPurpose));//墙的功能
                    }
                }
                catch (System.Exception ex)
                {
                    // The batch is undone as a whole, and the user is told why its walls are gone.
                    transaction.RollBack();
                    HYMessageBox.Show(ex.Message);
                    return Result.Failed;
                }
            }
            // The commit happens only after every item succeeded, so a batch becomes walls
            // entirely or not at all.
            transaction.Commit();
            return Result.Succeeded;
        }

        /// <summary>
        /// 合并线等于0.001的线
        /// </summary>
        /// <param name="pointDatas">墙交互数据</param>
        private void reSetCurveList(ref List<UseData> pointDatas)
        {
            Curve curveTotalend;
            List<UseData> mergedPointDatas = new List<UseData>();
            // Example: collinear straight segments A 0→1, B 1→2 and C 2→3 with equal settings. At
            // i=0, A absorbs B into 0→2, then absorbs C into 0→3. The list then holds one item,
            // and the result is a single segment 0→3.
            for (int i = 0; i < pointDatas.Count; i++)
            {
                UseData ud1 = pointDatas[i];
                // The k--, k++ cancel out, so k stays at i+1. Each merge removes that neighbour,
                // the following segment slides into slot k, and the first mismatch stops the scan.
                // Only segments adjacent in pick order are joined.
                for (int k = i + 1; k < pointDatas.Count; k--, k++)
                {
                    if (isSameConditionCurve(ud1, pointDatas[k], out curveTotalend))
                    {
                        ud1.wallCurve = curveTotalend;
                        pointDatas.RemoveAt(k);
                    }
                    else
                        break;
                }
                mergedPointDatas.Add(ud1);
            }
            // The list is refilled in place through ref, so the caller's pointDatas now holds the
            // merged segments.
            pointDatas.Clear();
            pointDatas.AddRange(mergedPointDatas);
        }

        /// <summary>
        /// 判断两墙属性条件是否相同
        /// </summary>
        /// <param name="ud1">墙数据1</param>
        /// <param name="ud2">墙数据2</param>
        /// <param name="curveTotal">返回的墙线</param>
        /// <returns></returns>
        private bool isSameConditionCurve(UseData ud1, UseData ud2, out Curve curveTotal)
        {
            curveTotal = null;
            // All seven settings must match, because a merged pair becomes one wall with one set
            // of parameters.
            if (((ud1.wallTypeId != ud2.wallTypeId) ||//类型不同
                (ud1.strPurpose != ud2.strPurpose) ||//墙用途
                (ud1.strMaterial2FillName.Key != ud2.strMaterial2FillName.Key) ||//核心层芯材 剖面填充
                (ud1.location != ud2.location) ||//定位线
                (ud1.strWallHeight != ud2.strWallHeight) ||//墙体高度
                (ud1.strWallOffset != ud2.strWallOffset) ||//墙体偏移
                (ud1.createArcWall != ud2.createArcWall)))//直墙弧墙
            {
                return false;
            }
            else
            {
                // The createArcWall values are already known to be equal here, so exactly one of
                // the two branches applies.
                if (!ud1.createArcWall && !ud2.createArcWall)
                    return createBondLine(ud1.wallCurve as Line, ud2.wallCurve as Line, ref curveTotal);
                else if (ud1.createArcWall && ud2.createArcWall)
                    return createBondArc(ud1.wallCurve as Arc, ud2.wallCurve as Arc, ref curveTotal);
            }
            return false;
        }

        /// <summary>
        /// 添加合并线
        /// </summary>
        /// <param name="wallline1">墙线1</param>
        /// <param name="wallline2">墙线2</param>
        /// <param name="curveTotal">合并后的墙线</param>
        /// <returns></returns>
        private bool createBondLine(Line wallline1, Line wallline2, ref Curve curveTotal)
        {
            // The direction check comes first, so segments that run back over each other are never
            // joined.
            if (!Assist.GeoUtil.IsSameDirection(wallline1.Direction, wallline2.Direction))
                return false;
            XYZ startPoint1 = wallline1.GetEndPoint(0);
            XYZ endPoint1 = wallline1.GetEndPoint(1);
            XYZ startPoint2 = wallline2.GetEndPoint(0);
            XYZ endPoint2 = wallline2.GetEndPoint(1);
            // Example: (0,0)→(5,0) followed by (5,0)→(8,0) passes this check, and the merged line
            // is (0,0)→(8,0). A gap of more than 0.001 internal units (feet) keeps them apart.
            if (!endPoint1.IsEqual(startPoint2, 0.001))
                return false;
            curveTotal = Line.CreateBound(startPoint1, endPoint2);
            return true;
        }
        /// <summary>
        /// 添加合并弧
        /// </summary>
        /// <param name="wallline1">墙线1</param>
        /// <param name="wallline2">墙线2</param>
        /// <param name="curveTotal">合并后的墙线</param>
        /// <returns></returns>
        private bool createBondArc(Arc wallline1, Arc wallline2, ref Curve curveTotal)
        {
            // 1 mm is converted to feet and used for the centre, radius and endpoint checks.
            double tolerance = Assist.AssistFunc.mmToFeet(1);
            if (!wallline1.Center.IsEqual(wallline2.Center, tolerance))
                return false;
            if (!wallline1.Radius.IsEqual(wallline2.Radius, tolerance))
                return false;
            XYZ end_pointa1 = wallline1.GetEndPoint(0);
            XYZ end_pointa2 = wallline1.GetEndPoint(1);
            XYZ end_pointb1 = wallline2.GetEndPoint(0);
            XYZ end_pointb2 = wallline2.GetEndPoint(1);
            if (!end_pointa2.IsEqual(end_pointb1, tolerance))
                return false;
            // If the outer ends coincide, the two arcs would close a full circle, which a
            // three-point Arc.Create with equal ends cannot build.
            if (end_pointa1.IsEqual(end_pointb2, tolerance))
                return false;
            // The shared joint b1 lies on both arcs, so it serves as the point on the merged arc
            // between a1 and b2.
            curveTotal = Arc.Create(end_pointa1, end_pointb2, end_pointb1);
            return true;
        }
        /// <summary>
        /// 得到墙的顶部标高及顶部偏移
        /// </summary>
        /// <param name="useData">墙交互数据</param>
        /// <param name="dWallHeight">墙高度</param>
        /// <returns></returns>
        private void getLevelAndHeigt(UseData useData, out double dWallHeight)
        {
            KeyValuePair<Level, double> levelAbove = new KeyValuePair<Level, double>();
            KeyValuePair<Level, double> levelBelow = new KeyValuePair<Level, double>();
            // The level list is refreshed before each lookup below.
            GetAllLevels();
            //当前标高
            Level upperLevel = getLevel(m_doc.ActiveView.GenLevel);
            //显示指定标高
            if (useData.strWallHeight == "")
            {
                // getLevel returns the active level itself when no level lies above it. This
                // branch handles the topmost level: default height, with the top held to the same
                // level plus the default height as offset.
                if (upperLevel != null && upperLevel.Id.IntegerValue == m_doc.ActiveView.GenLevel.Id.IntegerValue)
                {
                    dWallHeight = HYArchMethodLibrary.Utils.Common.MMToFeet(DataDefine.m_dDefaultWallHeight);
                    m_chooseLevel = m_doc.ActiveView.GenLevel;
                    m_LeveloffsetHeigt = HYArchMethodLibrary.Utils.Common.MMToFeet(DataDefine.m_dDefaultWallHeight);
                }
                else//取上一层标高
                {
                    // Example: active level at 0 and the next level at 3000 mm. The height is 3000
                    // mm in feet, and the top is tied to that upper level with no offset.
                    dWallHeight = upperLevel.Elevation - m_doc.ActiveView.GenLevel.Elevation;
                    m_chooseLevel = upperLevel;
                    m_LeveloffsetHeigt = 0;
                }
            }
            else
            {
                // The height text is in millimetres. Text that is not a number throws here, and
                // createMoreWallsAuto then rolls back the batch.
                dWallHeight = HYArchMethodLibrary.Utils.Common.MMToFeet(double.Parse(useData.strWallHeight));
                double topElevation = m_doc.ActiveView.GenLevel.Elevation + dWallHeight;
                for (int i = 0; i < m_levelElevations.Count; i++)
                {
                    // A top above the highest level is tied to that level, with the excess as a
                    // positive offset.
                    if (m_levelElevations.Last().Value.LessThan(topElevation))
                    {
                        m_chooseLevel = m_levelElevations.Last().Key;
                        m_LeveloffsetHeigt = topElevation - m_levelElevations.Last().Value;
                        return;
                    }
                    // The list is ascending, so the first entry at or above the top gives the
                    // level above, and the entry before it gives the level below. When i is 0,
                    // levelBelow keeps its default: no level and a value of 0.
                    if (!m_levelElevations[i].Value.LessThan(topElevation))
                    {
                        levelAbove = m_levelElevations[i];
                        if (i - 1 < 0) break;
                        levelBelow = m_levelElevations[i - 1];
                        break;
                    }
                }
                // Example: levels at 0, 3000 and 6000 mm, active level 0, height 4000. Above is
                // 6000 and below is 3000, so diffAbove = 2000 and diffBelow = 1000. The lower
                // level wins, with an offset of +1000.
                double diffAbove = levelAbove.Value - topElevation;
                double diffBelow = topElevation - levelBelow.Value;
                
                // The nearer level is chosen, and a tie goes to the level above with a negative
                // offset.
                if (Math.Abs(diffAbove).LessThan( Math.Abs(diffBelow))||Math.Abs(diffAbove).IsEqual(Math.Abs(diffBelow)))
                {
                    m_chooseLevel = levelAbove.Key;
                    m_LeveloffsetHeigt = -diffAbove;
                }
                else
                {
                    m_chooseLevel = levelBelow.Key;
                    m_LeveloffsetHeigt = diffBelow;
                }
            }
        }

        /// <summary>
        /// 获取所有标高，按高程从低到高排列
        /// </summary>
        /// <returns></returns>
        public List<Level> GetAllLevels()
        {
            List<Level> levels = new List<Level>();
            FilteredElementCollector filteredLevel = new FilteredElementCollector(m_doc);
            List<ElementId> levelList = filteredLevel.OfClass(typeof(Level)).ToElementIds().ToList();
            foreach (ElementId levelID in levelList)
            {
                levels.Add(m_doc.GetElement(levelID) as Level);
            }
            // LevelComparer sorts from high to low, and Reverse then leaves the levels in
            // ascending elevation.
            LevelComparer comparer = new LevelComparer();
            levels.Sort(comparer);
            levels.Reverse();
            foreach (Level level in levels)
            {
                // Entries are appended to m_levelElevations on every call.
                m_levelElevations.Add(new KeyValuePair<Level, double>(level, level.Elevation));
            }
            // Callers in this class ignore the returned list and read m_levelElevations instead.
            return levels;
        }

        /// <summary>
        /// 得到当前视图标高的上一层标高，没有则为当前标高
        /// </summary>
        /// <param name="gl">当前视图的标高</param>
        /// <returns></returns>
        private Level getLevel(Level gl)
        {
            Level curLevel = null;
            // The first strictly higher level is returned at once. A level at exactly the same
            // elevation, compared with ==, is only remembered. Example: levels 0 and 3000 with gl
            // at 0 give the 3000 level; gl at 3000 gives the 3000 level.
            foreach (var item in m_levelElevations)
            {
                Level level = item.Key;
                if (level != null)
                {
                    if (gl.Elevation == level.Elevation)
                    {
                        curLevel = level;
                    }
                    if (gl.Elevation < level.Elevation)
                    {
                        curLevel = level;
                        break;
                    }
                }
            }
            return curLevel;
        }

        /// <summary>
        /// 交互绘制获取点
        /// </summary>
        /// <param name="jlo">类JigLineOperator对象</param>
        /// <param name="hyjig">HYJigExtend类对象</param>
        /// <param name="drawWall">类DrawWallForm对象</param>
        /// <param name="pointDatas">墙交互数据</param>
        /// <returns></returns>
        private XYZ pickWallPoints(JigLineOperator jlo, HYJigExtend hyjig, DrawWallForm drawWall, ref List<UseData> pointDatas)
        {
            XYZ pickedPoint = null;
            do
            {
                // Clearing the point on each pass makes a failed pick leave it null, which both
                // the catch and the loop condition test.
                pickedPoint = null;
                XYZ endPoint = jlo.GetEndPoint();
                // The jig preview is refreshed from the form before every click, so changed
                // settings apply to the next segment.
                hyjig.SetJigInfo(drawWall.GetUseData());
                try
                {
                    // Only the opening click of a new chain picks a free start point. Every later
                    // click is rubber-banded from the previous end point.
                    if (endPoint == null && m_bFirstDraw)//第一次是空
                        pickedPoint = hyjig.PickStartPoint(DrawWallResource.WallJig0001);
                    else
                        pickedPoint = hyjig.PickEndPoint(endPoint, DrawWallResource.WallJig0001);
                }
                catch (System.Exception)
                {
                    // m_bFirstDraw is cleared only when the chain already has an end point and the
                    // form reports a material change.
                    if (jlo.GetEndPoint() != null && drawWall.m_isChangeMaterial)
                        m_bFirstDraw = false;
                    // A failed pick propagates to the caller.
                    if (pickedPoint == null)
                        throw;
                }
                if (pickedPoint != null)
                {
                    UseData useData = drawWall.GetUseData();
                    // An arc needs an existing end point, so the first click of an arc chain goes
                    // to AddOnePoint like a straight one.
                    if (useData.createArcWall && endPoint != null)
                    {
                        // A click within 1 mm of the previous end adds nothing, and the loop asks
                        // for another point.
                        if (endPoint.DistanceTo(pickedPoint) > Assist.AssistFunc.mmToFeet(1))
                        {
                            hyjig.SetJigInfo(useData);
                            XYZ midpoint = hyjig.PickArcMidPoint(endPoint, pickedPoint, DrawWallResource.WallArc0001);
                            // Cancelling the midpoint pick nulls pickedPoint, which ends the
                            // chain.
                            if (midpoint != null)
                                jlo.AddArcPoint(endPoint, pickedPoint, midpoint, ref useData);
                            else
                                pickedPoint = null;
                        }
                    }
                    else
                    {
                        jlo.AddOnePoint(pickedPoint, ref useData);
                    }
                    // A segment is kept only when the operator produced a curve for it.
                    if (useData.wallCurve != null)
                    {
                        pointDatas.Add(useData);
                    }
                }
            } while (pickedPoint != null);
            // The loop ends only when pickedPoint is null, so the value returned here is always
            // null. The gathered segments reach the caller through pointDatas.
            return pickedPoint;//回车退出
        }

        /// <summary>
        /// 获取墙类型
        /// </summary>
        /// <returns></returns>
        private List<WallType> getWallType()
        {
            // Every WallType in the document is collected, with no filtering by kind or family.
            List<WallType> list = new List<WallType>();
            FilteredElementCollector filteredElementCollector = new FilteredElementCollector(m_doc);
            IList<Element> lelement = filteredElementCollector.OfClass(typeof(WallType)).ToElements();
            foreach (Element element in lelement)
            {
                WallType wt = element as WallType;
                if (null != wt)
                {
                    list.Add(wt);
                }
            }
            return list;
        }

        /// <summary>
        /// 定位线
        /// </summary>
        /// <param name="lcv">文字表达</param>
        /// <returns></returns>
        private int getLocation(LocationCv lcv)
        {
            // Enum values not listed below fall back to 0, the wall centre line.
            int ival = 0;
            switch (lcv)
            {
                case LocationCv.WallCenter:
                    ival = 0;//墙中心线
                    break;
                case LocationCv.CoreCenter://核心层中心线
                    ival = 1;
                    break;
                case LocationCv.SurfaceLayerOuter://面层外部边
                    ival = 2;
                    break;
                case LocationCv.SurfaceLayerInner://面层内部边
                    ival = 3;
                    break;
                case LocationCv.CoreLayerOuter://核心层外部边
                    ival = 4;
                    break;
                case LocationCv.CoreLayerInner://核心层内部边
                    ival = 5;
                    break;
                default:
                    break;
            }
            return ival;
        }

        /// <summary>
        /// 墙功能
        /// </summary>
        /// <param name="strwallFuntion">文字表达</param>
        /// <returns></returns>
        private int wallPurpose(string strwallFuntion)
        {
            // Unmatched text falls back to 1, exterior, the same as the first function.
            int ival = 1;
            // These are exact string comparisons against the resource texts the form offers.
            if (strwallFuntion == DrawWallResource.WallForFunction1)
                ival = 1;//外部
            else if (strwallFuntion == DrawWallResource.WallForFunction2)
                ival = 0;//内部
            else if (strwallFuntion == DrawWallResource.WallForFunction3)
                ival = 3;//挡土墙
            else if (strwallFuntion == DrawWallResource.WallForFunction4)
                ival = 2;//基础墙
            else if (strwallFuntion == DrawWallResource.WallForFunction5)
                ival = 4;//檐底板
            else if (strwallFuntion == DrawWallResource.WallForFunction6)
                ival = 5;//防护墙
            // The integer is written straight into the type's FUNCTION_PARAM.
            return ival;
        }
        #endregion
    }
    /// <summary>
    /// 标高比较器
    /// </summary>
    public class LevelComparer : IComparer<Level>
    {
        public int Compare(Level x, Level y)
        {
            // y is compared to x, which sorts from the highest elevation down. GetAllLevels
            // depends on this when it reverses the list to get ascending order.
            return (y.Elevation).CompareTo(x.Elevation);
        }
    }
}
