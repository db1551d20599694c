/*
 * Starts interactive wall drawing in Revit: it refuses hosts whose version number is below 2014,
 * asks SwitchView to make the active view usable for drawing walls, then hands control to
 * DrawWallManager.DrawWallLoop with the wall kind in m_strWallFSType.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using HYView;
using System;
using Document = Autodesk.Revit.DB.Document;

namespace WallCreateAndEdit.WallModule.CreateWall
{
    [Transaction(TransactionMode.Manual)]
    [Regeneration(RegenerationOption.Manual)]
    [Journaling(JournalingMode.UsingCommandData)]
    public class DrawWallCmd : IExternalCommand
    {
        /// <summary>
        /// Copies DataDefine.m_strBaseWall once at type initialization; other code may reassign it
        /// before Execute runs.
        /// </summary>
        public static string m_strWallFSType = DataDefine.m_strBaseWall;

        Result IExternalCommand.Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            // The version check and view switch sit outside the try, so only errors from the
            // manager become a Failed result carrying their message.
            if (Convert.ToInt32(commandData.Application.Application.VersionNumber) < 2014)
            {
                message = Resource.UnSupport2013;
                return Result.Failed;
            }

            if (SwitchView.SetUsableView(CmdViewType.DrawWall, commandData) != Result.Succeeded)
            {
                return Result.Failed;
            }

            try
            {
                DrawWallManager drawWallManager = new DrawWallManager(commandData);
                return drawWallManager.DrawWallLoop(m_strWallFSType);
            }
            catch (Exception ex)
            {
                message = ex.Message;
                return Result.Failed;
            }
        }
    }
}
