/*
 * Builds Revit walls along lines and arcs, and splits curves at their intersections.
 * CreateWallByCurve places one wall per usable curve on the active view's level. When breaking is
 * requested it places a stack of walls per curve instead, one per level from the view level up to
 * a target height, each constrained to the next level above. The per-curve wall lists it returns
 * are what JoinLinkWalls expects; that method joins neighbouring walls of each stack in its own
 * transaction. CreateLineWall and CreateArcWall shift the curve by the offset and create the wall
 * at a provisional height that the caller replaces, and a straight wall that overlaps an existing
 * wall is deleted again. FormatCurve is a standalone static helper that cuts a line or arc into
 * pieces at its intersection points.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using WelviVio.Revit;
using System;
using System.Collections.Generic;
using System.Linq;

namespace WallCreateAndEdit.WallModule
{
    /// <summary>
    /// 根据曲线生成墙
    /// </summary>
    public class WallCreatorByCurve
    {
        /// <summary>
        /// uiApp is only used to build arcs in CreateArcWall and for the overlap test in CheckWall;
        /// doc receives every element created, deleted or joined by the instance methods.
        /// </summary>
        UIApplication uiApp;
        Document doc;
        public WallCreatorByCurve(UIApplication uiApp, Document doc)
        {
            this.uiApp = uiApp;
            this.doc = doc;
        }

        /// <summary>
        /// Bubble-sorts the levels in place by ascending elevation, and stops after the first pass
        /// without a swap; pass i leaves the largest remaining elevation at index Count - i. A
        /// comparison that throws, such as on a null entry, is swallowed and leaves that pair as it
        /// was.
        /// </summary>
        public void Sort(List<Level> levelList)
        {
            for (int i = 1; i < levelList.Count; i++)
            {
                bool sorted = true;
                for (int j = 0; j < levelList.Count - i; j++)
                {
                    try
                    {
                        if (levelList[j].Elevation > levelList[j + 1].Elevation)
                        {
                            sorted = false;
                            Level temp = levelList[j];
                            levelList[j] = levelList[j + 1];
                            levelList[j + 1] = temp;
                        }
                    }
                    catch { }
                }
                if (sorted)
                {
                    break;
                }
            }
        }

        /// <summary>
        /// 根据CurveList生成Wall
        /// </summary>
        /// <param name="curveList"></param>
        /// <param name="wallType"></param>
        /// <param name="levelId"></param>
        /// <param name="offset"></param>
        /// <param name="wallHeight"></param>
        /// <param name="isBreak"></param>
        /// <returns></returns>
        public List<List<Wall>> CreateWallByCurve
            (List<Curve> curveList,
            WallType wallType,
            ElementId levelId,
            double offset,
            double wallHeight,
            bool isBreak)
        {
            //List<Curve> curveList 每条Wall记录一条Curve，List<Wall>跟随每条Curve生成的Wall，
            //如果isBreak为true，则每个曲线可能生成多个墙
            List<List<Wall>> wallList = new List<List<Wall>>();

            // Both branches place walls relative to the active view's level, so without one no
            // wall is created and an empty list is returned.
            Level currentViewLevel = Assist.AssistFunc.GetCurrentViewLevel(this.doc);
            // No wall type (the dialog's type box is empty) makes no walls either.
            if (currentViewLevel == null || wallType == null)
            {
                return wallList;
            }
            if (isBreak)
            {
                // endHeight is the absolute top of the stack: the view level's elevation plus
                // wallHeight when no top level was chosen, otherwise the chosen level's own
                // elevation.
                double endHeight = 0;
                if (levelId == ElementId.InvalidElementId)
                {
                    endHeight = currentViewLevel.Elevation + wallHeight;
                }
                else
                {
                    Level selectLevel = this.doc.GetElement(levelId) as Level;
                    endHeight = selectLevel.Elevation;
                }
                // The levels GetSortLevels returns between the view level and endHeight are turned
                // below into the base level ids of the stack.
                List<Level> levels = HYArchMethodLibrary.Utils.Common.GetSortLevels(this.doc, currentViewLevel.Elevation, endHeight);
                List<ElementId> elementIds = new List<ElementId>();
                foreach (Level item in levels)
                {
                    // With no chosen top level, a level lying exactly at endHeight ends the list
                    // with InvalidElementId, so the wall below it gets an unconnected height
                    // rather than that level as its top. Example: if the levels returned are at 0,
                    // 3 and 6 ft and wallHeight is 6 ft, the ids become [L0, L3, invalid], and the
                    // walls are L0 to L3 and L3 with 3 ft unconnected height.
                    if (levelId == ElementId.InvalidElementId &&
                        HYArchMethodLibrary.Utils.Geometry.IsEqual(endHeight, item.Elevation))
                    {
                        elementIds.Add(ElementId.InvalidElementId);
                        break;
                    }
                    elementIds.Add(item.Id);
                }
                foreach (Curve curve in curveList)
                {
                    List<Wall> tempWalls = new List<Wall>();
                    // Each id is a base level, and the id after it is the wall's top constraint;
                    // the last wall has no top level and is sized to endHeight instead. Example
                    // with a chosen top: levels at 0, 3 and 6 ft with 6 ft chosen give walls 0 to
                    // 3 and 3 to 6, and the 6 ft level itself stops the loop.
                    for (int i = 0; i < elementIds.Count; i++)
                    {
                        ElementId levelEleId = elementIds[i];
                        Level level = this.doc.GetElement(levelEleId) as Level;
                        ElementId topLevelEleId = ElementId.InvalidElementId;
                        if (i < elementIds.Count - 1)
                        {
                            topLevelEleId = elementIds[i + 1];
                        }
                        // A null level (the InvalidElementId marker) or a base already at
                        // endHeight means the stack is complete.
                        if (level == null || HYArchMethodLibrary.Utils.Geometry.IsEqual(endHeight, level.Elevation))
                        {
                            break;
                        }
                        Wall wall = null;
                        // GetType is compared exactly, so only Line and Arc instances themselves
                        // are handled; any other curve ends this curve's loop and leaves its list
                        // empty.
                        if (curve.GetType() == typeof(Line))
                        {
                            Line line = curve as Line;
                            if (CreateLineWall(line, wallType, offset, level, out wall))
                            {
                                tempWalls.Add(wall);
                            }
                        }
                        else if (curve.GetType() == typeof(Arc))
                        {
                            Arc arc = curve as Arc;
                            if (CreateArcWall(arc, wallType, offset, level, out wall))
                            {
                                tempWalls.Add(wall);
                            }
                        }
                        else
                        {
                            break;
                        }
                        // wall is null when CreateLineWall deleted it for overlapping, and then no
                        // height parameter is touched.
                        if (wall != null)
                        {
                            // An unconnected top gets the height that reaches endHeight, e.g. a
                            // base at 3 ft with endHeight 7 ft gives 4 ft; this replaces the
                            // provisional 4000 mm height.
                            wall.get_Parameter(BuiltInParameter.WALL_HEIGHT_TYPE).Set(topLevelEleId);
                            if (topLevelEleId == ElementId.InvalidElementId)
                            {
                                wall.get_Parameter(BuiltInParameter.WALL_USER_HEIGHT_PARAM).Set(endHeight - level.Elevation);
                            }
                        }
                    }
                    // A list is added for every curve, even an empty one, so in this branch
                    // wallList[k] belongs to curveList[k].
                    wallList.Add(tempWalls);
                }
            }
            else
            {
                // Single-level branch: walls sit on the view level, a valid levelId becomes the
                // top constraint, and otherwise wallHeight is the unconnected height.
                foreach (Curve curve in curveList)
                {
                    List<Wall> tempWalls = new List<Wall>();
                    Wall wall = null;
                    if (curve.GetType() == typeof(Line))
                    {
                        Line line = curve as Line;
                        if (CreateLineWall(line, wallType, offset, currentViewLevel, out wall))
                        {
                            tempWalls.Add(wall);
                        }
                    }
                    else if (curve.GetType() == typeof(Arc))
                    {
                        Arc arc = curve as Arc;
                        if (CreateArcWall(arc, wallType, offset, currentViewLevel, out wall))
                        {
                            tempWalls.Add(wall);
                        }
                    }
                    else
                    {
                        // Unsupported curves add nothing, and neither do walls removed for
                        // overlap, so here wallList holds one-element lists only for walls that
                        // were kept, and its indexes need not match curveList.
                        continue;
                    }
                    if (wall != null)
                    {
                        wallList.Add(tempWalls);
                        wall.get_Parameter(BuiltInParameter.WALL_HEIGHT_TYPE).Set(levelId);
                        if (levelId == ElementId.InvalidElementId)
                        {
                            wall.get_Parameter(BuiltInParameter.WALL_USER_HEIGHT_PARAM).Set(wallHeight);
                        }
                    }
                }
            }
            return wallList;
        }

        public void JoinLinkWalls(List<List<Wall>> wallList)
        {
            // The joins run in a transaction of their own, so this is called once the transaction
            // holding the new walls has been committed; Revit does not start a Transaction while
            // another is open on the document.
            Transaction transaction = new Transaction(this.doc);
            transaction.Start("自动断开生墙自动连接");
            foreach (List<Wall> walls in wallList)
            {
                // Only neighbours within one curve's list are joined, which are consecutive
                // storeys of the same stack; walls of different curves are left apart, and a
                // one-wall list does nothing.
                for (int i = 1; i < walls.Count; i++)
                {
                    JionWall(walls[i - 1], walls[i]);
                }
            }
            transaction.Commit();
        }

        private void JionWall(Wall w1, Wall w2)
        {
            // A join that Revit rejects throws; the exception is caught and its message dropped,
            // so the remaining pairs are still joined.
            try
            { 
                JoinGeometryUtils.JoinGeometry(this.doc, w1, w2);
            }
            catch (Exception e)
            { 
                string msg = e.Message;
            }
        }

        /// <summary>
        /// 创建直线墙
        /// </summary>
        /// <param name="line"></param>
        /// <param name="wallType"></param>
        /// <param name="offset"></param>
        /// <param name="level"></param>
        /// <param name="wall"></param>
        /// <returns></returns>
        private bool CreateLineWall(Line line, WallType wallType, double offset, Level level, out Wall wall)
        {
            // The 4000 mm height is provisional; CreateWallByCurve overwrites it through the
            // height parameters after creation.
            double initialHeight = HYArchMethodLibrary.Utils.Common.MMToFeet(4000);

            if (HYArchMethodLibrary.Utils.Geometry.IsEqual(offset, 0))
            {
                wall = Wall.Create(this.doc, line, wallType.Id, level.Id, initialHeight, 0, false, false);
            }
            else
            {
                // For a nonzero offset the line is moved sideways. Its unit direction, turned by
                // RotateTo through π/2 about Z, is scaled by offset and added to both ends, so the
                // sign of offset picks the side. Example: (0,0,0) to (10,0,0) with offset 2 shifts
                // both ends by length 2 across the direction (1,0,0).
                XYZ p1 = line.GetHYEndPoint(0);
                XYZ p2 = line.GetHYEndPoint(1);
                XYZ vector = (p2 - p1).Normalize();
                vector = HYArchMethodLibrary.Utils.Geometry.RotateTo(vector, Math.PI / 2, XYZ.BasisZ);

                vector *= offset;
                p1 = p1 + vector;
                p2 = p2 + vector;
                Line newLine = WelviVio.Revit.RevitExtension.HYLineEx.HYGetBound(p1, p2);
                wall = Wall.Create(this.doc, newLine, wallType.Id, level.Id, initialHeight, 0, false, false);
            }
            // An overlapping wall is deleted at once and reported as false with wall set to null,
            // so the caller neither keeps it nor sets its parameters.
            if (CheckWall(wall))
            {
                this.doc.DeleteElement(wall);
                wall = null;
                return false;
            }
            return true;
        }

        /// <summary>
        /// 创建弧形墙
        /// </summary>
        /// <param name="arc"></param>
        /// <param name="wallType"></param>
        /// <param name="offset"></param>
        /// <param name="level"></param>
        /// <param name="wall"></param>
        /// <returns></returns>
        private bool CreateArcWall(Arc arc, WallType wallType, double offset, Level level, out Wall wall)
        {
            // Same provisional 4000 mm height as for straight walls, later replaced by the caller.
            double initialHeight = HYArchMethodLibrary.Utils.Common.MMToFeet(4000);
            if (HYArchMethodLibrary.Utils.Geometry.IsEqual(offset, 0))
            {
                wall = Wall.Create(this.doc, arc, wallType.Id, level.Id, initialHeight, 0, false, false);
            }
            else
            {
                XYZ center = arc.Center;
                XYZ startPoint = arc.GetHYEndPoint(0);
                XYZ endPoint = arc.GetHYEndPoint(1);
                // Both vectors point from an end toward the centre with length offset. With normal
                // +Z the ends move inward and the radius shrinks by offset; with any other normal
                // they move outward. Example: radius 10, normal +Z and offset 2 put both ends on
                // radius 8.
                XYZ vector1 = (center - startPoint).Normalize() * offset;
                XYZ vector2 = (center - endPoint).Normalize() * offset;
                if (arc.Normal.IsAlmostEqualTo(XYZ.BasisZ))
                {
                    startPoint = startPoint + vector1;
                    endPoint = endPoint + vector2;
                }
                else
                {
                    startPoint = startPoint - vector1;
                    endPoint = endPoint - vector2;
                }
                // The third point comes from CalculatMidPoint using the arc's own normal, and the
                // new arc is built through start, end and that point.
                XYZ midPoint = HYArchMethodLibrary.Utils.Geometry.CalculatMidPoint(startPoint, endPoint, center, arc.Normal);
                Arc newArc = RevitDocumentExtension.CreatHYArc(this.uiApp.Application, startPoint, endPoint, midPoint);
                wall = Wall.Create(this.doc, newArc, wallType.Id, level.Id, initialHeight, 0, false, false);
            }
            // The result is true whenever Wall.Create returns; arc walls are not passed to
            // CheckWall.
            return true;
        }


        /// <summary>
        /// 检查生成墙是否与其他墙有重叠部分
        /// </summary>
        /// <param name="wall"></param>
        /// <returns></returns>
        private bool CheckWall(Wall wall)
        {
            try
            {
                // Candidates are walls whose geometry intersects the new wall; their location
                // curves are then compared, and any result other than NoneOverlap counts as an
                // overlap.
                FilteredElementCollector collector = new FilteredElementCollector(this.doc);
                ElementFilter filter = new ElementIntersectsElementFilter(wall);
                IList<Element> eles = collector.OfClass(typeof(Wall)).WherePasses(filter).ToElements();
                Curve curve1 = Assist.WallAssistFunc.GetWallCurve(wall);
                foreach (Element item in eles)
                {
                    Wall otherWall = item as Wall;
                    // The new wall is already in the document and would match its own filter, so
                    // it is skipped.
                    if (otherWall.Id == wall.Id)
                    {
                        continue;
                    }
                    if (otherWall == null)
                    {
                        continue;
                    }
                    else
                    {
                        Curve curve2 = Assist.WallAssistFunc.GetWallCurve(otherWall);
                        var overlapType = Assist.CurveAssistFunc.GetOverlapType(uiApp, curve1, curve2);
                        if (overlapType != Assist.OverlapType.NoneOverlap)
                        {
                            return true;
                        }
                    }
                }
                return false;
            }
            catch
            {
                // Any exception during the test counts as no overlap, so the wall is kept.
                return false;
            }
        }
        #region SearchExternalLoop.GetClosedCurve

        /// <summary>
        /// Breaks a line or arc at all its intersections with the other curves.
        /// </summary>
        public static List<Curve> FormatCurve(
          Curve curve,
          List<Curve> curves,
           Document doc,
          bool includeEnds)
        {
            List<Curve> ret = new List<Curve>();
            IntersectionResultArray arrResult = null;

            List<XYZ> pnts = new List<XYZ>();

            // Every intersection point between curve and each other entry of curves is gathered;
            // an entry that Equals reports as curve itself is skipped.
            foreach (Curve c in curves)
            {
                if (!curve.Equals(c))
                {
                    curve.Intersect(c, out arrResult);

                    // Only a non-null result contributes points.
                    if (arrResult != null)
                    {
                        for (int i = 0; i < arrResult.Size; i++)
                        {
                            pnts.Add(arrResult.get_Item(i).XYZPoint);
                        }
                    }
                }
            }

            // With includeEnds the curve's own endpoints bound the outer pieces; without them only
            // the stretches between intersection points are returned.
            if (includeEnds)
            {
                pnts.Add(curve.GetEndPoint(0));
                pnts.Add(curve.GetEndPoint(1));
            }

            Assist.AssistFunc.CompressArray(pnts);

            // Fewer than two points cannot bound a piece, so an empty list is returned.
            if (pnts.Count <= 1)
            {
                return ret;
            }
            Line lineCurve = curve as Line;
            if (lineCurve != null)
            {
                // Points are ordered by distance from the line's start, and each consecutive
                // distinct pair becomes one segment. Example: a line from x=0 to x=10 cut at x=3
                // and x=7 yields 0–3, 3–7 and 7–10 with includeEnds, and only 3–7 without.
                pnts.Sort(new SearchExternalLoop.DistanceComparer(lineCurve.GetHYEndPoint(0)));

                for (int i = 0; i < pnts.Count - 1; i++)
                {
                    XYZ pnt1 = pnts.ElementAt(i);
                    XYZ pnt2 = pnts.ElementAt(i + 1);
                    
                    // Coincident neighbours are skipped, so no zero-length line is built.
                    if (!pnt1.IsAlmostEqualTo(pnt2))
                    {
                        Line newLine = WelviVio.Revit.RevitExtension.HYLineEx.HYGetBound(pnt1, pnt2);
                        
                        ret.Add(newLine);
                    }
                }
            }
            Arc arcCurve = curve as Arc;
            if (arcCurve != null)
            {
                XYZ center = arcCurve.Center;

                // The rotation sort starts from end 0 when the normal is +Z and from end 1
                // otherwise, so both orientations are ordered from the same reference end about
                // the centre.
                XYZ sweepStart = arcCurve.GetHYEndPoint(1);
                if (arcCurve.Normal.IsAlmostEqualTo(XYZ.BasisZ))
                {
                    sweepStart = arcCurve.GetHYEndPoint(0);
                }

                pnts.Sort(new SearchExternalLoop.RotationComparer(sweepStart,
                  center));

                for (int i = 0; i < pnts.Count - 1; i++)
                {
                    XYZ pnt1 = pnts.ElementAt(i);
                    XYZ pnt2 = pnts.ElementAt(i + 1);
                    
                    if (!pnt1.IsAlmostEqualTo(pnt2))
                    {
                        //创建Arc,三点创建arc
                        XYZ midPoint = HYArchMethodLibrary.Utils.Geometry.CalculatMidPoint(pnt1,pnt2,center,XYZ.BasisZ);
                        // Each piece is rebuilt as a three-point arc through a midpoint computed
                        // with +Z as the normal.
                        Arc arc = RevitDocumentExtension.CreatHYArc(doc.Application, pnt1, pnt2, midPoint);
                        ret.Add(arc);
                    }
                }
            }

            // Segments come back in sorted order, so neighbouring pieces share an endpoint where
            // no coincident points were skipped.
            return ret;
        }
        #endregion
    }
}
