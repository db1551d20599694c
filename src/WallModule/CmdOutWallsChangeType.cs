using System;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.Attributes;
namespace WallCreateAndEdit.WallModule
{
    /// <summary>
    /// 批量修改墙体类型
    /// </summary>
    [Regeneration(RegenerationOption.Manual)]
    [Transaction(TransactionMode.Manual)]
    [Journaling(JournalingMode.NoCommandData)]
    public class CmdOutWallsChangeType : IExternalCommand
    {
        /// <summary>
        /// 入口函数
        /// </summary>
        /// <param name="cmdData"></param>
        /// <param name="msg"></param>
        /// <param name="elems"></param>
        /// <returns></returns>
        public Result Execute(ExternalCommandData cmdData, ref string msg, ElementSet elems)
        {
            try
            {
                // Checked first so a null argument is reported through msg as Failed.
                if (cmdData == null)
                {
                    throw new ArgumentNullException("cmdData");
                }

                HYView.CmdViewType cmdType = (HYView.CmdViewType.Plan
                    | HYView.CmdViewType.NorthView
                    | HYView.CmdViewType.WestView
                    | HYView.CmdViewType.SouthView
                    | HYView.CmdViewType.EastView
                    | HYView.CmdViewType.ParallelView
                    | HYView.CmdViewType.LayoutElevationView);
                // The same view restriction as the other wall commands; unusable views give
                // Cancelled.
                if (HYView.SwitchView.SetUsableView(cmdType, cmdData) != Result.Succeeded)
                {
                    return Result.Cancelled;
                }

                HYArchMethodLibrary.Utils.HideWarningAndErroringKit hideWarnKit
                 = new HYArchMethodLibrary.Utils.HideWarningAndErroringKit();
                // The handler is attached to the application, not a single transaction, so it is
                // detached again below once the type change is done.
                cmdData.Application.Application.FailuresProcessing += hideWarnKit.OnFailuresProcessing;
                try
                {
                    EditWall.WallControler outer = new EditWall.WallControler(cmdData);
                    // Any non-success from the controller, user cancel included, is reported as
                    // Cancelled.
                    if (outer.OutWallsChangeType(ref msg) != Result.Succeeded)
                    {
                        return Result.Cancelled;
                    }
                    return Result.Succeeded;
                }
                finally
                {
                    cmdData.Application.Application.FailuresProcessing -= hideWarnKit.OnFailuresProcessing;
                }
            }
            catch (System.Exception e)
            {
                msg = e.Message;
                return Result.Failed;
            }

        }
    }
}
