/*
 * Two independent pairs of helpers live here. One pair cuts an element solid with a probe solid
 * and sorts the resulting faces into a downward-or-side set and an upward set, or shifts curve
 * loops so each curve starts at a given elevation. The other pair snapshots an element's writable
 * parameters and writes them onto another element. The list built by GetElementInstanceProperties
 * is what AddPropertyToElement consumes, so the snapshot must be taken from the source before it
 * is applied to an existing target.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using WallCreateAndEdit.Assist;
using Autodesk.Revit.DB;
using WelviVio.Revit;
using HYRGeometry.CurveUtility;
using BuiltInParameter = Autodesk.Revit.DB.BuiltInParameter;
using ParameterInfo = WallCreateAndEdit.ParameterUtility.ParameterValueHelper.ParameterValue;

namespace WallCreateAndEdit.WallAlignsBeamAndFloor.Managers
{
    public partial class AlignsManager
    {
        /// <summary>
        /// Returns faces of the part of elementSolid inside probe; direction 1 keeps faces
        /// pointing down or sideways, 0 keeps faces pointing up; any other value yields an empty
        /// list.
        /// </summary>
        private List<Face> GetIntersectSideFaces(Solid elementSolid, Solid probe, int direction)
        {
            List<Face> validFaces = new List<Face>();
            // The intersection can come back null, in which case the list stays empty.
            Solid resultSolid = BooleanOperationsUtils.ExecuteBooleanOperation(elementSolid, probe, BooleanOperationsType.Intersect);
            if (resultSolid != null)
            {
                foreach (Face face in resultSolid.Faces)
                {
                    // Slivers under 0.1 square feet (Revit internal units) are dropped, which
                    // removes tiny faces left by the Boolean cut.
                    if (face.Area < 0.1) continue;
                    // Only planar and ruled faces are examined; any other face kind, such as a
                    // cylindrical face, is never added.
                    if (face is PlanarFace)
                    {
                        var pf = face as PlanarFace;
                        // A vertical face has normal Z of zero, so it passes this test and lands
                        // in the direction 1 set, never the 0 set.
                        if (pf.FaceNormal.Z < 0.000001 && direction == 1)
                        {
                            validFaces.Add(pf);
                        }

                        // With the 1e-6 threshold, a face that points even slightly up qualifies
                        // for direction 0, while a face tilted downward, say normal Z −0.3, goes
                        // to direction 1.
                        if (pf.FaceNormal.Z > 0.000001 && direction == 0)
                        {
                            validFaces.Add(pf);
                        }
                    }

                    if (face is RuledFace)
                    {
                        var rf = face as RuledFace;
                        // Ruled faces have no single normal here, so the orientation flag from
                        // RevitVersionFuncs decides instead: false goes to the direction 1 set and
                        // true to the direction 0 set.
                        bool orient = RevitVersionFuncs.GetRuledFaceOrientation(rf);
                        if (orient == false && direction == 1)
                        {
                            validFaces.Add(rf);
                        }

                        if (orient == true && direction == 0)
                        {
                            validFaces.Add(rf);
                        }
                    }
                }
            }

            return validFaces;
        }

        /// <summary>
        /// 平行移动曲线环
        /// </summary>
        /// <param name="curveLoops"></param>
        /// <param name="transferPoint"></param>
        /// <returns></returns>
        private IList<CurveLoop> MoveCurveLoopsToPoint(IList<CurveLoop> curveLoops, XYZ transferPoint)
        {
            IList<CurveLoop> movedLoops = new List<CurveLoop>();
            foreach (var loop in curveLoops)
            {
                List<Curve> movedCurves = new List<Curve>();
                foreach (var curve in loop)
                {
                    // Each curve is shifted by its own start elevation, so every curve ends up
                    // starting at transferPoint.Z; the X and Y of transferPoint play no part.
                    var startZ = curve.GetEndPoint(0).Z;
                    double shift = 0;
                    // Both branches pass the same signed offset, transferPoint.Z − startZ. With
                    // startZ 3 and target 5, the shift is 2 and +2 is passed; with startZ 5 and
                    // target 3, the shift is 2 and −2 is passed.
                    if (transferPoint.Z - startZ > 0.000001)
                    {
                        shift = transferPoint.Z - startZ;
                        var movedCurve = CurveUtility.TransformCurveAtZAixs(curve, shift, false);
                        movedCurves.Add(movedCurve);
                    }
                    else
                    {
                        shift = startZ - transferPoint.Z;
                        var movedCurve = CurveUtility.TransformCurveAtZAixs(curve, -shift, false);
                        movedCurves.Add(movedCurve);
                    }
                }

                // CurveLoop.Create needs contiguous curves, which holds for a loop lying at one
                // elevation because all its curves then move by the same amount.
                var newCurveLoop = CurveLoop.Create(movedCurves);
                movedLoops.Add(newCurveLoop);
            }

            return movedLoops;
        }


        #region 创建新梁实例

        /// <summary>
        /// 获取图元参数
        /// </summary>
        /// <param name="element"></param>
        /// <returns></returns>
        private List<ParameterInfo> GetElementInstanceProperties(Element element)
        {
            List<Parameter> parameters = element.GetOrderedParameters().ToList();
            for (int i = 0; i < parameters.Count; i++)
            {
                // Section shape and element symbol are removed up front so they are never copied;
                // stepping i back after RemoveAt keeps the next parameter from being skipped.
                if (parameters[i].Id.IntegerValue == (int) BuiltInParameter.STRUCTURAL_SECTION_SHAPE)
                {
                    parameters.RemoveAt(i);
                    i--;
                    continue;
                }

                if (parameters[i].Id.IntegerValue == (int) BuiltInParameter.STRUCTURAL_ELEMENT_SYMBOL)
                {
                    parameters.RemoveAt(i);
                    i--;
                }
            }

            List<ParameterInfo> infos = new List<ParameterInfo>();
            foreach (var p in parameters)
            {
                // Only writable parameters are captured, each tagged with its storage type so
                // AddPropertyToElement knows which Set overload and cast to use.
                if (p.IsReadOnly == false)
                {
                    switch (p.StorageType)
                    {
                        // Parameters with no storage hold no value and are skipped.
                        case StorageType.None: continue;
                        case StorageType.Integer:
                            infos.Add(new ParameterInfo(p.Definition,
                                StorageType.Integer, p.AsInteger()));
                            continue;
                        case StorageType.Double:
                            infos.Add(new ParameterInfo(p.Definition,
                                StorageType.Double, p.AsDouble()));
                            continue;
                        case StorageType.String:
                            infos.Add(new ParameterInfo(p.Definition,
                                StorageType.String, p.AsString()));
                            continue;
                        case StorageType.ElementId:
                            infos.Add(new ParameterInfo(p.Definition,
                                StorageType.ElementId, p.AsElementId()));
                            continue;
                    }
                }
            }

            // The start elevation parameter is added even after the writable pass, when the element
            // has it (walls, openings, doors and windows, which are copied here, do not).
            var startElevation = element.GetParameter(BuiltInParameter.STRUCTURAL_BEAM_END0_ELEVATION);
            if (startElevation != null)
                infos.Add(new ParameterInfo(startElevation.Definition, startElevation.StorageType, startElevation.AsDouble()));
            return infos;
        }

        /// <summary>
        /// 赋值图元参数
        /// </summary>
        /// <param name="element"></param>
        /// <param name="infos"></param>
        private void AddPropertyToElement(Element element, List<ParameterInfo> infos)
        {
            foreach (var info in infos)
            {
                // Entries with a null value, for example a string parameter that had no value, are
                // skipped rather than written.
                if (info.GetValue() == null) continue;
                switch (info.GetStorageType())
                {
                    case StorageType.None: break;
                    case StorageType.Integer:
                        // The target parameter is looked up by the captured definition, so the
                        // target must expose a parameter with that same definition.
                        element.GetParameter(info.GetDefinition()).Set((int) info.GetValue());
                        break;
                    case StorageType.Double:
                        element.GetParameter(info.GetDefinition()).Set((double) info.GetValue());
                        break;
                    case StorageType.String:
                        element.GetParameter(info.GetDefinition()).Set((string) info.GetValue());
                        break;
                    case StorageType.ElementId:
                        // ElementId writes are guarded: an invalid id is not written, and any
                        // exception from the set is swallowed so one rejected reference does not
                        // stop the remaining parameters; failures in the other cases are not
                        // caught.
                        try
                        {
                            if ((ElementId) info.GetValue() != ElementId.InvalidElementId)
                            {
                                element.GetParameter(info.GetDefinition()).Set((ElementId) info.GetValue());
                            }
                        }
                        catch (Exception)
                        {
                        }

                        break;
                }
            }
        }

        #endregion
    }
}
