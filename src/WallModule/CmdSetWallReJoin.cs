/*
 * Rebuilds wall joins interactively as a Revit command. It shows a modeless SetWallReJoinForm
 * owned by the Revit window and opens one transaction. It then loops, picking walls with the
 * WallJoinOperator method that matches the form's current connection type and passing
 * JoinType.ReJoin. The form is read on each round, so the user can switch the type mid-command.
 * The loop ends when a pick returns false and the form's PickButton flag is not set. On a normal
 * exit the transaction commits every round at once; on an exception it is rolled back, the form is
 * closed and Failed is returned.
 */
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Xml.Serialization;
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
    public class CmdSetWallReJoin : IExternalCommand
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
            // Here the handle comes from the UI application's main window. Because the field is
            // static, it is set once and shared by later runs.
            if (_hWndRevit == null)
            {
                _hWndRevit = new WindowHandle(cmdData.Application.MainWindowHandle);
            }
            //视图可用判断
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

                SetWallReJoinForm form = new SetWallReJoinForm(cmdData);
                // Show rather than ShowDialog keeps the form modeless, so Revit selection goes on
                // while it is open and the loop below can read its settings.
                form.Show(_hWndRevit);

                int WM_SETFOCUS = 0x0007;
                // Sends WM_SETFOCUS to the Revit window so focus goes back to it and the user can
                // pick walls straight away instead of clicking the panel first.
                SendMessage(_hWndRevit.Handle, WM_SETFOCUS, System.IntPtr.Zero, System.IntPtr.Zero);

                Transaction transaction = null;
                transaction = new Transaction(doc);
                // Every round of the loop shares this one transaction, so the joins of the whole
                // session become a single undoable step when it is committed after the loop.
                transaction.Start("墙连接重建");
                try
                {
                    WallJoinOperator wallJoinOper = new WallJoinOperator();
                    while (true)
                    {
                        if (form.TheType == ConnectType.单面连接)
                        {
                            bool picked = wallJoinOper.SetSingle(_cmdData, JoinType.ReJoin);
                            if (!picked)
                            {
                                // A failed pick with PickButton set is taken as a request to pick
                                // again. The flag is cleared so that only one retry is granted per
                                // setting, and the loop restarts with the form's type read afresh.
                                if (form.PickButton)
                                {
                                    form.PickButton = false;
                                    continue;
                                }
                                break;
                            }
                        }
                        else if (form.TheType == ConnectType.单连接) // 特殊单连接
                        {
                            bool picked = wallJoinOper.SetOne(_cmdData, JoinType.ReJoin);
                            if (!picked)
                            {
                                if (form.PickButton)
                                {
                                    form.PickButton = false;
                                    continue;
                                }
                                break;
                            }
                        }
                        else
                        {
                            // Any connection type other than the two named ones falls through to
                            // the multi-wall pick.
                            bool picked = wallJoinOper.SetMulti(_cmdData, JoinType.ReJoin);
                            if (!picked)
                            {
                                if (form.PickButton)
                                {
                                    form.PickButton = false;
                                    continue;
                                }
                                break;
                            }
                        }
                    }
                }
                catch (Exception e)
                {
                    // Only a transaction that is still open is rolled back, so the changes from
                    // every completed round are discarded together.
                    if (transaction != null && transaction.HasStarted() && !transaction.HasEnded())
                    {
                        transaction.RollBack();
                    }
                    form.Close();
                    msg = e.Message;
                    return Result.Failed;
                }

                // The commit is reached only when the loop breaks normally, and the form is closed
                // only after it.
                transaction.Commit();

                form.Close();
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
