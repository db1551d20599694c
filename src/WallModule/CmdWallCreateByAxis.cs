/*
 * Creates walls from plan grid lines the user picks, and repeats until a pick is cancelled or
 * fails. HYExcute switches to a plan view and shows the DlgAxisToWall dialog without blocking.
 * Each round then opens a transaction, gathers the picked grids and passes every grid curve to
 * WallCreatorByCurve.FormatCurve with the full set of grid curves. LoopSearcher divides the
 * resulting pieces into closed outer loops and leftover inner edges. Outer and inner walls are
 * built with separate type, level, offset and height settings read from the dialog, and the walls
 * are joined after the commit.
 */
using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI.Selection;

namespace WallCreateAndEdit.WallModule;

[Autodesk.Revit.Attributes.Transaction(Autodesk.Revit.Attributes.TransactionMode.Manual)]
[Autodesk.Revit.Attributes.Regeneration(Autodesk.Revit.Attributes.RegenerationOption.Manual)]
[Autodesk.Revit.Attributes.Journaling(Autodesk.Revit.Attributes.JournalingMode.UsingCommandData)]
public class CmdWallCreateByAxis : Assist.HYCommandManual
{
    /// <summary>
    /// Static, so it is shared across runs: it is built from Revit's main window handle on the
    /// first run only, then reused as the dialog owner and the focus target.
    /// </summary>
    public static HYCodeBase.WinForm.WindowHandle _hWndRevit;
    public WallData m_data;

    [System.Runtime.InteropServices.DllImport("user32.dll", EntryPoint = "SendMessageA")]
    public static extern int SendMessage(nint hwnd, int wMsg, nint wParam, nint lParam);

    protected override Autodesk.Revit.UI.Result HYExcute(Autodesk.Revit.UI.ExternalCommandData cmdData, ref string message, Autodesk.Revit.DB.ElementSet elements)
    {
        var viewResult = HYView.SwitchView.SetUsableView(HYView.CmdViewType.Plan, cmdData);
        if (viewResult != Autodesk.Revit.UI.Result.Succeeded)
        {
            return Autodesk.Revit.UI.Result.Failed;
        }

        // New settings each run; GetWallData fills them from the dialog before walls are built in
        // each round.
        m_data = new WallData();
        if (_hWndRevit == null)
        {
            _hWndRevit = new HYCodeBase.WinForm.WindowHandle(cmdData.Application.MainWindowHandle);
        }

        var document = cmdData.Application.ActiveUIDocument.Document;
        DlgAxisToWall dlgAxisToWall = null;
        try
        {
            dlgAxisToWall = new DlgAxisToWall(cmdData);
            dlgAxisToWall.Show(_hWndRevit);
        }
        catch (Exception ex)
        {
            WelviVio.Controls.HYMessageBox.Show(ex.Message);
            if (dlgAxisToWall != null)
            {
                dlgAxisToWall.Close();
            }

            return Autodesk.Revit.UI.Result.Failed;
        }

        int WM_SETFOCUS = 7;
        // Sends the Win32 WM_SETFOCUS message (value 7) to Revit's main window after the dialog
        // opens, so the picks below take their input there.
        SendMessage(_hWndRevit.Handle, WM_SETFOCUS, System.IntPtr.Zero, System.IntPtr.Zero);
        // Only a cancelled or failed pick leaves this loop; each pass is one pick-and-build round
        // with its own transaction.
        while (true)
        {
            // Started before picking, so a cancelled pick rolls back, closes the dialog and still
            // returns Succeeded.
            var transaction = new Autodesk.Revit.DB.Transaction(m_doc, HiddenStrings.GetString(828));
            transaction.Start();
            var filter = new Assist.AxisFilter();
            var pickedElements = new List<Element>();
            try
            {
                foreach (var reference in m_uiDoc.Selection.PickObjects(ObjectType.Element, filter, HiddenStrings.GetString(856)))
                {
                    pickedElements.Add(m_doc.GetElement(reference));
                }
            }
            catch (Autodesk.Revit.Exceptions.OperationCanceledException)
            {
                transaction.RollBack();
                dlgAxisToWall.Close();
                return Autodesk.Revit.UI.Result.Succeeded;
            }
            catch (Exception ex2)
            {
                message = ex2.Message;
                transaction.RollBack();
                dlgAxisToWall.Close();
                return Autodesk.Revit.UI.Result.Failed;
            }

            // Keeps only elements whose runtime type is exactly Grid, which makes the cast below
            // give a curve for each one.
            KeepGridsOnly(cmdData.Application.ActiveUIDocument.Document, ref pickedElements);
            Assist.AssistFunc.CompressArray(pickedElements);
            // Read again each round, so changes made in the dialog between picks apply to the next
            // batch.
            dlgAxisToWall.GetWallData(ref m_data);
            var gridCurves = new List<Curve>();
            foreach (var element in pickedElements)
            {
                var grid = element as Grid;
                gridCurves.Add(grid.Curve);
            }

            var pieces = new List<Curve>();
            foreach (var gridCurve in gridCurves)
            {
                // Each grid goes in with all picked grid curves and can come back as several
                // pieces; the flag is false here and true in the curve command.
                var curvePieces = WallCreatorByCurve.FormatCurve(gridCurve, gridCurves, m_doc, false);
                pieces.AddRange(curvePieces);
            }

            var loopSearcher = new SearchExternalLoop.LoopSearcher(cmdData);
            var innerCurves = new List<Curve>();
            // Closed outer loops are returned here. The remaining edges are written into
            // innerCurves and become inner walls.
            var outerLoops = loopSearcher.GetEdgeLoopsByEdgeList(pieces, ref innerCurves);
            var wallCreatorByCurve = new WallCreatorByCurve(m_uiApp, m_doc);
            var outerWalls = wallCreatorByCurve.CreateWallByCurve(outerLoops, m_data.OutType, m_data.IdOutLevel, m_data.OutOffset, m_data.OutWallHeight, dlgAxisToWall.cbxBreak.Checked);
            // Inner walls use their own type, level and height, with a fixed offset of 0.0; the
            // break checkbox applies to both sets.
            var innerWalls = wallCreatorByCurve.CreateWallByCurve(innerCurves, m_data.InType, m_data.IdInLevel, 0.0, m_data.InsideWallHeight, dlgAxisToWall.cbxBreak.Checked);
            // When nothing was built, only a message is shown and the transaction is still
            // committed.
            if (outerWalls.Count == 0 && innerWalls.Count == 0)
            {
                WelviVio.Controls.HYMessageBox.Show(HiddenStrings.GetString(872));
            }

            transaction.Commit();
            // Joining runs after Commit, outside this round's transaction.
            wallCreatorByCurve.JoinLinkWalls(outerWalls);
            wallCreatorByCurve.JoinLinkWalls(innerWalls);
        }
    }

    /// <summary>
    /// Rewrites the caller's list in place, so the caller sees only the kept grids.
    /// </summary>
    private void KeepGridsOnly(Document document, ref List<Element> elementList)
    {
        List<Element> grids = new List<Element>();
        for (int i = 0; i < elementList.Count; i++)
        {
            Element element = elementList[i];
            if (element.GetType() != typeof(MultiSegmentGrid) && element.GetType() == typeof(Grid))
            {
                grids.Add(element);
            }
        }

        elementList.Clear();
        elementList.AddRange(grids);
    }
}
