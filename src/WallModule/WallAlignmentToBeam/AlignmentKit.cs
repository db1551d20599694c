/*
 * Aligns the tops of picked walls to the bottoms of structural beams they meet in the active Revit
 * document. Alignment hides the active plan view's underlay, lets the user pick walls, and
 * restores the underlay. It then raises each wall by a fixed amount in one committed transaction
 * so the wall's solid can reach beams above. A second transaction intersects each wall's solid
 * with curve-driven structural framing and takes the lowest bottom elevation among level beams. It
 * sets the unconnected height or the top offset to meet that bottom, or falls back to the value
 * saved before the raise; the saved values are matched to walls by list index.
 */
using Autodesk.Revit.UI;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI.Selection;
using System;
using WelviVio.Controls;
using WelviVio.Revit;
using System.Collections.Generic;
using Autodesk.Revit.DB.Structure;
using HYArchMethodLibrary.Utils;
using System.Windows.Forms;

namespace WallCreateAndEdit.WallModule.WallAlignmentToBeam
{
    /// <summary>
    /// 剪力墙与梁相交时对齐的实现类
    /// </summary>
    public class AlignmentKit
    {
        /// <summary>
        /// Amount, converted by MMToFeet in the constructor, that ExtendWall adds to each wall's
        /// height or top offset so the raised wall solid can reach beams above its current top.
        /// </summary>
        private const double ExpandLength = 1500;
        private ExternalCommandData m_ComandData = null;
        private Document m_Doc = null;
        /// <summary>
        /// Raise amount in document units, computed once from ExpandLength and read only by
        /// ExtendWall.
        /// </summary>
        double m_OffsetVaule = 0;

        /// <summary>
        /// 对齐功能的构造函数
        /// </summary>
        /// <param name="cmdData"></param>
        public AlignmentKit(ExternalCommandData cmdData)
        {
            m_OffsetVaule = HYArchMethodLibrary.Utils.Common.MMToFeet(ExpandLength);
            m_ComandData = cmdData;
            // Later steps work on the document that is active when the kit is built; the active
            // view and selection are read again from the command data at each use.
            m_Doc = m_ComandData.Application.ActiveUIDocument.Document;
        }

        /// <summary>
        /// 对齐的具体实现方式
        /// </summary>
        /// <param name="message"></param>
        /// <returns></returns>
        public Result Alignment(ref string message)
        {
            // Receives the view's underlay value before it is hidden, so the same value can be
            // written back after picking.
            ElementId oldBaselineValue = null;
            //隐藏基线
            HideBaseline(ref oldBaselineValue);
            //开始选择墙体
            List<Wall> walls = new List<Wall>();
            if (!PickingWall(ref walls))
            {
                // The underlay is restored on both the cancel path and the success path, before
                // any wall is edited.
                ReverBaseLine(oldBaselineValue);
                return Result.Cancelled;
            }
            ReverBaseLine(oldBaselineValue);

            List<double> oldWallValue = new List<double>();
            // Runs and commits its own transaction first; committing regenerates the model, so the
            // raised wall geometry is what GetBeamBottomHeight intersects with beams.
            ExtendWall(walls, ref oldWallValue);
            // All per-wall alignments share this one transaction and are committed together.
            Transaction transaction = new Transaction(m_Doc);
            transaction.Start("墙——对齐");
            for (int i = 0; i < walls.Count; i++)
            {
                // A failure on one wall skips only that wall, which gets its height from before the
                // raise back; the others are still aligned in the same transaction.
                try
                {
                    WallAlignment(walls[i], oldWallValue[i]);
                }
                catch (Exception)
                {
                    // Restores the saved pre-raise value to whichever parameter ExtendWall
                    // changed: user height for walls without a top constraint, top offset
                    // otherwise.
                    bool unconnected = walls[i].get_Parameter(BuiltInParameter.WALL_HEIGHT_TYPE).AsElementId() == ElementId.InvalidElementId;
                    walls[i].get_Parameter(unconnected ? BuiltInParameter.WALL_USER_HEIGHT_PARAM : BuiltInParameter.WALL_TOP_OFFSET).Set(oldWallValue[i]);
                    continue;
                }
            }
            transaction.Commit();
            return Result.Succeeded;
        }

