/*
 * Draws the live preview while the user picks points for a straight or arc wall in a Revit view,
 * and turns a typed length or radius into a picked point. SetJigInfo turns the wall settings into
 * OffsetList and LineOffsetStage. The line and arc drawing code and the typed-radius code read
 * these to place each wall face relative to the picked line. PickStartPoint, PickEndPoint and
 * PickArcMidPoint set CurrentStage and the stored start and end points before blocking in
 * PickPoint, so the overridden Draw knows what to draw on each repaint during the pick; each
 * method sets the stage back to idle before it returns. Callers pick the start, then the end, then
 * for arcs the mid point, because each later stage reads the points stored by the earlier one.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using WelviVio.LIB;
using HYArchMethodLibrary.Utils;
using HYJig;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using Point = System.Drawing.Point;
using Color = System.Drawing.Color;

namespace WallCreateAndEdit.WallModule.CreateWall
{
    public partial class HYJigExtend : XUiJigBase, IDisposable
    {
        #region 类成员变量
        /// <summary>
        /// 墙厚，单位为英尺，用来在单击左右键时偏移x英尺
        /// </summary>
        private double m_dbWallWidth;
        /// <summary>
        /// Set in the constructor to the same form object as m_UserForm.
        /// </summary>
        private DrawWallForm m_wallForm;
        //标注基本度量单位
        private int m_nRulerLength;
        /// <summary>
        /// Label lengths in pixels, scaled to the primary screen height. This one is 4% of the
        /// height and sets the length of the extension lines. m_nRulerLength, at 0.6%, sets the
        /// small gaps and overshoots. On a 1080-pixel screen they come to 43 and 6 pixels.
        /// </summary>
        private int m_nLableLength;
        //标注字体及格式
        private Font m_Font;
        /// <summary>
        /// Centred on both axes with NoClip, so each label is centred on the anchor point it is
        /// drawn at and is not cut off at a layout box.
        /// </summary>
        private StringFormat m_myStringFormat;
        /// <summary>
        /// Static, so all instances share it; every constructor writes the same blue again.
        /// </summary>
        private static Color m_labelColor;
        /// <summary>
        /// Static and shared: each constructor replaces it with a brush in the jig pen's colour at
        /// that moment. Label text is therefore painted in the pen colour, while the label lines
        /// use m_labelColor.
        /// </summary>
        private static SolidBrush m_myBrush;
        #endregion


        #region 类成员方法
        /// <summary>
        /// 根据墙体参数设置偏移信息
        /// </summary>
        /// <param name="useData">墙体参数</param>
        public void SetJigInfo(UseData useData)
        {
            // These four locals are filled by GetLeftRightWallWidth only when a wall type id is
            // given. In the default branch they stay zero, and the location branches below read
            // them as zero.
            WallType wallType = null;
            double leftSumOffset = 0;
            double rightSumOffset = 0;
            double leftOffset = 0;
            double rightOffset = 0;

            // With no wall type, the thickness is the sum of the three millimetre strings from the
            // form, converted to feet. For example, 50 + 200 + 30 mm gives 280 mm, about 0.919 ft.
            if (useData.wallTypeId == ElementId.InvalidElementId)
            {
                //默认
                m_dbWallWidth = HYArchMethodLibrary.Utils.Common.MMToFeet(double.Parse(useData.strLeftKeepWarmWidth)
                    + double.Parse(useData.strWallWidth)
                    + double.Parse(useData.strRightKeepWarmWidth));
            }
            else//新建或编辑
            {
                // Any exception while reading the type is swallowed. m_dbWallWidth then keeps its
                // previous value (2 from the constructor on first use), and the side offsets keep
                // whatever GetLeftRightWallWidth had added before the failure.
                try
                {
                    // The as cast yields null when the id names an element that is not a wall
                    // type; the next line then throws into the catch below.
                    wallType = m_uiDoc.Document.GetElement(useData.wallTypeId) as WallType;
                    GetLeftRightWallWidth(wallType, ref leftSumOffset, ref rightSumOffset, ref leftOffset, ref rightOffset);
                    // WallType.Width is in Revit's internal units (feet), which matches the
                    // MMToFeet conversion used in the default branch.
                    m_dbWallWidth = wallType.Width;
                }
                catch (Exception)
                {
                }
            }
            // OffsetList always ends up with either no entries or two entries that add up to
            // m_dbWallWidth: the first is the distance from the picked line to one face, the
            // second the rest of the thickness. DrawOffsetLine, DrawArc and the typed-radius
            // GetArcMidPoint all read OffsetList[0] and the total, so that pairing has to hold.
            OffsetList.Clear();
            // Each location branch picks how the picked line relates to the wall faces
            // (LineOffsetStage) and how the thickness is split between the two entries.
            if (useData.location == LocationCv.CoreCenter)
            {
                LineOffsetStage = nLineOffsetStage.Single;
                if (useData.wallTypeId == ElementId.InvalidElementId)
                {
                    // The core centre, measured from the left face, is the left insulation plus
                    // half the wall. For example, 50 + 200/2 = 150 mm, which leaves 130 mm of a
                    // 280 mm wall for the second entry.
                    double coreCenterOffset = HYArchMethodLibrary.Utils.Common.MMToFeet(double.Parse(useData.strLeftKeepWarmWidth) + double.Parse(useData.strWallWidth) / 2);
                    OffsetList.Add(coreCenterOffset);
                    OffsetList.Add(m_dbWallWidth - coreCenterOffset);
                }
                else
                {
                    // leftSumOffset is the width before the first core layer and rightSumOffset
                    // the width through the last core layer, so their midpoint is the core centre.
                    // For layers 20, 200, 20 mm with the core at index 1, this gives 20 and 220,
                    // so the centre is 120.
                    double coreCenterOffset = leftSumOffset + (rightSumOffset - leftSumOffset) / 2;
                    OffsetList.Add(coreCenterOffset);
                    OffsetList.Add(m_dbWallWidth - coreCenterOffset);
                }
            }
            else if (useData.location == LocationCv.CoreLayerInner)
            {
                // The form's placeholder text in the insulation field selects a plain even split
                // with the Double stage. Any other text is parsed as an insulation width in
                // millimetres.
                if (useData.wallTypeId == ElementId.InvalidElementId
                    && useData.strRightKeepWarmWidth == "默认值")
                {
                    LineOffsetStage = nLineOffsetStage.Double;

                    // With a non-positive thickness the list stays empty, so DrawLine falls back
                    // to a single rubber-band line.
                    if (m_dbWallWidth > 0)
                    {
                        OffsetList.Add(m_dbWallWidth / 2);
                        OffsetList.Add(m_dbWallWidth / 2);
                    }
                }
                else if (useData.wallTypeId == ElementId.InvalidElementId
                    && useData.strRightKeepWarmWidth != "默认值")
                {
                    LineOffsetStage = nLineOffsetStage.Single;

                    // The picked line sits on the inner side of the right insulation. The first
                    // entry is therefore the thickness without that insulation, and the second is
                    // the insulation itself.
                    double keepWarmWidth = HYArchMethodLibrary.Utils.Common.MMToFeet(double.Parse(useData.strRightKeepWarmWidth));
                    OffsetList.Add(m_dbWallWidth - keepWarmWidth);
                    OffsetList.Add(keepWarmWidth);
                }
                else if (useData.wallTypeId != ElementId.InvalidElementId)
                {
                    LineOffsetStage = nLineOffsetStage.Single;

                    // For a typed wall, the split point is the end of the last core layer, counted
                    // from the first layer of the compound structure.
                    OffsetList.Add(rightSumOffset);
                    OffsetList.Add(m_dbWallWidth - rightSumOffset);
                }
            }
            else if (useData.location == LocationCv.CoreLayerOuter)
            {
                if (useData.wallTypeId == ElementId.InvalidElementId
                    && useData.strLeftKeepWarmWidth == "默认值")
                {
                    // Zero leaves the starting shift at 0 in DrawOffsetLine and DrawArc, so the
                    // picked line is itself the first face and the other faces follow on the
                    // positive-normal side.
                    LineOffsetStage = nLineOffsetStage.Zero;

                    if (m_dbWallWidth > 0)
                    {
                        OffsetList.Add(m_dbWallWidth / 2);
                        OffsetList.Add(m_dbWallWidth / 2);
                    }
                }
                else if (useData.wallTypeId == ElementId.InvalidElementId
                    && useData.strLeftKeepWarmWidth != "默认值")
                {
                    LineOffsetStage = nLineOffsetStage.Single;

                    // The mirror of the inner case: the left insulation becomes the first entry
                    // and the rest of the thickness the second.
                    double keepWarmWidth = HYArchMethodLibrary.Utils.Common.MMToFeet(double.Parse(useData.strLeftKeepWarmWidth));
                    OffsetList.Add(keepWarmWidth);
                    OffsetList.Add(m_dbWallWidth - keepWarmWidth);
                }
                else if (useData.wallTypeId != ElementId.InvalidElementId)
                {
                    LineOffsetStage = nLineOffsetStage.Single;

                    // For a typed wall, the split point is the width of the layers before the
                    // first core layer.
                    OffsetList.Add(leftSumOffset);
                    OffsetList.Add(m_dbWallWidth - leftSumOffset);
                }
            }
            else if (useData.location == LocationCv.SurfaceLayerInner)
            {
                // Only a typed wall gets the even split with Double. Without a type, rightOffset
                // was never filled and is still 0, so the whole thickness goes into the first
                // entry.
                if (useData.wallTypeId != ElementId.InvalidElementId)
                {
                    LineOffsetStage = nLineOffsetStage.Double;
                    if (m_dbWallWidth > 0)
                    {
                        OffsetList.Add(m_dbWallWidth / 2);
                        OffsetList.Add(m_dbWallWidth / 2);
                    }
                }
                else
                {
                    // Single with a first entry equal to the full thickness puts the picked line
                    // on the far face, the same result the Double branch gives.
                    LineOffsetStage = nLineOffsetStage.Single;
                    OffsetList.Add(m_dbWallWidth - rightOffset);
                    OffsetList.Add(rightOffset);
                }
            }
            else if (useData.location == LocationCv.SurfaceLayerOuter)
            {
                if (useData.wallTypeId != ElementId.InvalidElementId)
                {
                    // Zero with two halves starts at the picked line and builds the wall entirely
                    // on the positive-normal side.
                    LineOffsetStage = nLineOffsetStage.Zero;
                    if (m_dbWallWidth > 0)
                    {
                        OffsetList.Add(m_dbWallWidth / 2);
                        OffsetList.Add(m_dbWallWidth / 2);
                    }
                }
                else
                {
                    LineOffsetStage = nLineOffsetStage.Single;
                    // Without a type leftOffset is 0 here, so the first entry is 0 and the second
                    // is the full thickness.
                    OffsetList.Add(leftOffset);
                    OffsetList.Add(m_dbWallWidth - leftOffset);
                }
            }
            else if (useData.location == LocationCv.WallCenter)
            {
                // The picked line is the wall centre: shifted back by the first half, then forward
                // by both halves.
                LineOffsetStage = nLineOffsetStage.Single;
                if (m_dbWallWidth > 0)
                {
                    OffsetList.Add(m_dbWallWidth / 2);
                    OffsetList.Add(m_dbWallWidth / 2);
                }
            }
        }
        /// <summary>
        /// 计算墙类型各结构层的偏移宽度
        /// </summary>
        /// <param name="wallType">墙类型</param>
        /// <param name="leftSumOffset"></param>
        /// <param name="rightSumOffset"></param>
        /// <param name="leftOffset"></param>
        /// <param name="rightOffset"></param>
        private void GetLeftRightWallWidth(WallType wallType, ref double leftSumOffset
            , ref double rightSumOffset, ref double leftOffset, ref double rightOffset)
        {
            // Widths are added to the ref arguments rather than assigned, so callers must pass
            // zeros. When the type has no compound structure, all four values are left unchanged.
            int layerIndex = 0;
            bool isFinish1Found = false;
            if (wallType.GetCompoundStructure() != null)
            {
                int startCoreIndex = wallType.GetCompoundStructure().GetFirstCoreLayerIndex();
                int endCoreIndex = wallType.GetCompoundStructure().GetLastCoreLayerIndex();
                var layers = wallType.GetCompoundStructure().GetLayers();
                // One pass fills two sums. rightSumOffset adds every layer up to and including the
                // last core layer, and the loop stops there. leftSumOffset adds only the layers
                // before the first core layer.
                foreach (var layer in layers)
                {
                    rightSumOffset = rightSumOffset + layer.Width;
                    if (layerIndex == endCoreIndex)
                    {
                        break;
                    }
                    if (layerIndex < startCoreIndex)
                    {
                        leftSumOffset = leftSumOffset + layer.Width;
                    }
                    layerIndex++;
                }
                foreach (var layer in layers)
                {
                    if (layer.Function == MaterialFunctionAssignment.Finish1)
                    {
                        isFinish1Found = true;
                        break;
                    }
                    leftOffset = leftOffset + layer.Width;
                    if (!isFinish1Found)
                    {
                        leftOffset = 0;
                    }
                }
                // rightOffset adds layer widths up to and including the first Finish2 layer, or
                // all layers when there is none. For example, Finish1 10, Structure 200, Finish2
                // 15 mm gives 225 mm.
                foreach (var layer in layers)
                {
                    rightOffset = rightOffset + layer.Width;
                    if (layer.Function == MaterialFunctionAssignment.Finish2)
                    {
                        break;
                    }
                }
            }
        }
        #endregion


        #region 构造函数
        /// <summary>
        /// 自定义Jig构造器
        /// </summary>
        /// <param name="uiDoc"></param>
        /// <param name="userForm"></param>
        public HYJigExtend(UIDocument uiDoc,DrawWallForm userForm)
            : base(uiDoc)
        {
            //对一些变量进行初始化
            m_dbWallWidth = 2;
            // The jig starts idle with axis snapping as the point correction and Single as the
            // offset mode; SetJigInfo later overrides the mode.
            CurrentStage = EStage.eNoOper;
            ResetPointState = EResetPoint.eReset_Axis;
            LineOffsetStage = nLineOffsetStage.Single;
            // Until SetJigInfo adds entries, DrawLine draws a single line from the start point to
            // the cursor.
            OffsetList = new List<double>();

            //绘制墙体两端连线
            IfDrawOffset = true;
            //下面确定绘制标志类图元时的基本度量单位
            int currentHeight = Screen.PrimaryScreen.Bounds.Height;
            // Pixel sizes are derived from the screen height so labels scale with resolution. For
            // a 1080-pixel screen: 0.006 × 1080 = 6.48, which gives 6, and 0.04 × 1080 = 43.2,
            // which gives 43. The font is then 15 pixels.
            m_nRulerLength = (int)(0.006 * currentHeight);
            m_nLableLength = (int)(0.04 * currentHeight);
            //基本字体
            m_Font = new Font("微软雅黑", 2.5f * m_nRulerLength, GraphicsUnit.Pixel);
            // The flags are set first and the alignment second, so every DrawString call centres
            // its text on the given point.
            m_myStringFormat = new StringFormat(StringFormatFlags.NoClip);

            m_myStringFormat.Alignment = StringAlignment.Center;
            m_myStringFormat.LineAlignment = StringAlignment.Center;
            m_labelColor = Color.FromArgb(126, 163, 255);
            // The brush copies JigPen's colour now; later changes to the pen colour, including the
            // temporary label colour, do not affect it.
            m_myBrush = new SolidBrush(JigPen.Color);
            //注册窗口消息触发事件
            this.OnMouseLeaveFormClientEvent += new HYJig.WndMsgManager.MouseLeaveFormClientEvnetHandler(HYJigExtend_OnMouseLeaveFormClientEvent);
            this.OnMouseMoveIntoFormClientEvent += new HYJig.WndMsgManager.MouseMoveIntoFormClientEvnetHandler(HYJigExtend_OnMouseMoveIntoFormClientEvent);
            // The base field and this class's own field hold the same form.
            m_UserForm = userForm;
            m_wallForm = userForm;
        }
        #endregion


        #region 属性&类型
        /// <summary>
        /// Draw switches on this value. Only eEndPt and eArcMidPt produce drawing; the start stage
        /// shows only what base.Draw paints.
        /// </summary>
        public enum EStage                             //当前Jig执行阶段
        {
            eNoOper = 0,                               //空闲状态（等待用户交互）
            eStartPt = 1,                              //执行提取起点坐标操作
            eEndPt = 2,                                //执行提取终点坐标操作
            eArcMidPt = 3,                             //执行提取弧线中间点
        };
        private EStage CurrentStage;                   //记录当前Jig执行阶段
        /// <summary>
        /// The Pick methods write these before blocking in PickPoint. Draw, DrawLine, DrawArc and
        /// the arc helpers then read them on every repaint during the pick.
        /// </summary>
        private XYZ m_ptStart;                         //存储绘制直线的起点
        private XYZ m_ptEnd;                           //存储绘制直线的终点
        private EResetPoint ResetPointState;           //设置如何对取点进行纠偏（投影、最近点或者不进行纠偏操作）
                                                       //线偏移状态，线条偏移依据不同，
        private nLineOffsetStage LineOffsetStage;
        //偏移线段列表，偏移几次就会绘制几条线，圆弧等
        private List<Double> OffsetList;
        //是否绘制墙体两端连线
        private bool IfDrawOffset { get; set; }
        #endregion
        #region 成员方法
        #region 对外函数
        /// <summary>
        /// 通过Jig获取起点
        /// </summary>
        /// <param name="strPrompt">用来提示用户交互的字符串</param>
        /// <returns>返回用户所选取点</returns>
        public XYZ PickStartPoint(string strPrompt = "请确定直线起点：")
        {
            // PickPoint throws when the user cancels. The catch clears the start point and the
            // stage and rethrows, so the caller sees the cancellation, unlike the other two Pick
            // methods.
            try
            {
                CurrentStage = EStage.eStartPt;
                m_ptStart = UiDoc.Selection.PickPoint(strPrompt);
            }
            catch
            {
                m_ptStart = null;
                CurrentStage = EStage.eNoOper;
                throw;
            }
            CurrentStage = EStage.eNoOper;
            return m_ptStart;
        }
        /// <summary>
        /// 通过Jig获取终点
        /// </summary>
        /// <param name="ptStart">起点</param>
        /// <param name="strPrompt">用来提示用户交互的字符串</param>
        /// <returns>返回用户所选取点</returns>
        public XYZ PickEndPoint(XYZ ptStart, string strPrompt = "请确定直线终点：")
        {
            try
            {
                CurrentStage = EStage.eEndPt;
                // Stored before the pick so that DrawLine can draw the wall from this point while
                // the cursor moves.
                m_ptStart = ptStart;
                m_ptEnd = UiDoc.Selection.PickPoint(strPrompt);
                // The same correction DrawLine applied on screen is applied to the clicked point,
                // so the returned end point matches the preview.
                m_ptEnd = SnapPoint(PtStart, m_ptEnd);
            }
            catch
            {
                // When the pick was ended from the prompt dialog, the typed millimetre value
                // becomes the length from the start point toward the current cursor. Any exception
                // thrown while handling this path is not caught, because it happens inside the
                // catch block.
                if (m_prompDlg != null && CmdEndType == ECmdEndType.CE_DIALOG)
                {
                    CmdEndType = ECmdEndType.CE_NONE;
                    XYZ ptCur = Client2Revit(m_ptCur);
                    // The cursor is turned into a model point and moved along the view direction
                    // to the depth of the start point, so the direction below lies in the start
                    // point's plane.
                    ptCur = Line.CreateUnbound(ptCur, UiDoc.ActiveView.ViewDirection).Project(m_ptStart).XYZPoint;
                    ptCur = SnapPoint(PtStart, ptCur);
                    // For example, typing 3000 gives 3000 / 304.8 ≈ 9.843 ft from the start point
                    // along the snapped cursor direction.
                    double dbLength = NumbericTools.mmToFeet(Convert.ToDouble(m_prompDlg.GetInputValue()));
                    XYZ direction = (ptCur - PtStart).Normalize();
                    m_ptEnd = PtStart + direction * dbLength;
                    // The box is cleared so the next prompt starts empty.
                    m_prompDlg.SetInputValue("");
                }
                else
                {
                    // Any other failure, such as Esc, returns null instead of throwing.
                    m_ptEnd = null;
                }
            }
            CurrentStage = EStage.eNoOper;
            return m_ptEnd;
        }
        /// <summary>
        /// 获取弧线中点
        /// </summary>
        /// <param name="ptStart">起点</param>
        /// <param name="ptEnd">终点</param>
        /// <param name="strPrompt">提示</param>
        /// <returns></returns>
        public XYZ PickArcMidPoint(XYZ ptStart, XYZ ptEnd, string strPrompt = "请确定弧线中点或输入半径值：")
        {
            XYZ ptMid = null;
            // The loop repeats only when a typed radius is rejected by GetArcMidPoint, which shows
            // a message and returns null; the user is then prompted again.
            while (true)
            {
                try
                {
                    CurrentStage = EStage.eArcMidPt;
                    m_ptStart = ptStart;
                    m_ptEnd = ptEnd;
                    ptMid = UiDoc.Selection.PickPoint(strPrompt);
                    // The clicked point is replaced with the mid point the arc code derives from
                    // it. Near the chord this gives a semicircle, the same arc DrawArc previewed.
                    ptMid = GetArcMidPoint(PtStart, PtEnd, ptMid);
                }
                catch
                {
                    if (m_prompDlg != null && CmdEndType == ECmdEndType.CE_DIALOG)
                    {
                        CmdEndType = ECmdEndType.CE_NONE;
                        XYZ ptCur = Client2Revit(m_ptCur);
                        // As in PickEndPoint, the cursor is brought to the start point's depth.
                        // Here it only decides on which side of the chord the arc bulges.
                        ptCur = Line.CreateUnbound(ptCur, UiDoc.ActiveView.ViewDirection).Project(m_ptStart).XYZPoint;
                        //按下回车键：提取存储在对话框中的长度  

                        string strLength = m_prompDlg.GetInputValue();
                        // The box is cleared before parsing, so a rejected value is not offered
                        // again on the next loop.
                        m_prompDlg.SetInputValue("");
                        double dbLength = NumbericTools.mmToFeet(Convert.ToDouble(strLength));
                        //根据输入的半径值计算弧线中点
                        ptMid = GetArcMidPoint(PtStart, PtEnd, ptCur, dbLength);
                        if (ptMid == null)
                        {
                            // The radius was too small for the chord, so the pick starts over with
                            // the arc stage still set.
                            continue;
                        }
                    }
                    else
                    {
                        // Any failure other than the dialog path, such as Esc, returns null.
                        ptMid = null;
                    }
                }
                break;
            }

            CurrentStage = EStage.eNoOper;
            return ptMid;
        }
        #endregion
        #region Dispose函数
        /// <summary>
        /// 释放资源
        /// </summary>
        public void Dispose()
        {
            // GDI+ objects are released after the base class. The brush is static, so it is shared
            // with any other live instance.
            base.Dispose();
            m_Font.Dispose();
            m_myStringFormat.Dispose();
            m_myBrush.Dispose();
            //取消窗口消息触发事件
            this.OnMouseLeaveFormClientEvent -= new HYJig.WndMsgManager.MouseLeaveFormClientEvnetHandler(HYJigExtend_OnMouseLeaveFormClientEvent);
            this.OnMouseMoveIntoFormClientEvent -= new HYJig.WndMsgManager.MouseMoveIntoFormClientEvnetHandler(HYJigExtend_OnMouseMoveIntoFormClientEvent);
        }
        /// <summary>
        /// 鼠标离开窗体
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void HYJigExtend_OnMouseLeaveFormClientEvent(object sender, EventArgs e)
        {
        }

        private void HYJigExtend_OnMouseMoveIntoFormClientEvent(object sender, EventArgs e)
        {
        }
        /// <summary>
        /// 根据当前点和参考点的情况，判定当前点是否需要重新设点和设点后的位置
        /// </summary>
        /// <param name="ptPick">当前经过纠偏后理论上的当前点击点（若纠偏状态未知，传入当前点击点即可）</param>
        /// <param name="ptRef">参考点</param>
        private XYZ SnapPoint(XYZ ptRef, XYZ ptPick)
        {
            // The same three corrections that DrawLine applies to the cursor are applied here, so
            // the committed point and the preview agree. With no correction mode set, the pick is
            // returned unchanged.
            XYZ ptResult = ptPick;
            if (this.ResetPointState == EResetPoint.eReset_Project)
            {
                // Projection snapping uses digAngle as the reference angle.
                ptResult = HYJig.JigFuncs.GetProjectPoint(this.UiDoc, ptPick, ptRef, digAngle);
            }
            else if (this.ResetPointState == EResetPoint.eReset_Ortho)
            {
                ptResult = HYJig.JigFuncs.GetOrthoPoint(this.UiDoc, ptPick, ptRef);
            }
            else if (this.ResetPointState == EResetPoint.eReset_Axis)
            {
                // Axis snapping with a one-degree tolerance (π/180). GetAxisPoint returns null
                // when nothing snaps, and the unsnapped point is kept.
                XYZ ptAxisResult = HYJig.JigFuncs.GetAxisPoint(this.UiDoc, ptPick, ptRef, (Math.PI / 180.0) * 1);
                if (ptAxisResult != null)
                {
                    ptResult = ptAxisResult;
                }
            }
            return ptResult;
        }
        #endregion
        #region 重写父类虚函数
        /// <summary>
        /// 控制显示图元
        /// </summary>
        /// <param name="paintEventArgs"></param>
        public override void Draw(PaintEventArgs paintEventArgs)
        {
            //设置绘制线条粗细样式
            base.Draw(paintEventArgs);
            //当鼠标没有移动到操作窗口时，什么都不绘制
            if (this.m_ptCur.IsEmpty)
            {
                // m_ptCur is empty while the cursor is outside the view's client area.
                return;
            }
            // Each stage draws only its own preview: the line while the end point is picked, the
            // arc while the mid point is picked.
            if (CurrentStage == EStage.eEndPt)
            {
                DrawLine(paintEventArgs);
            }

            else if (CurrentStage == EStage.eArcMidPt)
            {
                //绘制圆弧

                DrawArc(paintEventArgs);
            }
        }
        /// <summary>
        /// 绘制直线
        /// </summary>
        /// <param name="paintEventArgs"></param>
        private void DrawLine(PaintEventArgs paintEventArgs)
        {
            // The cursor is corrected in model space and m_ptCur is rewritten to the snapped
            // screen point. Later drawing, and the typed-length path of PickEndPoint, which reads
            // m_ptCur, then use the snapped position.
            XYZ ptCur = Client2Revit(m_ptCur);
            //如果开启了画动态点，则根据相应设定规则处理取点
            if (this.ResetPointState == EResetPoint.eReset_Project)
            {
                ptCur = HYJig.JigFuncs.GetProjectPoint(this.UiDoc, ptCur, PtStart, digAngle);
                m_ptCur = Revit2Client(ptCur);
            }
            else if (this.ResetPointState == EResetPoint.eReset_Ortho)
            {
                ptCur = HYJig.JigFuncs.GetOrthoPoint(this.UiDoc, ptCur, PtStart);
                m_ptCur = Revit2Client(ptCur);
            }
            else if (this.ResetPointState == EResetPoint.eReset_Axis)
            {
                XYZ ptAxisResult = HYJig.JigFuncs.GetAxisPoint(this.UiDoc, ptCur, PtStart, (Math.PI / 180.0) * 1);
                if (ptAxisResult != null)
                {
                    ptCur = ptAxisResult;
                    m_ptCur = Revit2Client(ptCur);

                    // The axis guide is drawn only when axis snapping actually produced a point.
                    DrawAxisLine(paintEventArgs.Graphics, PtStart, ptCur);
                }
            }
            XGraphics Graph = new XGraphics(paintEventArgs.Graphics, JigPen);
            //绘制直线
            if (OffsetList.Count < 1)
            {
                // With no offsets there is no thickness to show, so only the rubber-band line from
                // the start point is drawn.
                new XLine2D(Revit2Client(PtStart), m_ptCur).Draw(Graph);
            }
            else
            {
                // With offsets, DrawOffsetLine draws every wall face plus the end caps; ptCur here
                // is already snapped.
                DrawOffsetLine(PtStart, ptCur, Graph);
            }
            //绘制长度
            double dbText = PtStart.DistanceTo(ptCur);
            // The length label is in millimetres, measured between the picked points and not along
            // a wall face. For example, 9.843 ft shows as about 3000.
            string strText = string.Format("{0}", NumbericTools.feetTomm(dbText));
            //绘制长度文字标志            
            DrawTextNearLine(Revit2Client(PtStart), Revit2Client(ptCur), strText, Graph);
        }
        /// <summary>
        /// 绘制弧线
        /// </summary>
        /// <param name="paintEventArgs"></param>
        private void DrawArc(PaintEventArgs paintEventArgs)
        {
            // Redrawn on every repaint: the arc through start, end and the derived mid point, then
            // one arc per wall face, end caps, a radius leader and an angle mark.
            XYZ ptCursor = Client2Revit(m_ptCur);
            XYZ dirTem = (PtEnd - PtStart).Normalize().CrossProduct(UiDoc.ActiveView.ViewDirection);

            // GetArcMidPoint turns the cursor into the arc's mid point, giving a semicircle when
            // the cursor is within 5 pixels of the chord's foot point.
            XYZ ptMid = GetArcMidPoint(PtStart, PtEnd, ptCursor);
            Arc arc = Arc.Create(PtStart, PtEnd, ptMid);
            //来存储多重墙的偏移值
            double dSumWallOffset = 0;
            // When the list is filled, the sum equals the wall thickness set by SetJigInfo.
            foreach (var offset in OffsetList)
            {
                dSumWallOffset += offset;
            }
            //计算向左还是向右偏移的距离
            double dbLength = 0.0;
            // The same starting shift as DrawOffsetLine: Double starts a full thickness back,
            // Single one first entry back, and Zero (or an unlisted mode) starts at the picked
            // arc.
            if (LineOffsetStage == nLineOffsetStage.Double)
            {
                dbLength = dSumWallOffset;
            }
            else if (LineOffsetStage == nLineOffsetStage.Single)
            {
                dbLength = OffsetList[0];
            }
            //数据修正
            Arc edgeArc = GetArcOffset(arc, -dbLength);
            // edgeArc is the first wall face, the picked arc moved by -dbLength through
            // GetArcOffset. Its ends, mid point and centre are converted to screen points.
            System.Drawing.Point drawStartPt = Revit2Client(edgeArc.GetEndPoint(0));
            System.Drawing.Point drawEndPt = Revit2Client(edgeArc.GetEndPoint(1));
            System.Drawing.Point drawMidPt = Revit2Client(edgeArc.Evaluate(0.5, true));
            System.Drawing.Point drawCenterPt = Revit2Client(edgeArc.Center);
            // Nothing is drawn when the face arc shrinks on screen to under 3 pixels, either in
            // chord or in radius.
            if (XUiJigBase.TwoPointDist(drawStartPt, drawEndPt) < 3 || XUiJigBase.TwoPointDist(drawCenterPt, drawStartPt) < 3)
            {
                return;
            }
            //开始绘图
            XGraphics Graph = new XGraphics(paintEventArgs.Graphics, JigPen);
            XArc2D xArc2D = new XArc2D(drawCenterPt, drawStartPt, drawEndPt, drawMidPt, TwoPointDist(drawCenterPt, drawStartPt));
            xArc2D.Draw(Graph);
            //以存储最大半径的圆弧（目前只存储半径值，影响的是文字注释）
            XArc2D xMaxArc2D = xArc2D;
            // drawMaxRad and xMaxArc2D track the face with the largest radius; its radius and
            // screen geometry drive the labels below.
            double drawMaxRad = edgeArc.Radius;
            //绘制两端的线
            System.Drawing.Point drawStartPt1 = new System.Drawing.Point(0,0);
            System.Drawing.Point drawEndPt1 = new System.Drawing.Point(0, 0);
            System.Drawing.Point drawMidPt1 = new System.Drawing.Point(0, 0);
            System.Drawing.Point drawCenterPt1 = new System.Drawing.Point(0, 0);
            // Each offset moves edgeArc to the next face. After the last entry it lies the full
            // thickness from the first face, and that arc is the one the end caps reach.
            foreach (var offset in OffsetList)
            {
                //依次偏移并绘制墙体各边缘的弧线
                edgeArc = GetArcOffset(edgeArc, offset);
                drawStartPt1 = Revit2Client(edgeArc.GetEndPoint(0));
                drawEndPt1 = Revit2Client(edgeArc.GetEndPoint(1));
                drawMidPt1 = Revit2Client(edgeArc.Evaluate(0.5, true));
                drawCenterPt1 = Revit2Client(edgeArc.Center);
                xArc2D = new XArc2D(drawCenterPt1, drawStartPt1, drawEndPt1, drawMidPt1, TwoPointDist(drawCenterPt1, drawStartPt1));
                xArc2D.Draw(Graph);
                if (drawMaxRad < edgeArc.Radius)
                {
                    drawMaxRad = edgeArc.Radius;
                    xMaxArc2D = xArc2D;
                }
            }
            // The end caps join the first and last face arcs at both ends of the wall.
            new XLine2D(drawStartPt, drawStartPt1).Draw(Graph);
            new XLine2D(drawEndPt, drawEndPt1).Draw(Graph);
            //绘制半径
            System.Drawing.Point ptTextLeft = xMaxArc2D.Center;
            // The radius leader runs from the largest arc's centre toward the cursor with that
            // arc's pixel radius. When the cursor is near the chord, it ends at the arc's on-arc
            // point instead.
            System.Drawing.Point ptTextRight = OffsetPoint(ptTextLeft, TwoPointAngle(ptTextLeft, m_ptCur), (int)xMaxArc2D.Radius);          
            if (isPtBetPt(Revit2Client(PtStart), Revit2Client(PtEnd), m_ptCur))
            {
                ptTextRight = xMaxArc2D.PointOnArc;
            }

            // The radius is converted to millimetres and shown as a whole number. For example, 10
            // ft gives R3048.
            drawMaxRad = NumbericTools.feetTomm(drawMaxRad);
            string text = "R" + drawMaxRad.ToString("f0");
            // The label distance is 50 plus the thickness in feet, truncated to an int. For a 0.92
            // ft wall this gives 50.
            int LabelLineDist = (int)(50 + dSumWallOffset);
            System.Drawing.Point ptLabelEnd = OffsetPoint(ptTextRight, TwoPointAngle(ptTextRight, ptTextLeft), LabelLineDist);
            DrawTextNearLabelLine(ptTextLeft, ptTextRight, ptLabelEnd, text, Graph);

            //绘制对称标识
            DrawNearLine(ptTextLeft, xMaxArc2D.PointStart,xMaxArc2D.PointEnd, xMaxArc2D.PointOnArc, Graph);
        }
        #endregion
        #region 辅助函数
        /// <summary>
        /// 判断鼠标点是否在起点和终点之间，准备用于在对墙体圆弧进行修改时，当鼠标点击位置在墙体中间时，读取值为半径值
        /// 如果鼠标点击位置不在墙体中间时（比如在起点和终点所在垂线的左右），则给出的值是起点到终点的垂线距离
        /// </summary>
        /// <param name="ptStart">起点（镜像二维屏幕点）</param>
        /// <param name="ptEnd">终点（镜像二维屏幕点）</param>
        /// <param name="ptPoint">鼠标点击位置（镜像二维屏幕点）</param>
        /// <returns></returns>
        private bool isPtBetPt(System.Drawing.Point ptStart,System.Drawing.Point ptEnd,System.Drawing.Point ptPoint)
        {
            // The screen points are lifted to Z=0 so the library's XYZ helpers can be used on
            // pixel coordinates. The result is true when the cursor is within 5 pixels of the foot
            // point Geometry.CalculateFootPoint returns for the start–end line.
            XYZ xyzStart = new XYZ(ptStart.X, ptStart.Y, 0);
            XYZ xyzEnd = new XYZ(ptEnd.X, ptEnd.Y, 0);
            XYZ xyzPoint = new XYZ(ptPoint.X, ptPoint.Y, 0);
            XYZ footPoint = Geometry.CalculateFootPoint(xyzStart, xyzEnd, xyzPoint);

            return Geometry.LessThan(xyzPoint.DistanceTo(footPoint),5);
        }
        /// <summary>
        /// 对原有圆弧数据进行偏移
        /// </summary>
        /// <param name="arc"></param>
        /// <param name="dbOffset"></param>
        /// <returns></returns>
        private Arc GetArcOffset(Arc arc, Double dbOffset)
        {
            // The offset arc is built as a new arc with the same centre, one radius change, and
            // the original radial directions for its start, end and mid point.
            XYZ ptArcStart = arc.GetEndPoint(0);
            XYZ ptArcEnd = arc.GetEndPoint(1);
            XYZ dirTem = (ptArcEnd - ptArcStart).Normalize().CrossProduct(UiDoc.ActiveView.ViewDirection);
            XYZ ptArcCenter = arc.Center;
            XYZ ptArcMid = arc.Evaluate(0.5, true);
            // The default shrinks the radius. For example, radius 10 with offset 0.5 gives 9.5, or
            // 10.5 in the case below.
            double dbArcRadius = arc.Radius - dbOffset;
            XYZ dirArc = (ptArcMid - ptArcCenter).Normalize();
            // dirTem is the chord direction crossed with the view direction, which is the normal
            // DrawOffsetLine uses for straight walls. When the arc's middle lies on the dirTem
            // side of the centre, the radius grows instead. Either way, a positive offset moves
            // the arc's middle along dirTem, whichever way the arc bulges.
            if (Geometry.IsEqual(dirTem, dirArc))
            {
                dbArcRadius = arc.Radius + dbOffset;
            }
            //当 dirStart dirTem dirEnd 同向，都向上或都向下，与存储方向dirArc同向，就需要外扩
            //计算向量，然后让其乘以半径比例缩放，再加给圆心
            XYZ dirStart = (ptArcStart - ptArcCenter).Normalize();
            XYZ dirEnd = (ptArcEnd - ptArcCenter).Normalize();
            XYZ NewArcPtStart = ptArcCenter + dirStart * dbArcRadius;
            XYZ NewArcPtEnd = ptArcCenter + dirEnd * dbArcRadius;
            XYZ NewArcPtMid = ptArcCenter + dirArc * dbArcRadius;
            return Arc.Create(NewArcPtStart, NewArcPtEnd, NewArcPtMid);
        }

        /// <summary>
        /// 根据起点终点及另一点求得圆心，即保证求取的圆弧第三点与另一点重合或在一条向量上
        /// </summary>
        /// <param name="ptStart"></param>
        /// <param name="ptEnd"></param>
        /// <param name="ptPoint"></param>
        /// <returns></returns>
        private XYZ GetArcMidPoint(XYZ ptStart, XYZ ptEnd, XYZ ptPoint)
        {
            // Near the chord the mid point is fixed to a semicircle on the side opposite dirTem.
            // The direction comes from the stored PtStart and PtEnd, which every caller passes in
            // as ptStart and ptEnd.
            if (isPtBetPt(Revit2Client(ptStart), Revit2Client(ptEnd), Revit2Client(ptPoint)))
            {
                //交互方式一：鼠标处在直线起点与终点中间绘制：鼠标在起点终点的连线的法向方向
                XYZ dirTem = (PtEnd - PtStart).Normalize().CrossProduct(UiDoc.ActiveView.ViewDirection);

                XYZ newCenter = Geometry.CalculatMidPoint(ptStart, ptEnd);
                // Example: start (0,0,0), end (10,0,0), view direction +Z. Then dirTem = (0,-1,0),
                // the chord midpoint is (5,0,0), and the result is (5,5,0), a radius-5 semicircle.
                return newCenter - dirTem * newCenter.DistanceTo(ptStart);
            }
            // Otherwise the cursor is treated as any point on the arc through start and end, and
            // the arc's parametric middle is returned.
            return Arc.Create(ptStart, ptEnd, ptPoint).Evaluate(0.5, true);
        }

        /// <summary>
        /// 在已知直线起点终点的情况下，根据给出的偏移值计算圆心，最终返回得出圆弧的圆心
        /// </summary>
        /// <param name="ptStart"></param>
        /// <param name="ptEnd"></param>
        /// <param name="judgePoint"></param>
        /// <param name="radius"></param>
        /// <returns></returns>
        private XYZ GetArcMidPoint(XYZ ptStart, XYZ ptEnd, XYZ judgePoint, double radius)
        {
            // The cursor-driven arc is built first, only to learn the bulge side and whether the
            // user is drawing the major or the minor arc.
            XYZ cursorArcMid = GetArcMidPoint(ptStart, ptEnd, judgePoint);
            //起点终点所在向量的法向
            XYZ chordNormal = (ptEnd - ptStart).Normalize().CrossProduct(UiDoc.ActiveView.ViewDirection);
            //半径所在终点与起点中点向量
            XYZ chordMid = Geometry.CalculatMidPoint( ptStart, ptEnd );
            //计算垂足及方向
            XYZ footPoint = Geometry.CalculateFootPoint(ptStart, ptEnd, cursorArcMid);
            // bulgeDir points from the chord toward the cursor arc's middle, which is the side the
            // new arc will bulge to.
            XYZ bulgeDir = (cursorArcMid - footPoint).Normalize();
            //起点终点到中点距离
            double halfChord = 0.5 * ptStart.DistanceTo(ptEnd);

            double sumOffset = 0;
            foreach (var offset in OffsetList)
            {
                sumOffset += offset;
            }
            //画偏心时，如果相反方向，墙体偏心会有问题
            bool bulgesAlongNormal = Geometry.IsEqual(chordNormal, bulgeDir);
            // The typed radius is for the wall face and not the picked line; WallLineOffsetLength
            // converts one to the other. Zero mode: -sum when bulging along the normal, otherwise
            // 0. Double: 0 or -sum. Single: -(sum − first) or -first.
            double WallLineOffsetLength = bulgesAlongNormal ? -sumOffset : 0;
            if (LineOffsetStage == nLineOffsetStage.Double)
            {
                WallLineOffsetLength = bulgesAlongNormal ? 0 : -sumOffset;
            }
            else if (LineOffsetStage == nLineOffsetStage.Single)
            {
                WallLineOffsetLength = bulgesAlongNormal ? -(sumOffset - OffsetList[0]) : -OffsetList[0];
            }
            double minRadius = halfChord;

            // Example: Single with offsets 0.5 and 0.4, a typed 10 ft radius, and a bulge against
            // the normal give a picked-line radius of 10 − 0.5 = 9.5 ft.
            double radiusOffset = radius + WallLineOffsetLength;
            //半径偏移修正
            if (radiusOffset < minRadius)//如果计算的半径值需要填入长度大于起终点垂直时
            {
                // The smallest accepted input is half the chord minus the shift, shown in
                // millimetres. For example, a 10 ft chord with shift −0.5 gives 5.5 ft, about
                // 1676.4 mm.
                double radiusOffsetTmp = NumbericTools.feetTomm(minRadius - WallLineOffsetLength);
                MessageBox.Show(string.Format("圆弧方向值应该大于起终点垂直\n当前方向数值最小为{0}", radiusOffsetTmp), "提示");
                // Returning null makes PickArcMidPoint prompt again.
                return null;
            }
            // arcOffset is the distance from the chord midpoint to the centre. For a radius of 9.5
            // and a half chord of 5, this is √(90.25 − 25) ≈ 8.078.
            double arcOffset = Math.Sqrt(radiusOffset * radiusOffset - minRadius * minRadius);
            Arc cursorArc = Arc.Create(ptStart, ptEnd, cursorArcMid);
            footPoint = Geometry.CalculateFootPoint(ptStart, ptEnd, cursorArc.Center);
            // If the cursor arc's centre lies on the bulge side, the arc is the major one and its
            // middle is R + d from the chord; otherwise it is the minor one at R − d. In the
            // example, 9.5 − 8.078 ≈ 1.422.
            if (Geometry.IsEqual(((cursorArc.Center - footPoint).Normalize()), bulgeDir))
            {
                return chordMid + bulgeDir * (radiusOffset + arcOffset);
            }
            return chordMid + bulgeDir * (radiusOffset - arcOffset);
        }


        /// <summary>
        /// 求得两向量夹角
        /// </summary>
        /// <param name="m"></param>
        /// <param name="n"></param>
        /// <param name="l"></param>
        /// <param name="r"></param>
        /// <returns></returns>
        private double GetAngle_MNLR(XYZ m, XYZ n, XYZ l, XYZ r)
        {
            //寻找出mn与lr的垂足
            XYZ mn = Geometry.CalculateFootPoint(n, l, m);
            // m and r are projected to the line through n and l; the sides they land on decide
            // below whether the angle is replaced by its complement to 2π.
            XYZ lr = Geometry.CalculateFootPoint(n, l, r);
            //如果垂足与起点距离为0，那么说明垂足与起点重合
            if (Geometry.LessThan(mn.DistanceTo(m), 0.03))
            {
                // When m lies within 0.03 of that line, the result is π.
                return Math.PI;
            }
            //求取起点方向与终点方向的夹角
            XYZ mnd = (n - m).Normalize();
            XYZ lrd = (l - m).Normalize();
            // XYZ.AngleTo returns a value from 0 to π.
            double angle = mnd.AngleTo(lrd);


            XYZ dirMid = (m - mn).Normalize();
            XYZ dirEnd = (r - lr).Normalize();
            //如果垂线方向相同
            if (Geometry.IsEqual(dirMid, dirEnd))
            {
                if (angle < Math.PI)
                {
                    angle = 2 * Math.PI - angle;
                }
            }
            else
            {
                //如果垂线方向不相同
                if (angle > Math.PI)
                {
                    angle = 2 * Math.PI - angle;
                }
            }
            return angle;
        }
        #endregion
        #region 绘制图元属性
        /// <summary>
        /// 绘制直线时调用，绘制墙体各偏移线
        /// </summary>
        /// <param name="ptStart"></param>
        /// <param name="ptEnd"></param>
        /// <param name="Graph"></param>
        private void DrawOffsetLine(XYZ ptStart, XYZ ptEnd, XGraphics Graph)
        {
            //绘制直线 求n-m的单位向量
            Transform rotation = Transform.CreateRotation(UiDoc.ActiveView.ViewDirection, -Math.PI / 2);
            // Rotating the direction by −90° about the view direction gives the same normal as
            // dirTem in the arc code, so straight and arc walls put their faces on matching sides.
            XYZ direction = (ptEnd - ptStart).Normalize();
            XYZ normal = rotation.OfVector(direction);
            double dbSumWallWidth = 0.0;
            foreach (var offset in OffsetList)
            {
                dbSumWallWidth += offset;
            }
            double dbLength = 0.0;
            //计算向左还是向右偏移的距离
            if (LineOffsetStage == nLineOffsetStage.Double)
            {
                dbLength = dbSumWallWidth;
            }
            else if (LineOffsetStage == nLineOffsetStage.Single)
            {
                dbLength = OffsetList[0];
            }
            // Both ends move back to the first face. Example: Single with offsets 0.5 and 0.4 puts
            // the first face 0.5 on the −normal side, then the picked line, then a face 0.4 beyond
            // it.
            ptStart -= normal * dbLength;
            ptEnd -= normal * dbLength;
            //线偏移
            if (IfDrawOffset)
            {
                // The end caps span the full thickness from the first face.
                XYZ ptStartFar = ptStart + normal * dbSumWallWidth;
                XYZ ptEndFar = ptEnd + normal * dbSumWallWidth;
                new XLine2D(Revit2Client(ptStart), Revit2Client(ptStartFar)).Draw(Graph);
                new XLine2D(Revit2Client(ptEnd), Revit2Client(ptEndFar)).Draw(Graph);
            }
            new XLine2D(Revit2Client(ptStart), Revit2Client(ptEnd)).Draw(Graph);
            // Each entry steps to the next face, so two entries produce three lines in total.
            foreach (var offset in OffsetList)
            {
                ptStart += normal * offset;
                ptEnd += normal * offset;
                new XLine2D(Revit2Client(ptStart), Revit2Client(ptEnd)).Draw(Graph);
            }
        }
        /// <summary>
        /// 绘制指向直线的箭头线条
        /// </summary>
        /// <param name="ptStart"></param>
        /// <param name="ptEnd"></param>
        /// <param name="text"></param>
        /// <param name="Graph"></param>
        private void DrawTextNearLine(System.Drawing.Point ptStart, System.Drawing.Point ptEnd, string text, XGraphics Graph)
        {
            // The ends are reordered by SortTwoPoint before any angles are taken from them.
            SortTwoPoint(ref ptStart, ref ptEnd);
            // Labels are skipped for lines shorter than 10 pixels, where they would overlap.
            if (XUiJigBase.TwoPointDist(ptStart, ptEnd) < 10)
            {
                return;
            }

            double Angle = XUiJigBase.TwoPointAngle(ptStart, ptEnd);
            double VerticalAngle = Angle + Math.PI / 2;
            //保存之前的线条颜色，在接下来绘图中，把画笔颜色改为调制好的蓝色，绘图完成后，再将颜色改为原色
            Color oldColor = Graph.m_pen.Color;
            // The pen colour is swapped for the label lines and restored at the end; the text
            // itself is painted with m_myBrush.
            Graph.m_pen.Color = m_labelColor;
            // Extension lines start m_nRulerLength off the measured line and run m_nLableLength
            // further out on the perpendicular side.
            Point offsetStart = XUiJigBase.OffsetPoint(ptStart, VerticalAngle, m_nRulerLength);
            Point offsetEnd = XUiJigBase.OffsetPoint(ptEnd, VerticalAngle, m_nRulerLength);
            Point offsetStart1 = XUiJigBase.OffsetPoint(offsetStart, VerticalAngle, m_nLableLength);
            new XLine2D(offsetStart, offsetStart1).Draw(Graph);
            Point offsetEnd1 = XUiJigBase.OffsetPoint(offsetEnd, VerticalAngle, m_nLableLength);
            new XLine2D(offsetEnd, offsetEnd1).Draw(Graph);

            // The dimension line sits at m_nLableLength − m_nRulerLength out and overshoots each
            // extension line by m_nRulerLength.
            Point ptoffsetStart1 = XUiJigBase.OffsetPoint(offsetStart, VerticalAngle, m_nLableLength - m_nRulerLength);
            offsetEnd = XUiJigBase.OffsetPoint(offsetEnd, VerticalAngle, m_nLableLength - m_nRulerLength);
            new XLine2D(XUiJigBase.OffsetPoint(ptoffsetStart1, Angle, -m_nRulerLength),
                        XUiJigBase.OffsetPoint(offsetEnd, Angle, m_nRulerLength)).Draw(Graph);

            // The text is anchored at the middle of the span, pushed past the dimension line by
            // the gap plus half the font height, so it does not touch the line.
            Point ptText = XUiJigBase.OffsetPoint(XUiJigBase.OffsetPoint(ptoffsetStart1, Angle, XUiJigBase.TwoPointDist(ptStart, ptEnd) / 2), VerticalAngle, (int)(m_nRulerLength + m_Font.Height / 2));
            PointF ptTextF = new PointF(ptText.X, ptText.Y);
            // The line angle is converted from radians to degrees and negated before it is passed
            // to RotateAt.
            float angle = (float)-(Angle / Math.PI * 180);
            Graph.m_graphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.SingleBitPerPixel;
            // Graphics.Transform returns a copy, so myMatrix keeps the original while myMatrix1 is
            // rotated. Restoring myMatrix below keeps later drawing unrotated.
            Matrix myMatrix = Graph.m_graphics.Transform;
            Matrix myMatrix1 = Graph.m_graphics.Transform;
            myMatrix1.RotateAt(angle, ptTextF);
            Graph.m_graphics.Transform = myMatrix1;
            Graph.m_graphics.DrawString(text, m_Font, m_myBrush, ptTextF, m_myStringFormat);
            Graph.m_graphics.Transform = myMatrix;
            Graph.m_pen.Color = oldColor;
        }
        /// <summary>
        /// 绘制指向曲线的箭头指向
        /// </summary>
        /// <param name="ptStart"></param>
        /// <param name="ptEnd"></param>
        /// <param name="ptLabel"></param>
        /// <param name="text"></param>
        /// <param name="Graph"></param>
        private void DrawTextNearLabelLine(System.Drawing.Point ptStart, System.Drawing.Point ptEnd, System.Drawing.Point ptLabel, string text, XGraphics Graph)
        {
            //排序取值大小的处理
            SortTwoPoint(ref ptStart, ref ptEnd);

            // The text is rotated to the leader's angle and offset perpendicular to it at the
            // label point.
            double Angle = XUiJigBase.TwoPointAngle(ptStart, ptEnd);
            double VerticalAngle = Angle + Math.PI / 2;

            //保存之前的线条颜色，在接下来绘图中，把画笔颜色改为调制好的蓝色，绘图完成后，再将颜色改为原色
            Color oldColor = Graph.m_pen.Color;
            // Only the leader line uses the label colour; the pen is restored after the text.
            Graph.m_pen.Color = m_labelColor;
            //绘制标注线
            new XLine2D(ptStart, ptEnd).Draw(Graph);
            //中间文字内容 绘制文字
            Point ptLabelDrawPoint = XUiJigBase.OffsetPoint(ptLabel, VerticalAngle, (int)(m_nRulerLength + m_Font.Height / 2));
            PointF ptTextF = new PointF(ptLabelDrawPoint.X, ptLabelDrawPoint.Y);
            float angle = -(float)(Angle / Math.PI * 180);
            Graph.m_graphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.SingleBitPerPixel;
            Matrix myMatrix = Graph.m_graphics.Transform;
            Matrix myMatrix1 = Graph.m_graphics.Transform;
            myMatrix1.RotateAt(angle, ptTextF);
            Graph.m_graphics.Transform = myMatrix1;
            Graph.m_graphics.DrawString(text, m_Font, m_myBrush, ptTextF, m_myStringFormat);
            Graph.m_graphics.Transform = myMatrix;
            Graph.m_pen.Color = oldColor;
        }
        /// <summary>
        /// 绘制圆弧形状标准
        /// </summary>
        /// <param name="ptCenter"></param>
        /// <param name="ptStart"></param>
        /// <param name="ptEnd"></param>
        /// <param name="ptPointOnArc"></param>
        /// <param name="Graph"></param>
        private void DrawNearLine(System.Drawing.Point ptCenter, System.Drawing.Point ptStart, System.Drawing.Point ptEnd, System.Drawing.Point ptPointOnArc, XGraphics Graph)
        {
            //获取原笔颜色
            Color oldColor = Graph.m_pen.Color;
            Graph.m_pen.Color = m_labelColor;
            //三个点的相些角度
            double CenterStartPtAngle = XUiJigBase.TwoPointAngle(ptCenter, ptStart);
            double CenterEndPtAngle = XUiJigBase.TwoPointAngle(ptCenter, ptEnd);
            double CenterMidPtAngle = XUiJigBase.TwoPointAngle(ptCenter, ptPointOnArc);
            //三个直线开始点
            Point offsetStart = XUiJigBase.OffsetPoint(ptStart, CenterStartPtAngle, m_nRulerLength);
            Point offsetEnd = XUiJigBase.OffsetPoint(ptEnd, CenterEndPtAngle, m_nRulerLength);
            Point offsetMid = XUiJigBase.OffsetPoint(ptPointOnArc, CenterMidPtAngle, m_nRulerLength);
            //绘制起终点对称线条
            Point offsetStart1 = XUiJigBase.OffsetPoint(offsetStart, CenterStartPtAngle, m_nLableLength);
            new XLine2D(offsetStart, offsetStart1).Draw(Graph);
            Point offsetEnd1 = XUiJigBase.OffsetPoint(offsetEnd, CenterEndPtAngle, m_nLableLength);
            new XLine2D(offsetEnd, offsetEnd1).Draw(Graph);
            offsetStart = XUiJigBase.OffsetPoint(offsetStart, CenterStartPtAngle, m_nLableLength - m_nRulerLength);
            offsetEnd = XUiJigBase.OffsetPoint(offsetEnd, CenterEndPtAngle, m_nLableLength - m_nRulerLength);
            offsetMid = XUiJigBase.OffsetPoint(offsetMid, CenterMidPtAngle, m_nLableLength - m_nRulerLength);
            //绘制中间圆弧虚线
            new XArc2D(ptCenter, offsetStart, offsetEnd, offsetMid, TwoPointDist(ptCenter, offsetStart))
                .Draw(Graph);
            // The text offset direction is folded into the range up to π so the text is pushed
            // consistently.
            double MidPtRotateAngle = CenterMidPtAngle;
            if (Geometry.LessThan(Math.PI, MidPtRotateAngle))
            {
                MidPtRotateAngle -= Math.PI;
            }
            Point textMidPt = XUiJigBase.OffsetPoint(offsetMid, MidPtRotateAngle, (int)(m_nRulerLength + m_Font.Height / 2));
            PointF ptText = new PointF(textMidPt.X, textMidPt.Y);
            // Text angles in (π/2, 3π/2] are turned by π so the label is never drawn upside down.
            double textAngle = XUiJigBase.GetStandardAngle(CenterMidPtAngle + Math.PI / 2);
            if (Geometry.LessThan(Math.PI / 2, textAngle) && Geometry.Lessthan_Or_Equal(textAngle, 3 * Math.PI / 2))
            {
                textAngle = XUiJigBase.GetStandardAngle(textAngle - Math.PI);
            }
            float angle = -(float)(textAngle / Math.PI * 180);
            Graph.m_graphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.SingleBitPerPixel;
            Matrix myMatrix = Graph.m_graphics.Transform;
            Matrix myMatrix1 = Graph.m_graphics.Transform;
            myMatrix1.RotateAt(angle, ptText);
            XYZ xyzCenter = new XYZ(ptCenter.X, ptCenter.Y, 0);
            XYZ xyzStart = new XYZ(ptStart.X, ptStart.Y, 0);
            XYZ xyzEnd = new XYZ(ptEnd.X, ptEnd.Y, 0);
            XYZ xyzOnArc = new XYZ(ptPointOnArc.X, ptPointOnArc.Y, 0);
            // The angle is computed on the screen points and shown in whole degrees.
            double calcAngle = GetAngle_MNLR(xyzCenter, xyzStart, xyzEnd, xyzOnArc) / Math.PI * 180;
            string text = "R" + (calcAngle).ToString("f0");
            Graph.m_graphics.Transform = myMatrix1;
            Graph.m_graphics.DrawString(text, m_Font, m_myBrush, ptText, m_myStringFormat);
            Graph.m_graphics.Transform = myMatrix;
            //恢复原笔颜色
            Graph.m_pen.Color = oldColor;
        }

        #endregion
        #endregion
        #region 私有属性
        /// <summary>
        /// 直线起点
        /// </summary>
        private XYZ PtStart
        {
            // Plain accessors over m_ptStart; the Pick methods write the field directly.
            get { return m_ptStart; }
            set { m_ptStart = value; }
        }
        /// <summary>
        /// 直线终点
        /// </summary>
        private XYZ PtEnd
        {
            // Plain accessors over m_ptEnd.
            get { return m_ptEnd; }
            set { m_ptEnd = value; }
        }
        #endregion
        #region 用于画动态点的变量或函数
        /// <summary>
        /// 设置当前参照角度
        /// </summary>
        private double digAngle { get; set; }
        #endregion
    }
}
