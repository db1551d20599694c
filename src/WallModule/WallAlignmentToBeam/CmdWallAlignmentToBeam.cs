/*
 * Raises the tops of picked walls so that they reach the beams or floors just above them, then
 * joins each wall to those elements. Execute switches to a usable view, hides the plan underlay
 * while the user picks walls through Select, and then restores it. For each wall, it lifts the top
 * by m_offSet inside a transaction that is rolled back; this probe only collects the structural
 * framing instances and floors that intersect the lifted wall. GetListHeight reduces those
 * elements to one absolute elevation, the wall's height parameter is rewritten to reach it, and
 * JoinCutWall joins each element so that it cuts the wall. m_cmdData and m_dBDocument are set at
 * the start of Execute and are read by the helpers.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using HYView;
using WelviVio.Revit;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using Autodesk.Revit.DB.Architecture;
using Grid = Autodesk.Revit.DB.Grid;
using DPoint = System.Drawing.Point;
using WelviVio.Controls;
using System.Drawing;
using System.Windows.Forms;
using Point = Autodesk.Revit.DB.Point;
using HYArchMethodLibrary.Utils;
using WallCreateAndEdit.Assist;

using Curve = Autodesk.Revit.DB.Curve;

namespace WallCreateAndEdit.WallModule.WallAlignmentToBeam
{
    /// <summary>
    /// 墙与梁齐平
    /// </summary>
    [Transaction(TransactionMode.Manual), Journaling(JournalingMode.NoCommandData), Regeneration(RegenerationOption.Manual)]
    public class CmdWallAlignmentToBeam : IExternalCommand
    {
        /// <summary>
        /// Command data that the helpers use to reach the active UI document, the selection and
        /// geometry options; it is assigned at the start of Execute.
        /// </summary>
        private ExternalCommandData m_cmdData;
        private Document m_dBDocument;
        /// <summary>
        /// Distance in feet by which each wall top is lifted before the intersection test; the
        /// constructor sets it from 1500 mm, so only elements overlapping that extra span above the
        /// current top can be found.
        /// </summary>
        private double m_offSet = 0;
        /// <summary>
        /// Returns Failed when the view cannot be switched or a per-wall step throws outside its
        /// inner transactions, Cancelled when no usable wall is picked, and Succeeded otherwise.
        /// Walls processed before a failure keep their committed changes.
        /// </summary>
        public Result Execute(ExternalCommandData cmdData, ref string msg, ElementSet elems)
        {
            m_cmdData = cmdData;
            m_dBDocument = m_cmdData.Application.ActiveUIDocument.Document;
            try
            {
                if (null == cmdData)
                {
                    throw new ArgumentNullException(nameof(cmdData));
                }
                //是否成功切换到指定视图
                CmdViewType viewType = CmdViewType.FloorPlan3DView;
                Result isSwitchViewed = SwitchView.SetUsableView(viewType, cmdData);
                // Any result other than Succeeded stops the command before the underlay is
                // touched.
                if (isSwitchViewed != Result.Succeeded)
                {
                    return Result.Failed;
                }
                // Stays null if HideBaseline fails before reading the parameter, and whatever it
                // holds is what ComebackBaseline writes back.
                ElementId oldBaselineValue = null;//元素ID
                //隐藏底图
                HideBaseline(ref oldBaselineValue);

                List<Wall> walls = new List<Wall>();//选择的墙
                // The underlay is restored on both branches, so it is hidden only for the duration
                // of the pick.
                if (!Select(ref walls))
                {
                    //恢复显示的底图

                    ComebackBaseline(oldBaselineValue);
                    return Result.Cancelled;//未选择墙则退出
                }
                //恢复显示的底图
                ComebackBaseline(oldBaselineValue);


                // Each wall gets its own transactions: a probe that is rolled back, one that sets
                // the height, and one that joins geometry.
                foreach (var wall in walls)
                {
                    Autodesk.Revit.DB.Transaction tran = new Autodesk.Revit.DB.Transaction(m_dBDocument, "墙设置定位");

                    try
                    {
                        tran.Start();
                        ElementId levelId;
                        //墙顶部约束
                        levelId = wall.get_Parameter(BuiltInParameter.WALL_HEIGHT_TYPE).AsElementId();
                        // WALL_HEIGHT_TYPE is InvalidElementId for an unconnected wall, whose
                        // height lives in WALL_USER_HEIGHT_PARAM; otherwise the top is the
                        // constraint level plus WALL_TOP_OFFSET.
                        if (levelId == ElementId.InvalidElementId)
                        {
                            double unconnectHeight = wall.get_Parameter(BuiltInParameter.WALL_USER_HEIGHT_PARAM).AsDouble();
                            // Lifting the top by m_offSet makes the wall reach into beams or
                            // floors up to 1500 mm above its current top, so that the intersection
                            // filter can find them.
                            wall.get_Parameter(BuiltInParameter.WALL_USER_HEIGHT_PARAM).Set(unconnectHeight + m_offSet);
                        }
                        else
                        {
                            double connectHeight = wall.get_Parameter(BuiltInParameter.WALL_TOP_OFFSET).AsDouble();
                            wall.get_Parameter(BuiltInParameter.WALL_TOP_OFFSET).Set(connectHeight + m_offSet);
                        }

                        // 加入集合中进行判断：Beam，Floor
                        m_dBDocument.Regenerate();
                        // The Regenerate call above makes the lifted geometry current before the
                        // filter runs.
                        FilteredElementCollector beamsAndFloors = new FilteredElementCollector(m_dBDocument);
                        // This collector keeps family instances in the structural framing
                        // category, and the floor collector is merged into it with UnionWith.
                        beamsAndFloors.OfClass(typeof(FamilyInstance));

                        //federate instance filter
                        beamsAndFloors.OfCategory(BuiltInCategory.OST_StructuralFraming);
                        //
                        FilteredElementCollector floors = new FilteredElementCollector(m_dBDocument);
                        floors.OfClass(typeof(Floor));//结构楼板
                        beamsAndFloors.UnionWith(floors);//整合构件相交测试器

                        // The filter tests against the wall's lifted solid, because the height
                        // change is still uncommitted at this point.
                        ElementIntersectsElementFilter intersectsFilter = new ElementIntersectsElementFilter(wall);//新构件器

                        beamsAndFloors.WherePasses(intersectsFilter);//检查元素相交

                        // The list is taken before the rollback, which undoes only the height
                        // change and not the elements found.
                        IList<Element> metElements = beamsAndFloors.ToElements();

                        //撤销操作
                        tran.RollBack();
                        // The rollback restores the original height, so a wall with no hits is
                        // left exactly as it was.
                        if (metElements.Count < 1)
                        {
                            continue;
                        }
                        // This is an absolute elevation in feet. It is NaN when no element in the
                        // list qualifies (a sloped beam alone): such a wall keeps its height too.
                        double height = GetListHeight(metElements);//获取高度
                        if (double.IsNaN(height))
                            continue;

                        //将墙顶设置为相交构件的最高值
                        using (var tran2 = new Transaction(m_dBDocument, "设置值"))
                        {
                            try
                            {
                                tran2.Start();
                                // levelId was read inside the rolled-back probe, but the probe
                                // changed only heights, not the top constraint, so it still
                                // matches the wall.
                                if (levelId == ElementId.InvalidElementId)
                                {
                                    // Unconnected height is measured from the base, so the base
                                    // level elevation and WALL_BASE_OFFSET are subtracted. For
                                    // example, a base level at 0, a base offset of 0 and a beam
                                    // top at 3600 mm give a height of 3600 mm, stored in feet.
                                    wall.get_Parameter(BuiltInParameter.WALL_USER_HEIGHT_PARAM).Set(height - (m_dBDocument.GetElement(wall.LevelId) as Level).Elevation - wall.get_Parameter(BuiltInParameter.WALL_BASE_OFFSET).AsDouble());
                                }
                                else
                                {
                                    Level level = m_dBDocument.GetElement(levelId) as Level;
                                    // A connected wall keeps its top level and only the offset
                                    // changes. For example, a top level at 3000 mm and a floor top
                                    // at 3200 mm give a top offset of 200 mm.
                                    wall.get_Parameter(BuiltInParameter.WALL_TOP_OFFSET).Set(height - level.Elevation);

                                }
                                tran2.Commit();
                            }
                            catch
                            {
                                // A failed height change is rolled back and swallowed, and the
                                // join transaction still runs for this wall.
                                tran2.RollBack();
                            }
                            
                        }


                        using (var tran1 = new Transaction(m_dBDocument, "墙连接"))
                        {
                            try
                            {
                                tran1.Start();
                                // Every intersected element is joined, including sloped beams that
                                // GetListHeight ignored.
                                foreach (var item in metElements)
                                {
                                    JoinCutWall(item, wall);
                                }

                                tran1.Commit();
                            }
                            catch
                            {
                                // A failure in any join undoes all joins for this wall, but the
                                // height committed above stays.
                                tran1.RollBack();
                            }
                        }
                    }
                    catch (Exception)
                    {                      
                        // After an exception here, the whole command returns Failed and the
                        // remaining walls are not processed.
                        tran.RollBack();
                        return Result.Failed;
                    }

                }


                return Result.Succeeded;
            }
            catch
            {
                return Result.Failed;
            }

        }

        /// <summary>
        /// 隐藏底图
        /// </summary>
        /// <param name="oldBaselineValue"></param>
        #region 隐藏底图
        private void HideBaseline(ref ElementId oldBaselineValue)
        {
            // Saves the active plan view's underlay value into oldBaselineValue and clears it to
            // InvalidElementId in one transaction; any exception rolls that transaction back.
            Autodesk.Revit.DB.Transaction tran = null;

            try
            {
                tran = new Autodesk.Revit.DB.Transaction(m_dBDocument);
                tran.Start("disable baseline");
                ViewPlan view = m_cmdData.Application.ActiveUIDocument.ActiveView as ViewPlan;
                Parameter parameter = view.GetUnderLayParameter();

                // Read before clearing, so that ComebackBaseline can put the same value back.
                oldBaselineValue = parameter.AsElementId();
                parameter.Set(ElementId.InvalidElementId);
                tran.Commit();
            }
            catch (Exception)
            {
                if (null != tran)
                {
                    tran.RollBack();
                }
            }
        }
        #endregion

        /// <summary>
        /// 恢复显示的底图
        /// </summary>
        /// <param name="oldBaselineValue"></param>
        #region 恢复显示的底图
        private void ComebackBaseline(ElementId oldBaselineValue)
        {
            // Writes oldBaselineValue back to the underlay parameter of the active plan view;
            // errors are rolled back and ignored, so the command goes on even if restoring fails.
            Autodesk.Revit.DB.Transaction tran = null;
            try
            {
                tran = new Autodesk.Revit.DB.Transaction(m_dBDocument);
                tran.Start("enable baseline");
                ViewPlan view = m_cmdData.Application.ActiveUIDocument.ActiveView as ViewPlan;
                Parameter parameter = view.GetUnderLayParameter();
                parameter.Set(oldBaselineValue);

                tran.Commit();
            }
            catch (Exception)
            {
                if (null != tran)
                {
                    tran.RollBack();
                }
            }

        }
        #endregion

        /// <summary>
        /// 选择墙
        /// </summary>
        /// <param name="walls"></param>
        /// <returns></returns>
        #region 选择墙
        private bool Select(ref List<Wall> walls)
        {
            IList<Reference> refers = null;
            Selection sel = m_cmdData.Application.ActiveUIDocument.Selection;
            try
            {
                // PickObjects throws when the user cancels the pick, which is treated here as no
                // selection.
                refers = sel.PickObjects(ObjectType.Element, new WallFilter(), "请选择墙");
            }
            catch (Exception)
            {
                return false;
            }
            int count = 0;
            foreach (var refer in refers)
            {
                // Only references that resolve to a Wall are kept; any others are dropped
                // silently.
                if (m_dBDocument.GetElement(refer) is Wall wall)
                {
                    // Walls whose WALL_ATTACHED_COMPONENTS value is 1 are counted and left out
                    // rather than adjusted.
                    if (wall.get_Parameter(BuiltInParameter.WALL_ATTACHED_COMPONENTS).AsInteger() == 1)
                    {
                        count++;
                        continue;
                    }
                    walls.Add(wall);
                }
            }

            if (count > 0)
            {
                // One message reports the total skipped. It is shown before the empty check, so a
                // pick made only of such walls shows the message and then returns false.
                HYMessageBox.Show($"已忽略{count.ToString()}个始终定位到墙顶的图元!");
            }

            // Returning false makes Execute return Cancelled.
            if (walls.Count == 0)
            {
                return false;
            }

            return true;


        }
        #endregion

        /// <summary>
        /// 获取高度
        /// </summary>
        /// <param name="elementsList"></param>
        /// <returns></returns>
        #region 获取高度
        private double GetListHeight(IList<Element> elementsList)
        {
            // NaN is returned when no floor or qualifying instance is found, because
            // max stays at MinValue only internally.
            double height = double.NaN;
            // isVaild records whether at least one floor or level beam was seen; without it, max
            // would come back as Double.MinValue.
            bool isVaild = false;

            double max = Double.MinValue;
            foreach (var ele in elementsList)
            {
                // The type comparison is exact; the collector supplies only Floor and
                // FamilyInstance elements.
                if (ele.GetType() == typeof(Floor))
                {
                    Floor floor = ele as Floor;
                    double offset = floor.get_Parameter(BuiltInParameter.FLOOR_HEIGHTABOVELEVEL_PARAM).AsDouble();
                    Parameter levelParam = floor.get_Parameter(BuiltInParameter.LEVEL_PARAM);
                    // A floor's elevation is its level's elevation plus
                    // FLOOR_HEIGHTABOVELEVEL_PARAM, taken from parameters rather than geometry.
                    double elevation = (m_dBDocument.GetElement(levelParam.AsElementId()) as Level).Elevation + offset;
                    isVaild = true;
                    // Replaces max unless max already exceeds the new value, so the result is the
                    // highest element; for example, a floor at 3200 mm and a level beam at 3600 mm
                    // give 3600 mm.
                    if (!max.GreaterThan(elevation))
                    {
                        max = elevation;
                    }

                }
                else if (ele.GetType() == typeof(FamilyInstance))
                {
                    double startOffset = ele.get_Parameter(BuiltInParameter.STRUCTURAL_BEAM_END0_ELEVATION).AsDouble();
                    double endOffset = ele.get_Parameter(BuiltInParameter.STRUCTURAL_BEAM_END1_ELEVATION).AsDouble();

                    // Only level beams (equal start and end offsets) contribute. Others are
                    // ignored even if they intersect.
                    if (startOffset.IsEqual(endOffset))
                    {
                        // A beam's elevation comes from the top face of its geometry. That helper
                        // returns 0 when no upward face is found, and that 0 still takes part in
                        // the maximum.
                        double elevation = GetConnectInstanceElevationFirst(ele as FamilyInstance);
                        isVaild = true;
                        if (!max.GreaterThan(elevation))
                        {
                            max = elevation;
                        }
                    }
                }
            }
            if (isVaild)
            {
                height = max;
            }

            return height;
        }
        #endregion

        /// <summary>
        /// 获取几何尺寸
        /// </summary>
        /// <param name="element"></param>
        /// <returns></returns>
        #region 获取几何尺寸

        /// <summary>
        /// 获取结构构件或建筑构件几何尺寸
        /// </summary>
        /// <param name="element"></param>
        /// <returns></returns>
        private double GetGeometrySize(FamilyInstance element)
        {
            // Returns the vertical span between the highest and lowest horizontal faces of the
            // instance's solids, or 0 when geometry is missing, fewer than two such faces are
            // found, or anything throws.
            try
            {
                Options geomOptions = m_cmdData.Application.Application.Create.NewGeometryOptions();
                //设置几何图形为精细视图
                geomOptions.DetailLevel = ViewDetailLevel.Fine;
                //设置Computer References
                geomOptions.ComputeReferences = true;

                // Solids are gathered both from the top level and from nested geometry instances;
                // solids without positive volume are skipped.
                List<Solid> elementGeomSolids = new List<Solid>();
                GeometryElement elementGeom = element.get_Geometry(geomOptions);


                if (null == elementGeom)
                {
                    return 0; //如果不能返回几何元素，结束方法
                }

                List<double> heightList = new List<double>();

                foreach (GeometryObject obj in elementGeom.GetGeometryObjectArray())
                {
                    // A solid with volume is kept and the loop moves on; any other object falls
                    // through to the GeometryInstance test.
                    if (obj.GetType() == typeof(Solid))
                    {
                        Solid solid = obj as Solid;
                        if (null != solid && solid.Volume.GreaterThan(0))
                        {
                            elementGeomSolids.Add(solid);
                            continue;
                        }
                    }

                    GeometryInstance gInst = obj as GeometryInstance;
                    if (null == gInst)
                    {
                        continue;
                    }
                    //方法GetSymbolGeometry()是用于族，而方法.GetInstanceGeometry()可用于族,建筑构件（墙，板等)和系统族（风管，水管等）
                    foreach (GeometryObject gObj in gInst.GetInstanceGeometry().GetGeometryObjectArray())
                    {
                        Solid instSolid = gObj as Solid;
                        if (null == instSolid || !instSolid.Volume.GreaterThan(0))
                        {
                            continue;
                        }
                        elementGeomSolids.Add(instSolid);
                    }

                }

                foreach (Solid sol in elementGeomSolids)
                {
                    foreach (Face face in sol.Faces)
                    {
                        // The normal is sampled at UV (0,0); a face counts as horizontal when that
                        // normal points straight up or down.
                        XYZ normal = face.ComputeNormal(new UV(0, 0));

                        //判断方法是否层结构构件，z轴一致
                        if (normal.IsAlmostEqualTo(XYZ.BasisZ) || normal.IsAlmostEqualTo(-XYZ.BasisZ))
                        {
                            try
                            {
                                Edge edge = face.EdgeLoops[0][0];
                                // Projecting an edge endpoint onto its own face yields a point
                                // whose Z is the face height; a failure on one face just skips
                                // that face.
                                IntersectionResult res = face.Project(edge.AsCurve().GetEndPoint(0));
                                heightList.Add(res.XYZPoint.Z);
                            }
                            catch (Exception)
                            {

                            }

                        }
                    }
                }

                if (heightList.Count < 2)
                {
                    return 0;
                }

                heightList.Sort();
                // For example, faces at 2.5 and 3.1 ft give a size of 0.6 ft.
                return Math.Abs(heightList[heightList.Count - 1] - heightList[0]);
            }
            catch (Exception)
            {
                return 0;
            }

        }


        /// <summary>
        /// 获取构件法向朝上的面的高度
        /// </summary>
        /// <param name="element">构件</param>
        /// <returns>法向朝上的面的高度</returns>
        private double GetConnectInstanceElevationFirst(FamilyInstance element)
        {
            // Returns the Z of the start point of the first edge of the first upward-facing face
            // found, in solid and face order; this is that face's elevation when the face is flat.
            // Returns 0 when nothing is found or the geometry call throws.
            try
            {
                Options geomOptions = m_cmdData.Application.Application.Create.NewGeometryOptions();
                //设置几何图形为精细视图
                geomOptions.DetailLevel = ViewDetailLevel.Fine;
                //设置Computer References
                geomOptions.ComputeReferences = true;
                List<Solid> elementGeomSolids = new List<Solid>();

                GeometryElement elementGeom = element.get_Geometry(geomOptions);


                if (null == elementGeom)
                {
                    return 0; //如果不能返回几何元素，结束方法
                }
                foreach (GeometryObject obj in elementGeom.GetGeometryObjectArray())
                {
                    if (obj.GetType() == typeof(Solid))
                    {
                        Solid solid = obj as Solid;
                        if (null != solid && solid.Volume.GreaterThan(0))
                        {
                            elementGeomSolids.Add(solid);
                            continue;
                        }

                    }

                    GeometryInstance gInst = obj as GeometryInstance;
                    if (null == gInst)
                    {
                        continue;
                    }
                    foreach (GeometryObject gObj in gInst.GetInstanceGeometry().GetGeometryObjectArray())
                    {
                        Solid instSolid = gObj as Solid;
                        if (null == instSolid || !instSolid.Volume.GreaterThan(0))
                        {
                            continue;
                        }
                        elementGeomSolids.Add(instSolid);
                    }
                }
                foreach (Solid sol in elementGeomSolids)
                {
                    foreach (Face face in sol.Faces)
                    {
                        XYZ normal = face.ComputeNormal(new UV(0, 0));
                        //面的法向是否是Z方向
                        if (normal.IsAlmostEqualTo(XYZ.BasisZ))
                        {
                            //返回该面上某一个点的z值
                            try
                            {
                                Edge edge = face.EdgeLoops[0][0];
                                // This is an absolute elevation in feet, because
                                // GetInstanceGeometry gives nested solids in model coordinates.
                                return edge.AsCurve().GetEndPoint(0).Z;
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
                return 0;
            }

            return 0;
        }
        #endregion

        /// <summary>
        /// 修剪和延伸
        /// </summary>
        /// <param name="A"></param>
        /// <param name="B"></param>
        #region 修剪和延伸
        private void JoinCutWall(Element A, Element B)
        {
            // Joins A and B when they are not already joined, then makes sure A cuts B; Execute
            // passes the beam or floor as A and the wall as B, so the wall's geometry is the one
            // cut.
            if (!JoinGeometryUtils.AreElementsJoined(m_dBDocument, A, B))
            {
                JoinGeometryUtils.JoinGeometry(m_dBDocument, A, B);
            }
            SwitchElementJoinOrder(A, B);

        }
        #endregion

        /// <summary>
        /// 修改执行顺序
        /// </summary>
        /// <param name="A"></param>
        /// <param name="B"></param>
        #region 修改执行顺序
        private void SwitchElementJoinOrder(Element A, Element B)
        {
            //切换连接顺序
            if (!JoinGeometryUtils.IsCuttingElementInJoin(m_dBDocument, A, B))
            {
                // IsCuttingElementInJoin is false when B currently cuts A, and switching the order
                // makes A the cutting element.
                JoinGeometryUtils.SwitchJoinOrder(m_dBDocument, A, B);
            }
        }
        #endregion

        /// <summary>
        /// The offset is fixed per command instance at 1500 mm, expressed in feet, the internal
        /// length unit Revit uses.
        /// </summary>
        public CmdWallAlignmentToBeam()
        {
            //统一长度单位为Feet，输入MM
            m_offSet = 1500.0.MMToFeet();
        }
    }
}
