/*
 * Builds on-screen outlines of walls being drawn by point picking in Revit. Straight segments come
 * from AddOnePoint and arcs from AddArcPoint, and both share one stored chain of points. For each
 * segment the code first computes a location line, using the wall type's layer depths or the width
 * strings in UseData together with the chosen justification. It then offsets that line both ways
 * to form a closed outline and writes the outline as detail curves in the active view, each
 * segment in its own transaction. The location curve, the direction and any newly created wall
 * type id are written back into the caller's UseData. The detail curves of each segment are
 * recorded so that deleteDetailCures can remove them all at once.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using WelviVio.Controls;
using HYArchMethodLibrary.Utils;
using HYRevitAPI.Utils;
using System;
using System.Collections.Generic;
using System.Linq;

namespace WallCreateAndEdit.WallModule.CreateWall
{
    /// <summary>
    /// Each instance tracks one drawing session. Preview curves it creates stay in the document
    /// until deleteDetailCures is called.
    /// </summary>
    public class JigLineOperator
    {
        /// <summary>
        /// Document in which wall types are created and detail curves are placed. Detail curves
        /// always go into its ActiveView.
        /// </summary>
        private Document doc = null;

        /// <summary>
        /// Picked points of the current chain. After a segment is drawn the list holds at most two
        /// points: the previous end and the newest point.
        /// </summary>
        private List<XYZ> m_lstPoints = null;
        public List<Curve> m_lstTempCurve = null;

        private List<DetailCurve> m_pLstTempJig = new List<DetailCurve>();

        /// <summary>
        /// Counts points added since the last clear, minus one. It is not an index into
        /// m_lstPoints, which is trimmed to two entries while this value keeps growing. It is only
        /// compared against 0 to decide whether a segment can be drawn.
        /// </summary>
        private int m_nLastPointIndex = -1;

        /// <summary>
        /// One inner list per drawn segment, holding that segment's detail curves: four for an
        /// outline, or one for a zero-width type.
        /// </summary>
        private List<List<DetailCurve>> m_lstPreviewCurves = new List<List<DetailCurve>>();

        private DrawWallForm m_frmDrawWall = null;

        /// <summary>
        /// Creates a new wall type from the UseData settings when the caller has not chosen an
        /// existing type.
        /// </summary>
        private WallTypeManager m_wmWallTypeManager = null;

        #region 构造函数

        /// <summary>
        /// inputForm must not be null, because its wall type list is read to build the
        /// WallTypeManager.
        /// </summary>
        public JigLineOperator(Document inputDoc, DrawWallForm inputForm, ExternalCommandData commandData)
        {
            
            m_lstPoints      = new List<XYZ>();
            m_lstTempCurve   = new List<Curve>();
            m_pLstTempJig    = new List<DetailCurve>();
            m_nLastPointIndex = -1;
            m_lstPreviewCurves = new List<List<DetailCurve>>();
            doc              = inputDoc;
            m_frmDrawWall    = inputForm;
            m_wmWallTypeManager = new WallTypeManager(doc, m_frmDrawWall.m_lstWallTypes,commandData);
        }

        #endregion

        #region 加入点待生成线

        /// <summary>
        /// 清空点的集合
        /// </summary>
        public void ClearSelectPt()
        {
            // m_nLastPointIndex returns to -1 so the next point starts a new chain instead of joining the old
            // one.
            m_nLastPointIndex = -1;
            m_lstPoints.Clear();
        }

        /// <summary>
        /// 画直墙 加入点
        /// </summary>
        /// <param name="input"></param>
        public void AddOnePoint(XYZ input,ref UseData inputUseData)
        {
            // A point that almost equals the previous one is dropped before the counter moves, so
            // no zero-length segment or zero direction vector is produced.
            if (m_lstPoints.Count > 0)
            {
                XYZ last = m_lstPoints.Last();

                if (input.IsAlmostEqualTo(last))
                {
                    return;
                }
            }


            m_lstPoints.Add(input);
            m_nLastPointIndex = m_nLastPointIndex + 1;

            // For the first point of a chain this draws nothing; from the second point on it draws
            // the segment from the previous point to this one.
            AddWall(ref inputUseData);
        }

        /// <summary>
        /// 画弧线 加入3个点
        /// </summary>
        /// <param name="ptStart"></param>
        /// <param name="ptEnd"></param>
        /// <param name="ptMid"></param>
        /// <param name="inputUseData"></param>
        public void AddArcPoint(XYZ ptStart, XYZ ptEnd, XYZ ptMid, ref UseData inputUseData)
        {
            // Only the arc's end point is stored, so a following straight segment starts where the
            // arc ends. Unlike AddOnePoint, there is no duplicate check here, and the arc is built
            // from the arguments rather than from the stored points.
            m_lstPoints.Add(ptEnd);
            m_nLastPointIndex = m_nLastPointIndex + 1;
            AddArcWall(ptStart, ptEnd, ptMid, ref inputUseData);
        }

        /// <summary>
        /// 返回上一次绘制截至点
        /// </summary>
        /// <returns></returns>
        public XYZ GetEndPoint()
        {
            // Returns null before any point is picked or after ClearSelectPt. Otherwise it returns
            // the end of the last segment, which is where the next one starts.
            if (0 >= m_lstPoints.Count)
            {
                return null;
            }

            return m_lstPoints[m_lstPoints.Count - 1];
        }
        #endregion
        
        #region 内部方法

        /// <summary>
        /// 获取墙体宽度
        /// </summary>
        /// <param name="useData"></param>
        /// <returns></returns>
        private double GetWallWidth(UseData useData)
        {
            // Fallback value that is kept if looking up the type fails. For example, if GetElement
            // returns something that is not a WallType, the cast gives null and the resulting
            // exception is swallowed below.
            double width = 0.4;

            if (useData.wallTypeId == ElementId.InvalidElementId)
            {
                // Sum of the three parsed strings. double.Parse throws on text that is not a
                // number. AddWall and AddArcWall assign a type id before calling here, so on their
                // path the type's Width branch is the one taken.
                width = double.Parse(useData.strLeftKeepWarmWidth) +
                        double.Parse(useData.strWallWidth) +
                        double.Parse(useData.strRightKeepWarmWidth);
            }
            else
            {
                try
                {
                    width = (doc.GetElement(useData.wallTypeId) as WallType).Width;
                }
                catch
                {

                }
            }

            return width;
        }

        /// <summary>
        /// 生成直线边线、中线
        /// </summary>
        /// <param name="useData"></param>
        /// <param name="inputPt1"></param>
        /// <param name="inputPt2"></param>
        /// <param name="line"></param>
        /// <returns></returns>
        private List<Curve> CreateSideLine(UseData useData, XYZ inputPt1, XYZ inputPt2, ref Curve line)
        {
            double width = GetWallWidth(useData);

            // line receives the location line chosen by justification; the outline is built around
            // it.
            CreateStraightLine(useData, inputPt1, inputPt2, ref line);
            // A wall type without thickness, such as a curtain wall, has no outline: only its line
            // is previewed.
            if (width == 0) return new List<Curve>() { line };

            // line2 lies width/2 on one side of the location line, and line1 lies width back from
            // line2, which puts it width/2 on the other side. With width 0.6 and a location line
            // from (0,0) to (10,0), line2 runs at y = -0.3 and line1 at y = +0.3.
            Curve line2 = PositiveOrNegativeCurve(line as Line, width / 2, XYZ.BasisZ);

            Curve line1 = PositiveOrNegativeCurve(line2 as Line, width, XYZ.BasisZ.Negate());

            // The four curves form a closed loop in which each curve starts where the previous one
            // ends: an end cap, line2, the other end cap, then line1 reversed back to its start.
            return new List<Curve>()
            {
                Line.CreateBound(line1.GetEndPoint(0), line2.GetEndPoint(0)),
                line2,
                Line.CreateBound(line2.GetEndPoint(1), line1.GetEndPoint(1)),
                GetReversedCurve(line1)
            };
        }

        /// <summary>
        /// 生成弧线边线、中线
        /// </summary>
        /// <param name="useData"></param>
        /// <param name="inputPt1"></param>
        /// <param name="inputPt2"></param>
        /// <param name="inputPt3"></param>
        /// <param name="line"></param>
        /// <returns></returns>
        private List<Curve> CreateSideArcLine(UseData useData, XYZ inputPt1, XYZ inputPt2, XYZ inputPt3, ref Curve line)
        {
            double width = GetWallWidth(useData);

            CreateArcLine(useData, inputPt1, inputPt2, inputPt3, ref line);
            if (width == 0) return new List<Curve>() { line };

            // Same outline scheme as CreateSideLine, but the two sides are concentric arcs around
            // the location arc.
            Arc line2 = PositiveOrNegativeCurve(line, width / 2, XYZ.BasisZ) as Arc;

            Arc line1 = PositiveOrNegativeCurve(line2, width, XYZ.BasisZ.Negate()) as Arc;

            return new List<Curve>()
            {
                Line.CreateBound(line1.GetEndPoint(0), line2.GetEndPoint(0)),
                line2,
                Line.CreateBound(line2.GetEndPoint(1), line1.GetEndPoint(1)),
                GetReversedCurve(line1)
            };
        }

        /// <summary>
        /// 取新的线
        /// </summary>
        /// <param name="curve"></param>
        /// <param name="dist"></param>
        /// <param name="basis"></param>
        /// <returns></returns>
        private Curve PositiveOrNegativeCurve(Curve curve, double dist, XYZ basis)
        {
            // Only the sign of basis.Z matters. XYZ.BasisZ gives a positive offset, and any basis
            // whose Z is zero or negative gives a negative one.
            if (basis.Z > 0)
            {
                return CreateOffsetCurve(curve, dist);
            }
            else
            {
                return CreateOffsetCurve(curve, -dist);
            }
        }

        /// <summary>
        /// 获取取反的线
        /// </summary>
        /// <param name="line"></param>
        /// <returns></returns>
        private Curve GetReversedCurve(Curve line)
        {
            // Swaps the end points so that the last curve of an outline runs back toward its
            // start. Curves that are neither lines nor arcs yield null.
            if (line is Line)
            {
                return Line.CreateBound(line.GetEndPoint(1), line.GetEndPoint(0));
            }
            else if (line is Arc)
            {
                // Normalized parameter 0.5 is the point halfway along the arc. Passing it as the
                // third point keeps the reversed arc on the same circle and the same side.
                XYZ mid = line.Evaluate(0.5, true);

                return Arc.Create(line.GetEndPoint(1), line.GetEndPoint(0), mid);
            }

            return null;
        }

        /// <summary>
        /// 绘制墙
        /// </summary>
        /// <param name="inputUseData"></param>
        private void AddWall(ref UseData inputUseData)
        {
            // A segment needs two points. m_nLastPointIndex is -1 before the first point and 0 after it, so
            // nothing is drawn until the second point arrives.
            if (m_nLastPointIndex <= 0)
            {
                return;
            }


            // Keeps only the last two points. With A and B stored, the segment is AB. When C
            // arrives the list is A, B, C; removing A leaves B, C, and the segment is BC.
            if (m_lstPoints.Count > 2)
            {
                m_lstPoints.RemoveAt(0);
            }

            // With no wall type chosen, one is created from the UseData settings. Its id is
            // written back through ref, so later segments reuse that type instead of creating
            // another.
            if (inputUseData.wallTypeId == ElementId.InvalidElementId)
            {
                m_wmWallTypeManager.SetUseData(inputUseData);

                WallType newWallType = m_wmWallTypeManager.CreateNewWallType();

                if (null == newWallType)
                {
                    // Clearing also drops the point just added, so the next pick starts a new
                    // chain.
                    ClearSelectPt();

                    HYMessageBox.Show(PublicTip.Tip_028); 

                    return;
                }

                inputUseData.wallTypeId = newWallType.Id;
            }


            Curve wall_line = null;

            List<Curve> lstLine = new List<Curve>();

            lstLine.AddRange(CreateSideLine(inputUseData, m_lstPoints[0], m_lstPoints[1], ref wall_line));

            // wallCurve receives the location line, not one of the outline edges.
            inputUseData.wallCurve = wall_line as Line;

            // Unit vector from the previous point to the new one. AddOnePoint's duplicate filter
            // keeps the two points apart.
            inputUseData.direction = m_lstPoints[1].Add(-m_lstPoints[0]).Normalize();

            // Each segment is committed on its own, so its preview stays in the document after
            // this call. If a curve cannot be created, the whole segment is rolled back, left
            // unrecorded, and the exception reaches the caller.
            Transaction t_Tran = new Transaction(doc, PublicTip.TranName_001);
            t_Tran.Start();
            try
            {
                List<DetailCurve> segmentCurves = new List<DetailCurve>();

                foreach (Curve c_line in lstLine)
                {
                    DetailCurve detailCurve = doc.Create.NewDetailCurve(doc.ActiveView, c_line);
                    segmentCurves.Add(detailCurve);
                }

                t_Tran.Commit();
                // Recorded only after a successful commit, so deleteDetailCures never sees curves
                // from a rolled-back segment.
                m_lstPreviewCurves.Add(segmentCurves);
            }
            catch (Exception)
            {
                t_Tran.RollBack();
                throw;
            }
        }

        /// <summary>
        /// 绘制弧墙
        /// </summary>
        /// <param name="ptStart"></param>
        /// <param name="ptEnd"></param>
        /// <param name="ptMid"></param>
        /// <param name="inputUseData"></param>
        private void AddArcWall(XYZ ptStart, XYZ ptEnd, XYZ ptMid, ref UseData inputUseData)
        {
            // AddArcPoint moves the counter from -1 to 0 for the first arc after a clear, so that
            // arc draws nothing even though all three of its points are given.
            if (m_nLastPointIndex <= 0)
            {
                return;
            }


            // Trimming only affects the stored chain; the arc geometry below comes from the
            // arguments.
            if (m_lstPoints.Count > 2)
            {
                m_lstPoints.RemoveAt(0);
            }

            if (inputUseData.wallTypeId == ElementId.InvalidElementId)
            {
                m_wmWallTypeManager.SetUseData(inputUseData);

                WallType newWallType = m_wmWallTypeManager.CreateNewWallType();

                if (null == newWallType)
                {
                    ClearSelectPt();

                    HYMessageBox.Show(PublicTip.Tip_028);

                    return;
                }

                inputUseData.wallTypeId = newWallType.Id;
            }


            Curve wall_arc = null;

            List<Curve> lstLine = new List<Curve>();

            lstLine.AddRange(CreateSideArcLine(inputUseData, ptStart, ptEnd, ptMid, ref wall_arc));

            // For arcs the direction field is not updated and keeps whatever value it had before.
            inputUseData.wallCurve = wall_arc as Arc;

            Transaction t_Tran = new Transaction(doc, PublicTip.TranName_001);
            t_Tran.Start();
            try
            {
                List<DetailCurve> segmentCurves = new List<DetailCurve>();

                foreach (Curve c_line in lstLine)
                {
                    DetailCurve detailCurve = doc.Create.NewDetailCurve(doc.ActiveView, c_line);
                    segmentCurves.Add(detailCurve);
                }

                t_Tran.Commit();
                m_lstPreviewCurves.Add(segmentCurves);
            }
            catch (Exception)
            {
                t_Tran.RollBack();
                throw;
            }
        }

        /// <summary>
        /// 生成直线
        /// </summary>
        /// <param name="useData"></param>
        /// <param name="inputPt1"></param>
        /// <param name="inputPt2"></param>
        /// <param name="curve"></param>
        private void CreateStraightLine(UseData useData, XYZ inputPt1, XYZ inputPt2, ref Curve curve)
        {
            // Finds the location line by offsetting the picked line by +width/2 to reach one face,
            // then moving back from that face by a depth chosen for the justification. For
            // WallCenter, +w/2 followed by -w/2 returns to the picked line.
            Curve offset = null;
            double width = 0;
            double coreStartDepth = 0;                //位置线与核心层中心的偏量
            double coreEndDepth = 0;                //位置线与核心层表面上侧面的偏量
            double finish1Depth = 0;                //位置线与核心层表面下侧面的偏量
            double finish2Depth = 0;                //位置线与面层1表面的偏量

            if (useData.wallTypeId == ElementId.InvalidElementId)
            {
                // The custom widths are taken as millimetres and converted to feet, the unit of
                // the Revit API.
                width = (HYArchMethodLibrary.Utils.Common.MMToFeet(
                    double.Parse(useData.strLeftKeepWarmWidth)
                    + double.Parse(useData.strWallWidth)
                    + double.Parse(useData.strRightKeepWarmWidth)));
            }
            else
            {
                // If the lookup fails, width and all depths stay 0, so every justification yields
                // the picked line itself.
                try
                {
                    WallType nowWallType = doc.GetElement(useData.wallTypeId) as WallType;

                    GetLayerDepths(nowWallType,
                        ref coreStartDepth,
                        ref coreEndDepth,
                        ref finish1Depth,
                        ref finish2Depth);

                    width = nowWallType.Width;
                }
                catch (Exception ex)
                {

                }
            }

            offset = null;

            Curve line = Line.CreateBound(inputPt1, inputPt2);

            // This first step uses the library's offset routine, while the justification branches
            // below use this class's CreateOffsetCurve.
            offset = HYRGeometry.CurveUtility.CurveUtility.CreateOffsetCurve(line, width / 2);

            // If location matches none of the cases, curve keeps the value passed in, which is
            // null when called from CreateSideLine.
            switch (useData.location)
            {
                case LocationCv.WallCenter: //墙中心线对正

                    curve = CreateOffsetCurve(offset, -width / 2);
                    break;

                case LocationCv.CoreCenter: //墙核心中心对正

                    double location_CoreCenter = 0;

                    if (useData.wallTypeId == ElementId.InvalidElementId)
                    {
                        // Depth from the face to the core centre is the left width plus half the
                        // core width. For example, 50 and 200 give 50 + 100 = 150 mm, which is
                        // then converted to feet.
                        location_CoreCenter =
                            HYArchMethodLibrary.Utils.Common.MMToFeet(double.Parse(useData.strLeftKeepWarmWidth)
                                                                      + double.Parse(useData.strWallWidth) / 2);

                        curve = CreateOffsetCurve(offset, -location_CoreCenter);
                    }
                    else
                    {
                        // Midway between the start and end of the core. coreStartDepth 0.1 and
                        // coreEndDepth 0.7 give 0.4.
                        location_CoreCenter = coreStartDepth + (coreEndDepth - coreStartDepth) / 2;

                        curve = CreateOffsetCurve(offset, -location_CoreCenter);
                    }
                    break;

                case LocationCv.CoreLayerOuter://墙核心层外部边缘对正

                    // When the left value is the literal "无", the face reached by the first offset
                    // is itself the location line.
                    if (useData.wallTypeId == ElementId.InvalidElementId
                        && useData.strLeftKeepWarmWidth == "无")
                    {
                        curve = offset;
                    }
                    else if (useData.wallTypeId == ElementId.InvalidElementId
                             && useData.strLeftKeepWarmWidth != "无")
                    {
                        double location_CoreLayer_nowall = HYArchMethodLibrary.Utils.Common.MMToFeet(
                            double.Parse(useData.strLeftKeepWarmWidth));

                        curve = CreateOffsetCurve(offset, -location_CoreLayer_nowall);
                    }
                    else if (useData.wallTypeId != ElementId.InvalidElementId)
                    {
                        curve = CreateOffsetCurve(offset, -coreStartDepth);
                    }
                    break;

                case LocationCv.CoreLayerInner://墙核心层内部边缘对正

                    if (useData.wallTypeId == ElementId.InvalidElementId
                        && useData.strRightKeepWarmWidth == "无")
                    {
                        // Moves the full width back to the opposite face.
                        curve = CreateOffsetCurve(offset, -width);
                    }
                    else if (useData.wallTypeId == ElementId.InvalidElementId
                             && useData.strRightKeepWarmWidth != "无")
                    {
                        // Stops short of the opposite face by the right width. With a total of 300
                        // mm and a right width of 50 mm, the offset is -(300 - 50) = -250 mm, in
                        // feet.
                        curve = CreateOffsetCurve(offset,
                            -(width - HYArchMethodLibrary.Utils.Common.MMToFeet(
                                double.Parse(useData.strRightKeepWarmWidth))));
                    }
                    else if (useData.wallTypeId != ElementId.InvalidElementId)
                    {
                        curve = CreateOffsetCurve(offset, -coreEndDepth);
                    }

                    break;

                case LocationCv.SurfaceLayerInner://墙面层面1内部边缘对正

                    if (useData.wallTypeId == ElementId.InvalidElementId)
                    {
                        curve = CreateOffsetCurve(offset, -width);
                    }
                    else
                    {
                        // finish2Depth comes from GetLayerDepths, so the line moves back through
                        // the layers up to the first Finish2 layer.
                        curve = CreateOffsetCurve(offset, -finish2Depth);
                    }
                    break;

                case LocationCv.SurfaceLayerOuter://墙面层面1外部边缘对正

                    if (useData.wallTypeId == ElementId.InvalidElementId)
                    {
                        curve = offset;
                    }
                    else
                    {
                        // Uses the depth from GetLayerDepths for Finish1.
                        curve = CreateOffsetCurve(offset, -finish1Depth);
                    }
                    break;
            }
        }

        /// <summary>
        /// 生成弧线
        /// </summary>
        /// <param name="useData"></param>
        /// <param name="inputPt1"></param>
        /// <param name="inputPt2"></param>
        /// <param name="inputPt3"></param>
        /// <param name="curve"></param>
        private void CreateArcLine(UseData useData, XYZ inputPt1, XYZ inputPt2, XYZ inputPt3, ref Curve curve)
        {
            // Same location-line scheme as CreateStraightLine, applied to the arc that starts at
            // inputPt1, ends at inputPt2 and passes through inputPt3.
            double width = 0;
            double coreStartDepth = 0;                //位置线与核心层中心的偏量
            double coreEndDepth = 0;                //位置线与核心层表面上侧面的偏量
            double finish1Depth = 0;                //位置线与核心层表面下侧面的偏量
            double finish2Depth = 0;                //位置线与面层1表面的偏量

            if (useData.wallTypeId == ElementId.InvalidElementId)
            {
                width = (HYArchMethodLibrary.Utils.Common.MMToFeet
                    (double.Parse(useData.strLeftKeepWarmWidth)
                                             + double.Parse(useData.strWallWidth)
                                             + double.Parse(useData.strRightKeepWarmWidth)));
            }
            else
            {
                try
                {
                    WallType nowWallType = doc.GetElement(useData.wallTypeId) as WallType;

                    GetLayerDepths(nowWallType,
                        ref coreStartDepth,
                        ref coreEndDepth,
                        ref finish1Depth,
                        ref finish2Depth);

                    width = nowWallType.Width;
                }
                catch
                {

                }
            }

            // The value taken from curve is overwritten two lines below; only the offset of the
            // new arc is used.
            Curve offset = curve;

            Curve arcLine = Arc.Create(inputPt1, inputPt2, inputPt3);

            // Unlike CreateStraightLine, the first half-width step here uses this class's own
            // offset routine.
            offset = CreateOffsetCurve(arcLine, width / 2);

            switch (useData.location)
            {
                case LocationCv.WallCenter: //墙中心线对正

                    curve = CreateOffsetCurve(offset, -width / 2);
                    break;

                case LocationCv.CoreCenter: //墙核心中心对正

                    double location_CoreCenter = 0;

                    if (useData.wallTypeId == ElementId.InvalidElementId)
                    {
                        location_CoreCenter = HYArchMethodLibrary.Utils.Common.MMToFeet(
                            double.Parse(useData.strLeftKeepWarmWidth)
                            + double.Parse(useData.strWallWidth) / 2);

                        curve = CreateOffsetCurve(offset, -location_CoreCenter);
                    }
                    else
                    {
                        location_CoreCenter
                            = coreStartDepth + (coreEndDepth - coreStartDepth) / 2;

                        curve = CreateOffsetCurve(offset, -location_CoreCenter);
                    }

                    break;

                case LocationCv.CoreLayerOuter://墙核心层外部边缘对正

                    if (useData.wallTypeId == ElementId.InvalidElementId
                        && useData.strLeftKeepWarmWidth == "无")
                    {
                        curve = offset;
                    }
                    else if (useData.wallTypeId == ElementId.InvalidElementId
                             && useData.strLeftKeepWarmWidth != "无")
                    {
                        double location_CoreLayer_nowall = HYArchMethodLibrary.Utils.Common.MMToFeet(
                            double.Parse(useData.strLeftKeepWarmWidth));

                        curve = CreateOffsetCurve(offset, -location_CoreLayer_nowall);
                    }
                    else if (useData.wallTypeId != ElementId.InvalidElementId)
                    {
                        curve = CreateOffsetCurve(offset, -coreStartDepth);
                    }
                    break;

                case LocationCv.CoreLayerInner://墙核心层内部边缘对正

                    if (useData.wallTypeId == ElementId.InvalidElementId
                        && useData.strRightKeepWarmWidth == "无")
                    {
                        curve = CreateOffsetCurve(offset, -width);
                    }
                    else if (useData.wallTypeId == ElementId.InvalidElementId
                             && useData.strRightKeepWarmWidth != "无")
                    {
                        curve = CreateOffsetCurve(
                            offset, -(width - HYArchMethodLibrary.Utils.Common.MMToFeet(
                            double.Parse(useData.strRightKeepWarmWidth))));
                    }
                    else if (useData.wallTypeId != ElementId.InvalidElementId)
                    {
                        curve = CreateOffsetCurve(offset, -coreEndDepth);
                    }

                    break;

                case LocationCv.SurfaceLayerInner://墙面层面1内部边缘对正

                    if (useData.wallTypeId == ElementId.InvalidElementId)
                    {
                        curve = CreateOffsetCurve(offset, -width);
                    }
                    else
                    {
                        curve = CreateOffsetCurve(offset, -finish2Depth);
                    }

                    break;

                case LocationCv.SurfaceLayerOuter://墙面层面1外部边缘对正

                    if (useData.wallTypeId == ElementId.InvalidElementId)
                    {
                        curve = offset;
                    }
                    else
                    {
                        curve = CreateOffsetCurve(offset, -finish1Depth);
                    }
                    break;
            }
        }

        /// <summary>
        /// 创建偏移线
        /// </summary>
        /// <param name="curve"></param>
        /// <param name="dOffsetDist"></param>
        /// <returns></returns>
        public static Curve CreateOffsetCurve(Curve curve, double dOffsetDist)
        {
            // Offsets a line or an arc in the XY plane. The side is taken from the chord direction
            // crossed with Z, which points to the right of travel from start to end. Curves of any
            // other type yield null.
            XYZ ptStartLine = curve.GetEndPoint(0);
            XYZ ptEndLine = curve.GetEndPoint(1);
            // For a chord along +X, (1,0,0) × Z = (0,-1,0), so a positive distance moves toward
            // -Y.
            XYZ xyzDir = (ptEndLine - ptStartLine).Normalize().CrossProduct(XYZ.BasisZ);
            if (curve is Line)
            {
                // A line is moved rigidly. From (0,0) to (10,0) with distance 0.3, it becomes
                // (0,-0.3) to (10,-0.3).
                return Line.CreateBound(ptStartLine + xyzDir * dOffsetDist,
                    ptEndLine + xyzDir * dOffsetDist);
            }
            else if (curve is Arc)
            {
                Arc arc = (Arc)curve;
                XYZ ptCenter = arc.Center;
                // The arc's midpoint lies on the perpendicular bisector of its chord, so this unit
                // vector points either along xyzDir or against it.
                XYZ xyzProject = (arc.Evaluate(0.5, true) - ptCenter).Normalize();
                // If the arc bulges to the left of the chord, a positive offset moves toward the
                // centre and the radius shrinks.
                double dRadius = arc.Radius - dOffsetDist;
                if (HYArchMethodLibrary.Utils.Geometry.IsEqual(xyzDir, xyzProject))
                {
                    // If the arc bulges to the right, a positive offset moves away from the
                    // centre. An arc from (-5,0) to (5,0) through (0,-5), with radius 5 and
                    // distance 0.3, becomes radius 5.3.
                    dRadius = arc.Radius + dOffsetDist;
                }
                XYZ startDir = (ptStartLine - ptCenter).Normalize();
                XYZ endDir = (ptEndLine - ptCenter).Normalize();
                // The new end points and midpoint stay on the same rays from the centre, so the
                // offset arc keeps the same angular span.
                XYZ ptNewStart = ptCenter + startDir * dRadius;
                XYZ ptNewEnd = ptCenter + endDir * dRadius;
                XYZ ptMid = ptCenter + xyzProject * dRadius;
                return Arc.Create(ptNewStart, ptNewEnd, ptMid);
            }

            return null;
        }

        /// <summary>
        /// 获得墙的核心厚度
        /// </summary>
        /// <param name="wallType"></param>
        /// <param name="coreStartDepth"></param>
        /// <param name="coreEndDepth"></param>
        /// <param name="finish1Depth"></param>
        /// <param name="finish2Depth"></param>
        private void GetLayerDepths(WallType wallType,
            ref double coreStartDepth, ref double coreEndDepth, ref double finish1Depth, ref double finish2Depth)
        {
            // If the type has no compound structure, all four depths keep the values the caller
            // passed in, which are 0 in this class.
            int i = 0;                     //计数变量
            bool isFinish1Found = false;

            if (wallType.GetCompoundStructure() != null)
            {
                int firstCoreIndex = wallType.GetCompoundStructure().GetFirstCoreLayerIndex();

                int lastCoreIndex = wallType.GetCompoundStructure().GetLastCoreLayerIndex();

                IList<CompoundStructureLayer> layers = wallType.GetCompoundStructure().GetLayers();
                foreach (CompoundStructureLayer csLayer in layers)
                {
                    // coreEndDepth sums layer widths up to and including the last core layer, while
                    // coreStartDepth sums only the layers before the first core layer. Both are
                    // measured from the first layer.
                    coreEndDepth = coreEndDepth + csLayer.Width;

                    // The break comes after the last core layer's width has been added. Layers
                    // 0.05, 0.6 (core) and 0.05 give firstCore = lastCore = 1, so coreStartDepth =
                    // 0.05 and coreEndDepth = 0.65.
                    if (i == lastCoreIndex)
                        break;

                    if (i < firstCoreIndex)
                        coreStartDepth = coreStartDepth + csLayer.Width;

                    i = i + 1;
                }

                foreach (CompoundStructureLayer csLayer in layers)
                {
                    // finish1Depth is meant to be the depth to the first Finish1 layer, but it is
                    // reset to 0 after every layer that is not Finish1, so it stays 0.
                    if (csLayer.Function == MaterialFunctionAssignment.Finish1)
                    {
                        isFinish1Found = true;
                        break;
                    }
                    finish1Depth = finish1Depth + csLayer.Width;
                    if (isFinish1Found == false)
                        finish1Depth = 0;
                }

                foreach (CompoundStructureLayer csLayer in layers)
                {
                    // finish2Depth is the depth through the first Finish2 layer, or the whole width
                    // if there is none.
                    finish2Depth = finish2Depth + csLayer.Width;

                    if (csLayer.Function == MaterialFunctionAssignment.Finish2)
                        break;
                }
            }
        }

        #endregion

        #region 清空撤销DetailCurve

        /// <summary>
        /// Removes every preview segment drawn so far. The picked points are kept, so drawing can
        /// continue from GetEndPoint.
        /// </summary>
        public void deleteDetailCures()
        {
            Transaction t_Tran = new Transaction(doc, PublicTip.TranName_002);

            t_Tran.Start();
            try
            {
                // All recorded previews are deleted in a single transaction; one already gone, for
                // example by undo, is skipped. If any deletion fails, none of them are removed, but
                // the record is cleared either way.
                foreach (var segmentCurves in m_lstPreviewCurves)
                {
                    foreach (var item in segmentCurves)
                    {
                        if (item.IsValidObject)
                            doc.Delete(item.Id);
                    }
                }
                t_Tran.Commit();
            }
            catch (Exception ex)
            {
                // The failure is swallowed after the rollback, so callers are not told that the
                // previews may still be in the document.
                t_Tran.RollBack();
            }

            m_lstPreviewCurves.Clear();
        }

        #endregion
    }
}
