using WallCreateAndEdit.Assist;
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using HYRevitCode.ElementSearchUtility;
using HYRGeometry;
using System.Runtime.CompilerServices;
using HYRevitCode.ElementSearchUtility.LinkDocumentSuite;

namespace WallCreateAndEdit.WallAlignsBeamAndFloor.Managers
{
    public partial class AlignsManager
    {
        #region
        //墙顶板齐
        [MethodImpl(MethodImplOptions.NoInlining)]
        private Level GetLevelNearest(double val)
        {
            Level lv = null;
            // Only level instances are collected, not level types.
            FilteredElementCollector col = new FilteredElementCollector(document);
            col.OfClass(typeof(Level)).OfCategory(BuiltInCategory.OST_Levels).WhereElementIsNotElementType();
            // With no levels in the file the user is told and null is returned, so callers must
            // handle a null level.
            if (col == null || col.GetElementCount() == 0)
            {
                TaskDialog.Show("提示", "当前文件无任何标高，不能进行齐板操作！\r\n\r\n请先放置标高后再试");
                return null;
            }
            foreach (Level item in col)
            {
                Level temp = item as Level;
                if (lv == null)
                {
                    lv = temp;
                }
                // The 1e-6 tolerance lets a level at the same distance as the current pick replace
                // it, so among equally close levels a later one in collector order can win.
                if (Math.Abs(temp.Elevation - val) - Math.Abs(lv.Elevation - val) < 1e-6)
                {
                    lv = temp;
                }
                if (Math.Abs(temp.Elevation - val) - Math.Abs(lv.Elevation - val) == 1e-6 && temp.Elevation - lv.Elevation > 1e-6)
                {
                    lv = temp;
                }
            }
            return lv;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private Options GetOptions()
        {
            // References are computed and the fine detail level is used so that roof faces come
            // back with their full geometry for the face intersections below.
            return new Options
            {
                ComputeReferences = true,
                DetailLevel = ViewDetailLevel.Fine
            };
        }
        /// <summary>
        /// 查找与给定实体相交的楼板、梁和屋面
        /// </summary>
        /// <param name="curWallBoundSolid"></param>
        /// <param name="tempFloors"></param>
        /// <param name="tempBeams"></param>
        /// <param name="tempRoofs"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void GetElementsInSolid(Solid curWallBoundSolid, out List<Floor> tempFloors, out List<FamilyInstance> tempBeams, out List<FootPrintRoof> tempRoofs)
        {
            // The three lists are always created, so callers get empty lists rather than null when
            // nothing intersects.
            tempFloors = new List<Floor>();
            tempBeams = new List<FamilyInstance>();
            tempRoofs = new List<FootPrintRoof>();
            // When the link option is off only the host document is searched; otherwise the
            // link-aware collector is used and each hit is unwrapped through UseElement.
            if (m_chkLinkDoc == false)
            {
                FilteredElementCollector collector = new FilteredElementCollector(document);
                // The wall's bound solid is the only spatial filter, so anything that touches it
                // is a candidate, whatever its level.
                ElementIntersectsSolidFilter filter = new ElementIntersectsSolidFilter(curWallBoundSolid);
                collector.WherePasses(filter);
                foreach (Element item in collector)
                {
                    if (item is Floor)
                    {
                        Floor fl = item as Floor;
                        tempFloors.Add(fl);
                    }
                    if (item is FamilyInstance) //梁族实例
                    {
                        // The category is matched by its display name text and the beam-system
                        // flag by a parameter looked up by name, so both depend on those names as
                        // they appear in the model.
                        if (item.Category.Name == "结构框架" && (item as FamilyInstance).LookupParameter("梁系统").AsDouble() == 0) //结构框架且不是梁系统
                        {
                            tempBeams.Add(item as FamilyInstance);
                        }
                    }
                    if (item is FootPrintRoof)
                    {
                        tempRoofs.Add(item as FootPrintRoof);
                    }
                }
            }
            else
            {
                LinkDocumentSuite.FilteredElementCollectorLinkDocument filterLinkDoc = new LinkDocumentSuite.FilteredElementCollectorLinkDocument(document);
                ElementIntersectsSolidFilter filter = new ElementIntersectsSolidFilter(curWallBoundSolid);
                filterLinkDoc.WherePass(filter);
                foreach (BaseLinkDocumentResultBean item in filterLinkDoc)
                {
                    Element elem = item.UseElement;
                    if (elem is Floor)
                    {
                        Floor fl = elem as Floor;
                        tempFloors.Add(fl);
                    }
                    if (elem is FamilyInstance) //梁族实例
                    {
                        if (elem.Category.Name == "结构框架" && (elem as FamilyInstance).LookupParameter("梁系统").AsDouble() == 0) //结构框架且不是梁系统
                        {
                            tempBeams.Add(elem as FamilyInstance);
                        }
                    }
                    if (elem is FootPrintRoof)
                    {
                        tempRoofs.Add(elem as FootPrintRoof);
                    }
                }
            }

        }
        /// <summary>
        /// 获取相交构件数组里的实体
        /// </summary>
        /// <param name="slist">符合条件的相交构件集合</param>
        /// <param name="forFace">墙面</param>
        /// <returns>相交构件</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private Floor FindHighestFloor(List<Floor> slist, PlanarFace forFace)
        {
            // Null input returns null; an empty list also returns null because the loop never
            // runs.
            Floor fhigh = null;
            if (slist == null)
            {
                return fhigh;
            }
            XYZ top0 = new XYZ();
            XYZ top1 = new XYZ();
            XYZ bot = new XYZ();
            foreach (Floor ele in slist)
            {
                if (fhigh == null)
                {
                    fhigh = ele;
                    // The first element seeds the comparison points; the other out values are not
                    // used here.
                    FindTopAndBottomPointofElement(ele, forFace, out top0, out top1, out bot);
                }
                else
                {
                    XYZ ttop0 = new XYZ();
                    XYZ ttop1 = new XYZ();
                    XYZ tbot = new XYZ();
                    FindTopAndBottomPointofElement(ele, forFace, out ttop0, out ttop1, out tbot);
                    if (ttop1.Z - top1.Z > 1e-6)//高于最高点，规定极小数为精度
                    {

                        fhigh = ele;
                        top1 = ttop1;
                    }

                }
            }
            return fhigh;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private Floor FindLowestFloor(List<Floor> slist, PlanarFace forFace)
        {
            Floor flow = null;
            if (slist == null)
            {
                return flow;
            }
            XYZ top0 = new XYZ();
            XYZ top1 = new XYZ();
            XYZ bot = new XYZ();
            foreach (Floor ele in slist)
            {
                if (flow == null)
                {
                    flow = ele;
                    FindTopAndBottomPointofElement(ele, forFace, out top0, out top1, out bot);
                }
                else
                {
                    XYZ ttop0 = new XYZ();
                    XYZ ttop1 = new XYZ();
                    XYZ tbot = new XYZ();
                    FindTopAndBottomPointofElement(ele, forFace, out ttop0, out ttop1, out tbot);
                    if (ttop0.Z - top0.Z < -1e-6)//低于最低点，规定极小数为精度
                    {

                        flow = ele;
                        top0 = ttop0;
                    }

                }
            }
            return flow;
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        private FamilyInstance FindHighestBeam(List<FamilyInstance> slist, PlanarFace forFace)
        {
            FamilyInstance fhigh = null;
            if (slist == null)
            {
                return fhigh;
            }
            XYZ top0 = new XYZ();
            XYZ top1 = new XYZ();
            XYZ bot = new XYZ();
            foreach (FamilyInstance ele in slist)
            {
                if (fhigh == null)
                {
                    fhigh = ele;
                    FindTopAndBottomPointofElement(ele, forFace, out top0, out top1, out bot);
                }
                else
                {
                    XYZ ttop0 = new XYZ();
                    XYZ ttop1 = new XYZ();
                    XYZ tbot = new XYZ();
                    FindTopAndBottomPointofElement(ele, forFace, out ttop0, out ttop1, out tbot);
                    if (ttop1.Z - top1.Z > 1e-6)//高于最高点，规定极小数为精度
                    {

                        fhigh = ele;
                        top1 = ttop1;
                    }

                }
            }
            return fhigh;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private FamilyInstance FindLowestBeam(List<FamilyInstance> slist, PlanarFace forFace)
        {
            FamilyInstance flow = null;
            if (slist == null)
            {
                return flow;
            }
            XYZ top0 = new XYZ();
            XYZ top1 = new XYZ();
            XYZ bot = new XYZ();
            foreach (FamilyInstance ele in slist)
            {
                if (flow == null)
                {
                    flow = ele;
                    FindTopAndBottomPointofElement(ele, forFace, out top0, out top1, out bot);
                }
                else
                {
                    XYZ ttop0 = new XYZ();
                    XYZ ttop1 = new XYZ();
                    XYZ tbot = new XYZ();
                    FindTopAndBottomPointofElement(ele, forFace, out ttop0, out ttop1, out tbot);
                    if (ttop0.Z - top0.Z < -1e-6)//低于最低点，规定极小数为精度
                    {

                        flow = ele;
                        top0 = ttop0;
                    }

                }
            }
            return flow;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private FootPrintRoof FindHighestRoof(List<FootPrintRoof> slist, PlanarFace forFace)
        {
            FootPrintRoof fhigh = null;
            if (slist == null)
            {
                return fhigh;
            }
            XYZ top0 = new XYZ();
            XYZ top1 = new XYZ();
            XYZ bot = new XYZ();
            foreach (FootPrintRoof ele in slist)
            {
                if (fhigh == null)
                {
                    fhigh = ele;
                    FindTopAndBottomPointofElement(ele, forFace, out top0, out top1, out bot);
                }
                else
                {
                    XYZ ttop0 = new XYZ();
                    XYZ ttop1 = new XYZ();
                    XYZ tbot = new XYZ();
                    FindTopAndBottomPointofElement(ele, forFace, out ttop0, out ttop1, out tbot);
                    if (ttop1.Z - top1.Z > 1e-6)//高于最高点，规定极小数为精度
                    {

                        fhigh = ele;
                        top1 = ttop1;
                    }

                }
            }
            return fhigh;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private FootPrintRoof FindLowestRoof(List<FootPrintRoof> slist, PlanarFace forFace)
        {
            FootPrintRoof flow = null;
            if (slist == null)
            {
                return flow;
            }
            XYZ top0 = new XYZ();
            XYZ top1 = new XYZ();
            XYZ bot = new XYZ();
            foreach (FootPrintRoof ele in slist)
            {
                if (flow == null)
                {
                    flow = ele;
                    FindTopAndBottomPointofElement(ele, forFace, out top0, out top1, out bot);
                }
                else
                {
                    XYZ ttop0 = new XYZ();
                    XYZ ttop1 = new XYZ();
                    XYZ tbot = new XYZ();
                    FindTopAndBottomPointofElement(ele, forFace, out ttop0, out ttop1, out tbot);
                    if (ttop0.Z - top0.Z < -1e-6)//低于最低点，规定极小数为精度
                    {

                        flow = ele;
                        top0 = ttop0;
                    }

                }
            }
            return flow;
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool IsRoofUnderSlab(Floor _fhigh, FootPrintRoof _rhigh, PlanarFace curFace)
        {
            // Rules: no slab and no roof gives false, only a roof gives true, only a slab gives
            // false; only when both exist are their heights on the wall face compared.
            if (_fhigh == null && _rhigh == null)
            {
                return false;
            }
            else if (_fhigh == null && _rhigh != null)
            {
                return true;
            }
            else if (_fhigh != null && _rhigh == null)
            {
                return false;
            }
            else
            {
                //判断板是否为高板
                List<Autodesk.Revit.DB.Face> fs = new List<Autodesk.Revit.DB.Face>();
                Solid testsolid = null;
                // Switch 0 asks for the roof's downward-facing faces, so the points collected
                // below lie on the roof's underside where it crosses the wall face.
                fs = GetGeometryFacesWithZDirection(_rhigh, 0, out testsolid);
                List<XYZ> List_wPoint = new List<XYZ>();
                foreach (Autodesk.Revit.DB.Face item in fs)
                {
                    Autodesk.Revit.DB.Curve outcurve = null;
                    // Each roof face is intersected with the wall face; only a real intersection
                    // curve adds its two endpoints.
                    FaceIntersectionFaceResult result12 = curFace.Intersect(item, out outcurve);
                    if (result12 == FaceIntersectionFaceResult.Intersecting) //有交结果
                    {
                        List_wPoint.Add(outcurve.GetEndPoint(0));
                        List_wPoint.Add(outcurve.GetEndPoint(1));
                    }
                }
                XYZ wTop = null;
                foreach (XYZ wP in List_wPoint)
                {
                    if (wTop == null)
                    {
                        wTop = wP;
                    }
                    else
                    {
                        if (wP.Z - wTop.Z < 1e-6)
                        {
                            wTop = wP;
                        }
                    }
                }
                XYZ pTop = new XYZ();
                XYZ pTop1 = new XYZ();
                XYZ pBot = new XYZ();
                FindTopAndBottomPointofElement(_fhigh, curFace, out pTop, out pTop1, out pBot);
                // The roof point is compared with the slab's second top point from
                // FindTopAndBottomPointofElement, within a 1e-6 tolerance; a roof that does not
                // meet the wall face is not taken.
                if (wTop != null && wTop.Z - pTop1.Z < 1e-6)
                {
                    return true;
                }
                return false;
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool IsRoofOverSlab(Floor _flow, FootPrintRoof _rlow, PlanarFace curFace)
        {
            // Same null rules as the maximum check: only a roof gives true, only a slab or neither
            // gives false.
            if (_flow == null && _rlow == null)
            {
                return false;
            }
            else if (_flow == null && _rlow != null)
            {
                return true;
            }
            else if (_flow != null && _rlow == null)
            {
                return false;
            }
            else
            {
                //判断板是否为低板
                List<Autodesk.Revit.DB.Face> fs = new List<Autodesk.Revit.DB.Face>();
                Solid testsolid = null;
                // Switch 1 asks for the roof's upward-facing faces, so the points lie on the
                // roof's upper side along the wall face.
                fs = GetGeometryFacesWithZDirection(_rlow, 1, out testsolid);
                List<XYZ> List_wPoint = new List<XYZ>();
                foreach (Autodesk.Revit.DB.Face item in fs)
                {
                    Autodesk.Revit.DB.Curve outcurve = null;
                    FaceIntersectionFaceResult result12 = curFace.Intersect(item, out outcurve);
                    if (result12 == FaceIntersectionFaceResult.Intersecting) //有交结果
                    {
                        List_wPoint.Add(outcurve.GetEndPoint(0));
                        List_wPoint.Add(outcurve.GetEndPoint(1));
                    }
                }
                XYZ wTop = null;
                foreach (XYZ wP in List_wPoint)
                {
                    if (wTop == null)
                    {
                        wTop = wP;
                    }
                    else
                    {
                        if (wP.Z - wTop.Z > 1e-6)
                        {
                            wTop = wP;
                        }
                    }
                }
                XYZ pTop = new XYZ();
                XYZ pTop1 = new XYZ();
                XYZ pBot = new XYZ();
                FindTopAndBottomPointofElement(_flow, curFace, out pTop, out pTop1, out pBot);
                // Here the roof point is compared with the slab's first top point, the one the
                // lowest-element search also uses; a roof that does not meet the wall face is not
                // taken.
                if (wTop != null && wTop.Z - pTop.Z > 1e-6)
                {
                    return true;
                }
                return false;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool IsRoofUnderBeam(FamilyInstance _fhigh, FootPrintRoof _rhigh, PlanarFace curFace)
        {
            // Same null rules as the slab check, applied to a beam and a roof.
            if (_fhigh == null && _rhigh == null)
            {
                return false;
            }
            else if (_fhigh == null && _rhigh != null)
            {
                return true;
            }
            else if (_fhigh != null && _rhigh == null)
            {
                return false;
            }
            else
            {
                //判断梁是否为高梁
                List<Autodesk.Revit.DB.Face> fs = new List<Autodesk.Revit.DB.Face>();
                Solid testsolid = null;
                // Downward roof faces, as in the slab maximum check.
                fs = GetGeometryFacesWithZDirection(_rhigh, 0, out testsolid);
                List<XYZ> List_wPoint = new List<XYZ>();
                foreach (Autodesk.Revit.DB.Face item in fs)
                {
                    Autodesk.Revit.DB.Curve outcurve = null;
                    FaceIntersectionFaceResult result12 = curFace.Intersect(item, out outcurve);
                    if (result12 == FaceIntersectionFaceResult.Intersecting) //有交结果
                    {
                        List_wPoint.Add(outcurve.GetEndPoint(0));
                        List_wPoint.Add(outcurve.GetEndPoint(1));
                    }
                }
                XYZ wTop = null;
                foreach (XYZ wP in List_wPoint)
                {
                    if (wTop == null)
                    {
                        wTop = wP;
                    }
                    else
                    {
                        if (wP.Z - wTop.Z < 1e-6)
                        {
                            wTop = wP;
                        }
                    }
                }
                XYZ pTop = new XYZ();
                XYZ pTop1 = new XYZ();
                XYZ pBot = new XYZ();
                FindTopAndBottomPointofElement(_fhigh, curFace, out pTop, out pTop1, out pBot);
                if (wTop != null && wTop.Z - pTop1.Z < 1e-6)
                {
                    return true;
                }
                return false;
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool IsRoofOverBeam(FamilyInstance _flow, FootPrintRoof _rlow, PlanarFace curFace)
        {
            // Same null rules as the other checks, applied to a beam and a roof.
            if (_flow == null && _rlow == null)
            {
                return false;
            }
            else if (_flow == null && _rlow != null)
            {
                return true;
            }
            else if (_flow != null && _rlow == null)
            {
                return false;
            }
            else
            {
                //判断梁是否为低梁
                List<Autodesk.Revit.DB.Face> fs = new List<Autodesk.Revit.DB.Face>();
                Solid testsolid = null;
                // Upward roof faces, as in the slab minimum check.
                fs = GetGeometryFacesWithZDirection(_rlow, 1, out testsolid);
                List<XYZ> List_wPoint = new List<XYZ>();
                foreach (Autodesk.Revit.DB.Face item in fs)
                {
                    Autodesk.Revit.DB.Curve outcurve = null;
                    FaceIntersectionFaceResult result12 = curFace.Intersect(item, out outcurve);
                    if (result12 == FaceIntersectionFaceResult.Intersecting) //有交结果
                    {
                        List_wPoint.Add(outcurve.GetEndPoint(0));
                        List_wPoint.Add(outcurve.GetEndPoint(1));
                    }
                }
                XYZ wTop = null;
                foreach (XYZ wP in List_wPoint)
                {
                    if (wTop == null)
                    {
                        wTop = wP;
                    }
                    else
                    {
                        if (wP.Z - wTop.Z > 1e-6)
                        {
                            wTop = wP;
                        }
                    }
                }
                XYZ pTop = new XYZ();
                XYZ pTop1 = new XYZ();
                XYZ pBot = new XYZ();
                FindTopAndBottomPointofElement(_flow, curFace, out pTop, out pTop1, out pBot);
                if (wTop != null && wTop.Z - pTop.Z > 1e-6)
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Returns the planar and ruled faces of the roof that point down when fsideswitch is 0 or
        /// up when it is 1; any other value returns an empty list. maxvSolid reports the
        /// largest-volume solid seen.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private List<Autodesk.Revit.DB.Face> GetGeometryFacesWithZDirection(FootPrintRoof e, int fsideswitch, out Solid maxvSolid)
        {
            maxvSolid = null;
            // A null roof returns an empty list and a null solid.
            if (e == null)
            {
                return new List<Autodesk.Revit.DB.Face>();
            }
            List<Autodesk.Revit.DB.Face> fs = new List<Autodesk.Revit.DB.Face>();
            foreach (var geo in e.get_Geometry(GetOptions()))
            {
                Solid fgeoS = geo as Solid;
                if (maxvSolid == null)
                {
                    maxvSolid = fgeoS;
                }
                else
                {
                    // A solid only replaces the current largest when it is bigger by more than
                    // 1e-6, so on equal volume the first one seen is kept.
                    if (fgeoS.Volume - maxvSolid.Volume > 1e-6)
                    {
                        maxvSolid = fgeoS;
                    }
                }

                foreach (object fobject in fgeoS.Faces)
                {
                    if (fobject is PlanarFace)
                    {
                        PlanarFace pface = fobject as PlanarFace;
                        if (pface != null)
                        {
                            // Faces with a normal Z of exactly zero, such as vertical sides, fall
                            // into neither group.
                            if (pface.FaceNormal.Z.LessThan(0) && fsideswitch == 0)
                            {
                                fs.Add(pface);
                            }
                            if (pface.FaceNormal.Z.GreaterThan(0) && fsideswitch == 1)
                            {
                                fs.Add(pface);
                            }
                        }
                    }
                    if (fobject is RuledFace)
                    {
                        RuledFace pface = fobject as RuledFace;
                        if (pface != null)
                        {
                            // Ruled faces have no single normal, so their up or down side comes
                            // from the version helper instead of FaceNormal.
                            bool isUp = RevitVersionFuncs.GetRuledFaceOrientation(pface);
                            if (!isUp && fsideswitch == 0)
                            {
                                fs.Add(pface);
                            }
                            if (isUp && fsideswitch == 1)
                            {
                                fs.Add(pface);
                            }
                        }
                    }
                }
            }
            return fs;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void TrimIntersectLines(ref List<Curve> _lcurve, Curve wcurve, Element element, XYZ lstartpoint, XYZ lendpoint)
        {
            // A single curve is left as it is; there is nothing to choose between.
            if (_lcurve.Count == 1)
            {
                return;
            }
            //循环移除不满条件的曲线
            for (int i = 0; i < _lcurve.Count; i++)
            {
                // Curves longer than the wall curve by more than 1e-6 are dropped; i is stepped
                // back so the element moved into slot i is still checked.
                if (_lcurve[i].Length - wcurve.Length > 1e-6)
                {
                    _lcurve.RemoveAt(i);
                    i--;
                    continue;
                }
                // A curve is dropped only when both of its ends are above the top of the element's
                // bounding box in the active view; a curve with one end at or below that top is
                // kept.
                if (_lcurve[i].GetEndPoint(0).Z - element.get_BoundingBox(document.ActiveView).Max.Z > 1e-6 &&
                    _lcurve[i].GetEndPoint(1).Z - element.get_BoundingBox(document.ActiveView).Max.Z > 1e-6)
                {
                    _lcurve.RemoveAt(i);
                    i--;
                }
            }
            if (_lcurve.Count == 3 || _lcurve.Count == 2)
            {
                List<Curve> vlist = new List<Curve>(); //重叠墙
                List<Curve> klist = new List<Curve>(); //非重叠
                foreach (Curve ccurve in _lcurve)
                {
                    XYZ a = ccurve.GetEndPoint(0);
                    XYZ b = ccurve.GetEndPoint(1);
                    XYZ at = new XYZ(a.X, a.Y, lstartpoint.Z);
                    XYZ bt = new XYZ(b.X, b.Y, lendpoint.Z);
                    if ((at.IsEqual(lstartpoint) && bt.IsEqual(lendpoint)) || (at.IsEqual(lendpoint) && bt.IsEqual(lstartpoint)))
                    {
                        if (a.Z.IsEqual(b.Z))
                        {
                            vlist.Add(ccurve);
                        }
                        else
                        {
                            klist.Add(ccurve);
                        }
                    }
                }
                if (vlist.Count == 1 && klist.Count != 0)
                {
                    for (int i = 0; i < _lcurve.Count; i++)
                    {
                        if (klist.Contains(_lcurve[i]))
                        {
                            _lcurve.RemoveAt(i);
                            i--;
                        }
                    }
                }
            }
        }
        #endregion
    }
}
