/*
 * Sets wall joins one at a time as a Revit command. On first use it stores the Revit main window
 * handle in a static field, then makes a floor plan or 3D view usable. It keeps calling
 * WallJoinOperator.SetSingleUnJoinWall until that returns false, so each true result starts
 * another round. An exception from the loop returns Failed with its message; otherwise the command
 * succeeds.
 */
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using WelviVio.Controls;
using HYCodeBase.WinForm;
using HYView;

namespace WallCreateAndEdit.WallModule
{
    [Transaction(TransactionMode.Manual)]
    [Regeneration(RegenerationOption.Manual)]
    [Journaling(JournalingMode.NoCommandData)]
    public class CmdSetWallJoin : IExternalCommand
    {
        // 窗体重置位置
        public static WindowHandle _hWndRevit;
        private ExternalCommandData _cmdData;
        /// <summary>
        /// 声明了窗体的方法
        /// </summary>
        /// <param name="hwnd">窗体句柄</param>
        /// <param name="wMsg"></param>
        /// <param name="wParam"></param>
        /// <param name="lParam"></param>
        /// <returns></returns>
        [DllImport("user32.dll", EntryPoint = "SendMessageA", SetLastError = false)]
        public static extern int SendMessage(IntPtr hwnd, int wMsg,
            IntPtr wParam, IntPtr lParam);

        public Result Execute(ExternalCommandData cmdData, ref string msg, ElementSet elems)
        {
            // The handle is static, so it is taken from the current process's main window only on
            // the first run and reused by later runs in the same session.
            if (_hWndRevit == null)
            {
                _hWndRevit = new WindowHandle(Process.GetCurrentProcess().MainWindowHandle);
            }
            // 视图可用判断
            CmdViewType usableView = CmdViewType.FloorPlan3DView;
            if (SwitchView.SetUsableView(usableView, cmdData) != Result.Succeeded)
            {
                return Result.Failed;
            }
            Document doc = cmdData.Application.ActiveUIDocument.Document;
            try
            {
                if (cmdData == null)
                {
                    throw new ArgumentNullException("cmdData");
                }
                _cmdData = cmdData;

                try
                {
                    // One operator instance serves every round of the loop, so any state it keeps
                    // carries over from one round to the next.
                    WallJoinOperator wallJoinOper = new WallJoinOperator();
                    while (wallJoinOper.SetSingleUnJoinWall(_cmdData)); // 单循环方式
                }
                catch (Exception e)
                {
                    // An exception inside the loop returns Failed with its message.
                    msg = e.Message;
                    return Result.Failed;
                }
                return Result.Succeeded;
            }
            catch (Exception e)
            {
                msg = e.Message;
                return Result.Failed;
            }
        }
    }
}
