/*
 * Adjusts a wall's top and base heights to a floor, a footprint roof or a beam (a FamilyInstance)
 * that it meets. It does this by editing the wall's offset or unconnected-height parameters, or by
 * handing the work to CreateNewWall and the SearchUpAndAlignTop / SearchDownAndAlignBase helpers
 * of the partial class. AlignToElement handles one element, while AlignElements takes lists of
 * candidates, picks one element above and one below, and delegates to AlignTopToElements and
 * AlignBaseToElements. Both first take the wall's extreme points from its solids and its profile
 * loops, and store shifted copies of those loops in the upwardProbeLoops and downwardProbeLoops
 * fields. The top side is called before the base side, because a wall produced while aligning the
 * top is handed to the base step, which then edits that wall instead of the original.
 */
using Autodesk.Revit.DB;
using WelviVio.Controls;
using System.Collections.Generic;

namespace WallCreateAndEdit.WallAlignsBeamAndFloor.Managers
{
    public partial class AlignsManager
    {
        /// <summary>
        /// 向下对齐
        /// </summary>
        private void AlignToElement(Wall wall, Element element, List<Solid> solids, bool isAlignsUp, bool isAlignsDown, bool isAlignsFloor, bool isAlignsBeam)
        {
            // Both stay null unless GetWallProfileCurveLoops fills them; a null list skips that
            // side entirely, both for the probe loops and for the later align call.
            IList<CurveLoop> topLoops = null, baseLoops = null;
            // Indexes 1 and 0 select the points used below as the wall's top and bottom; every
            // height comparison in this file is built from their Z values.
            var topPoint = GetSolidsExtremePoint(solids, 1);
            var bottomPoint = GetSolidsExtremePoint(solids, 0);
            GetWallProfileCurveLoops(ref topLoops, ref baseLoops);

            if (topLoops != null)
            {
                // The top loops are moved to the bottom point and the base loops to the top point;
                // these fields are set before the align calls, and the methods in this file do not
                // read them.
                upwardProbeLoops = MoveCurveLoopsToPoint(topLoops, bottomPoint);
            }
            if (baseLoops != null)
            {
                downwardProbeLoops = MoveCurveLoopsToPoint(baseLoops, topPoint);
            }

            XYZ elementTop = new XYZ();
            XYZ elementMiddle = new XYZ();
            XYZ elementUnderside = new XYZ();

            // The three branches below call GetNormalPlanarFace with these same arguments, so the
            // element is always measured against the same face of the wall.
            Solid wallMaxSolid = GetWallMaxSolid(wall);
            // Filled by AlignTopToElement through its out parameter and then handed to
            // AlignBaseToElement; if the top loops are null it stays null and the base step edits
            // the original wall.
            Wall wallCreated = null;

            // The three branches make the same calls in the same order; only the declared type of
            // the element variable differs.
            if (element is Floor)//如果对齐的构件是楼板
            {

                Floor floor = element as Floor;

                PlanarFace face = GetNormalPlanarFace(wall, wallMaxSolid, 1);

                // The top step measures against the element's underside and the base step against
                // its top, while both use the middle point's Z to decide whether the element lies
                // in the wall's upper or lower half.
                FindTopAndBottomPointofElement(floor, face, out elementTop, out elementUnderside, out elementMiddle);

                double elementMiddleZ = elementMiddle.Z;

                if (topLoops != null)
                {
                    AlignTopToElement(floor, wall, out wallCreated, topPoint, bottomPoint, elementMiddleZ, elementUnderside, face, topLoops, isAlignsUp, isAlignsDown, isAlignsFloor, isAlignsBeam);
                }
                if (baseLoops != null)
                {
                    AlignBaseToElement(floor, wall, wallCreated, topPoint, bottomPoint, elementMiddleZ, elementTop, face, baseLoops, isAlignsUp, isAlignsDown, isAlignsFloor, isAlignsBeam);
                }
            }
            else if (element is FootPrintRoof)
            {
                FootPrintRoof footPrintRoof = element as FootPrintRoof;

                PlanarFace face = GetNormalPlanarFace(wall, wallMaxSolid, 1);

                FindTopAndBottomPointofElement(footPrintRoof, face, out elementTop, out elementUnderside, out elementMiddle);

                double elementMiddleZ = elementMiddle.Z;

                if (topLoops != null)
                {
                    AlignTopToElement(footPrintRoof, wall, out wallCreated, topPoint, bottomPoint, elementMiddleZ, elementUnderside, face, topLoops, isAlignsUp, isAlignsDown, isAlignsFloor, isAlignsBeam);
                }
                if (baseLoops != null)
                {
                    AlignBaseToElement(footPrintRoof, wall, wallCreated, topPoint, bottomPoint, elementMiddleZ, elementTop, face, baseLoops, isAlignsUp, isAlignsDown, isAlignsFloor, isAlignsBeam);
                }
            }
            else//如果是梁
            {
                // Any element that is neither a Floor nor a FootPrintRoof reaches this branch.
                FamilyInstance beam = element as FamilyInstance;

                PlanarFace face = GetNormalPlanarFace(wall, wallMaxSolid, 1);

                FindTopAndBottomPointofElement(beam, face, out elementTop, out elementUnderside, out elementMiddle);

                double elementMiddleZ = elementMiddle.Z;

                if (topLoops != null)
                {
                    AlignTopToElement(beam, wall, out wallCreated, topPoint, bottomPoint, elementMiddleZ, elementUnderside, face, topLoops, isAlignsUp, isAlignsDown, isAlignsFloor, isAlignsBeam);
                }
                if (baseLoops != null)
                {
                    AlignBaseToElement(beam, wall, wallCreated, topPoint, bottomPoint, elementMiddleZ, elementTop, face, baseLoops, isAlignsUp, isAlignsDown, isAlignsFloor, isAlignsBeam);
                }
            }

        }

