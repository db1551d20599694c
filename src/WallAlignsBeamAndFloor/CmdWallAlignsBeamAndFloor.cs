using System.Collections.Generic;
using System.Windows.Forms;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

using HYArchMethodLibrary.Utils;
using WallCreateAndEdit.WallAlignsBeamAndFloor.Forms;
using WallCreateAndEdit.WallAlignsBeamAndFloor.Managers;

namespace WallCreateAndEdit.WallAlignsBeamAndFloor
{
    /// <summary>
    /// 移动墙体至楼板/梁
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    public class CmdWallAlignsBeamAndFloor : IExternalCommand
    {
        private ExternalCommandData m_commandData;
        private HideWarningAndErroringKit hideWarningAndErroringKit;
        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            m_commandData = commandData; 
            // Subscribes before the dialog. The handler is added on the application object on each
            // run and taken off again when the command ends, however it ends.
            DealFailureWarning();
            try
            {
                AlignsSetForm setForm = new AlignsSetForm(commandData);
                // Alignment runs only when the dialog returns OK; any other result still reports
                // success without changing the model. A wall that could not be aligned fails the
                // command.
                if (setForm.ShowDialog() == DialogResult.OK)
                {
                    AlignsManager alignsManager = new AlignsManager(commandData, setForm);
                    if (!alignsManager.AlignsBeamsAndFloor())
                    {
                        return Result.Failed;
                    }
                }
                return Result.Succeeded;
            }
            finally
            {
                m_commandData.Application.Application.FailuresProcessing -= hideWarningAndErroringKit.OnFailuresProcessing;
            }
        }   
        
        private void DealFailureWarning()
        {
            hideWarningAndErroringKit = new HideWarningAndErroringKit()
            {
                WarningNameList = new List<string>() { Extra.GetString(8520), Extra.GetString(8530) },
                hideKit = HideWarningAndErroringKit.HideKitEnum.IgnoreWarning
            };

            // The handler receives failures from every transaction while the command runs; Execute
            // removes it when the command ends.
            m_commandData.Application.Application.FailuresProcessing += hideWarningAndErroringKit.OnFailuresProcessing;
        }
    }
    
}
