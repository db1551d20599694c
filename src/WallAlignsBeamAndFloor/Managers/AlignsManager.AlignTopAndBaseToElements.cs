using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.UI.Selection;
using WelviVio.Controls;
using HYRGeometry;
using System.Collections.Generic;

namespace WallCreateAndEdit.WallAlignsBeamAndFloor.Managers
{
	public partial class AlignsManager
	{
		/// <summary>
		/// Moves a wall's top onto the underside of the floor, roof or beam above it. A flat target (a floor whose
		/// shape editor is not enabled, or a beam whose two global Z values are equal) only shifts
		/// an offset parameter. Any other target reshapes the wall through CreateNewWall, whose result
		/// goes to newWall. newWall stays null whenever an offset was changed instead.
		/// </summary>
		private void AlignTopToElements(Wall wall, bool isRoof, Floor floor, IList<CurveLoop> curveLoops, FamilyInstance referenceBeam, PlanarFace face, XYZ point, out Wall newWall, FamilyInstance beam, FootPrintRoof roof, double floorElevation, double beamElevation, bool isAlignsUp, bool isAlignsDown, bool isAlignsFloor, bool isAlignsBeam)
		{
			newWall = null;
			double referenceBeamTopZ = 0.0;
			if (referenceBeam != null)
			{
				FindTopAndBottomPointofElement(referenceBeam, face, out var referenceBeamTop, out var _, out var _);
				referenceBeamTopZ = referenceBeamTop.Z;
			}
			// A beam point lying above beamElevation by at least 1E-06 zeroes referenceBeamTopZ.
			// referenceBeamTopZ is not read again after this, so the test changes nothing below.
			if (referenceBeamTopZ - beamElevation >= 1E-06)
			{
				referenceBeamTopZ = 0.0;
			}
			if (isAlignsFloor && !isAlignsBeam)
			{
				// The top offset parameter is looked up by its localized Chinese name, so the
				// lookup depends on the Revit language. It is read-only while the top is
				// unconnected; the unconnected height is changed then.
				Parameter topOffset = wall.LookupParameter("顶部偏移");
				if (!isRoof)
				{
					if (!topOffset.IsReadOnly)
					{
						if (floor == null)
						{
							SearchUpAndAlignTop(wall, out newWall);
						}
						else if (floor.SlabShapeEditor != null && !floor.SlabShapeEditor.IsEnabled)
						{
							// Lowers the top offset by the gap between the wall's top point and the
							// floor level. Example: point.Z = 10.5 and floorElevation = 10.0
							// subtract 0.5 from the offset.
							topOffset.Set(topOffset.AsDouble() - (point.Z - floorElevation));
						}
						else
						{
							// The final true/false argument tracks whether the top offset is
							// read-only. Every branch that finds it writable passes false, and
							// every branch that finds it read-only passes true.
							newWall = CreateNewWall(wall, floor, face, 1, false);
						}
					}
					else if (floor == null)
					{
						SearchUpAndAlignTop(wall, out newWall);
					}
					else if (floor.SlabShapeEditor != null && !floor.SlabShapeEditor.IsEnabled)
					{
						// With the top offset locked (an unconnected top), the same difference is
						// taken off the unconnected height instead.
						Parameter unconnectedHeight = wall.LookupParameter("无连接高度");
						unconnectedHeight.Set(unconnectedHeight.AsDouble() - (point.Z - floorElevation));
					}
					else
					{
						newWall = CreateNewWall(wall, floor, face, 1, true);
					}
				}
				else if (!topOffset.IsReadOnly)
				{
					newWall = CreateNewWall(wall, roof, face, 1, false);
				}
				else
				{
					newWall = CreateNewWall(wall, roof, face, 1, true);
				}
				return;
			}
			// Uses the non-short-circuit &. With two bools this gives the same result as &&.
			if (!isAlignsFloor & isAlignsBeam)
			{
				Parameter topOffset = wall.LookupParameter("顶部偏移");
				if (!topOffset.IsReadOnly)
				{
					if (beam == null)
					{
						SearchUpAndAlignTop(wall, out newWall);
						return;
					}
					Parameter beamZ = beam.LookupParameter("全局 Z");
					Parameter beamZ2 = beam.LookupParameter("全局 Z2");
					// Equal global Z and Z2 values are taken to mean a level beam, which an offset
					// shift alone can meet. A sloped beam needs the wall reshaped.
					if (Geometry.IsEqual(beamZ.AsDouble(), beamZ2.AsDouble()))
					{
						topOffset.Set(topOffset.AsDouble() - (point.Z - beamElevation));
					}
					else
					{
						newWall = CreateNewWall(wall, beam, face, 1, false);
					}
				}
				else if (beam == null)
				{
					SearchUpAndAlignTop(wall, out newWall);
				}
				else
				{
					Parameter unconnectedHeight = wall.LookupParameter("无连接高度");
					Parameter beamZ = beam.LookupParameter("全局 Z");
					Parameter beamZ2 = beam.LookupParameter("全局 Z2");
					if (Geometry.IsEqual(beamZ.AsDouble(), beamZ2.AsDouble()))
					{
						unconnectedHeight.Set(unconnectedHeight.AsDouble() - (point.Z - beamElevation));
					}
					else
					{
						newWall = CreateNewWall(wall, beam, face, 1, true);
					}
				}
				return;
			}
			if (isAlignsFloor & isAlignsBeam)
			{
				if (!isRoof)
				{
					Parameter topOffset = wall.LookupParameter("顶部偏移");
					if (!topOffset.IsReadOnly)
					{
						if (floor == null && beam == null)
						{
							SearchUpAndAlignTop(wall, out newWall);
							return;
						}
						if (beam != null && floor == null)
						{
							Parameter beamZ = beam.LookupParameter("全局 Z");
							Parameter beamZ2 = beam.LookupParameter("全局 Z2");
							if (Geometry.IsEqual(beamZ.AsDouble(), beamZ2.AsDouble()))
							{
								topOffset.Set(topOffset.AsDouble() - (point.Z - beamElevation));
							}
							else
							{
								newWall = CreateNewWall(wall, beam, face, 1, false);
							}
							return;
						}
						if (beam == null && floor != null)
						{
							if (floor.SlabShapeEditor != null && !floor.SlabShapeEditor.IsEnabled)
							{
								topOffset.Set(topOffset.AsDouble() - (point.Z - floorElevation));
							}
							else
							{
								newWall = CreateNewWall(wall, floor, face, 1, false);
							}
							return;
						}
						// When both a floor and a beam are present, the target is whichever
						// surface lies higher under the point. The middle point returned by
						// FindTopAndBottomPointofElement is used for each. The larger of point.Z minus the floor Z and
						// point.Z minus the beam Z marks the lower surface, so the other one is
						// used. Example: point.Z = 12, floor at 10 and beam at 11 give differences
						// of 2 and 1, so the beam wins and the offset drops by 1.
						Parameter globalZ = beam.LookupParameter("全局 Z");
						Parameter globalZ2 = beam.LookupParameter("全局 Z2");
						FindTopAndBottomPointofElement(floor, face, out var _, out var floorUnderside, out var _);
						FindTopAndBottomPointofElement(beam, face, out var _, out var beamUnderside, out var _);
						double floorUndersideZ = floorUnderside.Z;
						double beamUndersideZ = beamUnderside.Z;
						double floorGap = point.Z - floorUndersideZ;
						double beamGap = point.Z - beamUndersideZ;
						if (floorGap > beamGap)
						{
							if (Geometry.IsEqual(globalZ.AsDouble(), globalZ2.AsDouble()))
							{
								topOffset.Set(topOffset.AsDouble() - beamGap);
							}
							else
							{
								newWall = CreateNewWall(wall, beam, face, 1, false);
							}
						}
						else if (floor.SlabShapeEditor != null && !floor.SlabShapeEditor.IsEnabled)
						{
							topOffset.Set(topOffset.AsDouble() - floorGap);
						}
						else
						{
							newWall = CreateNewWall(wall, floor, face, 1, false);
						}
						return;
					}
					// From here on, the top offset is read-only. The same cases are handled
					// through the unconnected height or the true flag.
					if (floor == null && beam == null)
					{
						SearchUpAndAlignTop(wall, out newWall);
						return;
					}
					if (beam != null && floor == null)
					{
						Parameter beamZ = beam.LookupParameter("全局 Z");
						Parameter beamZ2 = beam.LookupParameter("全局 Z2");
						if (Geometry.IsEqual(beamZ.AsDouble(), beamZ2.AsDouble()))
						{
							Parameter unconnectedHeight = wall.LookupParameter("无连接高度");
							unconnectedHeight.Set(unconnectedHeight.AsDouble() - (point.Z - beamElevation));
						}
						else
						{
							newWall = CreateNewWall(wall, beam, face, 1, true);
						}
						return;
					}
					if (beam == null && floor != null)
					{
						if (floor.SlabShapeEditor != null && !floor.SlabShapeEditor.IsEnabled)
						{
							Parameter unconnectedHeight = wall.LookupParameter("无连接高度");
							unconnectedHeight.Set(unconnectedHeight.AsDouble() - (point.Z - floorElevation));
						}
						else
						{
							newWall = CreateNewWall(wall, floor, face, 1, true);
						}
						return;
					}
					Parameter wallUnconnectedHeight = wall.LookupParameter("无连接高度");
					Parameter beamGlobalZ = beam.LookupParameter("全局 Z");
					Parameter beamGlobalZ2 = beam.LookupParameter("全局 Z2");
					FindTopAndBottomPointofElement(floor, face, out var _, out var floorBottom, out var _);
					FindTopAndBottomPointofElement(beam, face, out var _, out var beamBottom, out var _);
					double floorBottomZ = floorBottom.Z;
					double beamBottomZ = beamBottom.Z;
					double floorDrop = point.Z - floorBottomZ;
					double beamDrop = point.Z - beamBottomZ;
					if (floorDrop > beamDrop)
					{
						if (Geometry.IsEqual(beamGlobalZ.AsDouble(), beamGlobalZ2.AsDouble()))
						{
							wallUnconnectedHeight.Set(wallUnconnectedHeight.AsDouble() - beamDrop);
						}
						else
						{
							newWall = CreateNewWall(wall, beam, face, 1, true);
						}
					}
					else if (floor.SlabShapeEditor != null && !floor.SlabShapeEditor.IsEnabled)
					{
						wallUnconnectedHeight.Set(wallUnconnectedHeight.AsDouble() - floorDrop);
					}
					else
					{
						newWall = CreateNewWall(wall, floor, face, 1, true);
					}
					return;
				}
				// Roof branch: a roof is never moved by an offset, only by CreateNewWall. When both a
				// roof and a beam exist, IsRoofUnderBeam decides which one is used. A false result
				// chooses the beam.
				Parameter wallTopOffset = wall.LookupParameter("顶部偏移");
				if (!wallTopOffset.IsReadOnly)
				{
					if (roof == null && beam == null)
					{
						SearchUpAndAlignTop(wall, out newWall);
						return;
					}
					if (beam != null && roof == null)
					{
						Parameter beamZ = beam.LookupParameter("全局 Z");
						Parameter beamZ2 = beam.LookupParameter("全局 Z2");
						if (Geometry.IsEqual(beamZ.AsDouble(), beamZ2.AsDouble()))
						{
							wallTopOffset.Set(wallTopOffset.AsDouble() - (point.Z - beamElevation));
						}
						else
						{
							newWall = CreateNewWall(wall, beam, face, 1, false);
						}
						return;
					}
					if (beam == null && roof != null)
					{
						newWall = CreateNewWall(wall, roof, face, 1, false);
						return;
					}
					if (!IsRoofUnderBeam(beam, roof, face))
					{
						Parameter beamZ = beam.LookupParameter("全局 Z");
						Parameter beamZ2 = beam.LookupParameter("全局 Z2");
						if (Geometry.IsEqual(beamZ.AsDouble(), beamZ2.AsDouble()))
						{
							double gap = point.Z - beamElevation;
							wallTopOffset.Set(wallTopOffset.AsDouble() - gap);
						}
						else
						{
							newWall = CreateNewWall(wall, beam, face, 1, false);
						}
					}
					else
					{
						newWall = CreateNewWall(wall, roof, face, 1, false);
					}
					return;
				}
				if (roof == null && beam == null)
				{
					SearchUpAndAlignTop(wall, out newWall);
					return;
				}
				if (beam != null && roof == null)
				{
					Parameter beamZ = beam.LookupParameter("全局 Z");
					Parameter beamZ2 = beam.LookupParameter("全局 Z2");
					if (Geometry.IsEqual(beamZ.AsDouble(), beamZ2.AsDouble()))
					{
						Parameter unconnectedHeight = wall.LookupParameter("无连接高度");
						unconnectedHeight.Set(unconnectedHeight.AsDouble() - (point.Z - beamElevation));
					}
					else
					{
						newWall = CreateNewWall(wall, beam, face, 1, true);
					}
					return;
				}
				if (beam == null && roof != null)
				{
					newWall = CreateNewWall(wall, roof, face, 1, true);
					return;
				}
				if (!IsRoofUnderBeam(beam, roof, face))
				{
					Parameter beamZ = beam.LookupParameter("全局 Z");
					Parameter beamZ2 = beam.LookupParameter("全局 Z2");
					if (Geometry.IsEqual(beamZ.AsDouble(), beamZ2.AsDouble()))
					{
						Parameter unconnectedHeight = wall.LookupParameter("无连接高度");
						double gap = point.Z - beamElevation;
						unconnectedHeight.Set(unconnectedHeight.AsDouble() - gap);
					}
					else
					{
						newWall = CreateNewWall(wall, beam, face, 1, true);
					}
				}
				else
				{
					newWall = CreateNewWall(wall, roof, face, 1, true);
				}
			}
			else
			{
				// Reached only when neither isAlignsFloor nor isAlignsBeam is set. The message asks the user
				// to pick the level and the top.
				HYMessageBox.Show("请选择标高以及顶部");
			}
		}

