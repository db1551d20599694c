/*
 * Moves internal walls by an offset as a Revit command. After checking cmdData and making a floor
 * plan or 3D view usable, it subscribes a HideWarningAndErroringKit built with one warning text to
 * the application's FailuresProcessing event. It then runs WallControler.WallsOffset with false
 * and detaches the handler in a finally block, so the handler is removed on every exit from that
 * block. Any exception, including the null-argument one, turns into Failed with its message in
 * msg.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Events;
using Autodesk.Revit.UI;
using WelviVio.Controls;
using HYArchMethodLibrary.Utils;
using HYCodeBase.WinForm;
using HYView;
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using WallCreateAndEdit.WallModule.EditWall;

namespace WallCreateAndEdit.WallModule
{
    /// <summary>
    /// 根据偏移值修改内墙位置
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    [Regeneration(RegenerationOption.Manual)]
    [Journaling(JournalingMode.NoCommandData)]
    public class CmdOffsetInternalWall : IExternalCommand
    {
        public Result Execute(ExternalCommandData cmdData, ref string msg, ElementSet elems)
        {
            try
            {
                if (cmdData == null)
                {
                    throw new ArgumentNullException("cmdData");
                }
                //视图可用判断
                CmdViewType usableView = CmdViewType.FloorPlan3DView;
                if (SwitchView.SetUsableView(usableView, cmdData) != Result.Succeeded)
                {
                    return Result.Failed;
                }
                //清除警告
                HideWarningAndErroringKit hideWarningAndErroring = new HideWarningAndErroringKit(new List<string> { "警告墙" });
                // Subscribes to the application's failure processing so warnings matching the
                // listed text are handled before they reach the user; this runs before the offset
                // so its warnings are covered, and is detached once the offset is done.
                cmdData.Application.Application.FailuresProcessing += hideWarningAndErroring.OnFailuresProcessing;
                try
                {
                    // The Result from WallsOffset is passed straight through: anything other than
                    // Succeeded returns Failed. Because msg is passed by ref, WallsOffset may
                    // already have filled it in.
                    if(new WallControler(cmdData).WallsOffset(false, ref msg) != Result.Succeeded)
                    {
                        return Result.Failed;
                    }
                    return Result.Succeeded;
                }
                finally
                {
                    cmdData.Application.Application.FailuresProcessing -= hideWarningAndErroring.OnFailuresProcessing;
                }
            }
            catch(Exception e)
            {
                msg = e.Message;
                return Result.Failed;
            }
        }
    }
}