        /// <summary>
        /// 隐藏当前视图的基线
        /// </summary>
        /// <param name="oldBaselineValue"></param>
        private void HideBaseline(ref ElementId oldBaselineValue)
        {
            Transaction transaction = null;
            try
            {
                transaction = new Transaction(m_Doc);
                transaction.Start("墙——隐藏基线");
                //隐藏复合
                Parameter parm = (m_ComandData.Application.ActiveUIDocument.ActiveView as ViewPlan).GetUnderLayParameter();
                // The old underlay is saved before it is cleared so ReverBaseLine can put it back.
                oldBaselineValue = parm.AsElementId();
                // Setting the underlay to an invalid id shows no underlay level while walls are
                // picked.
                parm.Set(ElementId.InvalidElementId);
                transaction.Commit();
            }
            catch (Exception)
            {
                // If the active view is not a plan view, the cast yields null and the call throws;
                // the transaction is rolled back and the view is left as it was.
                if (transaction != null)
                {
                    transaction.RollBack();
                }
            }
        }

        /// <summary>
        /// 恢复当前视图的基线
        /// </summary>
        /// <param name="oldElementId"></param>
        private void ReverBaseLine(ElementId oldElementId)
        {
            Transaction transaction = null;
            try
            {
                transaction = new Transaction(m_Doc);
                transaction.Start("墙——隐藏基线");
                //恢复基线
                Parameter parm = (m_ComandData.Application.ActiveUIDocument.ActiveView as ViewPlan).GetUnderLayParameter();
                // Writes back whatever id HideBaseline saved.
                parm.Set(oldElementId);
                transaction.Commit();
            }
            catch (Exception)
            {
                if (transaction != null)
                {
                    transaction.RollBack();
                }
            }
        }

        /// <summary>
        /// 墙体伸长
        /// </summary>
        /// <param name="walls"></param>
        /// <param name="oldValue"></param>
        private void ExtendWall(List<Wall> walls, ref List<double> oldValue)
        {
            Transaction transaction = new Transaction(m_Doc);
            transaction.Start("墙——墙体伸长");
            foreach (var item in walls)
            {
                try
                {
                    // Whether the wall has a top level decides which parameter is raised: the
                    // unconnected height or the top offset.
                    ElementId topConstraint = item.get_Parameter(BuiltInParameter.WALL_HEIGHT_TYPE).AsElementId();
                    //若顶约束无限制
                    if (topConstraint == ElementId.InvalidElementId)
                    {
                        double unconnectheight = item.get_Parameter(BuiltInParameter.WALL_USER_HEIGHT_PARAM).AsDouble();
                        // The value is recorded before it is changed so WallAlignment and the
                        // catch in Alignment can restore it.
                        oldValue.Add(unconnectheight);
                        item.get_Parameter(BuiltInParameter.WALL_USER_HEIGHT_PARAM).Set(unconnectheight + m_OffsetVaule);
                    }
                    else
                    {
                        double topOffset = item.get_Parameter(BuiltInParameter.WALL_TOP_OFFSET).AsDouble();
                        oldValue.Add(topOffset);
                        item.get_Parameter(BuiltInParameter.WALL_TOP_OFFSET).Set(topOffset + m_OffsetVaule);
                    }
                }
                catch (Exception)
                {
                }
            }
            transaction.Commit();
        }

