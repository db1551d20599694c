using Autodesk.Revit.DB;
using WelviVio.Controls;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace WallCreateAndEdit.WallAlignsBeamAndFloor.Managers
{
    public partial class AlignsManager
    {
        /// <summary>
        /// 向下对齐
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void AlignToElement(Wall wall, Element element, List<Solid> solids, bool isAlignsUp, bool isAlignsDown, bool isAlignsFloor, bool isAlignsBeam)
        {
            // Both profile lists are filled together; each null list skips its side of the
            // alignment below.
            IList<CurveLoop> wallClTopMoved = null, wallClBottomMoved = null;
            var topPoint = GetSolidsExtremePoint(solids, 1);
            var bottomPoint = GetSolidsExtremePoint(solids, 0);
            GetWallProfileCurveLoops(ref wallClTopMoved, ref wallClBottomMoved);

            if (wallClTopMoved != null)
            {
                // The top profile is moved to the bottom point, and the bottom profile to the top
                // point; the results are kept in fields for later steps.
                upwardProbeLoops = MoveCurveLoopsToPoint(wallClTopMoved, bottomPoint);
            }
            if (wallClBottomMoved != null)
            {
                downwardProbeLoops = MoveCurveLoopsToPoint(wallClBottomMoved, topPoint);
            }

            XYZ centerLocationPoint = new XYZ();
            XYZ wallElevationOriginMid = new XYZ();
            XYZ locationPointBottomMoved = new XYZ();

            Solid ele = GetWallMaxSolid(wall);
            Wall wallCreated = null;

            // Each member type runs the same steps in the same order: the top side first, and then
            // the bottom side, which uses the wall that the top side may have created.
            if (element is Floor)//如果对齐的构件是楼板
            {

                Floor floor = element as Floor;

                PlanarFace face = GetNormalPlanarFace(wall, ele, 1);

                FindTopAndBottomPointofElement(floor, face, out centerLocationPoint, out locationPointBottomMoved, out wallElevationOriginMid);

                double eleOffset = wallElevationOriginMid.Z;

                if (wallClTopMoved != null)
                {
                    AlignTopToElement(floor, wall, out wallCreated, topPoint, bottomPoint, eleOffset, locationPointBottomMoved, face, wallClTopMoved, isAlignsUp, isAlignsDown, isAlignsFloor, isAlignsBeam);
                }
                if (wallClBottomMoved != null)
                {
                    AlignBaseToElement(floor, wall, wallCreated, topPoint, bottomPoint, eleOffset, centerLocationPoint, face, wallClBottomMoved, isAlignsUp, isAlignsDown, isAlignsFloor, isAlignsBeam);
                }
            }
            else if (element is FootPrintRoof)
            {
                FootPrintRoof footPrintRoof = element as FootPrintRoof;

                PlanarFace face = GetNormalPlanarFace(wall, ele, 1);

                FindTopAndBottomPointofElement(footPrintRoof, face, out centerLocationPoint, out locationPointBottomMoved, out wallElevationOriginMid);

                double eleOffset = wallElevationOriginMid.Z;

                if (wallClTopMoved != null)
                {
                    AlignTopToElement(footPrintRoof, wall, out wallCreated, topPoint, bottomPoint, eleOffset, locationPointBottomMoved, face, wallClTopMoved, isAlignsUp, isAlignsDown, isAlignsFloor, isAlignsBeam);
                }
                if (wallClBottomMoved != null)
                {
                    AlignBaseToElement(footPrintRoof, wall, wallCreated, topPoint, bottomPoint, eleOffset, centerLocationPoint, face, wallClBottomMoved, isAlignsUp, isAlignsDown, isAlignsFloor, isAlignsBeam);
                }
            }
            else//如果是梁
            {
                FamilyInstance beam = element as FamilyInstance;

                PlanarFace face = GetNormalPlanarFace(wall, ele, 1);

                FindTopAndBottomPointofElement(beam, face, out centerLocationPoint, out locationPointBottomMoved, out wallElevationOriginMid);

                double eleOffset = wallElevationOriginMid.Z;

                if (wallClTopMoved != null)
                {
                    AlignTopToElement(beam, wall, out wallCreated, topPoint, bottomPoint, eleOffset, locationPointBottomMoved, face, wallClTopMoved, isAlignsUp, isAlignsDown, isAlignsFloor, isAlignsBeam);
                }
                if (wallClBottomMoved != null)
                {
                    AlignBaseToElement(beam, wall, wallCreated, topPoint, bottomPoint, eleOffset, centerLocationPoint, face, wallClBottomMoved, isAlignsUp, isAlignsDown, isAlignsFloor, isAlignsBeam);
                }
            }

        }

        /// <summary>
        /// 对齐（向楼板对齐）
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void AlignTopToElement(Element ele, Wall wall, out Wall wallRec, XYZ topPoint, XYZ bottomPoint, double eleoffset, XYZ wallElevationOriginMid, PlanarFace face, IList<CurveLoop> curveLoops, bool isAlignsUp, bool isAlignsDown, bool isAlignsFloor, bool isAlignsBeam)
        {
            // Stays null unless a new wall is built or a cut returns one;
            // AlignBaseToElement reads it to decide which wall to edit.
            wallRec = null;

            if (ele is Floor)//构件是楼板
            {
                Floor floor = ele as Floor;
                // Both conditions require isAlignsFloor to be true; isAlignsBeam does not affect
                // this branch.
                if (isAlignsBeam == false && isAlignsFloor == true || isAlignsBeam == true && isAlignsFloor == true)
                {
                    Parameter offsetAtEnd = wall.LookupParameter("顶部偏移");
                    if (!offsetAtEnd.IsReadOnly)//顶部偏移非只读，可以直接修改
                    {
                        // The test compares the wall's height above eleoffset with its depth below
                        // it; a difference under 1e-6 means the part above is no larger, so the
                        // wall top can be pulled down instead of building a new wall.
                        if ((topPoint.Z - eleoffset) - (eleoffset - bottomPoint.Z) < 0.000001)
                        {
                            // An active slab shape editor means the floor surface may not be flat,
                            // so a plain offset change cannot follow it and the wall is cut
                            // against the floor instead.
                            if (floor.SlabShapeEditor != null && floor.SlabShapeEditor.IsEnabled == false)//楼板非草图模式
                            {
                                // Lowers the top offset by the distance from the wall's top point
                                // down to the floor's moved location point, so the wall top lands
                                // on that point's elevation.
                                offsetAtEnd.Set(offsetAtEnd.AsDouble() - (topPoint.Z - wallElevationOriginMid.Z));
                            }
                            else//草图模式
                            {
                                wallRec = CreateNewWall(wall, floor, face, 1, false);
                            }
                        }
                        else if ((topPoint.Z - eleoffset) - (eleoffset - bottomPoint.Z) > 0.000001)
                        {
                            SearchUpAndAlignTop(wall, out wallRec);
                        }
                        else
                        {
                            // Reached only when the difference is NaN, since every real value
                            // passes one of the two tests above; nothing is changed.
                            return;
                        }
                    }
                    else
                    {
                        // With the top offset read-only the wall has no top constraint to edit, so
                        // the unconnected height is reduced by the same amount instead.
                        if ((topPoint.Z - eleoffset) - (eleoffset - bottomPoint.Z) < 0.000001)
                        {
                            if (floor.SlabShapeEditor != null && floor.SlabShapeEditor.IsEnabled == false)//楼板非草图模式
                            {
                                Parameter floorHeight = wall.LookupParameter("无连接高度");
                                floorHeight.Set(floorHeight.AsDouble() - (topPoint.Z - wallElevationOriginMid.Z));
                            }
                            else//草图模式
                            {
                                wallRec = CreateNewWall(wall, floor, face, 1, true);
                            }
                        }
                        else if ((topPoint.Z - eleoffset) - (eleoffset - bottomPoint.Z) > 1E-06)
                        {
                            SearchUpAndAlignTop(wall, out wallRec);
                        }
                        else
                        {
                            return;
                        }
                    }
                }
                else if (isAlignsBeam == true && isAlignsFloor == false)
                {
                    // The wall is rebuilt when only beams may change, because the floor here must
                    // stay as it is.
                    SearchUpAndAlignTop(wall, out wallRec);
                }
                else
                {
                    HYMessageBox.Show("没有选择任何构件");
                    return;
                }

            }

            // Separate if statements rather than else-if; an element matches only one of Floor,
            // FootPrintRoof and FamilyInstance, so at most one block runs.
            if (ele is FootPrintRoof)
            {
                FootPrintRoof roof = ele as FootPrintRoof;
                if (isAlignsBeam == false && isAlignsFloor == true || isAlignsFloor == true && isAlignsBeam == true)
                {
                    if ((topPoint.Z - eleoffset) - (eleoffset - bottomPoint.Z) < 0.000001)
                    {
                        // A roof is always cut against and never handled by an offset change; only
                        // the last argument differs with whether the top offset is editable.
                        if (wall.LookupParameter("顶部偏移").IsReadOnly == false)
                        {
                            wallRec = CreateNewWall(wall, roof, face, 1, false);
                        }
                        else
                        {
                            wallRec = CreateNewWall(wall, roof, face, 1, true);
                        }
                    }
                    else if ((topPoint.Z - eleoffset) - (eleoffset - bottomPoint.Z) > 0.000001)
                    {
                        SearchUpAndAlignTop(wall, out wallRec);
                    }
                    else
                    {
                        return;
                    }
                }
                else if (isAlignsBeam == true && isAlignsFloor == false)
                {
                    SearchUpAndAlignTop(wall, out wallRec);
                }
                else
                {
                    HYMessageBox.Show("没有选择任何构件");
                    return;
                }
            }
            //返回梁
            if (ele is FamilyInstance)
            {

                FamilyInstance beam = ele as FamilyInstance;

                //梁的间距参数
                Parameter c = beam.LookupParameter("c");
                Parameter c2 = beam.LookupParameter("c2");

                // For a beam the roles switch: the wall is edited only when beams may change, and
                // a new wall is built when only floors may change.
                if (isAlignsBeam == true && isAlignsFloor == false || isAlignsBeam == true && isAlignsFloor == true)
                {
                    Parameter offsetAtEnd = wall.LookupParameter("顶部偏移");

                    if (!offsetAtEnd.IsReadOnly)
                    {
                        if ((topPoint.Z - eleoffset) - (eleoffset - bottomPoint.Z) < 0.000001)
                        {
                            // When the beam parameters c and c2 are equal the offset change is
                            // used; otherwise the wall is cut against the beam.
                            if (HYRGeometry.Geometry.IsEqual(c.AsDouble(), c2.AsDouble()))
                            {
                                offsetAtEnd.Set(offsetAtEnd.AsDouble() - (topPoint.Z - wallElevationOriginMid.Z));
                            }
                            else
                            {
                                wallRec = CreateNewWall(wall, beam, face, 1, false);
                            }
                        }
                        else if ((topPoint.Z - eleoffset) - (eleoffset - bottomPoint.Z) > 0.000001)
                        {
                            SearchUpAndAlignTop(wall, out wallRec);
                        }
                        else
                        {
                            return;
                        }
                    }
                    else
                    {
                        if ((topPoint.Z - eleoffset) - (eleoffset - bottomPoint.Z) < 0.000001)
                        {
                            if (HYRGeometry.Geometry.IsEqual(c.AsDouble(), c2.AsDouble()))
                            {
                                Parameter relativeToLevel = wall.LookupParameter("无连接高度");
                                relativeToLevel.Set(relativeToLevel.AsDouble() - (topPoint.Z - wallElevationOriginMid.Z));
                            }
                            else
                            {
                                wallRec = CreateNewWall(wall, beam, face, 1, true);
                            }
                        }
                        else if ((topPoint.Z - eleoffset) - (eleoffset - bottomPoint.Z) > 0.000001)
                        {
                            SearchUpAndAlignTop(wall, out wallRec);
                        }
                        else
                        {
                            return;
                        }
                    }
                }
                else if (isAlignsFloor == true && isAlignsBeam == false)
                {
                    SearchUpAndAlignTop(wall, out wallRec);
                }
                else
                {
                    HYMessageBox.Show("没有选择任何构件");
                }
            }
        }

        /// <summary>
        /// 向楼板对齐
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void AlignBaseToElement(Element m, Wall wallMoved, Wall wallRec, XYZ topPoint, XYZ bottomPoint, double eleOffset, XYZ centerPoint, PlanarFace beamBottomFace, IList<CurveLoop> curveLoops, bool isAlignsUp, bool isAlignsDown, bool isAlignsFloor, bool isAlignsBeam)
        {
            if (m is Floor)//构件是楼板
            {
                Floor floor = m as Floor;

                // If AlignTopToElement produced a new wall, the bottom side is applied to that wall
                // rather than to the original.
                if (wallRec != null)
                {
                    wallMoved = wallRec;
                }
                if (isAlignsBeam == false && isAlignsFloor == true || isAlignsBeam == true && isAlignsFloor == true)
                {
                    Parameter wallAtEnd = wallMoved.LookupParameter("无连接高度");
                    Parameter wallAtStart = wallMoved.LookupParameter("底部偏移");

                    if (wallAtEnd.IsReadOnly)
                    {
                        if ((topPoint.Z - eleOffset) - (eleOffset - bottomPoint.Z) < 0.000001)
                        {
                            SearchDownAndAlignBase(wallMoved, wallRec);
                        }
                        else if ((topPoint.Z - eleOffset) - (eleOffset - bottomPoint.Z) > 0.000001)
                        {
                            if (floor.SlabShapeEditor != null && floor.SlabShapeEditor.IsEnabled == false)
                            {
                                // Raises the base offset by the gap between the floor's center
                                // location point and the wall's bottom point, so the wall base
                                // meets the floor.
                                wallAtStart.Set(wallAtStart.AsDouble() + (centerPoint.Z - bottomPoint.Z));
                            }
                            else if (wallRec == null)
                            {
                                // wallRec is null on this branch, so wallMoved is still the
                                // original wall; both branches cut the same wall the earlier
                                // assignment chose. Its top is on a level, so it is kept there.
                                CreateNewWall(wallMoved, floor, beamBottomFace, 0, false);
                            }
                            else
                            {
                                CreateNewWall(wallRec, floor, beamBottomFace, 0, false);
                            }
                        }
                        else
                        {
                            return;
                        }
                    }
                    else
                    {
                        if ((topPoint.Z - eleOffset) - (eleOffset - bottomPoint.Z) < 0.000001)
                        {
                            SearchDownAndAlignBase(wallMoved, wallRec);
                        }
                        else if ((topPoint.Z - eleOffset) - (eleOffset - bottomPoint.Z) > 0.000001)
                        {
                            if (floor.SlabShapeEditor != null && floor.SlabShapeEditor.IsEnabled == false)
                            {
                                wallAtStart.Set(wallAtStart.AsDouble() + (centerPoint.Z - bottomPoint.Z));
                                // With an unconnected top, the height shrinks by the same
                                // amount so the top elevation is kept (a top on a level stays
                                // there by itself).
                                wallAtEnd.Set(wallAtEnd.AsDouble() - (centerPoint.Z - bottomPoint.Z));
                            }
                            else if (wallRec == null)
                            {
                                CreateNewWall(wallMoved, floor, beamBottomFace, 0, true);
                            }
                            else
                            {
                                CreateNewWall(wallRec, floor, beamBottomFace, 0, true);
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
                    SearchDownAndAlignBase(wallMoved, wallRec);
                }
                else
                {
                    HYMessageBox.Show("没有选择任何构件");
                    return;
                }
            }

            //处理屋顶修改偏移量的情况
            if (m is FootPrintRoof)
            {
                FootPrintRoof roof = m as FootPrintRoof;
                if (wallRec != null)
                {
                    wallMoved = wallRec;
                }
                if (isAlignsBeam == false && isAlignsFloor == true || isAlignsBeam == true && isAlignsFloor == true)
                {
                    if ((topPoint.Z - eleOffset) - (eleOffset - bottomPoint.Z) < 0.000001)
                    {
                        SearchDownAndAlignBase(wallMoved, wallRec);
                    }
                    else if ((topPoint.Z - eleOffset) - (eleOffset - bottomPoint.Z) > 1E-06)
                    {
                        // For a roof the bottom is always cut against; the read-only state of the
                        // top offset only sets the last argument.
                        if (wallMoved.LookupParameter("顶部偏移").IsReadOnly == false)
                        {
                            wallRec = CreateNewWall(wallMoved, roof, beamBottomFace, 0, false);
                        }
                        else
                        {
                            wallRec = CreateNewWall(wallMoved, roof, beamBottomFace, 0, true);
                        }
                    }
                    else
                    {
                        return;
                    }
                }
                else if (isAlignsBeam == true && isAlignsFloor == false)
                {
                    SearchDownAndAlignBase(wallMoved, wallRec);
                }
                else
                {
                    HYMessageBox.Show("没有选择任何构件");
                    return;
                }
            }


            //返回梁
            if (m is FamilyInstance)
            {
                FamilyInstance beam = m as FamilyInstance;

                if (wallRec != null)
                {
                    wallMoved = wallRec;
                }
                if (isAlignsBeam == true && isAlignsFloor == false || isAlignsBeam == true && isAlignsFloor == true)
                {
                    Parameter wallAtEnd = wallMoved.LookupParameter("顶部偏移");
                    // The beam branch is skipped without a message when either offset parameter is
                    // missing on the wall.
                    if (wallMoved.LookupParameter("底部偏移") != null && wallAtEnd != null)
                    {
                        if (wallAtEnd.IsReadOnly)
                        {
                            if ((topPoint.Z - eleOffset) - (eleOffset - bottomPoint.Z) < 0.000001)
                            {
                                SearchDownAndAlignBase(wallMoved, wallRec);
                            }
                            else if ((topPoint.Z - eleOffset) - (eleOffset - bottomPoint.Z) > 0.000001)
                            {
                                // Assigning wallRec here changes only the local copy; the caller
                                // does not see the new wall.
                                wallRec = CreateNewWall(wallMoved, beam, beamBottomFace, 0, true);
                            }
                            else
                            {
                                return;
                            }
                        }
                        else
                        {
                            if ((topPoint.Z - eleOffset) - (eleOffset - bottomPoint.Z) < 0.000001)
                            {
                                SearchDownAndAlignBase(wallMoved, wallRec);
                            }
                            else if ((topPoint.Z - eleOffset) - (eleOffset - bottomPoint.Z) > 1E-06)
                            {
                                wallRec = CreateNewWall(wallMoved, beam, beamBottomFace, 0, false);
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
                    SearchDownAndAlignBase(wallMoved, wallRec);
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
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void AlignElements(Wall wall, List<Floor> floors, List<FootPrintRoof> roofs, List<FamilyInstance> beams, List<Solid> solids, bool isAlignsUp, bool isAlignsDown, bool isAlignsFloor, bool isAlignsBeam)
        {
            IList<CurveLoop> wallClTopMoved = null, wallClBottomMoved = null;
            Wall wallCreated = null;
            var topPoint = GetSolidsExtremePoint(solids, 1);
            var bottomPoint = GetSolidsExtremePoint(solids, 0);
            // midPoint sits halfway between the bottom and top points, e.g. bottom Z 0 and top Z
            // 10 give Z 5; it decides whether a beam belongs above or below the wall.
            XYZ midPoint = new XYZ(topPoint.X, topPoint.Y, (topPoint.Z - bottomPoint.Z) / 2 + bottomPoint.Z);
            GetWallProfileCurveLoops(ref wallClTopMoved, ref wallClBottomMoved);

            if (wallClTopMoved != null)
            {
                upwardProbeLoops = MoveCurveLoopsToPoint(wallClTopMoved, bottomPoint);
            }
            if (wallClBottomMoved != null)
            {
                downwardProbeLoops = MoveCurveLoopsToPoint(wallClBottomMoved, topPoint);
            }

            Solid wallSolid = null;
            // The last solid with nonzero volume is kept; if every solid is empty, wallSolid stays
            // null.
            foreach (Solid solid in solids)
            {
                if (solid.Volume != 0)
                {
                    wallSolid = solid;
                }
            }

            PlanarFace face = GetNormalPlanarFace(wall, wallSolid, 1);

            Floor topFloor = FindHighestFloor(floors, face);
            Floor bottomFloor = FindLowestFloor(floors, face);
            // When the same floor is found both above and below, only the top match is kept.
            if (topFloor != null && bottomFloor != null && topFloor.Id.IntegerValue == bottomFloor.Id.IntegerValue)
            {
                bottomFloor = null;
            }
            else if (topFloor != null && bottomFloor != null && bottomFloor.get_BoundingBox(document.ActiveView).Max.Z - topFloor.get_BoundingBox(document.ActiveView).Min.Z >= 0.000001)
            {
                bottomFloor = null;
            }

            FootPrintRoof topRoof = FindHighestRoof(roofs, face);
            FootPrintRoof bottomRoof = FindLowestRoof(roofs, face);

            double topFloorOffset = 0;
            if (topFloor != null)
            {
                XYZ centerLocationPoint = new XYZ();
                XYZ locationPointMoved = new XYZ();
                XYZ wallElevationOriginMid = new XYZ();
                FindTopAndBottomPointofElement(topFloor, face, out centerLocationPoint, out locationPointMoved, out wallElevationOriginMid);
                // The top uses the moved location point's Z, while the bottom floor below uses the
                // center point's Z.
                topFloorOffset = locationPointMoved.Z;
            }

            double bottomFloorOffset = 0;
            if (bottomFloor != null)
            {
                XYZ centerLocationPoint = new XYZ();
                XYZ locationPointMoved = new XYZ();
                XYZ wallElevationOriginMid = new XYZ();
                FindTopAndBottomPointofElement(bottomFloor, face, out centerLocationPoint, out locationPointMoved, out wallElevationOriginMid);
                bottomFloorOffset = centerLocationPoint.Z;
            }

            FamilyInstance topBeam = FindHighestBeam(beams, face);
            FamilyInstance bottomBeam = FindLowestBeam(beams, face);
            // A beam found on both sides is kept only on the side of midPoint where its bounding
            // box top lies; overlapping beams are settled the same way.
            if (topBeam != null && bottomBeam != null && topBeam.Id.IntegerValue == bottomBeam.Id.IntegerValue)
            {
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
                if (HYRGeometry.Geometry.GreaterThan(topBeam.get_BoundingBox(document.ActiveView).Max.Z, midPoint.Z))
                {
                    bottomBeam = null;
                }
                else
                {
                    topBeam = null;
                }
            }

            bool hasTopElement = IsRoofUnderSlab(topFloor, topRoof, face);
            bool hasBottomElement = IsRoofOverSlab(bottomFloor, bottomRoof, face);

            // Both values stay 0 when there is no top beam.
            double beamCenterZ = 0;
            double beamOffsetZ = 0;
            if (topBeam != null)
            {
                XYZ centerLocationPoint = new XYZ();
                XYZ locationPointMoved = new XYZ();
                XYZ wallElevationOriginMid = new XYZ();
                FindTopAndBottomPointofElement(topBeam, face, out centerLocationPoint, out locationPointMoved, out wallElevationOriginMid);
                beamCenterZ = centerLocationPoint.Z;
                beamOffsetZ = locationPointMoved.Z;
            }

            if (wallClTopMoved != null)
            {
                // The top is aligned first because its out parameter, wallCreated, is passed to
                // the bottom alignment so that a wall built there is the one adjusted next.
                AlignTopToElements(wall, hasTopElement, topFloor, wallClTopMoved, bottomBeam, face, topPoint, out wallCreated, topBeam, topRoof, topFloorOffset, beamOffsetZ, isAlignsUp, isAlignsDown, isAlignsFloor, isAlignsBeam);
            }
            if (wallClBottomMoved != null)
            {
                AlignBaseToElements(wall, hasBottomElement, bottomFloor, wallClBottomMoved, bottomBeam, face, bottomPoint, wallCreated, topBeam, bottomRoof, bottomFloorOffset, beamOffsetZ, beamCenterZ, isAlignsUp, isAlignsDown, isAlignsFloor, isAlignsBeam);
            }
        }
    }
}
