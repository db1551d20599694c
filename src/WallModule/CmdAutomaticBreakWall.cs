/*
 * Runs automatic wall breaking as a Revit command. It first asks SwitchView to make a floor plan
 * or 3D view usable, then passes the command data to WallJoinOperator.AutomaticBreakWall and shows
 * a completion message only when that call returns true. Any exception becomes Failed, with its
 * message in msg.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using WelviVio.Controls;
using HYView;
using System;

namespace WallCreateAndEdit.WallModule
{
    [Transaction(TransactionMode.Manual)]
    [Regeneration(RegenerationOption.Manual)]
    [Journaling(JournalingMode.NoCommandData)]
    public class CmdAutomaticBreakWall : IExternalCommand
    {
        private ExternalCommandData _cmdData;


        public Result Execute(ExternalCommandData cmdData, ref string msg, ElementSet elems)
        {
            // 视图可用判断
            CmdViewType usableView = CmdViewType.FloorPlan3DView;
            if (SwitchView.SetUsableView(usableView, cmdData) != Result.Succeeded)
            {
                return Result.Failed;
            }
            try
            {
                _cmdData = cmdData;

                WallJoinOperator wallJoinOper = new WallJoinOperator();
                // A false result still ends as Succeeded, just without the completion message.
                if (wallJoinOper.AutomaticBreakWall(_cmdData))
                {
                    HYMessageBox.Show("执行完成");
                }
            }
            catch (Exception e)
            {
                msg = e.Message;
                return Result.Failed;
            }
            return Result.Succeeded;
        }
    }
}
