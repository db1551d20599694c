/*
 * Aligns a wall's base down to the nearest floor, beam or footprint roof beneath it, either by
 * changing the wall's parameter values or by rebuilding the wall from a new profile.
 * AlignBaseToNearestBelow extrudes the downwardProbeLoops field into a tall downward solid and
 * collects the elements inside it. It then uses GetNormalPlanarFace to build a reference face from
 * the shared pointStart and pointEnd fields, which that call may also lower. The option flags
 * m_chkAlignsFloor and m_chkAlignsBeam decide which kinds of element compete. Rebuilds go through
 * CreateNewWall, which copies hosted openings and family instances, deletes the old wall and
 * stores the result in curTargetWall.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using WelviVio.Controls;

namespace WallCreateAndEdit.WallAlignsBeamAndFloor.Managers
{
    public partial class AlignsManager
    {
        /// <summary>
        /// downwardProbeLoops, wallBottomPoint, pointStart and pointEnd are read here but never set
        /// here, so they must already describe this wall before the call. Depending on the options
        /// and on what lies below, the method returns with no change, changes the wall's parameters
        /// in place, or rebuilds the wall through CreateNewWall.
        /// </summary>
        private void AlignBaseToNearestBelow(Wall wall, Wall newWall)
        {
            // The probe loops are pushed 300000 units straight down. Only elements that
            // GetElementsInSolid reports inside this solid can become the target.
            Solid solid = GeometryCreationUtilities.CreateExtrusionGeometry(downwardProbeLoops, new XYZ(0.0, 0.0, -1.0), 300000.0);
            List<Floor> floors = new List<Floor>();
            List<FamilyInstance> beams = new List<FamilyInstance>();
            List<FootPrintRoof> roofs = new List<FootPrintRoof>();
            // The three lists are filled by this out call, so their starting values are not used
            // later.
            GetElementsInSolid(solid, out floors, out beams, out roofs);
            PlanarFace wallFace = null;
            if (newWall == null)
            {
                wallFace = GetNormalPlanarFace(wall, solid, 0);
            }
            else
            {
                wallFace = GetNormalPlanarFace(newWall, solid, 0);
                // When a second wall is given, its face is used and it takes the place of wall for
                // the rest of the method, so every offset change or rebuild below acts on newWall and
                // the first wall is left untouched.
                wall = newWall;
            }
            // Of the elements below the wall base, the highest (the nearest) is taken.
            Floor floorBelow = FindHighestFloor(floors, wallFace);
            FamilyInstance beamBelow = FindHighestBeam(beams, wallFace);
            FootPrintRoof roofBelow = FindHighestRoof(roofs, wallFace);
            // When this is true, the roof takes the floor's place in both the floor-only branch
            // and the combined branch, and the floor is ignored.
            bool isRoofTaken = IsRoofOverSlab(floorBelow, roofBelow, wallFace);
            // Four option combinations are handled: floor only, beam only, both, and neither. The
            // last one shows a message and changes nothing.
            if (m_chkAlignsFloor && !m_chkAlignsBeam)
            {
                // IsReadOnly on the parameter held in unconnectedHeight controls two things. It
                // sets the isTopChanged flag passed to CreateNewWall, and it decides whether a
                // parameter shift also changes that value.
                Parameter unconnectedHeight = wall.LookupParameter(HiddenStrings.GetString(8566));
                Parameter baseOffset = wall.LookupParameter(HiddenStrings.GetString(8650));
                if (!isRoofTaken)
                {
                    if (floorBelow == null)
                    {
                        // With neither a roof nor a floor below, the method returns without
                        // changing anything and without a message.
                        return;
                    }
                    if (unconnectedHeight.IsReadOnly)
                    {
                        // A floor whose SlabShapeEditor exists but is not enabled gets a parameter
                        // shift only. A floor whose editor is enabled or null falls to a full
                        // rebuild against its geometry.
                        if (floorBelow.SlabShapeEditor != null && !floorBelow.SlabShapeEditor.IsEnabled)
                        {
                            // The Z of the point that GetFloorExtremePoint returns for argument 1
                            // is used as the floor height to align to.
                            double floorTopZ = GetFloorExtremePoint(floorBelow, 1).Z;
                            double wallBottomZ = wallBottomPoint.Z;
                            double gap = wallBottomZ - floorTopZ;
                            // Only baseOffset changes here. With wallBottomZ 10, floorTopZ 8 and
                            // baseOffset 0, gap is 2 and baseOffset becomes -2.
                            baseOffset.Set(baseOffset.AsDouble() - gap);
                        }
                        else
                        {
                            // Passing true makes CreateNewWall first set the wall's element-id
                            // parameter to InvalidElementId and only then rebuild.
                            CreateNewWall(wall, floorBelow, wallFace, 0, true);
                        }
                    }
                    else if (floorBelow.SlabShapeEditor != null && !floorBelow.SlabShapeEditor.IsEnabled)
                    {
                        double floorTopZ = GetFloorExtremePoint(floorBelow, 1).Z;
                        double wallBottomZ = wallBottomPoint.Z;
                        double gap = wallBottomZ - floorTopZ;
                        baseOffset.Set(baseOffset.AsDouble() - gap);
                        // Lowering the base by gap and adding the same gap to this value keeps the
                        // top in place. With gap 2, a baseOffset of 0 and a value of 12 become -2
                        // and 14.
                        unconnectedHeight.Set(unconnectedHeight.AsDouble() + gap);
                    }
                    else
                    {
                        CreateNewWall(wall, floorBelow, wallFace, 0, false);
                    }
                }
                else if (unconnectedHeight.IsReadOnly)
                {
                    // A roof always causes a rebuild. No branch shifts the parameters for a roof.
                    CreateNewWall(wall, roofBelow, wallFace, 0, true);
                }
                else
                {
                    CreateNewWall(wall, roofBelow, wallFace, 0, false);
                }
            }
            else if (!m_chkAlignsFloor && m_chkAlignsBeam)
            {
                // In the beam-only branch a beam is always handled by a rebuild, and only the
                // writability of this parameter changes the flag.
                Parameter unconnectedHeight = wall.LookupParameter(HiddenStrings.GetString(8566));
                if (beamBelow == null)
                {
                    // No beam below means no change and no message.
                    return;
                }
                if (unconnectedHeight.IsReadOnly)
                {
                    CreateNewWall(wall, beamBelow, wallFace, 0, true);
                }
                else
                {
                    CreateNewWall(wall, beamBelow, wallFace, 0, false);
                }
            }
            else if (m_chkAlignsFloor && m_chkAlignsBeam)
            {
                Parameter unconnectedHeight = wall.LookupParameter(HiddenStrings.GetString(8566));
                Parameter baseOffset = wall.LookupParameter(HiddenStrings.GetString(8650));
                if (!isRoofTaken)
                {
                    // The combined branch without a roof. It has three cases: only a floor is
                    // found, only a beam is found, or both are found and compared by height.
                    if (beamBelow == null && floorBelow == null)
                    {
                        return;
                    }
                    // Only a floor was found, so the same steps as the floor-only branch follow.
                    if (beamBelow == null && floorBelow != null)
                    {
                        if (unconnectedHeight.IsReadOnly)
                        {
                            if (floorBelow.SlabShapeEditor != null && !floorBelow.SlabShapeEditor.IsEnabled)
                            {
                                double floorTopZ = GetFloorExtremePoint(floorBelow, 1).Z;
                                double wallBottomZ = wallBottomPoint.Z;
                                double gap = wallBottomZ - floorTopZ;
                                baseOffset.Set(baseOffset.AsDouble() - gap);
                            }
                            else
                            {
                                CreateNewWall(wall, floorBelow, wallFace, 0, true);
                            }
                        }
                        else if (floorBelow.SlabShapeEditor != null && !floorBelow.SlabShapeEditor.IsEnabled)
                        {
                            double floorTopZ = GetFloorExtremePoint(floorBelow, 1).Z;
                            double wallBottomZ = wallBottomPoint.Z;
                            double gap = wallBottomZ - floorTopZ;
                            baseOffset.Set(baseOffset.AsDouble() - gap);
                            unconnectedHeight.Set(unconnectedHeight.AsDouble() + gap);
                        }
                        else
                        {
                            CreateNewWall(wall, floorBelow, wallFace, 0, false);
                        }
                    }
                    else if (beamBelow != null && floorBelow == null)
                    {
                        if (unconnectedHeight.IsReadOnly)
                        {
                            CreateNewWall(wall, beamBelow, wallFace, 0, true);
                        }
                        else
                        {
                            CreateNewWall(wall, beamBelow, wallFace, 0, false);
                        }
                    }
                    else
                    {
                        // Only the top points found inside the face are compared. The other
                        // points are discarded.
                        FindTopAndBottomPointofElement(floorBelow, wallFace, out var floorTop, out var _, out var _);
                        // Here the floor height comes from FindTopAndBottomPointofElement against
                        // wallFace, not from GetFloorExtremePoint as in the single-floor cases.
                        FindTopAndBottomPointofElement(beamBelow, wallFace, out var beamTop, out var _, out var _);
                        double floorTopZ = floorTop.Z;
                        double beamTopZ = beamTop.Z;
                        double wallBottomZ = wallBottomPoint.Z;
                        double floorGap = wallBottomZ - floorTopZ;
                        double beamGap = wallBottomZ - beamTopZ;
                        if (unconnectedHeight.IsReadOnly)
                        {
                            // A larger gap means that element sits lower, so the element whose
                            // top point is higher wins. With a reference Z of 10, a floor top
                            // point of 8 and a beam top point of 9, the gaps are 2 and 1, so the
                            // beam is used. On a tie the floor is used.
                            if (floorGap > beamGap)
                            {
                                CreateNewWall(wall, beamBelow, wallFace, 0, true);
                            }
                            else if (floorBelow.SlabShapeEditor != null && !floorBelow.SlabShapeEditor.IsEnabled)
                            {
                                // The floor wins and is flat, so only baseOffset moves down by
                                // floorGap.
                                baseOffset.Set(baseOffset.AsDouble() - floorGap);
                            }
                            else
                            {
                                CreateNewWall(wall, floorBelow, wallFace, 0, true);
                            }
                        }
                        else if (floorGap > beamGap)
                        {
                            CreateNewWall(wall, beamBelow, wallFace, 0, false);
                        }
                        else if (floorBelow.SlabShapeEditor != null && !floorBelow.SlabShapeEditor.IsEnabled)
                        {
                            baseOffset.Set(baseOffset.AsDouble() - floorGap);
                            unconnectedHeight.Set(unconnectedHeight.AsDouble() + floorGap);
                        }
                        else
                        {
                            CreateNewWall(wall, floorBelow, wallFace, 0, false);
                        }
                    }
                }
                else
                {
                    // The combined branch with a roof. The beam competes with the roof in the same
                    // way it competes with a floor above, but every outcome is a rebuild.
                    if (beamBelow == null && roofBelow == null)
                    {
                        return;
                    }
                    if (beamBelow == null && roofBelow != null)
                    {
                        if (unconnectedHeight.IsReadOnly)
                        {
                            CreateNewWall(wall, roofBelow, wallFace, 0, true);
                        }
                        else
                        {
                            CreateNewWall(wall, roofBelow, wallFace, 0, false);
                        }
                    }
                    else if (beamBelow != null && roofBelow == null)
                    {
                        if (unconnectedHeight.IsReadOnly)
                        {
                            CreateNewWall(wall, beamBelow, wallFace, 0, true);
                        }
                        else
                        {
                            CreateNewWall(wall, beamBelow, wallFace, 0, false);
                        }
                    }
                    else
                    {
                        FindTopAndBottomPointofElement(roofBelow, wallFace, out var roofTop, out var _, out var _);
                        FindTopAndBottomPointofElement(beamBelow, wallFace, out var beamTop, out var _, out var _);
                        double roofTopZ = roofTop.Z;
                        double beamTopZ = beamTop.Z;
                        double wallBottomZ = wallBottomPoint.Z;
                        double roofGap = wallBottomZ - roofTopZ;
                        double beamGap = wallBottomZ - beamTopZ;
                        if (unconnectedHeight.IsReadOnly)
                        {
                            // As in the floor case, a larger roofGap means the beam is higher, so
                            // the beam is used. On a tie the roof is used.
                            if (roofGap > beamGap)
                            {
                                CreateNewWall(wall, beamBelow, wallFace, 0, true);
                            }
                            else
                            {
                                CreateNewWall(wall, roofBelow, wallFace, 0, true);
                            }
                        }
                        else if (roofGap > beamGap)
                        {
                            CreateNewWall(wall, beamBelow, wallFace, 0, false);
                        }
                        else
                        {
                            CreateNewWall(wall, roofBelow, wallFace, 0, false);
                        }
                    }
                }
            }
            else
            {
                // Neither the floor option nor the beam option is set, so a message is shown and
                // the wall is not touched.
                HYMessageBox.Show(HiddenStrings.GetString(8624));
            }
        }

        /// <summary>
        /// Finds the level nearest to pt.Z and compares its id with the wall's parameter read at
        /// 8674. Only when they differ does it write that level id to the parameter at 8662 and 0
        /// to the parameter at 8580. When they match, nothing is written.
        /// </summary>
        private void SetLevelNearestPoint(Wall onWall, XYZ pt)
        {
            Parameter parameter = onWall.LookupParameter(HiddenStrings.GetString(8674));
            Level level = GetLevelNearest(pt.Z);
            if (!(parameter.AsElementId() == level.Id))
            {
                onWall.LookupParameter(HiddenStrings.GetString(8662)).Set(level.Id);
                onWall.LookupParameter(HiddenStrings.GetString(8580)).Set(0);
            }
        }

        /// <summary>
        /// Rebuilds the wall from a profile fitted to the element's edge, copying its type, level,
        /// orientation, instance properties and hosted elements, then deletes the original. topOrBase 0
        /// adds the extension measured by the profile builder, and topOrBase 1 keeps the original value
        /// of the same parameter. Returns the new wall; on failure its changes are rolled back and
        /// the error goes on to the caller.
        /// </summary>
        private Wall CreateNewWall(Wall wall, Element element, PlanarFace wallFace, int topOrBase, bool isTopChanged)
        {
            // SubTransaction needs a transaction already open on document, so this must run inside
            // the caller's transaction.
            SubTransaction subTransaction = new SubTransaction(document);
            subTransaction.Start();
            try
            {
                // The parameter is cleared before the type, level and orientation are read, so the
                // profile is built from the wall after that change.
                if (isTopChanged)
                {
                    wall.LookupParameter(HiddenStrings.GetString(8662)).Set(ElementId.InvalidElementId);
                }
                ElementId typeId = wall.WallType.Id;
                ElementId levelId = wall.LevelId;
                XYZ orientation = wall.Orientation;
                double extendValue = 0.0;
                // GetWallAlignsLines returns the profile curves and, through extendValue, an
                // amount that is later added to the new wall's base offset.
                List<Curve> profile = GetWallAlignsLines(element, wallFace, wall, topOrBase, levelId, out extendValue);
                // The profile overload creates a non-structural wall whose normal is the old
                // wall's orientation. If the curves do not form a valid closed profile,
                // Wall.Create throws and the catch block runs.
                Wall newWall = Wall.Create(document, profile, typeId, levelId, false, orientation);
                // Regenerating first means the new wall's parameter values reflect its created
                // geometry before they are read below.
                document.Regenerate();
                if (topOrBase == 0)
                {
                    Parameter baseOffset = newWall.LookupParameter(HiddenStrings.GetString(8650));
                    // With a base offset of 0 on the new wall and extendValue -1.5, the offset
                    // becomes -1.5.
                    baseOffset.Set(baseOffset.AsDouble() + extendValue);
                }
                if (topOrBase == 1)
                {
                    Parameter newBaseOffset = newWall.LookupParameter(HiddenStrings.GetString(8650));
                    Parameter oldBaseOffset = wall.LookupParameter(HiddenStrings.GetString(8650));
                    // The values are compared exactly, and the new value is written only when the
                    // two differ.
                    if (oldBaseOffset.AsDouble() != newBaseOffset.AsDouble())
                    {
                        newBaseOffset.Set(oldBaseOffset.AsDouble());
                    }
                }
                // Hosted elements are copied while the old wall still exists, because they are
                // read from it. The deletion below comes after this copy.
                CopyHostedElements(wall, newWall);
                var elementInstanceProperties = GetElementInstanceProperties(wall);
                AddPropertyToElement(newWall, elementInstanceProperties);
                document.Regenerate();
                document.Delete(wall.Id);
                // curTargetWall points to the rebuilt wall, so any later step works on the wall
                // that still exists.
                curTargetWall = newWall;
                subTransaction.Commit();
                return newWall;
            }
            catch (Exception)
            {
                // On any exception the wall is recorded in the failure list. The sub-transaction
                // is rolled back, so no change made before the failure stays in the model, and the
                // error goes on so that the wall's own transaction is rolled back too.
                wallsToRetry.Add(wall);
                if (subTransaction.HasStarted())
                {
                    subTransaction.RollBack();
                }
                throw;
            }
        }

        /// <summary>
        /// Every non-type element in the document is scanned, and only openings and family
        /// instances whose Host id matches wall are copied onto newWall. Each copy runs in its own
        /// sub-transaction. Hosts are compared by IntegerValue.
        /// </summary>
        private void CopyHostedElements(Wall wall, Wall newWall)
        {
            foreach (Element item in Enumerable.ToList(new FilteredElementCollector(document).WhereElementIsNotElementType().ToElements()))
            {
                if (item is Opening)
                {
                    Opening opening = item as Opening;
                    var openingProperties = GetElementInstanceProperties(opening);
                    // An opening with no host, or with another host, is skipped.
                    if (opening.Host == null || opening.Host.Id.IntegerValue != wall.Id.IntegerValue)
                    {
                        continue;
                    }
                    using SubTransaction subTransaction = new SubTransaction(document);
                    subTransaction.Start();
                    // The opening is re-created from the two corners of the original boundary
                    // rectangle, so it keeps the same position and size on the new wall. If that
                    // fails, leaving the block disposes the sub-transaction, which rolls it back.
                    Opening newOpening = document.Create.NewOpening(newWall, opening.BoundaryRect[0], opening.BoundaryRect[1]);
                    subTransaction.Commit();
                    // For openings the properties are applied after the sub-transaction commits,
                    // while for family instances they are applied before the commit.
                    AddPropertyToElement(newOpening, openingProperties);
                }
                else
                {
                    if (!(item is FamilyInstance))
                    {
                        continue;
                    }
                    FamilyInstance instance = item as FamilyInstance;
                    var instanceProperties = GetElementInstanceProperties(instance);
                    if (instance.Host != null && instance.Host.Id.IntegerValue == wall.Id.IntegerValue)
                    {
                        XYZ handOrientation = instance.HandOrientation;
                        XYZ facingOrientation = instance.FacingOrientation;
                        using SubTransaction subTransaction = new SubTransaction(document);
                        subTransaction.Start();
                        XYZ point = (instance.Location as LocationPoint).Point;
                        // The copy uses the original's location point and symbol, hosted on
                        // newWall and created as non-structural.
                        FamilyInstance newInstance = document.Create.NewFamilyInstance(point, instance.Symbol, newWall, StructuralType.NonStructural);
                        // Placement on the new host can give a different hand or facing direction.
                        // Each direction is flipped back when it differs from the original by more
                        // than 1E-06, for example a copy facing (0,-1,0) where the original faced
                        // (0,1,0).
                        if (!newInstance.HandOrientation.IsAlmostEqualTo(handOrientation, 1E-06))
                        {
                            newInstance.flipHand();
                        }
                        if (!newInstance.FacingOrientation.IsAlmostEqualTo(facingOrientation, 1E-06))
                        {
                            newInstance.flipFacing();
                        }
                        AddPropertyToElement(newInstance, instanceProperties);
                        subTransaction.Commit();
                    }
                }
            }
        }

        /// <summary>
        /// Returns the ids of openings and family instances whose Host has the same IntegerValue id
        /// as wall, using the same host test as CopyHostedElements. The list is empty when nothing
        /// is hosted.
        /// </summary>
        private List<ElementId> GetHostedElementIds(Wall wall)
        {
            List<ElementId> ids = new List<ElementId>();
            foreach (Element item in Enumerable.ToList(new FilteredElementCollector(document).WhereElementIsNotElementType().ToElements()))
            {
                if (item is Opening)
                {
                    Opening opening = item as Opening;
                    if (opening.Host != null && opening.Host.Id.IntegerValue == wall.Id.IntegerValue)
                    {
                        ids.Add(opening.Id);
                    }
                }
                else if (item is FamilyInstance)
                {
                    FamilyInstance instance = item as FamilyInstance;
                    if (instance.Host != null && instance.Host.Id.IntegerValue == wall.Id.IntegerValue)
                    {
                        ids.Add(instance.Id);
                    }
                }
            }
            return ids;
        }

        /// <summary>
        /// Builds a rectangle of width width centred on the segment between the two stored
        /// points. The offset direction is the horizontal perpendicular given by the cross product
        /// with Z. The rectangle is then moved vertically to the upper or lower reference height.
        /// Each output loop is replaced only when its option is set and is otherwise left as passed
        /// in.
        /// </summary>
        private void GetWallProfileCurveLoops(ref IList<CurveLoop> topLoops, ref IList<CurveLoop> baseLoops)
        {
            // The horizontal offset is wallDirection crossed with Z. A wallDirection of (1,0,0)
            // gives (0,-1,0), so with width 0.6 and pointStart (0,0,5) the two start corners are
            // (0,-0.3,5) and (0,0.3,5).
            XYZ offset = wallDirection.CrossProduct(XYZ.BasisZ);
            double startZ = pointStart.Z;
            XYZ startCorner1 = pointStart + offset * (width / 2.0);
            XYZ startCorner2 = pointStart - offset * (width / 2.0);
            XYZ endCorner1 = pointEnd + offset * (width / 2.0);
            XYZ endCorner2 = pointEnd - offset * (width / 2.0);
            // The four sides are appended in this order so that each one starts where the previous
            // one ends. CurveLoop needs this to form a closed loop.
            Line side1 = Line.CreateBound(startCorner1, endCorner1);
            Line endSide = Line.CreateBound(endCorner1, endCorner2);
            Line side2 = Line.CreateBound(endCorner2, startCorner2);
            Line startSide = Line.CreateBound(startCorner2, startCorner1);
            if (m_chkAlignsUp)
            {
                // The amount passed is wallTopPoint.Z minus pointStart.Z. With pointStart.Z 5 and
                // wallTopPoint.Z 12, the amount is 7.
                Line topSide1 = HYRGeometry.CurveUtility.CurveUtility.TransformCurveAtZAixs(side1, wallTopPoint.Z - startZ, false) as Line;
                Line topEndSide = HYRGeometry.CurveUtility.CurveUtility.TransformCurveAtZAixs(endSide, wallTopPoint.Z - startZ, false) as Line;
                Line topSide2 = HYRGeometry.CurveUtility.CurveUtility.TransformCurveAtZAixs(side2, wallTopPoint.Z - startZ, false) as Line;
                Line topStartSide = HYRGeometry.CurveUtility.CurveUtility.TransformCurveAtZAixs(startSide, wallTopPoint.Z - startZ, false) as Line;
                List<CurveLoop> topLoopList = new List<CurveLoop>();
                CurveLoop topLoop = new CurveLoop();
                topLoop.Append(topSide1);
                topLoop.Append(topEndSide);
                topLoop.Append(topSide2);
                topLoop.Append(topStartSide);
                topLoopList.Add(topLoop);
                topLoops = topLoopList;
            }
            if (m_chkAlignsDown)
            {
                // The same construction as the top loop, but the amount is measured to
                // wallBottomPoint.Z. With pointStart.Z 5 and a bottom Z of 0, the amount is -5.
                Line baseSide1 = HYRGeometry.CurveUtility.CurveUtility.TransformCurveAtZAixs(side1, wallBottomPoint.Z - startZ, false) as Line;
                Line baseEndSide = HYRGeometry.CurveUtility.CurveUtility.TransformCurveAtZAixs(endSide, wallBottomPoint.Z - startZ, false) as Line;
                Line baseSide2 = HYRGeometry.CurveUtility.CurveUtility.TransformCurveAtZAixs(side2, wallBottomPoint.Z - startZ, false) as Line;
                Line baseStartSide = HYRGeometry.CurveUtility.CurveUtility.TransformCurveAtZAixs(startSide, wallBottomPoint.Z - startZ, false) as Line;
                List<CurveLoop> baseLoopList = new List<CurveLoop>();
                CurveLoop baseLoop = new CurveLoop();
                baseLoop.Append(baseSide1);
                baseLoop.Append(baseEndSide);
                baseLoop.Append(baseSide2);
                baseLoop.Append(baseStartSide);
                baseLoopList.Add(baseLoop);
                baseLoops = baseLoopList;
            }
        }

        /// <summary>
        /// Takes the largest planar face of the solid and lowers both stored endpoints to the
        /// face's lowest vertex when that vertex lies below both of them. It then builds a slab one
        /// wall-width deep behind the endpoints and returns that slab's face whose normal matches
        /// the original face. Any topOrBase other than 0 or 1 returns null.
        /// </summary>
        private PlanarFace GetNormalPlanarFace(Wall wall, Solid geomSolid, int topOrBase)
        {
            // The largest planar face found here is dereferenced below after the vertex scan. Its
            // normal is the one the matching prism face must have.
            PlanarFace planarFace = GetLargestPlanarFace(geomSolid);
            List<XYZ> facePoints = new List<XYZ>();
            if (planarFace != null)
            {
                foreach (object edgeLoop in planarFace.EdgeLoops)
                {
                    foreach (Edge item in (EdgeArray)edgeLoop)
                    {
                        facePoints.Add(item.AsCurve().GetEndPoint(0));
                        facePoints.Add(item.AsCurve().GetEndPoint(1));
                    }
                }
            }
            XYZ lowestPoint = null;
            foreach (XYZ point in facePoints)
            {
                // The first point kept must lie below both endpoints. After that, any lower point
                // replaces it. With endpoints at Z 5 and 6 and vertices at Z 7, 4 and 2, the point
                // at 7 is skipped, the point at 4 is kept, and the point at 2 replaces it.
                if (lowestPoint == null && HYRGeometry.Geometry.LessThan(point.Z, pointStart.Z) && HYRGeometry.Geometry.LessThan(point.Z, pointEnd.Z))
                {
                    lowestPoint = point;
                }
                else if (lowestPoint != null && HYRGeometry.Geometry.LessThan(point.Z, lowestPoint.Z))
                {
                    lowestPoint = point;
                }
            }
            if (lowestPoint != null)
            {
                // Subtracting the difference sets each endpoint's Z exactly to lowestPoint.Z and
                // keeps X and Y. These are the shared fields, so later readers see the lowered
                // values.
                pointStart -= XYZ.BasisZ * (pointStart.Z - lowestPoint.Z);
                pointEnd -= XYZ.BasisZ * (pointEnd.Z - lowestPoint.Z);
            }
            // The back corners lie half of wall.Width behind the endpoints, against the face
            // normal. A width of 0.4 moves them 0.2.
            XYZ startBack = pointStart - planarFace.FaceNormal * wall.Width / 2.0;
            XYZ endBack = pointEnd - planarFace.FaceNormal * wall.Width / 2.0;
            if (topOrBase == 1)
            {
                List<CurveLoop> loops = new List<CurveLoop>();
                CurveLoop loop = new CurveLoop();
                loop.Append(Line.CreateBound(pointStart, pointEnd));
                loop.Append(Line.CreateBound(pointEnd, endBack));
                loop.Append(Line.CreateBound(endBack, startBack));
                loop.Append(Line.CreateBound(startBack, pointStart));
                loops.Add(loop);
                // For topOrBase 1 the rectangle is extruded upward 30000 from the endpoints' height.
                Solid prism = GeometryCreationUtilities.CreateExtrusionGeometry(loops, new XYZ(0.0, 0.0, 1.0), 30000.0);
                foreach (object face in prism.Faces)
                {
                    PlanarFace prismFace = face as PlanarFace;
                    // The first prism face whose normal matches within 1E-06 replaces the result.
                    // If none matches, the largest face of the input solid is returned unchanged.
                    if (prismFace.FaceNormal.IsAlmostEqualTo(planarFace.FaceNormal, 1E-06))
                    {
                        planarFace = prismFace;
                        break;
                    }
                }
            }
            else if (topOrBase == 0)
            {
                List<CurveLoop> loops = new List<CurveLoop>();
                CurveLoop loop = new CurveLoop();
                // For topOrBase 0 the rectangle starts 30000 above the endpoints and is extruded down
                // 60000, so it spans 30000 above and 30000 below them.
                loop.Append(Line.CreateBound(new XYZ(pointStart.X, pointStart.Y, pointStart.Z + 30000.0), new XYZ(pointEnd.X, pointEnd.Y, pointEnd.Z + 30000.0)));
                loop.Append(Line.CreateBound(new XYZ(pointEnd.X, pointEnd.Y, pointEnd.Z + 30000.0), new XYZ(endBack.X, endBack.Y, endBack.Z + 30000.0)));
                loop.Append(Line.CreateBound(new XYZ(endBack.X, endBack.Y, endBack.Z + 30000.0), new XYZ(startBack.X, startBack.Y, startBack.Z + 30000.0)));
                loop.Append(Line.CreateBound(new XYZ(startBack.X, startBack.Y, startBack.Z + 30000.0), new XYZ(pointStart.X, pointStart.Y, pointStart.Z + 30000.0)));
                loops.Add(loop);
                // The 60000 height takes the prism from 30000 above the endpoints down to 30000
                // below them.
                Solid prism = GeometryCreationUtilities.CreateExtrusionGeometry(loops, new XYZ(0.0, 0.0, -1.0), 60000.0);
                foreach (object face in prism.Faces)
                {
                    PlanarFace prismFace = face as PlanarFace;
                    if (prismFace.FaceNormal.IsAlmostEqualTo(planarFace.FaceNormal, 1E-06))
                    {
                        planarFace = prismFace;
                        break;
                    }
                }
            }
            else
            {
                planarFace = null;
            }
            return planarFace;
        }

        /// <summary>
        /// Returns the planar face of the solid with the largest area, or null when the solid has
        /// no planar face. Non-planar faces are skipped.
        /// </summary>
        private PlanarFace GetLargestPlanarFace(Solid geomSolid)
        {
            PlanarFace result = null;
            foreach (object face in geomSolid.Faces)
            {
                if (face is PlanarFace)
                {
                    PlanarFace planarFace = face as PlanarFace;
                    if (result == null)
                    {
                        result = planarFace;
                    }
                    else if (HYRGeometry.Geometry.GreaterThan(planarFace.Area, result.Area))
                    {
                        result = planarFace;
                    }
                }
            }
            return result;
        }
    }
}