        /// <summary>
        /// 筛选墙体
        /// </summary>
        /// <param name="walls"></param>
        /// <returns></returns>
        private bool PickingWall(ref List<Wall> walls)
        {
            IList<Reference> refereces = null;
            Selection selection = m_ComandData.Application.ActiveUIDocument.Selection;
            try
            {
                // PickObjects throws when the user cancels the pick, so any exception here is
                // treated as a cancel.
                refereces = selection.PickObjects(ObjectType.Element, new WallFilter(), "请选择要对齐的墙体(仅可选直墙)：");
            }
            catch (Exception)
            {
                return false;
            };
            int count = 0;
            foreach (var item in refereces)
            {
                Wall wall = m_Doc.GetElement(item) as Wall;
                if (wall != null)
                {
                    // Walls whose cross-section parameter is 1 are counted and left out; the count
                    // is reported to the user after the loop.
                    if (wall.get_Parameter(BuiltInParameter.WALL_CROSS_SECTION).AsInteger() == 1)
                    {
                        count++;
                        continue;
                    }
                    walls.Add(wall);
                }
            }
            if (count > 0)
            {
                HYMessageBox.Show("选中图元有：" + count.ToString() + "个异形墙——为了确保对齐无误差，需要先去掉异形墙重新进行对齐；");
            }
            // Returns false when nothing usable remains, for example when every picked wall was
            // excluded, and Alignment then cancels.
            if (walls.Count == 0)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 墙体对齐主体函数
        /// </summary>
        /// <param name="wall"></param>
        /// <returns></returns>
        private bool WallAlignment(Wall wall, double oldWallHeight)
        {
            // Base elevation is absolute: base level elevation plus base offset, or 0 when there
            // is no base level.
            double baseElevation = GetWallBaseElevation(wall);
            ElementId topConstraint = wall.get_Parameter(BuiltInParameter.WALL_HEIGHT_TYPE).AsElementId();

            //顶约束为无限制
            if (topConstraint == ElementId.InvalidElementId)
            {
                double beamBottom = 0;
                //如果与梁没接触，就恢复原来墙体的高度
                if (!GetBeamBottomHeight(wall, ref beamBottom))
                {
                    wall.get_Parameter(BuiltInParameter.WALL_USER_HEIGHT_PARAM).Set(oldWallHeight);
                }//与梁接触了
                else
                {
                    // Example: a base at 3.0 ft and a lowest beam bottom at 12.5 ft give a height
                    // of 9.5 ft.
                    double newWallHeight = beamBottom - baseElevation;
                    // A beam bottom at or below the wall base cannot give a positive height, so
                    // the saved height is put back.
                    if (Geometry.Lessthan_Or_Equal(newWallHeight, 0))
                    {
                        wall.get_Parameter(BuiltInParameter.WALL_USER_HEIGHT_PARAM).Set(oldWallHeight);
                    }
                    else
                    {
                        wall.get_Parameter(BuiltInParameter.WALL_USER_HEIGHT_PARAM).Set(newWallHeight);
                    }
                }
            }
            else
            {
                // Top offset is relative to the top level, so the absolute beam bottom is
                // converted into an offset from that level.
                Level topLevel = m_Doc.GetElement(topConstraint) as Level;
                double beamBottom = 0;
                //如果与梁没接触，就恢复原来墙体的高度
                if (!GetBeamBottomHeight(wall, ref beamBottom))
                {
                    wall.get_Parameter(BuiltInParameter.WALL_TOP_OFFSET).Set(oldWallHeight);
                }//与梁接触了
                else
                {
                    double newWallHeigth = beamBottom - baseElevation;
                    if (Geometry.Lessthan_Or_Equal(newWallHeigth, 0))
                    {
                        wall.get_Parameter(BuiltInParameter.WALL_TOP_OFFSET).Set(oldWallHeight);
                    }
                    else
                    {
                        // Example: a top level at 13.0 ft and a beam bottom at 12.5 ft give a top
                        // offset of -0.5 ft; the positive-height check above still uses the base
                        // elevation.
                        double offsetVaule = beamBottom - topLevel.Elevation;
                        wall.get_Parameter(BuiltInParameter.WALL_TOP_OFFSET).Set(offsetVaule);
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// 获取与墙体相交的梁的底标高
        /// </summary>
        /// <param name="wall"></param>
        /// <param name="beamBottom"></param>
        /// <returns></returns>
        private bool GetBeamBottomHeight(Wall wall, ref double beamBottom)
        {
            try
            {
                Solid wallsolid = GetWallSolid(wall);
                if (null == wallsolid)
                {
                    return false;
                }
                ElementIntersectsSolidFilter filter = new ElementIntersectsSolidFilter(wallsolid);
                // Only curve-driven structural framing whose geometry intersects the raised wall
                // solid is considered.
                IList<Element> beamElements = new FilteredElementCollector(m_Doc).WhereElementIsCurveDriven().OfCategory(BuiltInCategory.OST_StructuralFraming).WherePasses(filter).ToElements();
                bool bintersect = false;
                double bottomValue = double.MaxValue;
                foreach (Element element in beamElements)
                {
                    // The exact type test skips anything whose runtime type is not FamilyInstance
                    // itself.
                    if (element.GetType() != typeof(FamilyInstance))
                        continue;
                    ElementId levelId = element.get_Parameter(BuiltInParameter.INSTANCE_REFERENCE_LEVEL_PARAM).AsElementId();
                    Level reflevel = m_Doc.GetElement(levelId) as Level;
                    double startOffset = element.get_Parameter(BuiltInParameter.STRUCTURAL_BEAM_END0_ELEVATION).AsDouble();
                    double endOffset = element.get_Parameter(BuiltInParameter.STRUCTURAL_BEAM_END1_ELEVATION).AsDouble();
                    //先判断起点、终点标高是不是相同的
                    if (Geometry.IsEqual(startOffset, endOffset))
                    {
                        // Only level beams are used; a beam whose two end elevations differ is
                        // ignored, and if no beam is level the wall counts as not touching a beam.
                        double zOffset = element.get_Parameter(BuiltInParameter.Z_OFFSET_VALUE).AsDouble();
                        double depth = GetBeamHeight(element as FamilyInstance);
                        // The justification value decides how much of the depth lies below the
                        // beam's located line: value 3 uses none, value 1 uses half, and any other
                        // value uses the full depth.
                        int zJustification = element.get_Parameter(BuiltInParameter.Z_JUSTIFICATION).AsInteger();
                        if (zJustification == 3)
                        {
                            depth = 0;
                        }
                        else if (zJustification == 1)
                        {
                            depth = depth * 0.5;
                        }
                        // Example: a level at 10 ft, an end offset of 0, a z offset of 0 and a 2
                        // ft deep beam give 8 ft with full depth, 9 ft with half and 10 ft with
                        // none.
                        double tempBottomHeight = reflevel.Elevation + startOffset + zOffset - depth;
                        bintersect = true;
                        // Keeps the lowest bottom among all matching beams, so the wall stops
                        // under the lowest level beam it touches.
                        if (Geometry.GreaterThan(bottomValue, tempBottomHeight))
                        {
                            bottomValue = tempBottomHeight;
                        }
                    }
                }
                if (bintersect == true)
                {
                    beamBottom = bottomValue;
                    return true;
                }
                else
                    return false;
            }
            catch (Exception)
            {
                // Any failure while reading geometry or parameters is reported as no beam, which
                // makes WallAlignment restore the saved value.
                return false;
            }
        }

        /// <summary>
        /// 获取墙体的顶部相对标高
        /// </summary>
        /// <param name="wall"></param>
        /// <returns></returns>
        private double GetWallBaseElevation(Wall wall)
        {
            try
            {
                ElementId bottomConstraint = wall.get_Parameter(BuiltInParameter.WALL_BASE_CONSTRAINT).AsElementId();
                // A wall with no base level is treated as based at elevation 0; the same value is
                // returned on any exception.
                if (bottomConstraint == ElementId.InvalidElementId)
                    return 0.0;
                Level bottomLevel = m_Doc.GetElement(bottomConstraint) as Level;
                double baseOffset = wall.get_Parameter(BuiltInParameter.WALL_BASE_OFFSET).AsDouble();
                return bottomLevel.Elevation + baseOffset;
            }
            catch (Exception)
            {
                return 0.0;
            }
        }

        /// <summary>
        /// 获取墙体的Solid几何体
        /// </summary>
        /// <param name="wall"></param>
        /// <returns></returns>
        private Solid GetWallSolid(Wall wall)
        {
            try
            {
                Options option = m_ComandData.Application.Application.Create.NewGeometryOptions();
                // Uses the active view's detail level; only Solid objects directly in the element
                // geometry are searched, and the first with positive volume is returned.
                option.DetailLevel = m_ComandData.Application.ActiveUIDocument.ActiveView.DetailLevel;
                option.ComputeReferences = true;
                GeometryElement geoElement = wall.get_Geometry(option);
                if (null == geoElement)
                {
                    return null;
                }
                foreach (GeometryObject geomObject in geoElement)
                {
                    if (geomObject.GetType() != typeof(Solid))
                        continue;
                    Solid solid = geomObject as Solid;
                    if (solid != null && Geometry.GreaterThan(solid.Volume, 0))
                    {
                        return solid;
                    }
                }
                return null;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// 梁原始高度
        /// </summary>
        /// <param name="familyInstance"></param>
        /// <returns></returns>
        private double GetBeamHeight(FamilyInstance familyInstance)
        {
            try
            {
                Options option = m_ComandData.Application.Application.Create.NewGeometryOptions();
                // Fine detail is used regardless of the active view's setting.
                option.DetailLevel = ViewDetailLevel.Fine;
                option.ComputeReferences = true;
                List<Solid> solids = new List<Solid>();
                GeometryElement geomElement = familyInstance.get_Geometry(option);
                if (null == geomElement)
                {
                    return 0.0;
                }
                List<double> faceZs = new List<double>();
                // Solids are gathered both directly and from nested geometry instances, whose
                // GetInstanceGeometry result is in model coordinates.
                foreach (GeometryObject geomObject in Assist.RevitVersionFuncs.GetGeometryObjectArray(geomElement))
                {
                    if (geomObject.GetType() == typeof(Solid))
                    {
                        Solid solid = geomObject as Solid;
                        if (solid != null && Geometry.GreaterThan(solid.Volume, 0))
                        {
                            solids.Add(solid);
                        }
                    }
                    else
                    {
                        GeometryInstance geomInstance = geomObject as GeometryInstance;
                        if (null != geomInstance)
                        {
                            foreach (GeometryObject instanceObject in Assist.RevitVersionFuncs.GetGeometryObjectArray(geomInstance.GetInstanceGeometry()))
                            {
                                Solid solid = instanceObject as Solid;
                                if (solid != null && Geometry.GreaterThan(solid.Volume, 0))
                                {
                                    solids.Add(solid);
                                }
                            }
                        }
                    }
                }
                foreach (Solid solid in solids)
                {
                    foreach (Face face in solid.Faces)
                    {
                        // A face counts as horizontal if its normal at UV (0,0) points straight up
                        // or down; for each such face, the start of its first edge is projected
                        // onto the face to supply the face's Z.
                        XYZ normal = face.ComputeNormal(new UV(0, 0));
                        if (normal.IsAlmostEqualTo(XYZ.BasisZ) || normal.IsAlmostEqualTo(-XYZ.BasisZ))
                        {
                            try
                            {
                                Edge edge = face.EdgeLoops[0][0];
                                IntersectionResult result = face.Project(edge.AsCurve().GetEndPoint(0));
                                faceZs.Add(result.XYZPoint.Z);
                            }
                            catch (Exception)
                            {
                            }
                        }
                    }
                }
                // With fewer than two horizontal faces no depth can be measured and 0 is returned,
                // which places the beam bottom at its located line.
                if (faceZs.Count < 2)
                {
                    return 0.0;
                }
                faceZs.Sort();
                // Depth is the span between the lowest and highest horizontal face; for example,
                // faces at 8 ft and 10 ft give 2 ft.
                return Math.Abs(faceZs[faceZs.Count - 1] - faceZs[0]);
            }
            catch (Exception)
            {
                return 0.0;
            }
        }
    }
}
