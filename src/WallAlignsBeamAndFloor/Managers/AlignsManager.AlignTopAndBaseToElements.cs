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
			double num = 0.0;
			if (referenceBeam != null)
			{
				FindTopAndBottomPointofElement(referenceBeam, face, out var ptRef, out var ptRef2, out var ptRef3);
				num = ptRef.Z;
				_ = ptRef2.Z;
				_ = ptRef3.Z;
			}
			// A beam point lying above beamElevation by at least 1E-06 zeroes num. num is not read
			// again after this, so the test changes nothing below.
			if (num - beamElevation >= 1E-06)
			{
				num = 0.0;
			}
			if (isAlignsFloor && !isAlignsBeam)
			{
				// The top offset parameter is looked up by its localized Chinese name, so the
				// lookup depends on the Revit language. It is read-only while the top is
				// unconnected; the unconnected height is changed then.
				Parameter parameter = wall.LookupParameter("顶部偏移");
				if (!isRoof)
				{
					if (!parameter.IsReadOnly)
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
							parameter.Set(parameter.AsDouble() - (point.Z - floorElevation));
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
						Parameter parameter2 = wall.LookupParameter("无连接高度");
						parameter2.Set(parameter2.AsDouble() - (point.Z - floorElevation));
					}
					else
					{
						newWall = CreateNewWall(wall, floor, face, 1, true);
					}
				}
				else if (!parameter.IsReadOnly)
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
				Parameter parameter3 = wall.LookupParameter("顶部偏移");
				if (!parameter3.IsReadOnly)
				{
					if (beam == null)
					{
						SearchUpAndAlignTop(wall, out newWall);
						return;
					}
					Parameter parameter4 = beam.LookupParameter("全局 Z");
					Parameter parameter5 = beam.LookupParameter("全局 Z2");
					// Equal global Z and Z2 values are taken to mean a level beam, which an offset
					// shift alone can meet. A sloped beam needs the wall reshaped.
					if (Geometry.IsEqual(parameter4.AsDouble(), parameter5.AsDouble()))
					{
						parameter3.Set(parameter3.AsDouble() - (point.Z - beamElevation));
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
					Parameter parameter6 = wall.LookupParameter("无连接高度");
					Parameter parameter7 = beam.LookupParameter("全局 Z");
					Parameter parameter8 = beam.LookupParameter("全局 Z2");
					if (Geometry.IsEqual(parameter7.AsDouble(), parameter8.AsDouble()))
					{
						parameter6.Set(parameter6.AsDouble() - (point.Z - beamElevation));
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
					Parameter parameter10 = wall.LookupParameter("顶部偏移");
					if (!parameter10.IsReadOnly)
					{
						if (floor == null && beam == null)
						{
							SearchUpAndAlignTop(wall, out newWall);
							return;
						}
						if (beam != null && floor == null)
						{
							Parameter parameter11 = beam.LookupParameter("全局 Z");
							Parameter parameter12 = beam.LookupParameter("全局 Z2");
							if (Geometry.IsEqual(parameter11.AsDouble(), parameter12.AsDouble()))
							{
								parameter10.Set(parameter10.AsDouble() - (point.Z - beamElevation));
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
								parameter10.Set(parameter10.AsDouble() - (point.Z - floorElevation));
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
						Parameter parameter13 = beam.LookupParameter("全局 Z");
						Parameter parameter14 = beam.LookupParameter("全局 Z2");
						FindTopAndBottomPointofElement(floor, face, out var floorPt, out var floorPt2, out var floorPt3);
						FindTopAndBottomPointofElement(beam, face, out var beamPt, out var beamPt2, out var beamPt3);
						double num2 = floorPt2.Z;
						double num3 = beamPt2.Z;
						double num4 = point.Z - num2;
						double num5 = point.Z - num3;
						if (num4 > num5)
						{
							if (Geometry.IsEqual(parameter13.AsDouble(), parameter14.AsDouble()))
							{
								parameter10.Set(parameter10.AsDouble() - num5);
							}
							else
							{
								newWall = CreateNewWall(wall, beam, face, 1, false);
							}
						}
						else if (floor.SlabShapeEditor != null && !floor.SlabShapeEditor.IsEnabled)
						{
							parameter10.Set(parameter10.AsDouble() - num4);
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
						Parameter parameter15 = beam.LookupParameter("全局 Z");
						Parameter parameter16 = beam.LookupParameter("全局 Z2");
						if (Geometry.IsEqual(parameter15.AsDouble(), parameter16.AsDouble()))
						{
							Parameter parameter17 = wall.LookupParameter("无连接高度");
							parameter17.Set(parameter17.AsDouble() - (point.Z - beamElevation));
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
							Parameter parameter18 = wall.LookupParameter("无连接高度");
							parameter18.Set(parameter18.AsDouble() - (point.Z - floorElevation));
						}
						else
						{
							newWall = CreateNewWall(wall, floor, face, 1, true);
						}
						return;
					}
					Parameter parameter19 = wall.LookupParameter("无连接高度");
					Parameter parameter20 = beam.LookupParameter("全局 Z");
					Parameter parameter21 = beam.LookupParameter("全局 Z2");
					FindTopAndBottomPointofElement(floor, face, out var floorPt4, out var floorPt5, out var floorPt6);
					FindTopAndBottomPointofElement(beam, face, out var beamPt4, out var beamPt5, out var beamPt6);
					double num6 = floorPt5.Z;
					double num7 = beamPt5.Z;
					double num8 = point.Z - num6;
					double num9 = point.Z - num7;
					if (num8 > num9)
					{
						if (Geometry.IsEqual(parameter20.AsDouble(), parameter21.AsDouble()))
						{
							parameter19.Set(parameter19.AsDouble() - num9);
						}
						else
						{
							newWall = CreateNewWall(wall, beam, face, 1, true);
						}
					}
					else if (floor.SlabShapeEditor != null && !floor.SlabShapeEditor.IsEnabled)
					{
						parameter19.Set(parameter19.AsDouble() - num8);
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
				Parameter parameter9 = wall.LookupParameter("顶部偏移");
				if (!parameter9.IsReadOnly)
				{
					if (roof == null && beam == null)
					{
						SearchUpAndAlignTop(wall, out newWall);
						return;
					}
					if (beam != null && roof == null)
					{
						Parameter parameter22 = beam.LookupParameter("全局 Z");
						Parameter parameter23 = beam.LookupParameter("全局 Z2");
						if (Geometry.IsEqual(parameter22.AsDouble(), parameter23.AsDouble()))
						{
							parameter9.Set(parameter9.AsDouble() - (point.Z - beamElevation));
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
						Parameter parameter24 = beam.LookupParameter("全局 Z");
						Parameter parameter25 = beam.LookupParameter("全局 Z2");
						if (Geometry.IsEqual(parameter24.AsDouble(), parameter25.AsDouble()))
						{
							double num10 = point.Z - beamElevation;
							parameter9.Set(parameter9.AsDouble() - num10);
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
					Parameter parameter26 = beam.LookupParameter("全局 Z");
					Parameter parameter27 = beam.LookupParameter("全局 Z2");
					if (Geometry.IsEqual(parameter26.AsDouble(), parameter27.AsDouble()))
					{
						Parameter parameter28 = wall.LookupParameter("无连接高度");
						parameter28.Set(parameter28.AsDouble() - (point.Z - beamElevation));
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
					Parameter parameter29 = beam.LookupParameter("全局 Z");
					Parameter parameter30 = beam.LookupParameter("全局 Z2");
					if (Geometry.IsEqual(parameter29.AsDouble(), parameter30.AsDouble()))
					{
						Parameter parameter31 = wall.LookupParameter("无连接高度");
						double num11 = point.Z - beamElevation;
						parameter31.Set(parameter31.AsDouble() - num11);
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
			double num = 0.0;
			if (beam != null)
			{
				FindTopAndBottomPointofElement(beam, face, out var ptRef, out var ptRef2, out var ptRef3);
				num = ptRef.Z;
				_ = ptRef2.Z;
				_ = ptRef3.Z;
			}
			// When the beam point is not above beamElevation (it falls within 1E-06 or below),
			// both beamElevation and extraElevation are zeroed. This always happens when beam is
			// null, because num then stays 0.
			if (num - beamElevation <= 1E-06)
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
				Parameter parameter = wall.LookupParameter("无连接高度");
				Parameter parameter2 = wall.LookupParameter("底部偏移");
				if (!isRoof)
				{
					if (floor == null)
					{
						SearchDownAndAlignBase(wall, newWall);
					}
					else if (parameter.IsReadOnly)
					{
						if (floor.SlabShapeEditor != null && !floor.SlabShapeEditor.IsEnabled)
						{
							// Raises the base offset by the distance from the point up to the floor
							// level. Example: floorElevation = 13 and point.Z = 12 add 1. The top
							// stays on its level.
							parameter2.Set(parameter2.AsDouble() + (floorElevation - point.Z));
						}
						else
						{
							CreateNewWall(wall, floor, face, 0, true);
						}
					}
					else if (floor.SlabShapeEditor != null && !floor.SlabShapeEditor.IsEnabled)
					{
						parameter2.Set(parameter2.AsDouble() + (floorElevation - point.Z));
						// With an unconnected top, the height shrinks by the amount the base is
						// raised, so the top stays where it was.
						parameter.Set(parameter.AsDouble() - (floorElevation - point.Z));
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
				else if (parameter.IsReadOnly)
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
				Parameter parameter3 = wall.LookupParameter("无连接高度");
				Parameter parameter4 = wall.LookupParameter("底部偏移");
				if (beam == null)
				{
					SearchDownAndAlignBase(wall, newWall);
				}
				else if (parameter4 != null)
				{
					beam.LookupParameter("全局 Z");
					beam.LookupParameter("全局 Z2");
					if (parameter3.IsReadOnly)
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
						Parameter parameter5 = wall.LookupParameter("无连接高度");
						Parameter parameter6 = wall.LookupParameter("底部偏移");
						if (parameter5.IsReadOnly)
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
									parameter6.Set(parameter6.AsDouble() + (floorElevation - point.Z));
								}
								else
								{
									CreateNewWall(wall, floor, face, 0, true);
								}
							}
							else
							{
								FindTopAndBottomPointofElement(floor, face, out var ptRef, out var ptRef2, out var ptRef3);
								FindTopAndBottomPointofElement(beam, face, out var ptRef4, out var ptRef5, out var _);
								// Here the first point returned by FindTopAndBottomPointofElement is compared, not the
								// middle one the top step uses. The smaller gap above the point
								// wins, so the lower surface is chosen: a larger floor gap picks
								// the beam.
								double num2 = ptRef.Z - point.Z;
								double num3 = ptRef4.Z - point.Z;
								if (num2 > num3)
								{
									newWall = CreateNewWall(wall, beam, face, 0, true);
								}
								else if (floor.SlabShapeEditor != null && !floor.SlabShapeEditor.IsEnabled)
								{
									parameter6.Set(parameter6.AsDouble() + num2);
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
								parameter6.Set(parameter6.AsDouble() + (floorElevation - point.Z));
								parameter5.Set(parameter5.AsDouble() - (floorElevation - point.Z));
							}
							else
							{
								CreateNewWall(wall, floor, face, 0, false);
							}
						}
						else
						{
							FindTopAndBottomPointofElement(floor, face, out var ptRef6, out var ptRef7, out var ptRef8);
							FindTopAndBottomPointofElement(beam, face, out var ptRef9, out var ptRef10, out var _);
							double num4 = ptRef6.Z - point.Z;
							double num5 = ptRef9.Z - point.Z;
							if (num4 > num5)
							{
								newWall = CreateNewWall(wall, beam, face, 0, false);
							}
							else if (floor.SlabShapeEditor != null && !floor.SlabShapeEditor.IsEnabled)
							{
								parameter6.Set(parameter6.AsDouble() + num4);
								parameter5.Set(parameter5.AsDouble() - num4);
							}
							else
							{
								CreateNewWall(wall, floor, face, 0, false);
							}
						}
					}
					else
					{
						Parameter parameter7 = wall.LookupParameter("无连接高度");
						wall.LookupParameter("底部偏移");
						if (parameter7.IsReadOnly)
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