        /// <summary>
        /// 对齐（向楼板对齐）
        /// </summary>
        private void AlignTopToElement(Element element, Wall wall, out Wall newWall, XYZ topPoint, XYZ bottomPoint, double elementMiddleZ, XYZ elementUnderside, PlanarFace face, IList<CurveLoop> curveLoops, bool isAlignsUp, bool isAlignsDown, bool isAlignsFloor, bool isAlignsBeam)
        {
            // Stays null unless a new wall is built or a cut returns one;
            // AlignBaseToElement reads it to decide which wall to edit.
            newWall = null;

            // Floor, FootPrintRoof and FamilyInstance are unrelated Revit classes, so at most one
            // of the three independent if blocks below runs for a given element.
            if (element is Floor)//构件是楼板
            {
                Floor floor = element as Floor;
                // Both conditions require isAlignsFloor to be true; isAlignsBeam does not affect
                // this branch.
                if (isAlignsBeam == false && isAlignsFloor == true || isAlignsBeam == true && isAlignsFloor == true)
                {
                    // LookupParameter matches by the displayed name; when this parameter is
                    // read-only the code edits 无连接高度 instead, and in the new-wall path it passes
                    // true as CreateNewWall's last argument.
                    Parameter topOffset = wall.LookupParameter("顶部偏移");
                    if (!topOffset.IsReadOnly)//顶部偏移非只读，可以直接修改
                    {
                        // The test compares the wall's height above elementMiddleZ with its depth below
                        // it; a difference under 1e-6 means the part above is no larger, so the
                        // wall top can be pulled down instead of building a new wall.
                        if ((topPoint.Z - elementMiddleZ) - (elementMiddleZ - bottomPoint.Z) < 0.000001)
                        {
                            // Reached when the floor's middle is at or above the wall's
                            // mid-height. For example, a wall at Z 0–10 with a middle at 8 gives
                            // (10−8)−(8−0) = −6. A floor with a non-null, disabled SlabShapeEditor
                            // gets a single parameter change; otherwise CreateNewWall is used.
                            if (floor.SlabShapeEditor != null && floor.SlabShapeEditor.IsEnabled == false)//楼板非草图模式
                            {
                                // Lowers the top offset by the distance from the wall's top point
                                // down to the floor's underside point, so the wall top lands
                                // on that point's elevation.
                                topOffset.Set(topOffset.AsDouble() - (topPoint.Z - elementUnderside.Z));
                            }
                            else//草图模式
                            {
                                // Passes 1 for the top side (the base step passes 0) and false
                                // because 顶部偏移 is writable on this path.
                                newWall = CreateNewWall(wall, floor, face, 1, false);
                            }
                        }
                        else if ((topPoint.Z - elementMiddleZ) - (elementMiddleZ - bottomPoint.Z) > 0.000001)
                        {
                            // Reached when the element's middle is below the wall's mid-height.
                            // For example, a wall at Z 0–10 with a middle at 3 gives (10−3)−(3−0)
                            // = 4 > 1e-6. The floor is then not used, and SearchUpAndAlignTop
                            // handles the top and may set newWall.
                            SearchUpAndAlignTop(wall, out newWall);
                        }
                        else
                        {
                            // Reached only when the difference equals 1e-6 exactly; nothing is
                            // changed and newWall stays null.
                            return;
                        }
                    }
                    else
                    {
                        if ((topPoint.Z - elementMiddleZ) - (elementMiddleZ - bottomPoint.Z) < 0.000001)
                        {
                            if (floor.SlabShapeEditor != null && floor.SlabShapeEditor.IsEnabled == false)//楼板非草图模式
                            {
                                // Lowered by the same top-to-underside distance as the offset
                                // would be. For example, a height of 10 with a top at Z 10 and an
                                // underside at Z 8.5 becomes 8.5.
                                Parameter unconnectedHeight = wall.LookupParameter("无连接高度");
                                unconnectedHeight.Set(unconnectedHeight.AsDouble() - (topPoint.Z - elementUnderside.Z));
                            }
                            else//草图模式
                            {
                                // true here matches the read-only 顶部偏移, against false in the
                                // writable branch.
                                newWall = CreateNewWall(wall, floor, face, 1, true);
                            }
                        }
                        else if ((topPoint.Z - elementMiddleZ) - (elementMiddleZ - bottomPoint.Z) > 1E-06)
                        {
                            SearchUpAndAlignTop(wall, out newWall);
                        }
                        else
                        {
                            return;
                        }
                    }
                }
                else if (isAlignsBeam == true && isAlignsFloor == false)
                {
                    // With only beams selected, the floor itself is not used; the top is left to
                    // SearchUpAndAlignTop, whose out argument sets newWall.
                    SearchUpAndAlignTop(wall, out newWall);
                }
                else
                {
                    // Shown when both isAlignsFloor and isAlignsBeam are false; the method returns
                    // without touching the wall.
                    HYMessageBox.Show("没有选择任何构件");
                    return;
                }

            }

            if (element is FootPrintRoof)
            {
                FootPrintRoof roof = element as FootPrintRoof;
                // Unlike a floor, a roof in the upper half never gets a direct offset change; it
                // always goes through CreateNewWall, with the last argument following whether 顶部偏移
                // is read-only.
                if (isAlignsBeam == false && isAlignsFloor == true || isAlignsFloor == true && isAlignsBeam == true)
                {
                    if ((topPoint.Z - elementMiddleZ) - (elementMiddleZ - bottomPoint.Z) < 0.000001)
                    {
                        if (wall.LookupParameter("顶部偏移").IsReadOnly == false)
                        {
                            newWall = CreateNewWall(wall, roof, face, 1, false);
                        }
                        else
                        {
                            newWall = CreateNewWall(wall, roof, face, 1, true);
                        }
                    }
                    else if ((topPoint.Z - elementMiddleZ) - (elementMiddleZ - bottomPoint.Z) > 0.000001)
                    {
                        SearchUpAndAlignTop(wall, out newWall);
                    }
                    else
                    {
                        return;
                    }
                }
                else if (isAlignsBeam == true && isAlignsFloor == false)
                {
                    SearchUpAndAlignTop(wall, out newWall);
                }
                else
                {
                    HYMessageBox.Show("没有选择任何构件");
                    return;
                }
            }
            //返回梁
            if (element is FamilyInstance)
            {

                FamilyInstance beam = element as FamilyInstance;

                //梁的间距参数
                Parameter c = beam.LookupParameter("c");
                // When HYRGeometry.Geometry.IsEqual reports c and c2 equal, the top is changed by
                // a parameter edit; otherwise CreateNewWall is used. This is the same split the
                // floor makes on its SlabShapeEditor.
                Parameter c2 = beam.LookupParameter("c2");

                // Both conditions reduce to isAlignsBeam being true, the mirror of the floor
                // branch.
                if (isAlignsBeam == true && isAlignsFloor == false || isAlignsBeam == true && isAlignsFloor == true)
                {
                    Parameter topOffset = wall.LookupParameter("顶部偏移");

                    if (!topOffset.IsReadOnly)
                    {
                        if ((topPoint.Z - elementMiddleZ) - (elementMiddleZ - bottomPoint.Z) < 0.000001)
                        {
                            if (HYRGeometry.Geometry.IsEqual(c.AsDouble(), c2.AsDouble()))
                            {
                                // The same offset change as for a floor: an offset of 0, a top at
                                // Z 10 and a beam underside at Z 9.2 give −0.8.
                                topOffset.Set(topOffset.AsDouble() - (topPoint.Z - elementUnderside.Z));
                            }
                            else
                            {
                                newWall = CreateNewWall(wall, beam, face, 1, false);
                            }
                        }
                        else if ((topPoint.Z - elementMiddleZ) - (elementMiddleZ - bottomPoint.Z) > 0.000001)
                        {
                            SearchUpAndAlignTop(wall, out newWall);
                        }
                        else
                        {
                            return;
                        }
                    }
                    else
                    {
                        if ((topPoint.Z - elementMiddleZ) - (elementMiddleZ - bottomPoint.Z) < 0.000001)
                        {
                            if (HYRGeometry.Geometry.IsEqual(c.AsDouble(), c2.AsDouble()))
                            {
                                Parameter unconnectedHeight = wall.LookupParameter("无连接高度");
                                unconnectedHeight.Set(unconnectedHeight.AsDouble() - (topPoint.Z - elementUnderside.Z));
                            }
                            else
                            {
                                newWall = CreateNewWall(wall, beam, face, 1, true);
                            }
                        }
                        else if ((topPoint.Z - elementMiddleZ) - (elementMiddleZ - bottomPoint.Z) > 0.000001)
                        {
                            SearchUpAndAlignTop(wall, out newWall);
                        }
                        else
                        {
                            return;
                        }
                    }
                }
                else if (isAlignsFloor == true && isAlignsBeam == false)
                {
                    // With only floors selected, the beam is skipped and SearchUpAndAlignTop
                    // handles the top.
                    SearchUpAndAlignTop(wall, out newWall);
                }
                else
                {
                    // Unlike the floor and roof branches there is no explicit return, but this is
                    // the method's last statement, so the outcome is the same.
                    HYMessageBox.Show("没有选择任何构件");
                }
            }
        }

