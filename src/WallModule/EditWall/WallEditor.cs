/*
 * Moves a wall sideways by building a replacement wall and rebuilding the family instances it
 * hosts. OffsetCurve only computes a moved location curve. Offset does the full edit: GetChildren
 * gathers the hosted instances, a new wall is created displaced by a fixed delta, and the old
 * wall's parameters are copied onto it. CreateParasiticElement then recreates each instance, the
 * old wall is deleted and the new one is moved back by -delta. Offset changes the document, so it
 * has to run inside an open transaction.
 */
using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using HYArchMethodLibrary.Utils;
using WelviVio.Revit;
using WelviVio.Revit.RevitExtension;
using WallCreateAndEdit.Assist;

namespace WallCreateAndEdit.WallModule.EditWall
{
    public class WallEditor
    {
        #region Construction
        public WallEditor(ExternalCommandData cmdData)
        {
            m_cmdData = cmdData;
            m_options = m_cmdData.Application.Application.Create.NewGeometryOptions();
            // Face references are needed to place face-based instances on the new wall.
            m_options.ComputeReferences = true;
        }

        #endregion
        #region Attributes

        private ExternalCommandData m_cmdData = null;
        /// <summary>
        /// Used by FindNearestFaceReference when reading the new wall's solids.
        /// </summary>
        private Options m_options = null;

        #endregion
        #region Public Method

        /// <summary>
        /// Only Line and Arc curves are handled; any other returns false and leaves offsetedCurve
        /// unchanged. A line is translated by offsetDirection, while an arc is offset radially by
        /// the length of offsetDirection about its own centre.
        /// </summary>
        public bool OffsetCurve(Wall wall,XYZ offsetDirection,ref Curve offsetedCurve)
		{
			Curve oriCurve = (wall.Location as LocationCurve).Curve;
			bool result;
			if (oriCurve.GetType() == typeof(Line))
			{
				Line line = (oriCurve as Line);
				XYZ startPoint = line.GetHYEndPoint(0);
				XYZ endPoint = line.GetHYEndPoint(1);
				startPoint+=offsetDirection;
				endPoint+=offsetDirection;
				offsetedCurve = HYLineEx.HYGetBound(startPoint,endPoint);
			}
			else
			{
				bool isArc = oriCurve.GetType() == typeof(Arc);
				if (!isArc)
				{
					result = false;
					return result;
				}
				Arc arc = (oriCurve as Arc);
				XYZ startPoint = arc.GetHYEndPoint(0);
				XYZ endPoint = arc.GetHYEndPoint(1);
				XYZ arcCenter = arc.Center;
				XYZ arcMidPoint = Geometry.CalculatMidPoint(startPoint, endPoint, arcCenter, arc.Normal);
				XYZ midDirection;
				midDirection = (arcMidPoint - arcCenter).Normalize();
				double offsetLength = offsetDirection.GetLength();
				double angle1 =Geometry.getAngle(XYZ.Zero, midDirection);
				double angle2 = Geometry.getAngle(XYZ.Zero, offsetDirection);
				// An offset more than 90 degrees from the midpoint direction counts as inward. For
				// example, radius 5 at the origin, midpoint direction (0,1,0) and offset
				// (0,-0.2,0) give 180 degrees, offsetLength -0.2 and a new radius of 4.8.
				bool isInward = Geometry.GreaterThan(Geometry.IntersectionAngle(angle1,angle2),Math.PI / 2.0);
				if (isInward)
				{
					offsetLength = -offsetLength;
				}
				XYZ offsetvec = midDirection * offsetLength;
				arcMidPoint += offsetvec;
				// Start and end move along their own radii, so the new arc keeps the old centre
				// and end angles.
				offsetvec = (startPoint - arcCenter).Normalize() * offsetLength;
				startPoint += offsetvec;
				offsetvec = (endPoint - arcCenter).Normalize() * offsetLength;
				endPoint += offsetvec;
				offsetedCurve = RevitDocumentExtension.CreatHYArc(m_cmdData.Application.ActiveUIDocument.Document,startPoint,endPoint,arcMidPoint);
			}
			result = true;
			return result;
		}

