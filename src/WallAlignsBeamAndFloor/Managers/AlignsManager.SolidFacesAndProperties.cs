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
        /// Returns faces of the part of m1 inside m2; inOrOut 1 keeps faces
        /// pointing down or sideways, 0 keeps faces pointing up; any other value yields an empty
        /// list.
        /// </summary>
        private List<Face> GetIntersectSideFaces(Solid m1, Solid m2, int inOrOut)
        {
            List<Face> vailidFaces = new List<Face>();
            // The intersection can come back null, in which case the list stays empty.
            Solid resultSolid = BooleanOperationsUtils.ExecuteBooleanOperation(m1, m2, BooleanOperationsType.Intersect);
            if (resultSolid != null)
            {
                foreach (Face f in resultSolid.Faces)
                {
                    // Slivers under 0.1 square feet are dropped so tiny leftover faces from the
                    // cut are not treated as alignment faces.
                    if (f.Area < 0.1) continue;
                    if (f is PlanarFace)
                    {
                        var pf = f as PlanarFace;
                        // A vertical face has normal Z of zero, so it passes this test and lands
                        // in the inOrOut 1 set, never the 0 set.
                        if (pf.FaceNormal.Z < 0.000001 && inOrOut == 1)
                        {
                            vailidFaces.Add(pf);
                        }

                        if (pf.FaceNormal.Z > 0.000001 && inOrOut == 0)
                        {
                            vailidFaces.Add(pf);
                        }
                    }

                    if (f is RuledFace)
                    {
                        var rf = f as RuledFace;
                        // Ruled faces carry no single normal, so their orientation flag decides
                        // which set they belong to.
                        bool orient = RevitVersionFuncs.GetRuledFaceOrientation(rf);
                        if (orient == false && inOrOut == 1)
                        {
                            vailidFaces.Add(rf);
                        }

                        if (orient == true && inOrOut == 0)
                        {
                            vailidFaces.Add(rf);
                        }
                    }
                }
            }

            return vailidFaces;
        }

        /// <summary>
        /// 平行移动曲线环
        /// </summary>
        /// <param name="curveLoops"></param>
        /// <param name="transferPoint"></param>
        /// <returns></returns>
        private IList<CurveLoop> MoveCurveLoopsToPoint(IList<CurveLoop> curveLoops, XYZ transferPoint)
        {
            IList<CurveLoop> curveLoopsresult = new List<CurveLoop>();
            foreach (var curveLoopsItem in curveLoops)
            {
                List<Curve> curvelist = new List<Curve>();
                foreach (var curveLoopsItemitem in curveLoopsItem)
                {
                    // Each curve is shifted by the gap between its own start point and the target
                    // height, so every curve ends up starting at transferPoint.Z; a loop whose
                    // curves start at different heights is flattened rather than moved rigidly.
                    var point = curveLoopsItemitem.GetEndPoint(0).Z;
                    double z = 0;
                    // Example: target 10, start 4 gives a shift of +6; target 4, start 10 gives
                    // -6. Differences within 0.000001 take the else branch and shift by that tiny
                    // amount downward.
                    if (transferPoint.Z - point > 0.000001)
                    {
                        z = transferPoint.Z - point;
                        var newTransferCurve = CurveUtility.TransformCurveAtZAixs(curveLoopsItemitem, z, false);
                        curvelist.Add(newTransferCurve);
                    }
                    else
                    {
                        z = point - transferPoint.Z;
                        var newTransferCurve = CurveUtility.TransformCurveAtZAixs(curveLoopsItemitem, -z, false);
                        curvelist.Add(newTransferCurve);
                    }
                }

                // CurveLoop.Create throws if the shifted curves no longer join end to end.
                var newCurveLoop = CurveLoop.Create(curvelist);
                curveLoopsresult.Add(newCurveLoop);
            }

            return curveLoopsresult;
        }


        #region 创建新梁实例

        /// <summary>
        /// 获取图元参数
        /// </summary>
        /// <param name="e"></param>
        /// <returns></returns>
        private List<ParameterInfo> GetElementInstanceProperties(Element e)
        {
            // Section shape and element symbol are removed before copying, so the new beam keeps
            // its own values for these.
            List<Parameter> parameters = e.GetOrderedParameters().ToList();
            for (int i = 0; i < parameters.Count; i++)
            {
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
                // Only writable parameters are captured, since read-only ones cannot be set on the
                // target.
                if (p.IsReadOnly == false)
                {
                    switch (p.StorageType)
                    {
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
            var para = e.GetParameter(BuiltInParameter.STRUCTURAL_BEAM_END0_ELEVATION);
            if (para != null)
                infos.Add(new ParameterInfo(para.Definition, para.StorageType, para.AsDouble()));
            return infos;
        }

        /// <summary>
        /// 赋值图元参数
        /// </summary>
        /// <param name="e"></param>
        /// <param name="infos"></param>
        private void AddPropertyToElement(Element e, List<ParameterInfo> infos)
        {
            foreach (var info in infos)
            {
                // Entries with a null value, such as an empty string parameter, are skipped.
                if (info.GetValue() == null) continue;
                switch (info.GetStorageType())
                {
                    case StorageType.None: break;
                    case StorageType.Integer:
                        e.GetParameter(info.GetDefinition()).Set((int) info.GetValue());
                        break;
                    case StorageType.Double:
                        e.GetParameter(info.GetDefinition()).Set((double) info.GetValue());
                        break;
                    case StorageType.String:
                        e.GetParameter(info.GetDefinition()).Set((string) info.GetValue());
                        break;
                    case StorageType.ElementId:
                        try
                        {
                            // An invalid id is not written, so the target keeps its current
                            // reference.
                            if ((ElementId) info.GetValue() != ElementId.InvalidElementId)
                            {
                                // Setting an id the target parameter rejects throws; the catch
                                // lets the remaining parameters still be copied.
                                e.GetParameter(info.GetDefinition()).Set((ElementId) info.GetValue());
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