        /// <summary>
        /// 向楼板对齐
        /// </summary>
        private void AlignBaseToElement(Element element, Wall wall, Wall newWall, XYZ topPoint, XYZ bottomPoint, double elementMiddleZ, XYZ elementTop, PlanarFace wallFace, IList<CurveLoop> curveLoops, bool isAlignsUp, bool isAlignsDown, bool isAlignsFloor, bool isAlignsBeam)
        {
            // Mirrors AlignTopToElement for the bottom with the same height difference. Here an
            // element in the lower half is taken directly, and one in the upper half is left to
            // SearchDownAndAlignBase.
            if (element is Floor)//构件是楼板
            {
                Floor floor = element as Floor;

                // If AlignTopToElement produced a new wall, the bottom side is applied to that wall
                // rather than to the original.
                if (newWall != null)
                {
                    wall = newWall;
                }
                if (isAlignsBeam == false && isAlignsFloor == true || isAlignsBeam == true && isAlignsFloor == true)
                {
                    // Here the read-only test is on 无连接高度, not on 顶部偏移 as on the top side.
                    Parameter unconnectedHeight = wall.LookupParameter("无连接高度");
                    Parameter baseOffset = wall.LookupParameter("底部偏移");

                    if (unconnectedHeight.IsReadOnly)
                    {
                        // Element in the upper half, for example a middle at 8 on a wall at Z
                        // 0–10. The base is not aligned to it, and SearchDownAndAlignBase receives
                        // both the current wall and newWall.
                        if ((topPoint.Z - elementMiddleZ) - (elementMiddleZ - bottomPoint.Z) < 0.000001)
                        {
                            SearchDownAndAlignBase(wall, newWall);
                        }
                        else if ((topPoint.Z - elementMiddleZ) - (elementMiddleZ - bottomPoint.Z) > 0.000001)
                        {
                            // Element in the lower half, for example a middle at 1 on a wall at Z
                            // 0–10, which gives 9−1 = 8 > 1e-6.
                            if (floor.SlabShapeEditor != null && floor.SlabShapeEditor.IsEnabled == false)
                            {
                                // Raises the base offset by the gap between the floor's top
                                // point and the wall's bottom point, so the wall base
                                // meets the floor.
                                baseOffset.Set(baseOffset.AsDouble() + (elementTop.Z - bottomPoint.Z));
                            }
                            else if (newWall == null)
                            {
                                // newWall is null on this branch, so wall is still the
                                // original wall; both branches cut the same wall the earlier
                                // assignment chose. Its top is on a level, so it is kept there.
                                CreateNewWall(wall, floor, wallFace, 0, false);
                            }
                            else
                            {
                                CreateNewWall(newWall, floor, wallFace, 0, false);
                            }
                        }
                        else
                        {
                            return;
                        }
                    }
                    else
                    {
                        if ((topPoint.Z - elementMiddleZ) - (elementMiddleZ - bottomPoint.Z) < 0.000001)
                        {
                            SearchDownAndAlignBase(wall, newWall);
                        }
                        else if ((topPoint.Z - elementMiddleZ) - (elementMiddleZ - bottomPoint.Z) > 0.000001)
                        {
                            // Example: base offset 0, wall bottom at Z 0 and floor top at Z 0.5.
                            // The offset becomes 0.5, and an unconnected height of 10 becomes 9.5.
                            if (floor.SlabShapeEditor != null && floor.SlabShapeEditor.IsEnabled == false)
                            {
                                baseOffset.Set(baseOffset.AsDouble() + (elementTop.Z - bottomPoint.Z));
                                // With an unconnected top, the height shrinks by the same
                                // amount so the top elevation is kept (a top on a level stays
                                // there by itself).
                                unconnectedHeight.Set(unconnectedHeight.AsDouble() - (elementTop.Z - bottomPoint.Z));
                            }
                            else if (newWall == null)
                            {
                                // Passes true because 无连接高度 is writable here, the reverse of the
                                // false used when it is read-only.
                                CreateNewWall(wall, floor, wallFace, 0, true);
                            }
                            else
                            {
                                CreateNewWall(newWall, floor, wallFace, 0, true);
                            }
                        }
                        else
                        {
                            return;
                        }
                    }
                }
                else if (isAlignsBeam == true && isAlignsFloor == false)
                {
                    // With only beams selected, the floor is skipped and SearchDownAndAlignBase
                    // handles the base.
                    SearchDownAndAlignBase(wall, newWall);
                }
                else
                {
                    HYMessageBox.Show("没有选择任何构件");
                    return;
                }
            }

            //处理屋顶修改偏移量的情况
            if (element is FootPrintRoof)
            {
                FootPrintRoof roof = element as FootPrintRoof;
                if (newWall != null)
                {
                    wall = newWall;
                }
                if (isAlignsBeam == false && isAlignsFloor == true || isAlignsBeam == true && isAlignsFloor == true)
                {
                    if ((topPoint.Z - elementMiddleZ) - (elementMiddleZ - bottomPoint.Z) < 0.000001)
                    {
                        SearchDownAndAlignBase(wall, newWall);
                    }
                    else if ((topPoint.Z - elementMiddleZ) - (elementMiddleZ - bottomPoint.Z) > 1E-06)
                    {
                        // A roof in the lower half always goes through CreateNewWall with 0 for
                        // the base side, the last argument following whether 顶部偏移 is read-only.
                        if (wall.LookupParameter("顶部偏移").IsReadOnly == false)
                        {
                            newWall = CreateNewWall(wall, roof, wallFace, 0, false);
                        }
                        else
                        {
                            newWall = CreateNewWall(wall, roof, wallFace, 0, true);
                        }
                    }
                    else
                    {
                        return;
                    }
                }
                else if (isAlignsBeam == true && isAlignsFloor == false)
                {
                    SearchDownAndAlignBase(wall, newWall);
                }
                else
                {
                    HYMessageBox.Show("没有选择任何构件");
                    return;
                }
            }


            //返回梁
            if (element is FamilyInstance)
            {
                FamilyInstance beam = element as FamilyInstance;

                if (newWall != null)
                {
                    wall = newWall;
                }
                if (isAlignsBeam == true && isAlignsFloor == false || isAlignsBeam == true && isAlignsFloor == true)
                {
                    Parameter topOffset = wall.LookupParameter("顶部偏移");
                    // If either the 底部偏移 or the 顶部偏移 parameter is missing, the beam case does
                    // nothing at all for the base.
                    if (wall.LookupParameter("底部偏移") != null && topOffset != null)
                    {
                        // The beam base never edits offsets directly and does not check c and c2;
                        // it only chooses between SearchDownAndAlignBase and CreateNewWall,
                        // passing true when 顶部偏移 is read-only.
                        if (topOffset.IsReadOnly)
                        {
                            if ((topPoint.Z - elementMiddleZ) - (elementMiddleZ - bottomPoint.Z) < 0.000001)
                            {
                                SearchDownAndAlignBase(wall, newWall);
                            }
                            else if ((topPoint.Z - elementMiddleZ) - (elementMiddleZ - bottomPoint.Z) > 0.000001)
                            {
                                // Assigning newWall here changes only the local copy; the caller
                                // does not see the new wall.
                                newWall = CreateNewWall(wall, beam, wallFace, 0, true);
                            }
                            else
                            {
                                return;
                            }
                        }
                        else
                        {
                            if ((topPoint.Z - elementMiddleZ) - (elementMiddleZ - bottomPoint.Z) < 0.000001)
                            {
                                SearchDownAndAlignBase(wall, newWall);
                            }
                            else if ((topPoint.Z - elementMiddleZ) - (elementMiddleZ - bottomPoint.Z) > 1E-06)
                            {
                                newWall = CreateNewWall(wall, beam, wallFace, 0, false);
                            }
                            else
                            {
                                return;
                            }
                        }

                    }
                }
                else if (isAlignsBeam == false && isAlignsFloor == true)
                {
                    // With only floors selected, the beam is skipped and SearchDownAndAlignBase
                    // handles the base.
                    SearchDownAndAlignBase(wall, newWall);
                }
                else
                {
                    HYMessageBox.Show("没有选择任何构件");
                    return;
                }
            }
        }