		/// <summary>
		/// newStartPoint and newEndPoint are the caller's target ends, while offsetDirection drives
		/// the arc midpoint and the hosted instances. Returns false for curves other than Line or
		/// Arc, and when any hosted instance cannot be recreated.
		/// </summary>
		public bool Offset(Wall wall, XYZ offsetDirection, XYZ newStartPoint, XYZ newEndPoint)
		{
			Document doc = m_cmdData.Application.ActiveUIDocument.Document;
			// Everything new is built displaced by delta and is moved back only after the old wall
			// is deleted, so the old and new walls never occupy the same place at once.
			XYZ delta = new XYZ(10000.0,10000.0, 0.0);
			List<Element> children = GetChildren(m_cmdData, wall);
			List<ParasiticElementData> elementInfos = new List<ParasiticElementData>();
			Curve oriCurve = (wall.Location as LocationCurve).Curve;
			Curve newCurve = null;
			if (oriCurve.GetType() == typeof(Line))
			{
				newCurve = WelviVio.Revit.RevitExtension.HYLineEx.HYGetBound(newStartPoint + delta, newEndPoint + delta);
				foreach (Element current in children)
				{
				// On a straight wall every hosted instance moves by offsetDirection plus delta,
				// matching the displaced new wall.
				elementInfos.Add(new ParasiticElementData( current, delta + offsetDirection));
				}
			}
			else
			{
				if (oriCurve.GetType() == typeof(Arc))
				{
					Arc arc = (oriCurve as Arc);
					XYZ startPoint = arc.GetHYEndPoint(0);
					XYZ endPoint = arc.GetHYEndPoint(1);
					XYZ arcCenter = arc.Center;
					XYZ arcMidPoint = Geometry.CalculatMidPoint(startPoint, endPoint, arcCenter, arc.Normal);
					XYZ midDirection;
					midDirection = (arcMidPoint - arcCenter).Normalize();
					double offsetLength = offsetDirection.GetLength();
					double angle1 = Geometry.getAngle(XYZ.Zero, midDirection);
					double angle2 = Geometry.getAngle(XYZ.Zero, offsetDirection);
					bool isInward = Geometry.GreaterThan(Geometry.IntersectionAngle(angle1, angle2),	Math.PI / 2.0);
					if (isInward)
					{
						offsetLength = -offsetLength;
					}
					XYZ offsetvec = midDirection * offsetLength;
					// The new arc passes through the caller's ends and the old midpoint shifted
					// radially by offsetLength.
					arcMidPoint += delta + offsetvec;
					newCurve = RevitDocumentExtension.CreatHYArc(m_cmdData .Application.ActiveUIDocument .Document ,	 newStartPoint + delta, 	newEndPoint + delta, 	arcMidPoint);
					foreach (Element current in children)
					{
						// On an arc wall each instance moves along its own radius from the arc
						// centre, keeping its angular position on the wall.
						offsetvec = ((current as FamilyInstance).Location as LocationPoint).Point - arcCenter;
						offsetvec = offsetvec.Normalize() * offsetLength;
						elementInfos.Add(new ParasiticElementData(current ,delta + offsetvec));
					}
				}
				else
					return false;
			}
			WallType wallType = wall.WallType;
			Level level = wall.GetHYLevel();
			// The 4000 mm height and zero base offset are only starting values; CopyWallParameters
			// then sets the writable parameters it can from the old wall.
			double creatHeight = AssistFunc.mmToFeet(4000.0);
			double creatOffset = 0.0;
			Wall newWall = Wall.Create(doc,newCurve,wallType.Id,level.Id,creatHeight,creatOffset,false,false);
			// Wall.Create is called with flip false, so the old wall's flipped state is applied
			// afterwards.
			if (wall.Flipped)
			{
				newWall.Flip();
			}
			CopyWallParameters(wall, ref newWall);
			foreach (ParasiticElementData parasiticElementInfo in elementInfos)
			{
				Element current = parasiticElementInfo.TheElement;
				List<ElementId> eids = new List<ElementId>();
				// The old wall is kept when a hosted element cannot be recreated, so the element is
				// not lost; the caller rolls back.
				if (!CreateParasiticElement(current, newWall,parasiticElementInfo.Offset, ref eids))
					return false;
			}
			doc.DeleteElement(wall);
			ElementTransformUtils.MoveElement(doc,newWall.Id, -delta);
			return true;
		}