		/// <summary>
		/// Moves a wall's bottom onto the top of the target below it. It mirrors AlignTopToElements but passes 0
		/// instead of 1 to CreateNewWall. When newWall came from the top step, that wall is edited
		/// instead of the original.
		/// </summary>
		private void AlignBaseToElements(Wall wall, bool isRoof, Floor floor, IList<CurveLoop> curveLoops, FamilyInstance beam, PlanarFace face, XYZ point, Wall newWall, FamilyInstance otherBeam, FootPrintRoof roof, double floorElevation, double beamElevation, double extraElevation, bool isAlignsUp, bool isAlignsDown, bool isAlignsFloor, bool isAlignsBeam)
		{
			double beamTopZ = 0.0;
			if (beam != null)
			{
				FindTopAndBottomPointofElement(beam, face, out var beamTop, out var _, out var _);
				beamTopZ = beamTop.Z;
			}
			// When the beam point is not above beamElevation (it falls within 1E-06 or below),
			// both beamElevation and extraElevation are zeroed. This always happens when beam is
			// null, because beamTopZ then stays 0.
			if (beamTopZ - beamElevation <= 1E-06)
			{
				extraElevation = 0.0;
				beamElevation = 0.0;
			}
			if (newWall != null)
			{
				// After this, the replacement wall is the one edited, but newWall itself is still
				// passed on to SearchDownAndAlignBase.
				wall = newWall;
			}
			if (isAlignsFloor && !isAlignsBeam)
			{
				Parameter unconnectedHeight = wall.LookupParameter("无连接高度");
				Parameter baseOffset = wall.LookupParameter("底部偏移");
				if (!isRoof)
				{
					if (floor == null)
					{
						SearchDownAndAlignBase(wall, newWall);
					}
					else if (unconnectedHeight.IsReadOnly)
					{
						if (floor.SlabShapeEditor != null && !floor.SlabShapeEditor.IsEnabled)
						{
							// Raises the base offset by the distance from the point up to the floor
							// level. Example: floorElevation = 13 and point.Z = 12 add 1. The top
							// stays on its level.
							baseOffset.Set(baseOffset.AsDouble() + (floorElevation - point.Z));
						}
						else
						{
							CreateNewWall(wall, floor, face, 0, true);
						}
					}
					else if (floor.SlabShapeEditor != null && !floor.SlabShapeEditor.IsEnabled)
					{
						baseOffset.Set(baseOffset.AsDouble() + (floorElevation - point.Z));
						// With an unconnected top, the height shrinks by the amount the base is
						// raised, so the top stays where it was.
						unconnectedHeight.Set(unconnectedHeight.AsDouble() - (floorElevation - point.Z));
					}
					else
					{
						CreateNewWall(wall, floor, face, 0, false);
					}
				}
				else if (roof == null)
				{
					SearchDownAndAlignBase(wall, newWall);
				}
				else if (unconnectedHeight.IsReadOnly)
				{
					CreateNewWall(wall, roof, face, 0, true);
				}
				else
				{
					CreateNewWall(wall, roof, face, 0, false);
				}
				return;
			}
			if (!isAlignsFloor & isAlignsBeam)
			{
				Parameter unconnectedHeight = wall.LookupParameter("无连接高度");
				Parameter baseOffset = wall.LookupParameter("底部偏移");
				if (beam == null)
				{
					SearchDownAndAlignBase(wall, newWall);
				}
				else if (baseOffset != null)
				{
					beam.LookupParameter("全局 Z");
					beam.LookupParameter("全局 Z2");
					if (unconnectedHeight.IsReadOnly)
					{
						newWall = CreateNewWall(wall, beam, face, 0, true);
					}
					else
					{
						newWall = CreateNewWall(wall, beam, face, 0, false);
					}
				}
			}
			else
			{
				if (isAlignsFloor & isAlignsBeam)
				{
					if (!isRoof)
					{
						Parameter unconnectedHeight = wall.LookupParameter("无连接高度");
						Parameter baseOffset = wall.LookupParameter("底部偏移");
						if (unconnectedHeight.IsReadOnly)
						{
							if (floor == null && beam == null)
							{
								SearchDownAndAlignBase(wall, newWall);
							}
							else if (beam != null && floor == null)
							{
								newWall = CreateNewWall(wall, beam, face, 0, true);
							}
							else if (beam == null && floor != null)
							{
								if (floor.SlabShapeEditor != null && !floor.SlabShapeEditor.IsEnabled)
								{
									baseOffset.Set(baseOffset.AsDouble() + (floorElevation - point.Z));
								}
								else
								{
									CreateNewWall(wall, floor, face, 0, true);
								}
							}
							else
							{
								FindTopAndBottomPointofElement(floor, face, out var floorTop, out var _, out var _);
								FindTopAndBottomPointofElement(beam, face, out var beamTop, out var _, out var _);
								// Here the first point returned by FindTopAndBottomPointofElement is compared, not the
								// middle one the top step uses. The smaller gap above the point
								// wins, so the lower surface is chosen: a larger floor gap picks
								// the beam.
								double floorGap = floorTop.Z - point.Z;
								double beamGap = beamTop.Z - point.Z;
								if (floorGap > beamGap)
								{
									newWall = CreateNewWall(wall, beam, face, 0, true);
								}
								else if (floor.SlabShapeEditor != null && !floor.SlabShapeEditor.IsEnabled)
								{
									baseOffset.Set(baseOffset.AsDouble() + floorGap);
								}
								else
								{
									CreateNewWall(wall, floor, face, 0, true);
								}
							}
						}
						else if (floor == null && beam == null)
						{
							SearchDownAndAlignBase(wall, newWall);
						}
						else if (beam != null && floor == null)
						{
							newWall = CreateNewWall(wall, beam, face, 0, false);
						}
						else if (beam == null && floor != null)
						{
							if (floor.SlabShapeEditor != null && !floor.SlabShapeEditor.IsEnabled)
							{
								baseOffset.Set(baseOffset.AsDouble() + (floorElevation - point.Z));
								unconnectedHeight.Set(unconnectedHeight.AsDouble() - (floorElevation - point.Z));
							}
							else
							{
								CreateNewWall(wall, floor, face, 0, false);
							}
						}
						else
						{
							FindTopAndBottomPointofElement(floor, face, out var floorTop, out var _, out var _);
							FindTopAndBottomPointofElement(beam, face, out var beamTop, out var _, out var _);
							double floorGap = floorTop.Z - point.Z;
							double beamGap = beamTop.Z - point.Z;
							if (floorGap > beamGap)
							{
								newWall = CreateNewWall(wall, beam, face, 0, false);
							}
							else if (floor.SlabShapeEditor != null && !floor.SlabShapeEditor.IsEnabled)
							{
								baseOffset.Set(baseOffset.AsDouble() + floorGap);
								unconnectedHeight.Set(unconnectedHeight.AsDouble() - floorGap);
							}
							else
							{
								CreateNewWall(wall, floor, face, 0, false);
							}
						}
					}
					else
					{
						Parameter unconnectedHeight = wall.LookupParameter("无连接高度");
						wall.LookupParameter("底部偏移");
						if (unconnectedHeight.IsReadOnly)
						{
							if (roof == null && beam == null)
							{
								SearchDownAndAlignBase(wall, newWall);
							}
							else if (beam != null && roof == null)
							{
								newWall = CreateNewWall(wall, beam, face, 0, true);
							}
							else if (beam == null && roof != null)
							{
								CreateNewWall(wall, roof, face, 0, true);
							}
							else if (!IsRoofOverBeam(beam, roof, face))
							{
								newWall = CreateNewWall(wall, beam, face, 0, true);
							}
							else
							{
								CreateNewWall(wall, roof, face, 0, true);
							}
						}
						else if (roof == null && beam == null)
						{
							SearchDownAndAlignBase(wall, newWall);
						}
						else if (beam != null && roof == null)
						{
							newWall = CreateNewWall(wall, beam, face, 0, false);
						}
						else if (beam == null && roof != null)
						{
							CreateNewWall(wall, roof, face, 0, false);
						}
						else if (!IsRoofOverBeam(beam, roof, face))
						{
							newWall = CreateNewWall(wall, beam, face, 0, false);
						}
						else
						{
							CreateNewWall(wall, roof, face, 0, false);
						}
					}
				}
				else
				{
					HYMessageBox.Show("请选择标高以及顶部");
				}
				return;
			}
		}
	}
}
