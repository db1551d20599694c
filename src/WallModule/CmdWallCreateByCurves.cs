/*
 * Creates walls from model or detail lines and arcs the user picks, limited to the line-style
 * names chosen in the DlgCurvesToWall dialog. HYExcute switches to a plan view, shows the dialog
 * without blocking, then loops. After a successful pick it reads the wall settings, collects each
 * picked element's geometry curve, passes every curve to WallCreatorByCurve.FormatCurve, and
 * builds and then joins the walls. After a failed pick, if the dialog has set SendESC, the user
 * may pick one line and take its style. Otherwise the loop ends, the dialog closes and the base
 * HYExcute result is returned.
 */
using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI.Selection;

namespace WallCreateAndEdit.WallModule;

[Autodesk.Revit.Attributes.Transaction(Autodesk.Revit.Attributes.TransactionMode.Manual)]
[Autodesk.Revit.Attributes.Regeneration(Autodesk.Revit.Attributes.RegenerationOption.Manual)]
[Autodesk.Revit.Attributes.Journaling(Autodesk.Revit.Attributes.JournalingMode.UsingCommandData)]
public class CmdWallCreateByCurves : Assist.HYCommandManual
{
    /// <summary>
    /// Static and shared across runs: it is built from Revit's main window handle once, then reused
    /// as the dialog owner and the focus target.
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

        m_data = new WallData();
        if (_hWndRevit == null)
        {
            _hWndRevit = new HYCodeBase.WinForm.WindowHandle(cmdData.Application.MainWindowHandle);
        }

        var document = cmdData.Application.ActiveUIDocument.Document;
        DlgCurvesToWall dlgCurvesToWall = new DlgCurvesToWall(cmdData);
        try
        {
            dlgCurvesToWall.Show(_hWndRevit);
            int WM_SETFOCUS = 7;
            // Sends WM_SETFOCUS (value 7) to Revit's main window after the dialog opens, so
            // picking takes its input there.
            SendMessage(_hWndRevit.Handle, WM_SETFOCUS, System.IntPtr.Zero, System.IntPtr.Zero);
            // A build or a SendESC pass ends in continue; break is reached only when a pick fails
            // and SendESC is not set.
            while (true)
            {
                // Read again on each pass, so a style set in the dialog or through TryPickLine
                // limits the next pick.
                var styleName = dlgCurvesToWall.LayerStyleName();
                IList<Reference> references = new List<Reference>();
                // False covers a cancel as well as any other pick error, because
                // PickCurvesByLayerStyleName catches every exception.
                if (PickCurvesByLayerStyleName(styleName, ref references))
                {
                    dlgCurvesToWall.GetWallData(ref m_data);
                    var curves = new List<Curve>();
                    // Only elements of exactly these four types add a curve; any other picked
                    // element is skipped.
                    foreach (var reference in references)
                    {
                        var element = m_doc.GetElement(reference);
                        if (element.GetType() == typeof(ModelLine))
                        {
                            var modelLine = element as ModelLine;
                            curves.Add(modelLine.GeometryCurve);
                        }
                        else if (element.GetType() == typeof(ModelArc))
                        {
                            var modelArc = element as ModelArc;
                            curves.Add(modelArc.GeometryCurve);
                        }
                        else if (element.GetType() == typeof(DetailLine))
                        {
                            var detailLine = element as DetailLine;
                            curves.Add(detailLine.GeometryCurve);
                        }
                        else if (element.GetType() == typeof(DetailArc))
                        {
                            var detailArc = element as DetailArc;
                            curves.Add(detailArc.GeometryCurve);
                        }
                    }

                    var pieces = new List<Curve>();
                    foreach (var curve in curves)
                    {
                        // Each curve goes in with all picked curves and can come back as several
                        // pieces; the flag is true here and false in the grid command.
                        var curvePieces = WallCreatorByCurve.FormatCurve(curve, curves, m_doc, true);
                        pieces.AddRange(curvePieces);
                    }

                    var wallCreatorByCurve = new WallCreatorByCurve(m_uiApp, m_doc);
                    // Unlike the grid command, the transaction opens only after picking, so a
                    // cancelled pick has nothing to roll back.
                    var transaction = new Transaction(m_doc, HiddenStrings.GetString(898));
                    transaction.Start();
                    List<List<Wall>> walls = null;
                    try
                    {
                        // Every piece uses the outer-wall type, level, offset and height; there is
                        // no loop search and no inner-wall set here.
                        walls = wallCreatorByCurve.CreateWallByCurve(pieces, m_data.OutType, m_data.IdOutLevel, m_data.OutOffset, m_data.OutWallHeight, dlgCurvesToWall.cbxBreak.Checked);
                        if (walls.Count == 0)
                        {
                            // An empty result only shows a message; the transaction still commits
                            // below.
                            WelviVio.Controls.HYMessageBox.Show(HiddenStrings.GetString(872));
                        }
                    }
                    catch (Exception ex)
                    {
                        // Closes the dialog and rolls back this round before returning the error
                        // text through message.
                        dlgCurvesToWall.Close();
                        transaction.RollBack();
                        message = ex.Message;
                        return Autodesk.Revit.UI.Result.Failed;
                    }

                    transaction.Commit();
                    wallCreatorByCurve.JoinLinkWalls(walls);
                    continue;
                }

                // SendESC is cleared first, so one request gives one extra pass; if PickBotton is
                // also set, the user picks a single line and its style name is pushed back into
                // the dialog.
                if (dlgCurvesToWall.SendESC)
                {
                    dlgCurvesToWall.SendESC = false;
                    var lineStyleName = "";
                    if (dlgCurvesToWall.PickBotton && TryPickLine(ref lineStyleName))
                    {
                        dlgCurvesToWall.SetLayerStyle(lineStyleName);
                    }

                    continue;
                }

                break;
            }

            dlgCurvesToWall.Close();
        }
        catch (Exception ex)
        {
            dlgCurvesToWall.Close();
            message = ex.Message;
            return Autodesk.Revit.UI.Result.Failed;
        }