		#endregion
		#region Privste Method

		/// <summary>
		/// Copies each writable parameter that has a value onto the parameter with the same
		/// definition on targetWall. Any exception is swallowed, so one parameter that cannot be
		/// set does not stop the rest.
		/// </summary>
		private void CopyWallParameters(Wall source,ref Wall targetWall)
		{
			foreach (Parameter parameter in source.Parameters)
			{
				if (!parameter.IsReadOnly)
				{
					if (parameter.HasValue)
					{
						try
						{
							switch (parameter.StorageType)
							{
								case StorageType.Integer:
									targetWall.get_Parameter(parameter.Definition).Set(parameter.AsInteger());
									break;
								case StorageType.Double:
									targetWall.get_Parameter(parameter.Definition).Set(parameter.AsDouble());
									break;
								case StorageType.String:
									targetWall.get_Parameter(parameter.Definition).Set(parameter.AsString());
									break;
								case StorageType.ElementId:
									targetWall.get_Parameter(parameter.Definition).Set(parameter.AsElementId());
									break;
							}
						}
						catch (Exception)
						{
						}
					}
				}
			}
		}

		/// <summary>
		/// Keeps the family instances among the active view's elements whose host id equals the
		/// wall's id, so only instances in that view are returned.
		/// </summary>
		private List<Element> GetChildren(ExternalCommandData cmdData,Element wall)
		{
			Document doc= cmdData.Application.ActiveUIDocument.Document;
			List<Element> result=new List<Element>();
			foreach (ElementId current in new FilteredElementCollector(cmdData.Application.ActiveUIDocument.Document, cmdData.Application.ActiveUIDocument.ActiveView.Id).ToElementIds())
			{
				Element element = doc.GetElement(current);
				FamilyInstance fi = element as FamilyInstance;
				if (fi != null)
				{
					Element host=fi.Host;
					if(host!=null)
					{
						if (host.Id.IntegerValue.Equals(wall.Id.IntegerValue))
						{
							result.Add(element);
						}
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Recreates a point-based family instance at its old point plus offsetVec, hosted on
		/// newWall, and appends the new id. Returns false when there is no point location, the
		/// element is not exactly a FamilyInstance, the symbol or hosting parameter is missing, or
		/// creation throws or yields null.
		/// </summary>
		private bool CreateParasiticElement(Element element, Element newWall, XYZ offsetVec, ref List<ElementId> newElementIds )
		{
			FamilyInstance instance = element as FamilyInstance;
			LocationPoint location = element.Location as LocationPoint;
			bool result;
			if (location == null)
			{
				result = false;
			}
			else
			{
				XYZ position = location.Point+offsetVec;
				if (element.GetType() == typeof(FamilyInstance))
				{
					Document doc=m_cmdData.Application.ActiveUIDocument.Document;
					FamilySymbol symbol = instance.Symbol;
					if (symbol == null)
					{
						result = false;
						return result;
					}
					FamilyInstance fi = null;
					try
					{
						Parameter parameter = instance.Symbol.Family.get_Parameter(BuiltInParameter.FAMILY_HOSTING_BEHAVIOR);
						if (parameter == null)
						{
							result = false;
							return result;
						}
						// Hosting behaviors other than 5 use the host-and-level overload and then
						// copy the flip state. Value 5 places the instance on the new wall's face
						// whose normal is parallel to hand cross facing.
						if (parameter.AsInteger() != 5)
						{
							ElementId levelId = instance.get_Parameter(BuiltInParameter.INSTANCE_REFERENCE_LEVEL_PARAM)
								.AsElementId();
							Level level = doc.GetElement(levelId) as Level;
							UnifiedModified.ActivateFamilySymbol(symbol);
							fi = doc.Create.NewFamilyInstance(position,symbol,newWall,level,instance.StructuralType);
							MatchFlipState(instance, ref fi);
						}
						else
						{
							XYZ faceNormal = instance.HandOrientation.CrossProduct(instance.FacingOrientation);
							Reference reference = FindNearestFaceReference(newWall, position, faceNormal);
							XYZ refDir = instance.HandOrientation;
							UnifiedModified.ActivateFamilySymbol(symbol);
							fi = doc.Create.NewFamilyInstance(reference,position,refDir,symbol);
						}
					}
					catch (Exception)
					{
						result = false;
						return result;
					}
					if (fi == null)
					{
						result = false;
						return result;
					}
					CopyInstanceParameters(instance, ref fi);
					newElementIds.Add(fi.Id);
				}
				else
				{
					result = false;
					return result;
				}
				result = true;
			}
			return result;
		}

		/// <summary>
		/// Each flip is toggled only when the states differ, because flipFacing and flipHand invert
		/// the current state.
		/// </summary>
		private void MatchFlipState(FamilyInstance source, ref FamilyInstance dest)
		{
			if (source.FacingFlipped != dest.FacingFlipped)
			{
				dest.flipFacing();
			}
			if (source.HandFlipped != dest.HandFlipped)
			{
				dest.flipHand();
			}
		}

		/// <summary>
		/// Same copying as CopyWallParameters, except that ElementId parameters are not copied.
		/// </summary>
		private void CopyInstanceParameters(FamilyInstance source, ref FamilyInstance dest)
		{
			foreach (Parameter parameter in source.Parameters)
			{
				if (!parameter.IsReadOnly)
				{
					if (parameter.HasValue)
					{
						try
						{
							switch (parameter.StorageType)
							{
								case StorageType.Integer:
									dest.get_Parameter(parameter.Definition).Set(parameter.AsInteger());
									break;
								case StorageType.Double:
									dest.get_Parameter(parameter.Definition).Set(parameter.AsDouble());
									break;
								case StorageType.String:
									dest.get_Parameter(parameter.Definition).Set(parameter.AsString());
									break;
							}
						}
						catch (Exception)
						{
						}
					}
				}
			}
		}

		/// <summary>
		/// Looks only at top-level solids, taking planar faces that location projects onto and
		/// whose normal is parallel to faceDir in either sense. A face containing the point is
		/// returned at once; otherwise the closest face is kept, with a later face winning a tie.
		/// Returns null when no face qualifies.
		/// </summary>
		private Reference FindNearestFaceReference(Element element, XYZ location, XYZ faceDir)
		{
			IEnumerator<GeometryObject> enumerator = element.get_Geometry(m_options).GetEnumerator();
			List<GeometryObject> geometryObjects = new List<GeometryObject>();
			while (enumerator.MoveNext())
			{
				geometryObjects.Add(enumerator.Current);
			}
			double nearestDist = double.MaxValue;
			Reference nearestRef = null;
			foreach (GeometryObject geometryObject in geometryObjects)
			{
				Solid solid = geometryObject as Solid;
				if (solid != null)
				{
					foreach (Face face in solid.Faces)
					{
						if (face.GetType() == typeof(PlanarFace))
						{
							PlanarFace planarFace = face as PlanarFace;
							IntersectionResult intersectionResult = planarFace.Project(location);
							if (intersectionResult != null)
							{
								if (planarFace.FaceNormal.IsAlmostEqualTo(faceDir) || planarFace.FaceNormal.IsAlmostEqualTo(-faceDir))
								{
									if (Geometry.IsEqual(intersectionResult.Distance, 0.0))
									{
										return planarFace.Reference;
									}
									if (Geometry.Lessthan_Or_Equal(intersectionResult.Distance, nearestDist))
									{
										nearestDist = intersectionResult.Distance;
										nearestRef = planarFace.Reference;
									}
								}
							}
						}
					}
				}
			}
			return nearestRef;
		}

		/// <summary>
		/// Regenerates the document before the optional auto-join and the refresh of the active
		/// view.
		/// </summary>
		private void RefreshView(UIDocument uiDoc, bool autoJoin)
		{
			uiDoc.Document.Regenerate();
			if (autoJoin)
			{
				uiDoc.Document.AutoJoinElements();
			}
			uiDoc.RefreshActiveView();
		}

		#endregion
	}
}
