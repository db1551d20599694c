/*
 * Finds the floors, structural-framing beams and footprint roofs that meet a solid, and picks the
 * highest or lowest of each kind by points measured against a wall face. It then decides whether a
 * roof lies under or over a slab or beam where they meet that wall face, and trims a set of
 * intersection curves down to the useful ones. The search reads the host document or linked
 * documents, depending on the shared m_chkLinkDoc flag. GetElementsInSolid fills lists of the
 * element types that the Find methods take. Those methods return the single floors, beams and
 * roofs that the IsRoof methods compare. The roof tests get their faces from
 * GetGeometryFacesWithZDirection, which builds its geometry options with GetOptions.
 */
using WallCreateAndEdit.Assist;
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using HYRevitCode.ElementSearchUtility;
using HYRGeometry;
using HYRevitCode.ElementSearchUtility.LinkDocumentSuite;

namespace WallCreateAndEdit.WallAlignsBeamAndFloor.Managers
{
    public partial class AlignsManager
    {
        #region
        //墙顶板齐
        private Level GetLevelNearest(double elevation)
        {
            // Scans every non-type Level in document and keeps the one whose elevation is closest
            // to the given elevation; the result is null only when there are no levels.
            Level nearest = null;
            FilteredElementCollector collector = new FilteredElementCollector(document);
            collector.OfClass(typeof(Level)).OfCategory(BuiltInCategory.OST_Levels).WhereElementIsNotElementType();
            if (collector == null || collector.GetElementCount() == 0)
            {
                // With no levels the user is told that alignment cannot proceed and null is
                // returned, so callers must handle a null level.
                TaskDialog.Show("提示", "当前文件无任何标高，不能进行齐板操作！\r\n\r\n请先放置标高后再试");
                return null;
            }
            foreach (Level level in collector)
            {
                if (nearest == null)
                {
                    nearest = level;
                }
                // The test is "difference < 1e-6" rather than strictly smaller, so a level at the
                // same distance replaces the current one and ties go to the later level in
                // collector order. For elevation 10 with levels at 8 and then 12, both are 2 away
                // and 12 is kept.
                if (Math.Abs(level.Elevation - elevation) - Math.Abs(nearest.Elevation - elevation) < 1e-6)
                {
                    nearest = level;
                }
                if (Math.Abs(level.Elevation - elevation) - Math.Abs(nearest.Elevation - elevation) == 1e-6 && level.Elevation - nearest.Elevation > 1e-6)
                {
                    nearest = level;
                }
            }
            return nearest;
        }
        private Options GetOptions()
        {
            // Fine detail with computed references is the geometry request used when reading roof
            // solids in GetGeometryFacesWithZDirection.
            return new Options
            {
                ComputeReferences = true,
                DetailLevel = ViewDetailLevel.Fine
            };
        }
        /// <summary>
        /// 查找与给定实体相交的楼板、梁和屋面
        /// </summary>
        /// <param name="searchSolid"></param>
        /// <param name="floors"></param>
        /// <param name="beams"></param>
        /// <param name="roofs"></param>
        private void GetElementsInSolid(Solid searchSolid, out List<Floor> floors, out List<FamilyInstance> beams, out List<FootPrintRoof> roofs)
        {
            // All three lists are created before any search, so callers get empty lists rather
            // than null when nothing intersects.
            floors = new List<Floor>();
            beams = new List<FamilyInstance>();
            roofs = new List<FootPrintRoof>();
            // m_chkLinkDoc chooses the source: false collects only from the host document; true
            // goes through the link-document collector and takes each result's UseElement.
            if (m_chkLinkDoc == false)
            {
                FilteredElementCollector collector = new FilteredElementCollector(document);
                // The intersect filter is not limited by category, so the type checks below do all
                // the sorting; anything that is not a floor, qualifying beam or footprint roof is
                // dropped.
                ElementIntersectsSolidFilter filter = new ElementIntersectsSolidFilter(searchSolid);
                collector.WherePasses(filter);
                foreach (Element item in collector)
                {
                    if (item is Floor)
                    {
                        Floor floor = item as Floor;
                        floors.Add(floor);
                    }
                    if (item is FamilyInstance) //梁族实例
                    {
                        // A family instance counts as a beam only if its category name is the 结构框架
                        // text and its 梁系统 parameter reads 0 as a double.
                        if (item.Category.Name == "结构框架" && (item as FamilyInstance).LookupParameter("梁系统").AsDouble() == 0) //结构框架且不是梁系统
                        {
                            beams.Add(item as FamilyInstance);
                        }
                    }
                    if (item is FootPrintRoof)
                    {
                        roofs.Add(item as FootPrintRoof);
                    }
                }
            }
            else
            {
                LinkDocumentSuite.FilteredElementCollectorLinkDocument linkCollector = new LinkDocumentSuite.FilteredElementCollectorLinkDocument(document);
                ElementIntersectsSolidFilter filter = new ElementIntersectsSolidFilter(searchSolid);
                linkCollector.WherePass(filter);
                foreach (BaseLinkDocumentResultBean item in linkCollector)
                {
                    // The linked branch applies the same three type checks as the host branch, to
                    // the element carried by each result.
                    Element elem = item.UseElement;
                    if (elem is Floor)
                    {
                        Floor floor = elem as Floor;
                        floors.Add(floor);
                    }
                    if (elem is FamilyInstance) //梁族实例
                    {
                        if (elem.Category.Name == "结构框架" && (elem as FamilyInstance).LookupParameter("梁系统").AsDouble() == 0) //结构框架且不是梁系统
                        {
                            beams.Add(elem as FamilyInstance);
                        }
                    }
                    if (elem is FootPrintRoof)
                    {
                        roofs.Add(elem as FootPrintRoof);
                    }
                }
            }

        }
        /// <summary>
        /// 获取相交构件数组里的实体
        /// </summary>
        /// <param name="elements">符合条件的相交构件集合</param>
        /// <param name="wallFace">墙面</param>
        /// <returns>相交构件</returns>
        private Floor FindHighestFloor(List<Floor> elements, PlanarFace wallFace)
        {
            // Returns the floor whose second point from FindTopAndBottomPointofElement (underside)
            // against wallFace is highest; a null or empty list gives null.
            Floor highest = null;
            if (elements == null)
            {
                return highest;
            }
            XYZ top = new XYZ();
            XYZ underside = new XYZ();
            XYZ middle = new XYZ();
            foreach (Floor element in elements)
            {
                if (highest == null)
                {
                    highest = element;
                    // The first floor seeds the reference, and only its underside point is used in
                    // later comparisons.
                    FindTopAndBottomPointofElement(element, wallFace, out top, out underside, out middle);
                }
                else
                {
                    XYZ candidateTop = new XYZ();
                    XYZ candidateUnderside = new XYZ();
                    XYZ candidateMiddle = new XYZ();
                    FindTopAndBottomPointofElement(element, wallFace, out candidateTop, out candidateUnderside, out candidateMiddle);
                    // A candidate wins only if it is higher by more than 1e-6, so among equal
                    // heights the earliest stays: undersides 3.0, 3.5, 3.5 pick the second floor.
                    if (candidateUnderside.Z - underside.Z > 1e-6)//高于最高点，规定极小数为精度
                    {

                        highest = element;
                        underside = candidateUnderside;
                    }

                }
            }
            return highest;
        }
        private Floor FindLowestFloor(List<Floor> elements, PlanarFace wallFace)
        {
            // Returns the floor whose first point (top) against wallFace is lowest, which is a
            // different point from the one the highest search compares; a null or empty list gives
            // null.
            Floor lowest = null;
            if (elements == null)
            {
                return lowest;
            }
            XYZ top = new XYZ();
            XYZ underside = new XYZ();
            XYZ middle = new XYZ();
            foreach (Floor element in elements)
            {
                if (lowest == null)
                {
                    lowest = element;
                    FindTopAndBottomPointofElement(element, wallFace, out top, out underside, out middle);
                }
                else
                {
                    XYZ candidateTop = new XYZ();
                    XYZ candidateUnderside = new XYZ();
                    XYZ candidateMiddle = new XYZ();
                    FindTopAndBottomPointofElement(element, wallFace, out candidateTop, out candidateUnderside, out candidateMiddle);
                    // A candidate wins only if it is lower by more than 1e-6: tops 4.0, 3.2, 3.2
                    // keep the second floor.
                    if (candidateTop.Z - top.Z < -1e-6)//低于最低点，规定极小数为精度
                    {

                        lowest = element;
                        top = candidateTop;
                    }

                }
            }
            return lowest;
        }


