/*
 * Runs the wall-thickness edit inside one Revit transaction on the active document. The command
 * data goes to WallThicknessEditer.NewWallType, and the transaction is committed only when that
 * call returns Succeeded. Any other result rolls the transaction back and is handed to Revit along
 * with the editor's message, and an exception becomes Failed with its text.
 */
#region Namespaces

using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using System;


#endregion

namespace WallCreateAndEdit.WallModule
{
    [Transaction(TransactionMode.Manual)]
    [Regeneration(RegenerationOption.Manual)]
    [Journaling(JournalingMode.UsingCommandData)]
    public class CmdEditWallThickness : IExternalCommand
    {
        public Result Execute(ExternalCommandData cmdData, ref string msg, ElementSet elems)
        {
            Transaction transaction = null;
            try
            {
                if (null == cmdData)
                {
                    throw new ArgumentNullException("commandData");
                }
                transaction = new Transaction(cmdData.Application.ActiveUIDocument.Document);
                //开始事务
                transaction.Start("修改墙厚");
                WallThicknessEditer thicknessEditer = new WallThicknessEditer(cmdData);
                Result res = thicknessEditer.NewWallType(ref msg);
                if (res != Result.Succeeded)
                {
                    // Rolling back a started, unended transaction undoes whatever NewWallType
                    // changed before it returned a non-success result, so a Cancelled or Failed
                    // edit leaves the document as it was.
                    if (transaction != null && transaction.HasStarted() && !transaction.HasEnded())
                        transaction.RollBack();
                    return res;
                }
                transaction.Commit();
                return Result.Succeeded;
            }
            catch (Exception ex)
            {
                msg = ex.Message;
                if (transaction != null && transaction.HasStarted() && !transaction.HasEnded())
                    transaction.RollBack();
                return Result.Failed;
            }
        }
    }
}