        // Reached only after the loop breaks and the dialog has been closed.
        return base.HYExcute(cmdData, ref message, elements);
    }

    /// <summary>
    /// Returns false instead of throwing on a cancel or any failure; references is replaced only
    /// when the pick succeeds.
    /// </summary>
    private bool PickCurvesByLayerStyleName(List<string> styleNames, ref IList<Reference> references)
    {
        try
        {
            references = m_uiDoc.Selection.PickObjects(ObjectType.Element, new ModelCurveFilter(styleNames), HiddenStrings.GetString(928));
            return true;
        }
        catch (Exception)
        {
            return false;
        }
    }

    /// <summary>
    /// Lets the user pick one curve and copies its LineStyle.Name; after a successful pick it
    /// returns true even for an element of none of the four types, leaving lineStyleName as the
    /// caller passed it.
    /// </summary>
    private bool TryPickLine(ref string lineStyleName)
    {
        var document = m_uiApp.ActiveUIDocument.Document;
        Reference reference = null;
        var selection = m_uiApp.ActiveUIDocument.Selection;
        try
        {
            // Any exception from the pick, a cancel included, returns false and leaves
            // lineStyleName untouched.
            reference = selection.PickObject(ObjectType.Element, new ModelCurveFilter(), HiddenStrings.GetString(954));
        }
        catch (Exception)
        {
            return false;
        }

        var element = document.GetElement(reference);
        if (element.GetType() == typeof(ModelLine))
        {
            var modelLine = element as ModelLine;
            lineStyleName = modelLine.LineStyle.Name;
        }
        else if (element.GetType() == typeof(ModelArc))
        {
            var modelArc = element as ModelArc;
            lineStyleName = modelArc.LineStyle.Name;
        }
        else if (element.GetType() == typeof(DetailLine))
        {
            var detailLine = element as DetailLine;
            lineStyleName = detailLine.LineStyle.Name;
        }
        else if (element.GetType() == typeof(DetailArc))
        {
            var detailArc = element as DetailArc;
            lineStyleName = detailArc.LineStyle.Name;
        }

        return true;
    }
}
