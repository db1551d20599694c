/*
 * Runs the wall-editing commands against the active Revit document: finding exterior or interior
 * walls, changing the type of exterior walls, flipping exterior walls, and moving wall location
 * lines. Each public command follows the same path: WallSearchManager finds candidate walls, the
 * list is filtered (by wall kind, location line or walls the user picked), the walls are
 * highlighted, and a ViewResultsForm asks for confirmation. Only then is the edit applied. All
 * state comes from the ExternalCommandData passed to the constructor, and the active document and
 * selection are read from it at each use. Every edit runs inside a Transaction that is committed
 * on success and rolled back on cancel or exception, with the exception text returned through msg.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using WallCreateAndEdit.Assist;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using WelviVio.Revit;
using HYArchMethodLibrary.Utils;
using static HYArchMethodLibrary.Utils.Geometry;

namespace WallCreateAndEdit.WallModule.EditWall
{
    /// <summary>
    /// Holds no state other than the command data. Every helper resolves walls by ElementId against
    /// the active document each time it runs, so WallData lists can be passed between steps without
    /// holding Wall references.
    /// </summary>
    public class WallControler
    {
        ExternalCommandData _commandData;

        public WallControler(ExternalCommandData cmdData)
        {
            _commandData = cmdData;
        }

        /// <summary>
        ///     搜索外墙
        /// </summary>
        /// <param name="msg"></param>
        /// <returns></returns>
        public Result SearchOutWalls(ref string msg)
        {
            WallSearchManager wallSearch = new WallSearchManager(_commandData);
            List<WallData> outWalls = new List<WallData>();
            wallSearch.Search(true, ref outWalls);

            Transaction trans = null;
            try
            {
                trans = new Transaction(_commandData.Application.ActiveUIDocument.Document);
                trans.Start("搜索外墙");
                Select(outWalls);
                trans.Commit();
                return Result.Succeeded;
            }
            catch (Exception e)
            {
                msg = e.Message;
                // A transaction can only be rolled back if it has started and not ended. The guard
                // also covers a failure in the constructor or in Start, when trans is null or
                // never started.
                if (trans != null && trans.HasStarted() && !trans.HasEnded()) trans.RollBack();

                return Result.Failed;
            }
        }

        /// <summary>
        ///     搜索内墙
        /// </summary>
        /// <param name="msg"></param>
        /// <returns></returns>
        public Result SearchInternalWalls(ref string msg)
        {
            WallSearchManager wallSearch = new WallSearchManager(_commandData);
            List<WallData> wallDatas = new List<WallData>();
            wallSearch.Search(false, ref wallDatas);

            Transaction trans = null;
            try
            {
                trans = new Transaction(_commandData.Application.ActiveUIDocument.Document);
                trans.Start("搜索内墙");
                RevitVersionFuncs.ClearSelection(_commandData.Application.ActiveUIDocument.Selection);
                Select(wallDatas);
                trans.Commit();
                return Result.Succeeded;
            }
            catch (Exception e)
            {
                msg = e.Message;
                if (trans != null && trans.HasStarted() && !trans.HasEnded()) trans.RollBack();

                return Result.Failed;
            }
        }

        /// <summary>
        ///     更改外墙墙体类型
        /// </summary>
        /// <param name="msg"></param>
        /// <returns></returns>
        public Result OutWallsChangeType(ref string msg)
        {
            ChangeOutWallTypeForm changeOutWallTypeForm = new ChangeOutWallTypeForm(_commandData);
            if (changeOutWallTypeForm.ShowDialog() != DialogResult.OK) return Result.Cancelled;

            // The dialog can close with OK without a type chosen. That case is reported as Failed
            // with a message rather than Cancelled.
            if (changeOutWallTypeForm.SelectWallType == null)
            {
                msg = "未选择墙类型";
                return Result.Failed;
            }

            List<ElementId> selecIds = new List<ElementId>();
            // The pick happens before the search. If the user cancels the pick, SelectWalls
            // returns false and the command ends as Cancelled before any search or transaction.
            if (changeOutWallTypeForm.SelectOutWall)
            {
                var selected = SelectWalls(ref selecIds);
                if (!selected) //如果进行了选择，且选择失败需要退出
                    return Result.Cancelled;
            }

            WallSearchManager wallSearch = new WallSearchManager(_commandData);
            List<WallData> outWalls = new List<WallData>();
            wallSearch.Search(true, ref outWalls);
            // Keeps the intersection of the search result and the pick. For example, if the search
            // finds A, B and C and the user picked B and D, only B remains; D is dropped because
            // the search did not return it.
            if (changeOutWallTypeForm.SelectOutWall) KeepPickedWalls(selecIds, ref outWalls);


            Result result = ConfirmOutWalls(outWalls, ref msg); //移除非外墙
            if (result != Result.Succeeded) return result;

            result = ChangeWallType(outWalls, changeOutWallTypeForm.SelectWallType, ref msg);
            if (result != Result.Succeeded) return result;

            return Result.Succeeded;
        }

        /// <summary>
        /// Highlights the walls and lists their ids in ViewResultsForm. Any answer other than OK
        /// clears the selection, rolls back and returns Cancelled. On OK the selection is cleared
        /// and the transaction committed. The outWalls passed in is not changed here, so the caller
        /// goes on with the same list.
        /// </summary>
        Result ConfirmOutWalls(List<WallData> outWalls, ref string msg)
        {
            Document doc = _commandData.Application.ActiveUIDocument.Document;
            Transaction trans = null;

            try
            {
                trans = new Transaction(doc);
                trans.Start("移除非外墙");
                Select(outWalls);
                var reviewWalls = CollectWallIds(outWalls);
                ViewResultsForm resultsForm =
                    new ViewResultsForm(_commandData.Application.ActiveUIDocument, reviewWalls);
                resultsForm.SetOutput("以下墙体不是外墙，将被移除，是不是要继续操作？");
                if (resultsForm.ShowDialog() != DialogResult.OK)
                {
                    RevitVersionFuncs.ClearSelection(_commandData.Application.ActiveUIDocument.Selection);
                    if (trans != null && trans.HasStarted() && !trans.HasEnded()) trans.RollBack();

                    return Result.Cancelled;
                }


                RevitVersionFuncs.ClearSelection(_commandData.Application.ActiveUIDocument.Selection);
                trans.Commit();
            }
            catch (Exception e)
            {
                msg = e.Message;
                if (trans != null && trans.HasStarted() && !trans.HasEnded()) trans.RollBack();

                return Result.Failed;
            }

            return Result.Succeeded;
        }

        /// <summary>
        /// Gives every wall in the list the same WallType inside one transaction. An exception on
        /// any wall rolls back all assignments made so far, so the change is applied to the whole
        /// list or to none of it.
        /// </summary>
        Result ChangeWallType(List<WallData> outWalls, WallType wallType, ref string msg)
        {
            Document doc = _commandData.Application.ActiveUIDocument.Document;
            Transaction trans = null;

            //更改外墙类型
            try
            {
                trans = new Transaction(doc);
                trans.Start("替换墙类型");
                foreach (WallData wallData in outWalls)
                {
                    Wall wall = _commandData.Application.ActiveUIDocument.Document.GetElement(wallData.Id) as Wall;
                    wall.WallType = wallType;
                }

                trans.Commit();
            }
            catch (Exception e)
            {
                msg = e.Message;
                if (trans != null && trans.HasStarted() && !trans.HasEnded()) trans.RollBack();

                return Result.Failed;
            }

            return Result.Succeeded;
        }

        /// <summary>
        ///     分离关键点
        /// </summary>
        /// <param name="outWalls"></param>
        /// <param name="separation"></param>
        /// <returns></returns>
        Result SeparateKeyPoint(List<WallData> outWalls, bool separation)
        {
            Document doc = _commandData.Application.ActiveUIDocument.Document;
            Transaction trans = null;
            try
            {
                trans = new Transaction(doc);
                trans.Start("墙体分离");
                foreach (WallData ele in outWalls)
                {
                    Wall wall = _commandData.Application.ActiveUIDocument.Document.GetElement(ele.Id) as Wall;
                    if (separation)
                    {
                        WallUtils.DisallowWallJoinAtEnd(wall, 0);
                        WallUtils.DisallowWallJoinAtEnd(wall, 1);
                    }
                    else
                    {
                        WallUtils.AllowWallJoinAtEnd(wall, 0);
                        WallUtils.AllowWallJoinAtEnd(wall, 1);
                    }
                }

                // Called before Commit, so the regeneration and the auto-join are part of the same
                // transaction as the join changes.
                ReloadRevitDoc(_commandData.Application.ActiveUIDocument, true);
                trans.Commit();
            }
            catch (Exception)
            {
                if (trans != null && trans.HasStarted() && !trans.HasEnded()) trans.RollBack();

                return Result.Failed;
            }

            return Result.Succeeded;
        }

        /// <summary>
        /// Searches exterior walls and compares each wall's Orientation with the outward direction
        /// reported by its WallData. The walls selected by that comparison are highlighted and
        /// confirmed, then flipped in the same transaction that showed the dialog.
        /// </summary>
        public Result OutWallsFlipFacing(ref string msg)
        {
            //搜索外墙
            WallSearchManager wallSearch = new WallSearchManager(_commandData);
            List<WallData> outWalls = new List<WallData>();
            wallSearch.Search(true, ref outWalls);

            Transaction trans = null;
            try
            {
                trans = new Transaction(_commandData.Application.ActiveUIDocument.Document);
                trans.Start("外墙的翻转");

                List<Wall> wallsToFlip = new List<Wall>();
                List<ElementId> wallIdsToFlip = new List<ElementId>();

                foreach (WallData wallData in outWalls)
                {
                    Wall wall = _commandData.Application.ActiveUIDocument.Document.GetElement(wallData.Id) as Wall;
                    // Walls that no longer resolve, and walls whose WallData cannot give an
                    // outward direction, are left out of the flip.
                    if (wall == null) continue;

                    XYZ wallDirection = wall.Orientation;

                    XYZ outSide = null;
                    if (!wallData.GetOrientation(true, ref outSide))
                        continue;

                    // Both directions are turned into angles measured from the origin.
                    // IntersectionAngle then combines the two angles for the comparison below.
                    double outAngle = getAngle(XYZ.Zero, outSide);
                    double wallDirectionAngle = getAngle(XYZ.Zero, wallDirection);


                    double interSectionAngle = IntersectionAngle(outAngle, wallDirectionAngle);

                    // A wall is kept only when that result is greater than π/2 by the GreaterThan
                    // comparison. A result at or below π/2 leaves the wall as it is.
                    if (!GreaterThan(interSectionAngle, Math.PI / 2)) continue;

                    wallsToFlip.Add(wall);
                    wallIdsToFlip.Add(wall.Id);
                }

                Select(wallsToFlip);

                ViewResultsForm resultsForm =
                    new ViewResultsForm(_commandData.Application.ActiveUIDocument, wallIdsToFlip);
                resultsForm.SetOutput("以下墙体不是外墙，将被移除，是不是要继续操作？");
                if (resultsForm.ShowDialog() != DialogResult.OK)
                {
                    RevitVersionFuncs.ClearSelection(_commandData.Application.ActiveUIDocument.Selection);
                    if (trans != null && trans.HasStarted() && !trans.HasEnded()) trans.RollBack();
                    return Result.Cancelled;
                }

                // Before each Flip the location line is set to 1
                // (WallLocationLine.CoreCenterline), so the flip is taken about the core
                // centerline. ChangeRefParameter returns the previous value, and that value is
                // written back right after, so each wall keeps its own location-line setting.
                int flipRefLineType = 1;
                foreach (Wall w in wallsToFlip)
                {
                    int refParameter = 1;
                    refParameter = ChangeRefParameter(w, flipRefLineType);
                    w.Flip();
                    ChangeRefParameter(w, refParameter);
                }


                RevitVersionFuncs.ClearSelection(_commandData.Application.ActiveUIDocument.Selection);
                trans.Commit();
                return Result.Succeeded;
            }
            catch (Exception e)
            {
                msg = e.Message;
                if (trans != null && trans.HasStarted() && !trans.HasEnded()) trans.RollBack();
                return Result.Failed;
            }
        }

        /// <summary>
        ///     修改结构参数里面的参照面
        /// </summary>
        /// <param name="wall"></param>
        /// <param name="refParameter"></param>
        /// <returns></returns>
        public int ChangeRefParameter(Wall wall, int refParameter)
        {
            int result = 1;
            try
            {
                Parameter wallRefParameter =
                    wall.GetParameter(BuiltInParameter.WALL_KEY_REF_PARAM);
                if (wallRefParameter == null) return result;

                result = wallRefParameter.AsInteger();
                wallRefParameter.Set(refParameter);
                return result;
            }
            catch (Exception)
            {
                return result;
            }
        }

        /// <summary>
        ///     墙体定位线偏移
        /// </summary>
        /// <param name="isOutWall">偏移的是外墙还是内墙</param>
        /// <param name="msg"></param>
        /// <returns></returns>
        public Result WallsOffset(bool isOutWall, ref string msg)
        {
            //#1.菜单
            bool isSelect = false;
            // This default is always replaced before use, because each dialog branch either
            // assigns the value or returns Cancelled.
            WallRefLineType wallRefLineType = WallRefLineType.WRT_WallCenterline;

            if (isOutWall)
            {
                OutWallOffsetForm outWallOffsetForm = new OutWallOffsetForm();

                if (outWallOffsetForm.ShowDialog() != DialogResult.OK) return Result.Cancelled;

                isSelect = outWallOffsetForm.SelectOutWall;
                wallRefLineType = outWallOffsetForm.TheWallRefLineType;
            }
            else
            {
                OffsetInternalWallForm offsetInternalWallForm = new OffsetInternalWallForm();

                if (offsetInternalWallForm.ShowDialog() != DialogResult.OK) return Result.Cancelled;

                isSelect = offsetInternalWallForm.SelectWall;
                wallRefLineType = offsetInternalWallForm.TheWallRefLineType;
            }


            //####筛选出符合需求的墙体
            List<ElementId> selecIds = new List<ElementId>();
            if (isSelect)
            {
                var selected = SelectWalls(ref selecIds);
                if (!selected) //如果进行了选择，且选择失败需要退出
                    return Result.Cancelled;
            }

            WallSearchManager wallSearch = new WallSearchManager(_commandData);
            List<WallData> wallDatas = new List<WallData>();
            wallSearch.Search(isOutWall, ref wallDatas);

            // Filters before narrowing to the pick, so a picked wall is also dropped if it is not
            // a basic wall, lacks both named parameters, or already uses the target location line.
            RemoveExisting(wallRefLineType, ref wallDatas);


            if (isSelect) KeepPickedWalls(selecIds, ref wallDatas);


            Transaction trans = null;
            try
            {
                trans = new Transaction(_commandData.Application.ActiveUIDocument.Document);
                trans.Start("墙定位线偏移");

                //高亮墙体 同时进行高亮显示
                Select(wallDatas);

                // The ids are taken after all filtering, so the dialog lists exactly the walls
                // that will be offset.
                List<ElementId> wallIds = ToWallIDs(wallDatas);
                ViewResultsForm resultsForm =
                    new ViewResultsForm(_commandData.Application.ActiveUIDocument, wallIds);
                resultsForm.SetOutput("将以下墙体进行偏移?");
                if (resultsForm.ShowDialog() != DialogResult.OK)
                {
                    RevitVersionFuncs.ClearSelection(_commandData.Application.ActiveUIDocument.Selection);
                    if (trans != null && trans.HasStarted() && !trans.HasEnded()) trans.RollBack();

                    return Result.Cancelled;
                }

                //偏移 分内墙偏移和外墙偏移
                if (isOutWall)
                {
                    Result offsetResult = OffsetOutWall(wallDatas, wallRefLineType);
                    // The transaction is rolled back here directly because a non-success result
                    // does not throw, so the catch below would not run.
                    if (offsetResult != Result.Succeeded) { trans.RollBack(); return offsetResult; }
                }
                else
                {
                    // HandleInterWallOffset takes the location line as an int, so the enum is cast
                    // to its underlying value here.
                    Result offsetResult = HandleInterWallOffset(wallDatas, (int) wallRefLineType); //偏移内墙
                    if (offsetResult != Result.Succeeded) { trans.RollBack(); return offsetResult; }
                }

                RevitVersionFuncs.ClearSelection(_commandData.Application.ActiveUIDocument.Selection);

                trans.Commit();
                return Result.Succeeded;
            }
            catch (Exception e)
            {
                msg = e.Message;
                if (trans != null && trans.HasStarted() && !trans.HasEnded()) trans.RollBack();

                return Result.Failed;
            }
        }

        /// <summary>
        ///     偏移所有外墙
        /// </summary>
        /// <param name="outWalls"></param>
        /// <param name="toWallRefLineType"></param>
        /// <returns></returns>
        Result OffsetOutWall(List<WallData> outWalls, WallRefLineType toWallRefLineType)
        {
            //更改定位线

            WallEditor wallEditor = new WallEditor(_commandData);
            List<Curve> curves = new List<Curve>();
            List<XYZ> offsetVectors = new List<XYZ>();
            int refLineType = (int) toWallRefLineType;

            // A failure here returns before any wall has been moved. Location lines set so far are
            // undone when the caller rolls back.
            Result result = AnalyzeCurves(outWalls, refLineType, wallEditor, ref curves, ref offsetVectors);
            if (result != Result.Succeeded)
                return result;

            //#4 横连延伸
            //##4.1 数据准备
            List<XYZ> newStarts = new List<XYZ>();
            List<XYZ> newEnds = new List<XYZ>();
            // The new start and end lists are filled in curve order, one pair per remaining wall.
            ExcedTheCurveStartAndEndPoint(outWalls, curves, ref newStarts, ref newEnds);


            //##4.2 偏移墙体
            for (int i = 0; i < outWalls.Count; i++)
            {
                WallData wallData = outWalls[i];
                Wall wall = _commandData.Application.ActiveUIDocument.Document.GetElement(wallData.Id) as Wall;
                if (wall != null)
                {
                    XYZ newStart = newStarts[i];
                    XYZ newEnd = newEnds[i];
                    // The first wall that WallEditor cannot offset stops the loop with Failed.
                    // Walls already moved in earlier iterations are undone by the caller's
                    // rollback.
                    if (!wallEditor.Offset(wall, offsetVectors[i], newStart, newEnd)) return Result.Failed;
                }
            }

            return Result.Succeeded;
        }


        /// <summary>
        ///     偏移墙体开始的时候专门用来分析墙的定位线和偏移的方向以及偏移的大小的
        /// </summary>
        /// <param name="outWalls"></param>
        /// <param name="refLineType"></param>
        /// <param name="wallEditor"></param>
        /// <param name="curves"></param>
        /// <param name="offsetVectors"></param>
        /// <returns></returns>
        Result AnalyzeCurves(List<WallData> outWalls, int refLineType, WallEditor wallEditor, ref List<Curve> curves,
            ref List<XYZ> offsetVectors)
        {
            // A wall that is skipped leaves the list too, so that outWalls keeps one entry per curve.
            foreach (WallData data in new List<WallData>(outWalls))
            {
                Wall wall = _commandData.Application.ActiveUIDocument.Document.GetElement(data.Id) as Wall;
                if (wall == null)
                {
                    outWalls.Remove(data);
                    continue;
                }

                XYZ offsetVector = null;
                if (!data.GetOrientation(true, ref offsetVector)) { outWalls.Remove(data); continue; }

                // Reads the current location line as its integer value. The next steps compare it
                // with the target line through the layer offsets.
                int curReferenceType = wall.get_Parameter(BuiltInParameter.WALL_KEY_REF_PARAM).AsInteger();


                //##墙核心层
                CompoundStructureLayerAnalyzer.OffsetForWallLocationLine wallLocationLineOffsets =
                    CompoundStructureLayerAnalyzer.AnalyzerOffset(wall);

                double curReferenceOffset = CompoundStructureLayerAnalyzer.GetOffsetForLocationLine(
                    (WallLocationLine) curReferenceType, wallLocationLineOffsets);
                double newReferenceOffset = CompoundStructureLayerAnalyzer.GetOffsetForLocationLine(
                    (WallLocationLine) refLineType, wallLocationLineOffsets);

                // The curve must move by the difference between the two location lines' offsets.
                // For example, offsets of 0.25 and -0.25 give dValue 0.5, so the curve moves half
                // a foot (Revit internal units) along the outward vector. Equal offsets give 0,
                // which means no movement.
                double dValue = curReferenceOffset - newReferenceOffset;


                // The parameter is set before the curve is offset, so the shifted curve lines up
                // with the new location line.
                wall.get_Parameter(BuiltInParameter.WALL_KEY_REF_PARAM).Set(refLineType); //参照面

                Curve curve = null;

                // One failed curve offset makes the whole batch return Failed, and the caller rolls
                // back the location lines already set in this loop.
                if (!wallEditor.OffsetCurve(wall, offsetVector * dValue, ref curve)) return Result.Failed;

                curves.Add(curve);
                // curves and offsetVectors grow together, one entry per wall left in outWalls, so
                // the same index refers to the same wall in all three lists.
                offsetVectors.Add(offsetVector * dValue);
            }

            return Result.Succeeded;
        }

        /// <summary>
        /// Builds a copy of the wall's location curve moved by translation, and returns false for
        /// curve types other than Line and Arc or on any exception. For a line, both ends are
        /// shifted by the full vector. For an arc, only the length of translation and whether it
        /// points away from the arc's middle matter: the ends and the middle are pushed along their
        /// own radial directions, and a new arc is made through the three points.
        /// </summary>
        bool CreateNewWallCurve(Wall wall, XYZ translation, ref Curve curve)
        {
            try
            {
                Curve bCurve = (wall.Location as LocationCurve).Curve;

                if (bCurve.GetType() == typeof(Line))
                {
                    Line bLine = bCurve as Line;
                    XYZ p0 = bLine.GetHYEndPoint(0);
                    XYZ p1 = bLine.GetHYEndPoint(1);

                    p0 += translation;
                    p1 += translation;

                    curve = WelviVio.Revit.RevitExtension.HYLineEx.HYGetBound(p0, p1);
                }
                else if (bCurve.GetType() == typeof(Arc))
                {
                    Arc arc = bCurve as Arc;

                    XYZ p0 = arc.GetHYEndPoint(0);
                    XYZ p1 = arc.GetHYEndPoint(1);
                    XYZ center = arc.Center;
                    //##计算出中点
                    XYZ middle = CalculatMidPoint(p0, p1, center, arc.Normal);
                    XYZ midDirection = (middle - center).Normalize();

                    double offsetValue = translation.GetLength();
                    double angle1 = getAngle(XYZ.Zero, midDirection);
                    double angle2 = getAngle(XYZ.Zero, translation);
                    double intersection = IntersectionAngle(angle1, angle2);
                    // When translation points away from the middle's radial direction by more than
                    // π/2, the offset is negated so the points move toward the center. For
                    // example, with radius 10 and a translation of length 0.5, p0 and p1 end at
                    // radius 10.5 when the translation points outward and at 9.5 when it points
                    // inward.
                    bool isInward = GreaterThan(intersection, Math.PI / 2);
                    if (isInward)
                        offsetValue = -offsetValue;

                    XYZ radialOffset = midDirection * offsetValue;
                    //##偏移中心点
                    middle += radialOffset;


                    radialOffset = (p0 - center).Normalize() * offsetValue;
                    p0 += radialOffset;

                    radialOffset = (p1 - center).Normalize() * offsetValue;
                    p1 += radialOffset;

                    curve = RevitDocumentExtension.CreatHYArc(
                        _commandData.Application.ActiveUIDocument.Document,
                        p0,
                        p1,
                        middle);
                }
                else
                {
                    return false;
                }


                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }


        /// <summary>
        ///     考虑P周延伸和横向墙体，将这两个参数表示的曲线，偏移到新的位置
        /// </summary>
        /// <param name="outWalls"></param>
        /// <param name="curves"></param>
        /// <param name="newStarts"></param>
        /// <param name="newEnds"></param>
        void ExcedTheCurveStartAndEndPoint(List<WallData> outWalls, List<Curve> curves, ref List<XYZ> newStarts,
            ref List<XYZ> newEnds)
        {
            for (int i = 0; i < curves.Count; i++)
            {
                Curve cur = curves[i];
                newStarts.Add(cur.GetHYEndPoint(0));
                newEnds.Add(cur.GetHYEndPoint(1));
            }

            for (int i = 0; i < curves.Count; i++)
            {
                Curve c1 = curves[i];
                Curve c2 = null;

                for (int j = i + 1; j < curves.Count; j++)
                {
                    c2 = curves[j];
                    if (outWalls[i].Linked(outWalls[j]))
                    {
                        bool isI0 = false;
                        bool isJ0 = false;
                        XYZ nearEndsMidPoint = GetNearEndsMidPoint(c1, c2, ref isI0, ref isJ0);
                        // The midpoint of the two nearest ends is passed as the reference point
                        // for finding the intersection.
                        XYZ intersection = IntersectWithTwoCurves(c1, c2, nearEndsMidPoint, true, true,
                            _commandData.Application.Application);
                        if (intersection != null)
                        {
                            // isI0 true means curve i's start was its end nearest to curve j, so
                            // the start is replaced; otherwise the end is. isJ0 works the same way
                            // for curve j.
                            if (isI0) newStarts[i] = intersection;
                            else newEnds[i] = intersection;

                            if (isJ0) newStarts[j] = intersection;
                            else newEnds[j] = intersection;
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Measures the four end-to-end distances and uses the smallest to choose the closest pair
        /// of ends, reporting through the flags whether each curve's start (true) or end (false)
        /// was used. For example, for a curve from (0,0,0) to (10,0,0) and one from (10,1,0) to
        /// (10,11,0), the smallest distance is 1 between i2 and j1, so the result is (10,0.5,0)
        /// with isI0 false and isJ0 true. On ties, the first match in the order i1j1, i1j2, i2j1,
        /// i2j2 is used.
        /// </summary>
        XYZ GetNearEndsMidPoint(Curve curve1, Curve curve2, ref bool isI0, ref bool isJ0)
        {
            XYZ i1 = curve1.GetHYEndPoint(0);
            XYZ i2 = curve1.GetHYEndPoint(1);

            XYZ j1 = curve2.GetHYEndPoint(0);
            XYZ j2 = curve2.GetHYEndPoint(1);

            double i1j1 = i1.DistanceTo(j1);
            double i1j2 = i1.DistanceTo(j2);
            double i2j1 = i2.DistanceTo(j1);
            double i2j2 = i2.DistanceTo(j2);

            List<double> distances = new List<double>();
            distances.Add(i1j1);
            distances.Add(i1j2);
            distances.Add(i2j1);
            distances.Add(i2j2);
            distances.Sort();

            XYZ midPoint = null;
            if (IsEqual(distances[0], i1j1))
            {
                midPoint = CalculatMidPoint(i1, j1);
                isI0 = true;
                isJ0 = true;
            }
            else if (IsEqual(distances[0], i1j2))
            {
                midPoint = CalculatMidPoint(i1, j2);
                isI0 = true;
                isJ0 = false;
            }
            else if (IsEqual(distances[0], i2j1))
            {
                midPoint = CalculatMidPoint(i2, j1);
                isI0 = false;
                isJ0 = true;
            }
            else if (IsEqual(distances[0], i2j2))
            {
                midPoint = CalculatMidPoint(i2, j2);
                isI0 = false;
                isJ0 = false;
            }


            // midPoint stays null only if none of the comparisons match the sorted minimum.
            return midPoint;
        }


        /// <summary>
        ///     该函数用于选择墙体id
        /// </summary>
        /// <param name="selecIds"></param>
        /// <returns></returns>
        bool SelectWalls(ref List<ElementId> selecIds)
        {
            IList<Reference> references = null;
            Selection selection = _commandData.Application.ActiveUIDocument.Selection;
            try
            {
                references = selection.PickObjects(ObjectType.Element, new WallFilter(),
                    "选择内墙（外墙在视图中会高亮显示）");
            }
            catch (Exception)
            {
                return false;
            }

            foreach (Reference r in references)
            {
                Wall wall = _commandData.Application.ActiveUIDocument.Document.GetElement(r) as Wall;
                if (wall != null) selecIds.Add(wall.Id);
            }

            return true;
        }

        /// <summary>
        ///     移除已经处于该偏移状态的墙体
        /// </summary>
        /// <param name="refLineType"></param>
        /// <param name="outWalls"></param>
        void RemoveExisting(WallRefLineType refLineType, ref List<WallData> outWalls)
        {
            for (int i = 0; i < outWalls.Count; i++)
            {
                WallData ele = outWalls[i];
                Wall wall = _commandData.Application.ActiveUIDocument.Document.GetElement(ele.Id) as Wall;

                //##判断是不是基本墙
                if (wall.WallType.Kind != WallKind.Basic)
                {
                    outWalls.RemoveAt(i);
                    i--;
                    continue;
                }


                //##判断是不是带有指定的参数
                if (!wall.ParametersMap.Contains("外墙定位线偏移")
                    && !wall.ParametersMap.Contains("内墙定位线偏移"))
                {
                    outWalls.RemoveAt(i);
                    i--;
                    continue;
                }

                Parameter wallRefLineTypeParameter =
                    wall.GetParameter(BuiltInParameter.WALL_KEY_REF_PARAM); //参照面
                // If the location-line parameter is missing, the wall stays in the list.
                if (wallRefLineTypeParameter != null)
                    if (wallRefLineTypeParameter.AsInteger() == (int) refLineType)
                    {
                        outWalls.RemoveAt(i);
                        i--;
                    }
            }
        }


        /// <summary>
        ///     指定的集合种存储的墙体才可以添加到墙体集合中
        /// </summary>
        /// <param name="selecIds"></param>
        /// <param name="walls"></param>
        void KeepPickedWalls(List<ElementId> selecIds, ref List<WallData> walls)
        {
            for (int j = 0; j < walls.Count; j++)
            {
                WallData ele = walls[j];
                int wallId = ele.Id.IntegerValue;
                int index = selecIds.FindIndex(t => t.IntegerValue == wallId);
                if (index == -1)
                {
                    walls.RemoveAt(j);
                    j--;
                }
            }
        }


        /// <summary>
        ///     存储id
        /// </summary>
        /// <param name="wallDatas"></param>
        /// <returns></returns>
        List<ElementId> ToWallIDs(List<WallData> wallDatas)
        {
            List<ElementId> wallIds = new List<ElementId>();
            foreach (WallData ele in wallDatas)
                wallIds.Add(ele.Id);

            return wallIds;
        }


        /// <summary>
        ///     修改墙体的偏移类型
        /// </summary>
        /// <param name="outWalls"></param>
        /// <param name="refLineType"></param>
        /// <returns></returns>
        Result HandleInterWallOffset(List<WallData> outWalls, int refLineType)
        {
            foreach (WallData ele in outWalls)
            {
                Wall wall = _commandData.Application.ActiveUIDocument.Document.GetElement(ele.Id) as Wall;
                if (wall == null)
                    continue;


                XYZ offsetVector = null;
                if (!ele.GetOrientation(false, ref offsetVector)) continue;

                int curReferenceType = wall.get_Parameter(BuiltInParameter.WALL_KEY_REF_PARAM).AsInteger();

                //##墙核心层
                CompoundStructureLayerAnalyzer.OffsetForWallLocationLine wallLocationLineOffsets =
                    CompoundStructureLayerAnalyzer.AnalyzerOffset(wall);

                //##获取每个位置线型到核心层的偏移值
                double curReferenceOffset = CompoundStructureLayerAnalyzer.GetOffsetForLocationLine(
                    (WallLocationLine) curReferenceType, wallLocationLineOffsets);
                double newReferenceOffset = CompoundStructureLayerAnalyzer.GetOffsetForLocationLine(
                    (WallLocationLine) refLineType, wallLocationLineOffsets);

                // Uses the same arithmetic as AnalyzeCurves: the difference between the current
                // and target lines' offsets is how far the curve moves along offsetVector.
                double dValue = curReferenceOffset - newReferenceOffset;

                wall.get_Parameter(BuiltInParameter.WALL_KEY_REF_PARAM).Set(refLineType); //参照面
                Curve curve = null;

                // Joins at both ends are disallowed before the curve is replaced. Both branches
                // below allow them again, so every wall leaves this loop with joins enabled at
                // both ends.
                WallUtils.DisallowWallJoinAtEnd(wall, 0);
                WallUtils.DisallowWallJoinAtEnd(wall, 1);
                if (CreateNewWallCurve(wall, offsetVector * dValue, ref curve))
                {
                    (wall.Location as LocationCurve).Curve = curve;
                    WallUtils.AllowWallJoinAtEnd(wall, 0);
                    WallUtils.AllowWallJoinAtEnd(wall, 1);
                }
                else
                {
                    WallUtils.AllowWallJoinAtEnd(wall, 0);
                    WallUtils.AllowWallJoinAtEnd(wall, 1);
                }
            }

            return Result.Succeeded;
        }


        /// <summary>
        ///     高亮显示选中的墙体
        /// </summary>
        /// <param name="outWallData"></param>
        void Select(List<WallData> outWallData)
        {
            Selection sel = _commandData.Application.ActiveUIDocument.Selection;
            List<Element> elements = new List<Element>();
            foreach (WallData wallData in outWallData)
            {
                Element ele = _commandData.Application.ActiveUIDocument.Document.GetElement(wallData.Id);
                elements.Add(ele);
            }

            RevitVersionFuncs.SetSelection(sel, elements);
        }

        /// <summary>
        ///     高亮显示
        /// </summary>
        /// <param name="outWalls"></param>
        void Select(List<Wall> outWalls)
        {
            Selection sel = _commandData.Application.ActiveUIDocument.Selection;
            List<Element> elements = new List<Element>();
            foreach (Wall wall in outWalls)
                elements.Add(wall);

            RevitVersionFuncs.SetSelection(sel, elements);
        }


        /// <summary>
        ///     收集墙体的id
        /// </summary>
        /// <param name="outWalls"></param>
        /// <returns></returns>
        List<ElementId> CollectWallIds(List<WallData> outWalls)
        {
            // Gives the ids in the same order as outWalls for the confirmation dialog.
            List<ElementId> reviewWalls = new List<ElementId>();

            foreach (WallData ele in outWalls) reviewWalls.Add(ele.Id);

            return reviewWalls;
        }


        /// <summary>
        ///     重新生成模型并连接几何图形
        /// </summary>
        /// <param name="uiDoc"></param>
        /// <param name="autoJoin"></param>
        void ReloadRevitDoc(UIDocument uiDoc, bool autoJoin)
        {
            uiDoc.Document.Regenerate();
            if (autoJoin) uiDoc.Document.AutoJoinElements();

            uiDoc.RefreshActiveView();
        }
    }
}