        /// <summary>
        /// 按上下构件对齐
        /// </summary>
        private void AlignElements(Wall wall, List<Floor> floors, List<FootPrintRoof> roofs, List<FamilyInstance> beams, List<Solid> solids, bool isAlignsUp, bool isAlignsDown, bool isAlignsFloor, bool isAlignsBeam)
        {
            // Same setup as AlignToElement, but the candidates come as lists, and one element per
            // kind is picked for each side before delegating.
            IList<CurveLoop> topLoops = null, baseLoops = null;
            Wall wallCreated = null;
            var topPoint = GetSolidsExtremePoint(solids, 1);
            var bottomPoint = GetSolidsExtremePoint(solids, 0);
            // Halfway up the wall at the top point's X and Y. For example, a bottom at Z 0 and a
            // top at Z 12 give Z 6. It is used only to decide whether a single beam counts as
            // above or below.
            XYZ midPoint = new XYZ(topPoint.X, topPoint.Y, (topPoint.Z - bottomPoint.Z) / 2 + bottomPoint.Z);
            GetWallProfileCurveLoops(ref topLoops, ref baseLoops);

            if (topLoops != null)
            {
                upwardProbeLoops = MoveCurveLoopsToPoint(topLoops, bottomPoint);
            }
            if (baseLoops != null)
            {
                downwardProbeLoops = MoveCurveLoopsToPoint(baseLoops, topPoint);
            }

            Solid wallSolid = null;
            // Keeps the last solid with non-zero volume, not the largest; if every solid has zero
            // volume, wallSolid reaches GetNormalPlanarFace as null.
            foreach (Solid solid in solids)
            {
                if (solid.Volume != 0)
                {
                    wallSolid = solid;
                }
            }

            PlanarFace face = GetNormalPlanarFace(wall, wallSolid, 1);

            // The highest and lowest floor may be the same floor, or may overlap vertically; in
            // either case the bottom floor is dropped, so one floor is never used for both sides.
            Floor topFloor = FindHighestFloor(floors, face);
            Floor bottomFloor = FindLowestFloor(floors, face);
            if (topFloor != null && bottomFloor != null && topFloor.Id.IntegerValue == bottomFloor.Id.IntegerValue)
            {
                bottomFloor = null;
            }
            else if (topFloor != null && bottomFloor != null && bottomFloor.get_BoundingBox(document.ActiveView).Max.Z - topFloor.get_BoundingBox(document.ActiveView).Min.Z >= 0.000001)
            {
                // Dropped when the lower floor's bounding-box top in the active view is at least
                // 1e-6 above the upper floor's bottom. For example, an upper floor at min Z 9.8
                // and a lower floor at max Z 10 give 0.2.
                bottomFloor = null;
            }

            // Roofs get no such check, so the top and bottom roof are both kept even if they are
            // the same roof.
            FootPrintRoof topRoof = FindHighestRoof(roofs, face);
            FootPrintRoof bottomRoof = FindLowestRoof(roofs, face);

            // Stays 0 when there is no top floor; the value is passed on regardless, as is
            // bottomFloorTopZ below.
            double topFloorUndersideZ = 0;
            if (topFloor != null)
            {
                XYZ elementTop = new XYZ();
                XYZ elementUnderside = new XYZ();
                XYZ elementMiddle = new XYZ();
                FindTopAndBottomPointofElement(topFloor, face, out elementTop, out elementUnderside, out elementMiddle);
                // The top uses the underside point's Z, while the bottom floor below uses the
                // top point's Z.
                topFloorUndersideZ = elementUnderside.Z;
            }

            double bottomFloorTopZ = 0;
            if (bottomFloor != null)
            {
                XYZ elementTop = new XYZ();
                XYZ elementUnderside = new XYZ();
                XYZ elementMiddle = new XYZ();
                FindTopAndBottomPointofElement(bottomFloor, face, out elementTop, out elementUnderside, out elementMiddle);
                bottomFloorTopZ = elementTop.Z;
            }

            // A beam found as both highest and lowest, or an overlapping pair, is kept on one side
            // only, chosen by whether the top beam's bounding-box top is above midPoint.
            FamilyInstance topBeam = FindHighestBeam(beams, face);
            FamilyInstance bottomBeam = FindLowestBeam(beams, face);
            if (topBeam != null && bottomBeam != null && topBeam.Id.IntegerValue == bottomBeam.Id.IntegerValue)
            {
                // For example, a wall at Z 0–12 has a mid Z of 6: a beam topping out at 11 is kept
                // as topBeam, and one topping out at 4 is kept as bottomBeam, as decided by
                // HYRGeometry.Geometry.GreaterThan.
                if (HYRGeometry.Geometry.GreaterThan(topBeam.get_BoundingBox(document.ActiveView).Max.Z, midPoint.Z))
                {
                    bottomBeam = null;
                }
                else
                {
                    topBeam = null;
                }
            }
            else if (topBeam != null && bottomBeam != null && bottomBeam.get_BoundingBox(document.ActiveView).Max.Z - topBeam.get_BoundingBox(document.ActiveView).Min.Z >= 0.000001)
            {
                // The overlap case uses the same rule, so the pair loses exactly one member.
                if (HYRGeometry.Geometry.GreaterThan(topBeam.get_BoundingBox(document.ActiveView).Max.Z, midPoint.Z))
                {
                    bottomBeam = null;
                }
                else
                {
                    topBeam = null;
                }
            }

            // Computed after the floors were filtered, so a dropped bottom floor reaches
            // IsRoofOverSlab as null.
            bool isTopRoofTaken = IsRoofUnderSlab(topFloor, topRoof, face);
            bool isBottomRoofTaken = IsRoofOverSlab(bottomFloor, bottomRoof, face);

            // Only the top beam's heights are measured; both are passed to the base step as well,
            // which also receives topBeam itself.
            double topBeamTopZ = 0;
            double topBeamUndersideZ = 0;
            if (topBeam != null)
            {
                XYZ elementTop = new XYZ();
                XYZ elementUnderside = new XYZ();
                XYZ elementMiddle = new XYZ();
                FindTopAndBottomPointofElement(topBeam, face, out elementTop, out elementUnderside, out elementMiddle);
                topBeamTopZ = elementTop.Z;
                topBeamUndersideZ = elementUnderside.Z;
            }

            if (topLoops != null)
            {
                // Runs before the base call so that wallCreated, set through out, can be handed to
                // AlignBaseToElements.
                AlignTopToElements(wall, isTopRoofTaken, topFloor, topLoops, bottomBeam, face, topPoint, out wallCreated, topBeam, topRoof, topFloorUndersideZ, topBeamUndersideZ, isAlignsUp, isAlignsDown, isAlignsFloor, isAlignsBeam);
            }
            if (baseLoops != null)
            {
                AlignBaseToElements(wall, isBottomRoofTaken, bottomFloor, baseLoops, bottomBeam, face, bottomPoint, wallCreated, topBeam, bottomRoof, bottomFloorTopZ, topBeamUndersideZ, topBeamTopZ, isAlignsUp, isAlignsDown, isAlignsFloor, isAlignsBeam);
            }
        }
    }
}