        private FamilyInstance FindHighestBeam(List<FamilyInstance> elements, PlanarFace wallFace)
        {
            // Uses the same rule as FindHighestFloor for beams: highest underside point, ties keep
            // the earliest, and null or empty input gives null.
            FamilyInstance highest = null;
            if (elements == null)
            {
                return highest;
            }
            XYZ top = new XYZ();
            XYZ underside = new XYZ();
            XYZ middle = new XYZ();
            foreach (FamilyInstance element in elements)
            {
                if (highest == null)
                {
                    highest = element;
                    FindTopAndBottomPointofElement(element, wallFace, out top, out underside, out middle);
                }
                else
                {
                    XYZ candidateTop = new XYZ();
                    XYZ candidateUnderside = new XYZ();
                    XYZ candidateMiddle = new XYZ();
                    FindTopAndBottomPointofElement(element, wallFace, out candidateTop, out candidateUnderside, out candidateMiddle);
                    if (candidateUnderside.Z - underside.Z > 1e-6)//高于最高点，规定极小数为精度
                    {

                        highest = element;
                        underside = candidateUnderside;
                    }

                }
            }
            return highest;
        }
        /// <summary>
        /// Uses the same rule as FindLowestFloor for beams: lowest top point, with a margin of 1e-6
        /// before a later beam replaces an earlier one.
        /// </summary>
        private FamilyInstance FindLowestBeam(List<FamilyInstance> elements, PlanarFace wallFace)
        {
            FamilyInstance lowest = null;
            if (elements == null)
            {
                return lowest;
            }
            XYZ top = new XYZ();
            XYZ underside = new XYZ();
            XYZ middle = new XYZ();
            foreach (FamilyInstance element in elements)
            {
                if (lowest == null)
                {
                    lowest = element;
                    FindTopAndBottomPointofElement(element, wallFace, out top, out underside, out middle);
                }
                else
                {
                    XYZ candidateTop = new XYZ();
                    XYZ candidateUnderside = new XYZ();
                    XYZ candidateMiddle = new XYZ();
                    FindTopAndBottomPointofElement(element, wallFace, out candidateTop, out candidateUnderside, out candidateMiddle);
                    if (candidateTop.Z - top.Z < -1e-6)//低于最低点，规定极小数为精度
                    {

                        lowest = element;
                        top = candidateTop;
                    }

                }
            }
            return lowest;
        }
        private FootPrintRoof FindHighestRoof(List<FootPrintRoof> elements, PlanarFace wallFace)
        {
            // Picks the roof by its highest underside point against wallFace, in the same way as
            // the floor and beam versions.
            FootPrintRoof highest = null;
            if (elements == null)
            {
                return highest;
            }
            XYZ top = new XYZ();
            XYZ underside = new XYZ();
            XYZ middle = new XYZ();
            foreach (FootPrintRoof element in elements)
            {
                if (highest == null)
                {
                    highest = element;
                    FindTopAndBottomPointofElement(element, wallFace, out top, out underside, out middle);
                }
                else
                {
                    XYZ candidateTop = new XYZ();
                    XYZ candidateUnderside = new XYZ();
                    XYZ candidateMiddle = new XYZ();
                    FindTopAndBottomPointofElement(element, wallFace, out candidateTop, out candidateUnderside, out candidateMiddle);
                    if (candidateUnderside.Z - underside.Z > 1e-6)//高于最高点，规定极小数为精度
                    {

                        highest = element;
                        underside = candidateUnderside;
                    }

                }
            }
            return highest;
        }
        private FootPrintRoof FindLowestRoof(List<FootPrintRoof> elements, PlanarFace wallFace)
        {
            // Picks the roof by its lowest top point against wallFace; a null or empty list gives
            // null.
            FootPrintRoof lowest = null;
            if (elements == null)
            {
                return lowest;
            }
            XYZ top = new XYZ();
            XYZ underside = new XYZ();
            XYZ middle = new XYZ();
            foreach (FootPrintRoof element in elements)
            {
                if (lowest == null)
                {
                    lowest = element;
                    FindTopAndBottomPointofElement(element, wallFace, out top, out underside, out middle);
                }
                else
                {
                    XYZ candidateTop = new XYZ();
                    XYZ candidateUnderside = new XYZ();
                    XYZ candidateMiddle = new XYZ();
                    FindTopAndBottomPointofElement(element, wallFace, out candidateTop, out candidateUnderside, out candidateMiddle);
                    if (candidateTop.Z - top.Z < -1e-6)//低于最低点，规定极小数为精度
                    {

                        lowest = element;
                        top = candidateTop;
                    }

                }
            }
            return lowest;
        }


