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
        private void AlignBaseToNearestBelow(Wall w, Wall o)
        {
            // The search solid is pushed 300000 internal units straight down, so every floor, beam
            // or footprint roof anywhere below the outline is collected, not just the nearest one.
            Solid solid = GeometryCreationUtilities.CreateExtrusionGeometry(downwardProbeLoops, new XYZ(0.0, 0.0, -1.0), 300000.0);
            List<Floor> floorList = new List<Floor>();
            List<FamilyInstance> familyInstanceList = new List<FamilyInstance>();
            List<FootPrintRoof> footPrintRoofList = new List<FootPrintRoof>();
            GetElementsInSolid(solid, out floorList, out familyInstanceList, out footPrintRoofList);
            PlanarFace planarFace2 = null;
            if (o == null)
            {
                planarFace2 = GetNormalPlanarFace(w, solid, 0);
            }
            else
            {
                planarFace2 = GetNormalPlanarFace(o, solid, 0);
                // When a second wall is given, its face is used and it takes the place of w for
                // the rest of the method, so every offset change or rebuild below acts on o and
                // the first wall is left untouched.
                w = o;
            }
            // Of the elements below the wall base, the highest (the nearest) is taken.
            Floor floor2 = FindHighestFloor(floorList, planarFace2);
            FamilyInstance famliyinstance = FindHighestBeam(familyInstanceList, planarFace2);
            FootPrintRoof footPrintRoof2 = FindHighestRoof(footPrintRoofList, planarFace2);
            // When this is true, the footprint roof is taken as the element to align to, and the
            // floor found above is ignored in both floor branches.
            bool flag = IsRoofOverSlab(floor2, footPrintRoof2, planarFace2);
            if (m_chkAlignsFloor && !m_chkAlignsBeam)
            {
                Parameter parameter = ((Element)w).LookupParameter(HiddenStrings.GetString(8566));
                Parameter parameter1 = ((Element)w).LookupParameter(HiddenStrings.GetString(8650));
                if (!flag)
                {
                    if (floor2 == null)
                    {
                        return;
                    }
                    // A read-only first parameter means only the second parameter can absorb the
                    // height change. Otherwise both are shifted by the same amount in opposite
                    // directions.
                    if (((APIObject)parameter).IsReadOnly)
                    {
                        // A slab whose shape editor is not enabled is treated as flat, so shifting
                        // the offsets is enough. A shape-edited slab needs a wall rebuilt with a
                        // fitted profile.
                        if (floor2.SlabShapeEditor != null && !floor2.SlabShapeEditor.IsEnabled)
                        {
                            double num9 = GetFloorExtremePoint(floor2, 1).Z;
                            double z9 = wallBottomPoint.Z;
                            // The gap is the reference Z minus the slab height. For example, a
                            // reference Z of 10.0 and a slab at 9.0 give 1.0, and the second
                            // parameter is lowered by 1.0.
                            double num10 = z9 - num9;
                            parameter1.Set(parameter1.AsDouble() - num10);
                        }
                        else
                        {
                            CreateNewWall(w, floor2, planarFace2, 0, true);
                        }
                    }
                    else if (floor2.SlabShapeEditor != null && !floor2.SlabShapeEditor.IsEnabled)
                    {
                        double num11 = GetFloorExtremePoint(floor2, 1).Z;
                        double z10 = wallBottomPoint.Z;
                        double num12 = z10 - num11;
                        parameter1.Set(parameter1.AsDouble() - num12);
                        // The first parameter rises by the same amount the second falls. With a
                        // gap of 1.0, an offset pair of 0.0 and 3.0 becomes 1.0 and 2.0.
                        parameter.Set(parameter.AsDouble() + num12);
                    }
                    else
                    {
                        CreateNewWall(w, floor2, planarFace2, 0, false);
                    }
                }
                else if (((APIObject)parameter).IsReadOnly)
                {
                    CreateNewWall(w, footPrintRoof2, planarFace2, 0, true);
                }
                else
                {
                    CreateNewWall(w, footPrintRoof2, planarFace2, 0, false);
                }
            }
            else if (!m_chkAlignsFloor && m_chkAlignsBeam)
            {
                Parameter parameter = ((Element)w).LookupParameter(HiddenStrings.GetString(8566));
                // Beam-only mode does nothing when no family instance lies under the face.
                if (famliyinstance == null)
                {
                    return;
                }
                if (((APIObject)parameter).IsReadOnly)
                {
                    CreateNewWall(w, famliyinstance, planarFace2, 0, true);
                }
                else
                {
                    CreateNewWall(w, famliyinstance, planarFace2, 0, false);
                }
            }
            else if (m_chkAlignsFloor && m_chkAlignsBeam)
            {
                Parameter parameter2 = ((Element)w).LookupParameter(HiddenStrings.GetString(8566));
                Parameter parameter3 = ((Element)w).LookupParameter(HiddenStrings.GetString(8650));
                if (!flag)
                {
                    if (famliyinstance == null && floor2 == null)
                    {
                        return;
                    }
                    if (famliyinstance == null && floor2 != null)
                    {
                        if (((APIObject)parameter2).IsReadOnly)
                        {
                            if (floor2.SlabShapeEditor != null && !floor2.SlabShapeEditor.IsEnabled)
                            {
                                double num = GetFloorExtremePoint(floor2, 1).Z;
                                double z = wallBottomPoint.Z;
                                double num2 = z - num;
                                parameter3.Set(parameter3.AsDouble() - num2);
                            }
                            else
                            {
                                CreateNewWall(w, floor2, planarFace2, 0, true);
                            }
                        }
                        else if (floor2.SlabShapeEditor != null && !floor2.SlabShapeEditor.IsEnabled)
                        {
                            double num3 = GetFloorExtremePoint(floor2, 1).Z;
                            double z2 = wallBottomPoint.Z;
                            double num4 = z2 - num3;
                            parameter3.Set(parameter3.AsDouble() - num4);
                            parameter2.Set(parameter2.AsDouble() + num4);
                        }
                        else
                        {
                            CreateNewWall(w, floor2, planarFace2, 0, false);
                        }
                    }
                    else if (famliyinstance != null && floor2 == null)
                    {
                        if (((APIObject)parameter2).IsReadOnly)
                        {
                            CreateNewWall(w, famliyinstance, planarFace2, 0, true);
                        }
                        else
                        {
                            CreateNewWall(w, famliyinstance, planarFace2, 0, false);
                        }
                    }
                    else
                    {
                        // Only the lowest points found inside the face are compared. The highest
                        // points are discarded.
                        FindTopAndBottomPointofElement(floor2, planarFace2, out var lowestPoint, out var _, out var _);
                        FindTopAndBottomPointofElement(famliyinstance, planarFace2, out var lowestPoint2, out var _, out var _);
                        double z3 = lowestPoint.Z;
                        double z4 = lowestPoint2.Z;
                        double z5 = wallBottomPoint.Z;
                        double num5 = z5 - z3;
                        double num6 = z5 - z4;
                        if (((APIObject)parameter2).IsReadOnly)
                        {
                            // A larger gap means that element sits lower, so the element whose
                            // lowest point is higher wins. With a reference Z of 10, a floor low
                            // point of 8 and a beam low point of 9, the gaps are 2 and 1, so the
                            // beam is used. On a tie the floor is used.
                            if (num5 > num6)
                            {
                                CreateNewWall(w, famliyinstance, planarFace2, 0, true);
                            }
                            else if (floor2.SlabShapeEditor != null && !floor2.SlabShapeEditor.IsEnabled)
                            {
                                // Only the gap to the floor is applied here, because this branch
                                // runs only when the floor won the comparison.
                                parameter3.Set(parameter3.AsDouble() - num5);
                            }
                            else
                            {
                                CreateNewWall(w, floor2, planarFace2, 0, true);
                            }
                        }
                        else if (num5 > num6)
                        {
                            CreateNewWall(w, famliyinstance, planarFace2, 0, false);
                        }
                        else if (floor2.SlabShapeEditor != null && !floor2.SlabShapeEditor.IsEnabled)
                        {
                            parameter3.Set(parameter3.AsDouble() - num5);
                            parameter2.Set(parameter2.AsDouble() + num5);
                        }
                        else
                        {
                            CreateNewWall(w, floor2, planarFace2, 0, false);
                        }
                    }
                }
                else
                {
                    // The roof branch mirrors the floor branch without the flat-slab shortcut: a
                    // roof is always handled by rebuilding the wall.
                    if (famliyinstance == null && footPrintRoof2 == null)
                    {
                        return;
                    }
                    if (famliyinstance == null && footPrintRoof2 != null)
                    {
                        if (((APIObject)parameter2).IsReadOnly)
                        {
                            CreateNewWall(w, footPrintRoof2, planarFace2, 0, true);
                        }
                        else
                        {
                            CreateNewWall(w, footPrintRoof2, planarFace2, 0, false);
                        }
                    }
                    else if (famliyinstance != null && footPrintRoof2 == null)
                    {
                        if (((APIObject)parameter2).IsReadOnly)
                        {
                            CreateNewWall(w, famliyinstance, planarFace2, 0, true);
                        }
                        else
                        {
                            CreateNewWall(w, famliyinstance, planarFace2, 0, false);
                        }
                    }
                    else
                    {
                        FindTopAndBottomPointofElement(footPrintRoof2, planarFace2, out var lowestPoint3, out var _, out var _);
                        FindTopAndBottomPointofElement(famliyinstance, planarFace2, out var lowestPoint4, out var _, out var _);
                        double z6 = lowestPoint3.Z;
                        double z7 = lowestPoint4.Z;
                        double z8 = wallBottomPoint.Z;
                        double num7 = z8 - z6;
                        double num8 = z8 - z7;
                        if (((APIObject)parameter2).IsReadOnly)
                        {
                            // The comparison works as in the floor case. The higher element wins,
                            // and on a tie the roof is used.
                            if (num7 > num8)
                            {
                                CreateNewWall(w, famliyinstance, planarFace2, 0, true);
                            }
                            else
                            {
                                CreateNewWall(w, footPrintRoof2, planarFace2, 0, true);
                            }
                        }
                        else if (num7 > num8)
                        {
                            CreateNewWall(w, famliyinstance, planarFace2, 0, false);
                        }
                        else
                        {
                            CreateNewWall(w, footPrintRoof2, planarFace2, 0, false);
                        }
                    }
                }
            }
            else
            {
                // When neither floor nor beam alignment is selected, only a message is shown and
                // the model is not changed.
                HYMessageBox.Show(HiddenStrings.GetString(8624));
            }
        }

        /// <summary>
        /// The wall's level is changed only when the level found at pt's height differs from the
        /// current one. When it changes, the associated offset is reset to 0 so the wall does not
        /// keep an offset measured from the old level.
        /// </summary>
        private void SetLevelNearestPoint(Wall onWall, XYZ pt)
        {
            Parameter parameter = ((Element)onWall).LookupParameter(HiddenStrings.GetString(8674));
            Level level = GetLevelNearest(pt.Z);
            if (!(parameter.AsElementId() == ((Element)level).Id))
            {
                ((Element)onWall).LookupParameter(HiddenStrings.GetString(8662)).Set(((Element)level).Id);
                ((Element)onWall).LookupParameter(HiddenStrings.GetString(8580)).Set(0);
            }
        }

        /// <summary>
        /// Rebuilds the wall from a profile fitted to the slab's edge, copying its type, level,
        /// orientation, instance properties and hosted elements, then deletes the original. cID 0
        /// adds the extension measured by the profile builder, and cID 1 keeps the original value
        /// of the same parameter. Returns the new wall; on failure its changes are rolled back and
        /// the error goes on to the caller.
        /// </summary>
        private Wall CreateNewWall(Wall wall, Element slab, PlanarFace topFace, int cID, bool isTopChanged)
        {
            SubTransaction subTransaction = new SubTransaction(document);
            subTransaction.Start();
            try
            {
                // When isTopChanged is set, the original wall's parameter is cleared to
                // InvalidElementId before its data is read for the new wall.
                if (isTopChanged)
                {
                    ((Element)wall).LookupParameter(HiddenStrings.GetString(8662)).Set(ElementId.InvalidElementId);
                }
                ElementId typeId = ((Element)wall.WallType).Id;
                ElementId levelId = ((Element)wall).LevelId;
                XYZ orientation = wall.Orientation;
                double extendValue = 0.0;
                List<Curve> curvelist = GetWallAlignsLines(slab, topFace, wall, cID, levelId, out extendValue);
                Wall val = Wall.Create(document, curvelist, typeId, levelId, false, orientation);
                // Regeneration is required before the new wall's parameters are read and adjusted.
                document.Regenerate();
                if (cID == 0)
                {
                    Parameter parameter = ((Element)val).LookupParameter(HiddenStrings.GetString(8650));
                    parameter.Set(parameter.AsDouble() + extendValue);
                }
                if (cID == 1)
                {
                    Parameter val2 = ((Element)val).LookupParameter(HiddenStrings.GetString(8650));
                    Parameter val3 = ((Element)wall).LookupParameter(HiddenStrings.GetString(8650));
                    if (val3.AsDouble() != val2.AsDouble())
                    {
                        val2.Set(val3.AsDouble());
                    }
                }
                // Hosted elements must be re-created before the original is deleted, because they
                // are found through their Host link to the old wall, and deleting it would remove
                // them.
                CopyHostedElements(wall, val);
                var elementInstanceProperties = GetElementInstanceProperties(wall);
                AddPropertyToElement(val, elementInstanceProperties);
                document.Regenerate();
                // The original is deleted only after the new wall carries all copied data. Every
                // later reference to the old wall's Id becomes invalid.
                document.Delete(((Element)wall).Id);
                curTargetWall = val;
                subTransaction.Commit();
                return val;
            }
            catch (Exception)
            {
                // On any exception the wall is recorded in the failure list. The sub-transaction
                // is rolled back, so no change made before the failure stays in the model, and the
                // error goes on so that the wall's own transaction is rolled back too.
                wallsToRetry.Add((Element)wall);
                if (subTransaction.HasStarted())
                {
                    subTransaction.RollBack();
                }
                throw;
            }
        }

        /// <summary>
        /// Copies every opening and family instance hosted by the old wall onto the new wall,
        /// together with its instance properties.
        /// </summary>
        private void CopyHostedElements(Wall wall, Wall newWall)
        {
            // The list is materialised up front because new openings and instances are added to
            // the document inside the loop. Every call scans all non-type elements in the model.
            foreach (Element item in Enumerable.ToList((IEnumerable<Element>)new FilteredElementCollector(document).WhereElementIsNotElementType().ToElements()))
            {
                if (item is Opening)
                {
                    Opening val2 = item as Opening;
                    var elementInstanceProperties = GetElementInstanceProperties(val2);
                    // Hosts are compared by integer Id, and unhosted openings are skipped.
                    if ((object)val2.Host == null || val2.Host.Id.IntegerValue != ((Element)wall).Id.IntegerValue)
                    {
                        continue;
                    }
                    using SubTransaction val3 = new SubTransaction(document);
                    val3.Start();
                    // The opening is re-created from the two corners of the original boundary
                    // rectangle, so it keeps the same position and size on the new wall. If that
                    // fails, leaving the block disposes the sub-transaction, which rolls it back.
                    Opening val4 = document.Create.NewOpening(newWall, val2.BoundaryRect[0], val2.BoundaryRect[1]);
                    val3.Commit();
                    AddPropertyToElement(val4, elementInstanceProperties);
                }
                else
                {
                    if (!(item is FamilyInstance))
                    {
                        continue;
                    }
                    FamilyInstance val5 = item as FamilyInstance;
                    var elementInstanceProperties2 = GetElementInstanceProperties(val5);
                    if (val5.Host != null && val5.Host.Id.IntegerValue == ((Element)wall).Id.IntegerValue)
                    {
                        XYZ handOrientation = val5.HandOrientation;
                        XYZ facingOrientation = val5.FacingOrientation;
                        using SubTransaction val6 = new SubTransaction(document);
                        val6.Start();
                        XYZ point = (((Element)val5).Location as LocationPoint).Point;
                        // A newly placed instance can come out facing either way, so its hand and
                        // facing directions are compared with the original's within 1e-6 and
                        // flipped to match.
                        FamilyInstance val7 = document.Create.NewFamilyInstance(point, val5.Symbol, (Element)newWall, StructuralType.NonStructural);
                        if (!val7.HandOrientation.IsAlmostEqualTo(handOrientation, 1E-06))
                        {
                            val7.flipHand();
                        }
                        if (!val7.FacingOrientation.IsAlmostEqualTo(facingOrientation, 1E-06))
                        {
                            val7.flipFacing();
                        }
                        AddPropertyToElement(val7, elementInstanceProperties2);
                        val6.Commit();
                    }
                }
            }
        }

        /// <summary>
        /// Returns the Ids of every opening and family instance whose host is this wall. The list
        /// is empty when nothing is hosted.
        /// </summary>
        private List<ElementId> GetHostedElementIds(Wall wall)
        {
            List<ElementId> list = new List<ElementId>();
            foreach (Element item in Enumerable.ToList((IEnumerable<Element>)new FilteredElementCollector(document).WhereElementIsNotElementType().ToElements()))
            {
                if (item is Opening)
                {
                    Opening val2 = item as Opening;
                    if ((object)val2.Host != null && val2.Host.Id.IntegerValue == ((Element)wall).Id.IntegerValue)
                    {
                        list.Add(((Element)val2).Id);
                    }
                }
                else if (item is FamilyInstance)
                {
                    FamilyInstance val3 = item as FamilyInstance;
                    if ((object)val3.Host != null && val3.Host.Id.IntegerValue == ((Element)wall).Id.IntegerValue)
                    {
                        list.Add(((Element)val3).Id);
                    }
                }
            }
            return list;
        }

        /// <summary>
        /// Builds a rectangle of width width centred on the segment between the two stored
        /// points. The offset direction is the horizontal perpendicular given by the cross product
        /// with Z. The rectangle is then moved vertically to the upper or lower reference height.
        /// Each output loop is replaced only when its option is set and is otherwise left as passed
        /// in.
        /// </summary>
        private void GetWallProfileCurveLoops(ref IList<CurveLoop> loops0, ref IList<CurveLoop> loops2)
        {
            XYZ val = wallDirection.CrossProduct(XYZ.BasisZ);
            double z = pointStart.Z;
            XYZ val2 = pointStart + val * (width / 2.0);
            XYZ val3 = pointStart - val * (width / 2.0);
            XYZ val4 = pointEnd + val * (width / 2.0);
            XYZ val5 = pointEnd - val * (width / 2.0);
            Line val6 = Line.CreateBound(val2, val4);
            Line val7 = Line.CreateBound(val4, val5);
            Line val8 = Line.CreateBound(val5, val3);
            Line val9 = Line.CreateBound(val3, val2);
            if (m_chkAlignsUp)
            {
                // The vertical move is the target Z minus the start point's Z. For example, a
                // start at 3.0 and a target of 10.0 lift the rectangle by 7.0.
                Line val10 = HYRGeometry.CurveUtility.CurveUtility.TransformCurveAtZAixs(val6, wallTopPoint.Z - z, false) as Line;
                Line val11 = HYRGeometry.CurveUtility.CurveUtility.TransformCurveAtZAixs(val7, wallTopPoint.Z - z, false) as Line;
                Line val12 = HYRGeometry.CurveUtility.CurveUtility.TransformCurveAtZAixs(val8, wallTopPoint.Z - z, false) as Line;
                Line val13 = HYRGeometry.CurveUtility.CurveUtility.TransformCurveAtZAixs(val9, wallTopPoint.Z - z, false) as Line;
                List<CurveLoop> list = new List<CurveLoop>();
                CurveLoop val14 = new CurveLoop();
                val14.Append(val10);
                val14.Append(val11);
                val14.Append(val12);
                val14.Append(val13);
                list.Add(val14);
                loops0 = list;
            }
            if (m_chkAlignsDown)
            {
                Line val15 = HYRGeometry.CurveUtility.CurveUtility.TransformCurveAtZAixs(val6, wallBottomPoint.Z - z, false) as Line;
                Line val16 = HYRGeometry.CurveUtility.CurveUtility.TransformCurveAtZAixs(val7, wallBottomPoint.Z - z, false) as Line;
                Line val17 = HYRGeometry.CurveUtility.CurveUtility.TransformCurveAtZAixs(val8, wallBottomPoint.Z - z, false) as Line;
                Line val18 = HYRGeometry.CurveUtility.CurveUtility.TransformCurveAtZAixs(val9, wallBottomPoint.Z - z, false) as Line;
                List<CurveLoop> list2 = new List<CurveLoop>();
                CurveLoop val19 = new CurveLoop();
                val19.Append(val15);
                val19.Append(val16);
                val19.Append(val17);
                val19.Append(val18);
                list2.Add(val19);
                loops2 = list2;
            }
        }

        /// <summary>
        /// Takes the largest planar face of the solid and lowers both stored endpoints to the
        /// face's lowest vertex when that vertex lies below both of them. It then builds a slab one
        /// wall-width deep behind the endpoints and returns that slab's face whose normal matches
        /// the original face. Any cID other than 0 or 1 returns null.
        /// </summary>
        private PlanarFace GetNormalPlanarFace(Wall wall, Solid geomSolid, int cID)
        {
            PlanarFace planarFace = GetLargestPlanarFace(geomSolid);
            List<XYZ> list = new List<XYZ>();
            if (planarFace != null)
            {
                foreach (object edgeLoop in planarFace.EdgeLoops)
                {
                    foreach (Edge item in (EdgeArray)edgeLoop)
                    {
                        list.Add(item.AsCurve().GetEndPoint(0));
                        list.Add(item.AsCurve().GetEndPoint(1));
                    }
                }
            }
            XYZ xYZ = null;
            foreach (XYZ item2 in list)
            {
                // The first candidate vertex must lie below both endpoints. After that, any
                // strictly lower vertex replaces it, so the result is the lowest vertex found.
                if (xYZ == null && HYRGeometry.Geometry.LessThan(item2.Z, pointStart.Z) && HYRGeometry.Geometry.LessThan(item2.Z, pointEnd.Z))
                {
                    xYZ = item2;
                }
                else if (xYZ != null && HYRGeometry.Geometry.LessThan(item2.Z, xYZ.Z))
                {
                    xYZ = item2;
                }
            }
            if (xYZ != null)
            {
                pointStart -= XYZ.BasisZ * (pointStart.Z - xYZ.Z);
                pointEnd -= XYZ.BasisZ * (pointEnd.Z - xYZ.Z);
            }
            // The second edge of the rectangle is offset half the wall width against the face
            // normal.
            XYZ xYZ2 = pointStart - planarFace.FaceNormal * wall.Width / 2.0;
            XYZ val = pointEnd - planarFace.FaceNormal * wall.Width / 2.0;
            if (cID == 1)
            {
                List<CurveLoop> list2 = new List<CurveLoop>();
                CurveLoop val2 = new CurveLoop();
                val2.Append(Line.CreateBound(pointStart, pointEnd));
                val2.Append(Line.CreateBound(pointEnd, val));
                val2.Append(Line.CreateBound(val, xYZ2));
                val2.Append(Line.CreateBound(xYZ2, pointStart));
                list2.Add(val2);
                // For cID 1 the rectangle is extruded upward 30000 from the endpoints' height.
                Solid val3 = GeometryCreationUtilities.CreateExtrusionGeometry(list2, new XYZ(0.0, 0.0, 1.0), 30000.0);
                foreach (object face in val3.Faces)
                {
                    PlanarFace val4 = face as PlanarFace;
                    // The first face whose normal matches within 1e-6 is taken.
                    if (val4.FaceNormal.IsAlmostEqualTo(planarFace.FaceNormal, 1E-06))
                    {
                        planarFace = val4;
                        break;
                    }
                }
            }
            else if (cID == 0)
            {
                List<CurveLoop> list3 = new List<CurveLoop>();
                CurveLoop val5 = new CurveLoop();
                // For cID 0 the rectangle starts 30000 above the endpoints and is extruded down
                // 60000, so it spans 30000 above and 30000 below them.
                val5.Append(Line.CreateBound(new XYZ(pointStart.X, pointStart.Y, pointStart.Z + 30000.0), new XYZ(pointEnd.X, pointEnd.Y, pointEnd.Z + 30000.0)));
                val5.Append(Line.CreateBound(new XYZ(pointEnd.X, pointEnd.Y, pointEnd.Z + 30000.0), new XYZ(val.X, val.Y, val.Z + 30000.0)));
                val5.Append(Line.CreateBound(new XYZ(val.X, val.Y, val.Z + 30000.0), new XYZ(xYZ2.X, xYZ2.Y, xYZ2.Z + 30000.0)));
                val5.Append(Line.CreateBound(new XYZ(xYZ2.X, xYZ2.Y, xYZ2.Z + 30000.0), new XYZ(pointStart.X, pointStart.Y, pointStart.Z + 30000.0)));
                list3.Add(val5);
                Solid val6 = GeometryCreationUtilities.CreateExtrusionGeometry(list3, new XYZ(0.0, 0.0, -1.0), 60000.0);
                foreach (object face2 in val6.Faces)
                {
                    PlanarFace val7 = face2 as PlanarFace;
                    if (val7.FaceNormal.IsAlmostEqualTo(planarFace.FaceNormal, 1E-06))
                    {
                        planarFace = val7;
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
        /// Returns the planar face with the largest area. On equal areas the first one found is
        /// kept, and null is returned when the solid has no planar faces.
        /// </summary>
        private PlanarFace GetLargestPlanarFace(Solid geomSolid)
        {
            PlanarFace result = null;
            foreach (object face in geomSolid.Faces)
            {
                if (face is PlanarFace)
                {
                    PlanarFace val = face as PlanarFace;
                    if ((object)result == null)
                    {
                        result = val;
                    }
                    else if (HYRGeometry.Geometry.GreaterThan(((Face)val).Area, ((Face)result).Area))
                    {
                        result = val;
                    }
                }
            }
            return result;
        }
    }
}