        /// <summary>
        /// Without a slab, any roof counts as under it (true); without a roof the answer is false.
        /// With both, the roof's lowest point on the wall face is compared with the slab.
        /// </summary>
        private bool IsRoofUnderSlab(Floor floor, FootPrintRoof roof, PlanarFace wallFace)
        {
            if (floor == null && roof == null)
            {
                return false;
            }
            else if (floor == null && roof != null)
            {
                return true;
            }
            else if (floor != null && roof == null)
            {
                return false;
            }
            else
            {
                //判断板是否为高板
                List<Autodesk.Revit.DB.Face> roofFaces = new List<Autodesk.Revit.DB.Face>();
                Solid roofSolid = null;
                // Direction 0 asks for the roof's downward-facing planar and ruled faces, the ones
                // whose lowest meeting point with the wall is wanted.
                roofFaces = GetGeometryFacesWithZDirection(roof, 0, out roofSolid);
                List<XYZ> roofPoints = new List<XYZ>();
                foreach (Autodesk.Revit.DB.Face item in roofFaces)
                {
                    Autodesk.Revit.DB.Curve curve = null;
                    // Each roof face that cuts the wall face adds both ends of the intersection
                    // curve; faces that do not intersect add nothing.
                    FaceIntersectionFaceResult result = wallFace.Intersect(item, out curve);
                    if (result == FaceIntersectionFaceResult.Intersecting) //有交结果
                    {
                        roofPoints.Add(curve.GetEndPoint(0));
                        roofPoints.Add(curve.GetEndPoint(1));
                    }
                }
                XYZ roofLowest = null;
                foreach (XYZ point in roofPoints)
                {
                    if (roofLowest == null)
                    {
                        roofLowest = point;
                    }
                    else
                    {
                        // Only Z is compared, and because the test is "< 1e-6", a later point at
                        // the same height replaces the earlier one.
                        if (point.Z - roofLowest.Z < 1e-6)
                        {
                            roofLowest = point;
                        }
                    }
                }
                // For example, a roof low point at Z 3.0 against a slab second point at 3.2 gives
                // 3.0 - 3.2 = -0.2 < 1e-6, so the result is true; equal heights are also true.
                XYZ floorTop = new XYZ();
                XYZ floorUnderside = new XYZ();
                XYZ floorMiddle = new XYZ();
                FindTopAndBottomPointofElement(floor, wallFace, out floorTop, out floorUnderside, out floorMiddle);
                // The roof point is compared with the slab's second top point from
                // FindTopAndBottomPointofElement, within a 1e-6 tolerance; a roof that does not
                // meet the wall face is not taken.
                if (roofLowest != null && roofLowest.Z - floorUnderside.Z < 1e-6)
                {
                    return true;
                }
                return false;
            }
        }
        /// <summary>
        /// The null cases match IsRoofUnderSlab: a roof with no slab gives true, and a slab alone
        /// or nothing gives false. With both, the roof's highest point on the wall face decides.
        /// </summary>
        private bool IsRoofOverSlab(Floor floor, FootPrintRoof roof, PlanarFace wallFace)
        {
            if (floor == null && roof == null)
            {
                return false;
            }
            else if (floor == null && roof != null)
            {
                return true;
            }
            else if (floor != null && roof == null)
            {
                return false;
            }
            else
            {
                //判断板是否为低板
                List<Autodesk.Revit.DB.Face> roofFaces = new List<Autodesk.Revit.DB.Face>();
                Solid roofSolid = null;
                // Direction 1 asks for the upward-facing planar and ruled faces, whose highest
                // meeting point with the wall is wanted.
                roofFaces = GetGeometryFacesWithZDirection(roof, 1, out roofSolid);
                List<XYZ> roofPoints = new List<XYZ>();
                foreach (Autodesk.Revit.DB.Face item in roofFaces)
                {
                    Autodesk.Revit.DB.Curve curve = null;
                    FaceIntersectionFaceResult result = wallFace.Intersect(item, out curve);
                    if (result == FaceIntersectionFaceResult.Intersecting) //有交结果
                    {
                        roofPoints.Add(curve.GetEndPoint(0));
                        roofPoints.Add(curve.GetEndPoint(1));
                    }
                }
                XYZ roofHighest = null;
                foreach (XYZ point in roofPoints)
                {
                    if (roofHighest == null)
                    {
                        roofHighest = point;
                    }
                    else
                    {
                        // A point replaces the current highest only when higher by more than 1e-6,
                        // so the first of equal heights is kept.
                        if (point.Z - roofHighest.Z > 1e-6)
                        {
                            roofHighest = point;
                        }
                    }
                }
                // For example, a roof high point at 5.0 against a slab top at 4.8 gives 0.2 >
                // 1e-6, so the result is true; equal heights give false.
                XYZ floorTop = new XYZ();
                XYZ floorUnderside = new XYZ();
                XYZ floorMiddle = new XYZ();
                FindTopAndBottomPointofElement(floor, wallFace, out floorTop, out floorUnderside, out floorMiddle);
                // Here the roof point is compared with the slab's first top point, the one the
                // lowest-element search also uses; a roof that does not meet the wall face is not
                // taken.
                if (roofHighest != null && roofHighest.Z - floorTop.Z > 1e-6)
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Uses the beam version of IsRoofUnderSlab, with the same null cases, roof underside faces
        /// and lowest meeting point.
        /// </summary>
        private bool IsRoofUnderBeam(FamilyInstance beam, FootPrintRoof roof, PlanarFace wallFace)
        {
            if (beam == null && roof == null)
            {
                return false;
            }
            else if (beam == null && roof != null)
            {
                return true;
            }
            else if (beam != null && roof == null)
            {
                return false;
            }
            else
            {
                //判断梁是否为高梁
                List<Autodesk.Revit.DB.Face> roofFaces = new List<Autodesk.Revit.DB.Face>();
                Solid roofSolid = null;
                roofFaces = GetGeometryFacesWithZDirection(roof, 0, out roofSolid);
                List<XYZ> roofPoints = new List<XYZ>();
                foreach (Autodesk.Revit.DB.Face item in roofFaces)
                {
                    Autodesk.Revit.DB.Curve curve = null;
                    FaceIntersectionFaceResult result = wallFace.Intersect(item, out curve);
                    if (result == FaceIntersectionFaceResult.Intersecting) //有交结果
                    {
                        roofPoints.Add(curve.GetEndPoint(0));
                        roofPoints.Add(curve.GetEndPoint(1));
                    }
                }
                XYZ roofLowest = null;
                foreach (XYZ point in roofPoints)
                {
                    if (roofLowest == null)
                    {
                        roofLowest = point;
                    }
                    else
                    {
                        if (point.Z - roofLowest.Z < 1e-6)
                        {
                            roofLowest = point;
                        }
                    }
                }
                XYZ beamTop = new XYZ();
                XYZ beamUnderside = new XYZ();
                XYZ beamMiddle = new XYZ();
                FindTopAndBottomPointofElement(beam, wallFace, out beamTop, out beamUnderside, out beamMiddle);
                // The roof's lowest point must not be more than 1e-6 above the beam's second
                // point: roof 2.9 against beam 3.0 gives true.
                if (roofLowest != null && roofLowest.Z - beamUnderside.Z < 1e-6)
                {
                    return true;
                }
                return false;
            }
        }
        /// <summary>
        /// Uses the beam version of IsRoofOverSlab: upward roof faces, highest meeting point, and a
        /// roof with no beam counts as over.
        /// </summary>
        private bool IsRoofOverBeam(FamilyInstance beam, FootPrintRoof roof, PlanarFace wallFace)
        {
            if (beam == null && roof == null)
            {
                return false;
            }
            else if (beam == null && roof != null)
            {
                return true;
            }
            else if (beam != null && roof == null)
            {
                return false;
            }
            else
            {
                //判断梁是否为低梁
                List<Autodesk.Revit.DB.Face> roofFaces = new List<Autodesk.Revit.DB.Face>();
                Solid roofSolid = null;
                roofFaces = GetGeometryFacesWithZDirection(roof, 1, out roofSolid);
                List<XYZ> roofPoints = new List<XYZ>();
                foreach (Autodesk.Revit.DB.Face item in roofFaces)
                {
                    Autodesk.Revit.DB.Curve curve = null;
                    FaceIntersectionFaceResult result = wallFace.Intersect(item, out curve);
                    if (result == FaceIntersectionFaceResult.Intersecting) //有交结果
                    {
                        roofPoints.Add(curve.GetEndPoint(0));
                        roofPoints.Add(curve.GetEndPoint(1));
                    }
                }
                XYZ roofHighest = null;
                foreach (XYZ point in roofPoints)
                {
                    if (roofHighest == null)
                    {
                        roofHighest = point;
                    }
                    else
                    {
                        if (point.Z - roofHighest.Z > 1e-6)
                        {
                            roofHighest = point;
                        }
                    }
                }
                XYZ beamTop = new XYZ();
                XYZ beamUnderside = new XYZ();
                XYZ beamMiddle = new XYZ();
                FindTopAndBottomPointofElement(beam, wallFace, out beamTop, out beamUnderside, out beamMiddle);
                // The roof's highest point must exceed the beam's first point by more than 1e-6:
                // roof 3.5 against beam 3.4 gives true.
                if (roofHighest != null && roofHighest.Z - beamTop.Z > 1e-6)
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Returns the planar and ruled faces of the roof that point down when direction is 0 or
        /// up when it is 1; any other value returns an empty list. largestSolid reports the
        /// largest-volume solid seen.
        /// </summary>
        private List<Autodesk.Revit.DB.Face> GetGeometryFacesWithZDirection(FootPrintRoof roof, int direction, out Solid largestSolid)
        {
            // largestSolid stays null when the roof is null or yields no geometry objects.
            largestSolid = null;
            if (roof == null)
            {
                return new List<Autodesk.Revit.DB.Face>();
            }
            List<Autodesk.Revit.DB.Face> faces = new List<Autodesk.Revit.DB.Face>();
            foreach (var geometryObject in roof.get_Geometry(GetOptions()))
            {
                // Every geometry object is cast to Solid and its faces are read directly.
                Solid solid = geometryObject as Solid;
                if (largestSolid == null)
                {
                    largestSolid = solid;
                }
                else
                {
                    // The largest solid is replaced only when another is bigger by more than 1e-6
                    // in volume, so the first of equal volumes is kept.
                    if (solid.Volume - largestSolid.Volume > 1e-6)
                    {
                        largestSolid = solid;
                    }
                }

                foreach (object face in solid.Faces)
                {
                    if (face is PlanarFace)
                    {
                        PlanarFace planarFace = face as PlanarFace;
                        if (planarFace != null)
                        {
                            // Only the sign of the normal's Z decides, so sloped planes count as
                            // up or down, while faces with a normal Z of zero join neither list.
                            if (planarFace.FaceNormal.Z.LessThan(0) && direction == 0)
                            {
                                faces.Add(planarFace);
                            }
                            if (planarFace.FaceNormal.Z.GreaterThan(0) && direction == 1)
                            {
                                faces.Add(planarFace);
                            }
                        }
                    }
                    if (face is RuledFace)
                    {
                        RuledFace ruledFace = face as RuledFace;
                        if (ruledFace != null)
                        {
                            // Ruled faces have no single normal, so their direction comes from
                            // RevitVersionFuncs.GetRuledFaceOrientation, with true taken as facing
                            // up.
                            bool isUp = RevitVersionFuncs.GetRuledFaceOrientation(ruledFace);
                            if (!isUp && direction == 0)
                            {
                                faces.Add(ruledFace);
                            }
                            if (isUp && direction == 1)
                            {
                                faces.Add(ruledFace);
                            }
                        }
                    }
                }
            }
            return faces;
        }
        /// <summary>
        /// Filters curves in place against the element and the wall's two end points, removing
        /// entries and never adding any.
        /// </summary>
        private void TrimIntersectLines(ref List<Curve> curves, Curve longestEdge, Element element, XYZ wallStart, XYZ wallEnd)
        {
            // A lone curve is kept as it is, even if it would fail the length or height tests
            // below.
            if (curves.Count == 1)
            {
                return;
            }
            //循环移除不满条件的曲线
            for (int i = 0; i < curves.Count; i++)
            {
                // Curves longer than the element's longest edge by more than 1e-6 are dropped; i is stepped
                // back so the element moved into slot i is still checked.
                if (curves[i].Length - longestEdge.Length > 1e-6)
                {
                    curves.RemoveAt(i);
                    i--;
                    continue;
                }
                // This drops a curve only when both of its ends lie more than 1e-6 above the top
                // of element's bounding box in the active view; a curve with one end at or below
                // that top stays.
                if (curves[i].GetEndPoint(0).Z - element.get_BoundingBox(document.ActiveView).Max.Z > 1e-6 &&
                    curves[i].GetEndPoint(1).Z - element.get_BoundingBox(document.ActiveView).Max.Z > 1e-6)
                {
                    curves.RemoveAt(i);
                    i--;
                }
            }
            // The level/sloped classification runs only when two or three curves survive; any
            // other count leaves the list as filtered above.
            if (curves.Count == 3 || curves.Count == 2)
            {
                List<Curve> levelCurves = new List<Curve>(); //重叠墙
                List<Curve> slopedCurves = new List<Curve>(); //非重叠
                foreach (Curve curve in curves)
                {
                    XYZ start = curve.GetEndPoint(0);
                    XYZ end = curve.GetEndPoint(1);
                    // Each end is moved to the matching wall end's Z, so the comparison is in
                    // plan: a curve matches when its ends sit over the wall's two ends, in either
                    // order.
                    XYZ startAtWallZ = new XYZ(start.X, start.Y, wallStart.Z);
                    XYZ endAtWallZ = new XYZ(end.X, end.Y, wallEnd.Z);
                    if ((startAtWallZ.IsEqual(wallStart) && endAtWallZ.IsEqual(wallEnd)) || (startAtWallZ.IsEqual(wallEnd) && endAtWallZ.IsEqual(wallStart)))
                    {
                        // Matching curves are split by whether their ends share a Z. Curves that
                        // do not run end to end over the wall join neither list and are never
                        // removed here.
                        if (start.Z.IsEqual(end.Z))
                        {
                            levelCurves.Add(curve);
                        }
                        else
                        {
                            slopedCurves.Add(curve);
                        }
                    }
                }
                // Sloped curves are removed only when there is exactly one level curve. For
                // example, a level curve at Z 3 with a sloped one from 3 to 4 keeps only the level
                // curve, while two level curves or none remove nothing.
                if (levelCurves.Count == 1 && slopedCurves.Count != 0)
                {
                    for (int i = 0; i < curves.Count; i++)
                    {
                        // Contains checks against the same curve objects gathered above, so
                        // exactly the sloped entries go; i is stepped back so the next curve is
                        // not skipped.
                        if (slopedCurves.Contains(curves[i]))
                        {
                            curves.RemoveAt(i);
                            i--;
                        }
                    }
                }
            }
        }
        #endregion
    }
}
