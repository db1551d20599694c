/*
 * Collects two sets of wall settings, in groups captioned for an outer and an inner outline. Each
 * set has a wall family, a wall type and a base level; the outer set also has an offset, and each
 * set has a height used only when no base level is chosen. InitControls sorts the document's wall
 * types into three kind lists and fills the boxes. Choosing a family refills the matching type
 * box, and choosing an outer type resets the offset and shows its allowed range. TextChanged
 * handlers keep the last accepted offset and heights in string fields, and GetWallData converts
 * those into the WallData it fills. Selections, the checkbox, the window position and the heights
 * are saved to a temp file on close and restored at startup.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using WallCreateAndEdit.Assist;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using WelviVio;
using WelviVio.Controls;
using WelviVio.LIB;
using WelviVio.LIB.HYControls;
using HYArchMethodLibrary.Utils;
using ComboBox = System.Windows.Forms.ComboBox;
using TextBox = System.Windows.Forms.TextBox;
using Point = System.Drawing.Point;

namespace WallCreateAndEdit.WallModule
{
    /// <summary>
    /// Selection state lives in the combo boxes and three string fields, and every typed value
    /// passes a TextChanged check before GetWallData reads it.
    /// </summary>
    public class DlgAxisToWall : Form
    {
        public ExternalCommandData m_Revit;

        /// <summary>
        /// Wall types of each kind, filled by InitControls and extended by AddToWallTypeList after
        /// a copy, so a refilled type box also lists copies made while the form is open.
        /// </summary>
        private List<WallType> BasicWallTypes;

        private List<WallType> StackedWallTypes;

        private List<WallType> CurtainWallTypes;

        /// <summary>
        /// Last accepted outer offset text in millimetres. txtOutOffset_TextChanged restores the
        /// box from it on bad input, and GetWallData parses it, so an empty box still yields the
        /// last accepted value. It is not written to the state file.
        /// </summary>
        private string OutOffset = "0";

        /// <summary>
        /// Last accepted outer height text in millimetres: restored into the box on bad input,
        /// saved to the state file, and 8000 by default.
        /// </summary>
        private string OutHeight = "8000";

        /// <summary>
        /// Inner counterpart of OutHeight, kept and restored the same way.
        /// </summary>
        private string InHeight = "8000";

        private IContainer components = null;

        private HYGroupBoxBlackSide hygroupBoxBlackSide1;

        private Label label15;

        private Label label16;

        private Label label17;

        private ComboBox cmbInCurveType;

        private HYComboBox cmbInWallType;

        private ComboBox cmbInsideLevel;

        private HYGroupBoxBlackSide hygroupBoxBlackSide2;

        private Label label11;

        private Label label12;

        private Label label13;

        private ComboBox cmbOutCurveType;

        private HYComboBox cmbOutWallType;

        private ComboBox cmbOutLevel;

        private Button btnNewInWall;

        private Button btnNewOutWall;

        private Label label2;

        private Label lbl;

        private TextBox txtOutOffset;

        private Label label5;

        public CheckBox cbxBreak;

        private Label label7;

        private Label lblOffsetRange;

        private TextBox txtOutWallHeight;

        private Label label18;

        private Label label19;

        private TextBox txtInWallHeight;

        /// <summary>
        /// Win32 imports used to pass focus in DlgAxisToWall_MouseLeave and to send an Esc
        /// keystroke from DlgAxisToWall_FormClosing.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "SendMessageA")]
        public static extern int SendMessage(IntPtr hwnd, int wMsg, IntPtr wParam, IntPtr lParam);

        [DllImport("user32.dll", EntryPoint = "keybd_event")]
        public static extern void keybd_event(byte bVk, byte bScan, int dwFlags, int dwExtraInfo);

        /// <summary>
        /// Order matters here. InitializeComponent creates the controls and wires their handlers.
        /// InitControls then fills the boxes, which fires the selection handlers that fill the type
        /// boxes. OnStartPosition must come last, because it checks each saved index against the
        /// current item count.
        /// </summary>
        public DlgAxisToWall(ExternalCommandData cmdData)
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(defaultValue: false);
            m_Revit = cmdData;
            InitializeComponent();
            base.Icon = Resource.WelviVioIcon;
            InitControls();
            OnStartPosition();
        }

        /// <summary>
        /// Sorts document wall types into three lists by kind and fills the family and level boxes.
        /// Basic types go to BasicWallTypes, Curtain types to CurtainWallTypes and Stacked types to
        /// StackedWallTypes. The family captions "直墙", "叠层墙" and "幕墙" select those lists in
        /// FillComboBox.
        /// </summary>
        public void InitControls()
        {
            Document document = m_Revit.Application.ActiveUIDocument.Document;
            BasicWallTypes = new List<WallType>();
            CurtainWallTypes = new List<WallType>();
            StackedWallTypes = new List<WallType>();
            foreach (Element element in Common.GetWallTypes(document))
            {
                if (element is WallType wallType)
                {
                    wallType.get_Parameter(BuiltInParameter.FUNCTION_PARAM).AsInteger();
                    if (wallType.Kind == WallKind.Basic)
                    {
                        BasicWallTypes.Add(wallType);
                    }
                    else if (wallType.Kind == WallKind.Curtain)
                    {
                        CurtainWallTypes.Add(wallType);
                    }
                    else if (wallType.Kind == WallKind.Stacked)
                    {
                        StackedWallTypes.Add(wallType);
                    }
                }
            }
            cmbOutCurveType.Items.Add("直墙");
            cmbInCurveType.Items.Add("直墙");
            cmbOutCurveType.Items.Add("叠层墙");
            cmbInCurveType.Items.Add("叠层墙");
            cmbOutCurveType.Items.Add("幕墙");
            cmbInCurveType.Items.Add("幕墙");
            // "未连接" is added before any level, so index 0 always means no base level. Only that
            // entry enables the height box (see ControlWallHeightEnable).
            cmbInsideLevel.Items.Add("未连接");
            cmbOutLevel.Items.Add("未连接");
            // When the active view has a level, only levels strictly above it are offered. For
            // example, with the view level at elevation 0 and levels at 0, 10 and 20, the list is
            // 未连接 plus the levels at 10 and 20. With no view level, every sorted level is listed.
            Level currentViewLevel = AssistFunc.GetCurrentViewLevel(document);
            foreach (Level item in Common.GetSortLevels(document, double.MinValue, double.MaxValue))
            {
                if (currentViewLevel != null)
                {
                    if (!(currentViewLevel.Elevation < item.Elevation))
                    {
                        continue;
                    }
                    cmbOutLevel.Items.Add(item.Name);
                    cmbInsideLevel.Items.Add(item.Name);
                }
                else
                {
                    cmbOutLevel.Items.Add(item.Name);
                    cmbInsideLevel.Items.Add(item.Name);
                }
            }
            // Moving the index from -1 to 0 fires the family handlers, which fill the type boxes
            // and select their first entry. The outer type handler in turn sets the range label
            // and the offset text "0".
            cmbOutCurveType.SelectedIndex = 0;
            cmbInCurveType.SelectedIndex = 0;
            if (cmbOutLevel.Items.Count > 0)
            {
                cmbOutLevel.SelectedIndex = 0;
            }
            if (cmbInsideLevel.Items.Count > 0)
            {
                cmbInsideLevel.SelectedIndex = 0;
            }
            // The defaults go through the text boxes, so their TextChanged handlers validate them
            // and store them back into the fields.
            OutOffset = "0";
            txtOutOffset.Text = OutOffset;
            OutHeight = "8000";
            txtOutWallHeight.Text = OutHeight;
            InHeight = "8000";
            txtInWallHeight.Text = InHeight;
        }

        /// <summary>
        /// Types are looked up by the selected names, so an empty type box passes null to
        /// GetWallTypeByName. The offset and heights come from the last accepted strings, not the
        /// box text, and go through AssistFunc.mmToFeet. A height is sent only while its box is
        /// enabled, which means its level box shows 未连接; otherwise the height is 0.0.
        /// </summary>
        public void GetWallData(ref WallData data)
        {
            Document document = m_Revit.Application.ActiveUIDocument.Document;
            data.OutType = AssistFunc.GetWallTypeByName(document, cmbOutWallType.SelectedItem?.ToString());
            data.InType = AssistFunc.GetWallTypeByName(document, cmbInWallType.SelectedItem?.ToString());
            data.OutOffset = AssistFunc.mmToFeet(Convert.ToInt32(OutOffset));
            if (txtOutWallHeight.Enabled)
            {
                data.OutWallHeight = AssistFunc.mmToFeet(Convert.ToInt32(OutHeight));
            }
            else
            {
                data.OutWallHeight = 0.0;
            }
            if (txtInWallHeight.Enabled)
            {
                data.InsideWallHeight = AssistFunc.mmToFeet(Convert.ToInt32(InHeight));
            }
            else
            {
                data.InsideWallHeight = 0.0;
            }
            // A null lookup result, such as for a name no level carries, becomes InvalidElementId.
            Level outLevel = AssistFunc.GetLevelByName(document, cmbOutLevel.SelectedItem.ToString());
            if (outLevel != null)
            {
                data.IdOutLevel = outLevel.Id;
            }
            else
            {
                data.IdOutLevel = ElementId.InvalidElementId;
            }
            Level inLevel = AssistFunc.GetLevelByName(document, cmbInsideLevel.SelectedItem.ToString());
            if (inLevel != null)
            {
                data.IdInLevel = inLevel.Id;
            }
            else
            {
                data.IdInLevel = ElementId.InvalidElementId;
            }
        }

        /// <summary>
        /// Refills the outer type box from the list for the chosen family and selects the first
        /// entry. That fires cmbOutWallType_SelectedIndexChanged and so resets the offset. The copy
        /// button stays enabled only for 直墙, whose list holds the Basic types.
        /// </summary>
        private void cmbOutCurveType_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (cmbOutCurveType.SelectedIndex == -1)
            {
                return;
            }
            string family = cmbOutCurveType.SelectedItem.ToString();
            if ("叠层墙" == family || "幕墙" == family)
            {
                btnNewOutWall.Enabled = false;
            }
            else
            {
                btnNewOutWall.Enabled = true;
            }
            FillComboBox(family, isOuter: true, cmbOutWallType);
            if (cmbOutWallType.Items.Count > 0)
            {
                cmbOutWallType.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// Refills the inner type box for the chosen family and selects its first entry. The inner
        /// type box has no selection handler, so nothing else changes.
        /// </summary>
        private void cmbInCurveType_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (cmbOutCurveType.SelectedIndex == -1)
            {
                return;
            }
            string family = cmbInCurveType.SelectedItem.ToString();
            if ("叠层墙" == family || "幕墙" == family)
            {
                btnNewInWall.Enabled = false;
            }
            else
            {
                btnNewInWall.Enabled = true;
            }
            FillComboBox(family, isOuter: false, cmbInWallType);
            if (cmbInWallType.Items.Count > 0)
            {
                cmbInWallType.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// Clears the box, then adds names from the list matching the caption. Any other caption
        /// leaves the box empty.
        /// </summary>
        private void FillComboBox(string type, bool isOuter, ComboBox combo)
        {
            combo.Items.Clear();
            if (type.CompareTo("直墙") == 0)
            {
                for (int i = 0; i < BasicWallTypes.Count; i++)
                {
                    if (BasicWallTypes[i] is WallType wallType)
                    {
                        FillDataToComboBox(wallType, isOuter, combo);
                    }
                }
            }
            else if (type.CompareTo("叠层墙") == 0)
            {
                for (int j = 0; j < StackedWallTypes.Count; j++)
                {
                    if (StackedWallTypes[j] is WallType wallType)
                    {
                        FillDataToComboBox(wallType, isOuter, combo);
                    }
                }
            }
            else if (type.CompareTo("幕墙") == 0)
            {
                for (int k = 0; k < CurtainWallTypes.Count; k++)
                {
                    if (CurtainWallTypes[k] is WallType wallType)
                    {
                        FillDataToComboBox(wallType, isOuter, combo);
                    }
                }
            }
        }

        /// <summary>
        /// Only the name is stored. Later code goes back to the document by that name through
        /// AssistFunc.GetWallTypeByName.
        /// </summary>
        private void FillDataToComboBox(WallType wallType, bool isOuter, ComboBox combo)
        {
            if (isOuter)
            {
                combo.Items.Add(wallType.Name);
            }
            else if (!isOuter)
            {
                combo.Items.Add(wallType.Name);
            }
        }

        /// <summary>
        /// Writes eleven lines in the order OnStartPosition reads them: six indexes (outer family,
        /// type and level, then inner), the checkbox state, window X and Y, and the two height
        /// strings. FileMode.Create replaces any earlier file. The indexes are positions in the
        /// sorted type boxes and filtered level boxes, so they pick different entries if the
        /// document's types or levels change.
        /// </summary>
        private void SaveFormState()
        {
            FileStream fileStream = new FileStream(Path.GetTempPath() + "\\墙生成.configs", FileMode.Create);
            StreamWriter streamWriter = new StreamWriter(fileStream);
            streamWriter.WriteLine(cmbOutCurveType.SelectedIndex);
            streamWriter.WriteLine(cmbOutWallType.SelectedIndex);
            streamWriter.WriteLine(cmbOutLevel.SelectedIndex);
            streamWriter.WriteLine(cmbInCurveType.SelectedIndex);
            streamWriter.WriteLine(cmbInWallType.SelectedIndex);
            streamWriter.WriteLine(cmbInsideLevel.SelectedIndex);
            streamWriter.WriteLine(cbxBreak.Checked.ToString());
            streamWriter.WriteLine(base.Location.X);
            streamWriter.WriteLine(base.Location.Y);
            streamWriter.WriteLine(OutHeight);
            streamWriter.WriteLine(InHeight);
            streamWriter.Flush();
            streamWriter.Close();
            fileStream.Close();
        }

        /// <summary>
        /// Without the file, the form is centred. With it, the form is placed at the saved
        /// location, and each saved index is applied only if it lies within the current item count;
        /// otherwise the InitControls default stays. Every path returns true.
        /// </summary>
        private bool OnStartPosition()
        {
            string path = Path.GetTempPath() + "\\墙生成.configs";
            if (!File.Exists(path))
            {
                base.StartPosition = FormStartPosition.CenterScreen;
                return true;
            }
            base.StartPosition = FormStartPosition.Manual;
            FileStream fileStream = new FileStream(path, FileMode.Open);
            StreamReader streamReader = new StreamReader(fileStream);
            streamReader.BaseStream.Seek(0L, SeekOrigin.Begin);
            try
            {
                // A missing line reads as null, which Convert.ToInt32 turns into 0. A non-numeric
                // line throws and lands in the catch, keeping whatever was applied before it.
                int index = Convert.ToInt32(streamReader.ReadLine());
                if (index > -1 && index < cmbOutCurveType.Items.Count)
                {
                    // Restoring the family refills the type box and selects its first entry, so
                    // the saved type index must be applied after it, as the next step does.
                    cmbOutCurveType.SelectedIndex = index;
                }
                index = Convert.ToInt32(streamReader.ReadLine());
                if (index > -1 && index < cmbOutWallType.Items.Count)
                {
                    cmbOutWallType.SelectedIndex = index;
                }
                index = Convert.ToInt32(streamReader.ReadLine());
                if (index > -1 && index < cmbOutLevel.Items.Count)
                {
                    cmbOutLevel.SelectedIndex = index;
                }
                index = Convert.ToInt32(streamReader.ReadLine());
                if (index > -1 && index < cmbInCurveType.Items.Count)
                {
                    cmbInCurveType.SelectedIndex = index;
                }
                index = Convert.ToInt32(streamReader.ReadLine());
                if (index > -1 && index < cmbInWallType.Items.Count)
                {
                    cmbInWallType.SelectedIndex = index;
                }
                index = Convert.ToInt32(streamReader.ReadLine());
                if (index > -1 && index < cmbInsideLevel.Items.Count)
                {
                    cmbInsideLevel.SelectedIndex = index;
                }
                // TryParse leaves isBreak false when the line is missing or is not a boolean.
                bool.TryParse(streamReader.ReadLine(), out var isBreak);
                cbxBreak.Checked = isBreak;
                int x = Convert.ToInt32(streamReader.ReadLine());
                int y = Convert.ToInt32(streamReader.ReadLine());
                base.Location = new Point(x, y);
                // A missing height line falls back to 8000. Assigning the box text runs the height
                // handler on the restored value.
                OutHeight = streamReader.ReadLine();
                if (string.IsNullOrEmpty(OutHeight))
                {
                    OutHeight = "8000";
                }
                txtOutWallHeight.Text = OutHeight;
                InHeight = streamReader.ReadLine();
                if (string.IsNullOrEmpty(InHeight))
                {
                    InHeight = "8000";
                }
                txtInWallHeight.Text = InHeight;
                // Brings the enabled state of both height boxes in line with the restored level
                // boxes, since that state decides whether GetWallData reads the heights.
                ControlWallHeightEnable();
                streamReader.Close();
                fileStream.Close();
                return true;
            }
            catch (Exception)
            {
                // Any failure while reading falls back to a centred form, and selections applied
                // before the failure stay.
                base.StartPosition = FormStartPosition.CenterScreen;
                streamReader.Close();
                fileStream.Close();
                return true;
            }
        }

        /// <summary>
        /// A height box is enabled only while its level box shows 未连接. With a level selected,
        /// GetWallData sends 0.0 for that height. A null selection disables the box.
        /// </summary>
        private void ControlWallHeightEnable()
        {
            if (cmbInsideLevel.SelectedItem != null && cmbInsideLevel.SelectedItem.ToString().CompareTo("未连接") == 0)
            {
                txtInWallHeight.Enabled = true;
            }
            else
            {
                txtInWallHeight.Enabled = false;
            }
            if (cmbOutLevel.SelectedItem != null && cmbOutLevel.SelectedItem.ToString().CompareTo("未连接") == 0)
            {
                txtOutWallHeight.Enabled = true;
            }
            else
            {
                txtOutWallHeight.Enabled = false;
            }
        }

        private void DlgAxisToWall_MouseLeave(object sender, EventArgs e)
        {
            // Message 7 is WM_SETFOCUS. If the cursor has left the client area, the message goes
            // to the window held by CmdWallCreateByAxis._hWndRevit. If the event fires with the
            // cursor still inside, the form takes focus itself.
            if (!ClientRectangle.Contains(PointToClient(Cursor.Position)))
            {
                int wmSetFocus = 7;
                SendMessage(CmdWallCreateByAxis._hWndRevit.Handle, wmSetFocus, IntPtr.Zero, IntPtr.Zero);
            }
            else
            {
                Focus();
            }
        }

        /// <summary>
        /// State is saved first. Then an Esc press (flag 0) and release (flag 2, key-up) go out
        /// through keybd_event. They reach whichever window has keyboard input at that moment.
        /// </summary>
        private void DlgAxisToWall_FormClosing(object sender, FormClosingEventArgs e)
        {
            SaveFormState();
            byte escKey = 27;
            int keyDown = 0;
            int keyUp = 2;
            keybd_event(escKey, 0, keyDown, 0);
            keybd_event(escKey, 0, keyUp, 0);
        }

        private void cmbOutWallType_SelectedIndexChanged(object sender, EventArgs e)
        {
            double width = AssistFunc.feetToMM(AssistFunc.GetWallTypeByName(m_Revit.Application.ActiveUIDocument.Document, cmbOutWallType.SelectedItem.ToString()).Width);
            // The label shows the range that txtOutOffset_TextChanged accepts: up to half the type
            // width either way. For example, a 200 mm type accepts -100 through 100.
            lblOffsetRange.Text = "（偏移范围[-" + width / 2.0 + "," + width / 2.0 + "]mm）";
            // The offset is reset because the range just changed, so an offset accepted for a
            // wider type cannot stay above the new limit. The assignment runs
            // txtOutOffset_TextChanged against the new width.
            txtOutOffset.Text = "0";
        }

        /// <summary>
        /// Copies the selected outer type inside a sub-transaction, which Revit starts only while a
        /// transaction is already open on the document. On success, the copy joins the list for the
        /// current family and the box. Assigning Text then selects it by name in the sorted box,
        /// which fires the type handler and resets the offset. On failure, the sub-transaction is
        /// rolled back and nothing is added.
        /// </summary>
        private void btnNewOutWall_Click(object sender, EventArgs e)
        {
            Document document = m_Revit.Application.ActiveUIDocument.Document;
            WallType selectedType = AssistFunc.GetWallTypeByName(document, cmbOutWallType.SelectedItem.ToString());
            WallThicknessEditer wallThicknessEditer = new WallThicknessEditer(m_Revit);
            SubTransaction subTransaction = new SubTransaction(document);
            subTransaction.Start();
            WallType newType = null;
            string msg = "";
            if (!wallThicknessEditer.NewWallType(selectedType, ref newType, ref msg))
            {
                subTransaction.RollBack();
                return;
            }
            subTransaction.Commit();
            string family = cmbOutCurveType.SelectedItem.ToString();
            AddToWallTypeList(family, newType);
            cmbOutWallType.Items.Add(newType.Name);
            cmbOutWallType.Text = newType.Name;
        }

        /// <summary>
        /// Works like btnNewOutWall_Click for the inner box, except that a non-empty message from
        /// NewWallType is shown before the rollback.
        /// </summary>
        private void btnNewInWall_Click(object sender, EventArgs e)
        {
            Document document = m_Revit.Application.ActiveUIDocument.Document;
            WallType selectedType = AssistFunc.GetWallTypeByName(document, cmbInWallType.SelectedItem.ToString());
            WallThicknessEditer wallThicknessEditer = new WallThicknessEditer(m_Revit);
            SubTransaction subTransaction = new SubTransaction(document);
            subTransaction.Start();
            WallType newType = null;
            string msg = "";
            if (!wallThicknessEditer.NewWallType(selectedType, ref newType, ref msg))
            {
                if (msg.CompareTo("") != 0)
                {
                    HYMessageBox.Show(msg);
                }
                subTransaction.RollBack();
                return;
            }
            subTransaction.Commit();
            string family = cmbInCurveType.SelectedItem.ToString();
            AddToWallTypeList(family, newType);
            cmbInWallType.Items.Add(newType.Name);
            cmbInWallType.Text = newType.Name;
        }

        /// <summary>
        /// Keeps the kind lists in step with the type box, so FillComboBox still shows the copy
        /// after a family change. An unknown caption adds nothing.
        /// </summary>
        private void AddToWallTypeList(string selecttype, WallType newType)
        {
            if (selecttype.CompareTo("直墙") == 0)
            {
                BasicWallTypes.Add(newType);
            }
            else if (selecttype.CompareTo("叠层墙") == 0)
            {
                StackedWallTypes.Add(newType);
            }
            else if (selecttype.CompareTo("幕墙") == 0)
            {
                CurtainWallTypes.Add(newType);
            }
        }

        /// <summary>
        /// Accepts an integer offset in millimetres whose absolute value is at most half the outer
        /// type width, so only 0 while the type box is empty. Empty text returns without changing
        /// OutOffset. Invalid input restores the last accepted text, which fires this handler again
        /// with that text.
        /// </summary>
        private void txtOutOffset_TextChanged(object sender, EventArgs e)
        {
            double width = AssistFunc.feetToMM(AssistFunc.GetWallTypeByName(m_Revit.Application.ActiveUIDocument.Document, cmbOutWallType.SelectedItem?.ToString())?.Width ?? 0.0);
            try
            {
                if (txtOutOffset.Text.CompareTo("") == 0)
                {
                    return;
                }
                // With a 240 mm type the limit is 120: "120" and "-120" pass, while "150" shows a
                // message and reverts to OutOffset.
                if (!Geometry.Lessthan_Or_Equal(Math.Abs(int.Parse(txtOutOffset.Text)), width / 2.0))
                {
                    HYMessageBox.Show("偏移值不在指定范围内!");
                    txtOutOffset.Text = OutOffset;
                    return;
                }
            }
            catch (Exception ex) when (ex is FormatException || ex is OverflowException)
            {
                HYMessageBox.Show("请输入正确的偏移数值!");
                txtOutOffset.Text = OutOffset;
            }
            // Reached after valid input and after the catch. In the catch case the text has
            // already been restored, so this stores the same value again.
            OutOffset = txtOutOffset.Text;
        }

        /// <summary>
        /// Accepts only a positive whole number of millimetres; "0", "-5" and "2.5" all revert to
        /// InHeight. Empty text throws FormatException and also reverts, unlike the offset box,
        /// which lets empty text stand.
        /// </summary>
        private void txtInWallHeight_TextChanged(object sender, EventArgs e)
        {
            try
            {
                if (Geometry.Lessthan_Or_Equal(int.Parse(txtInWallHeight.Text), 0.0))
                {
                    HYMessageBox.Show("请输入正确的墙高度值!");
                    txtInWallHeight.Text = InHeight;
                    return;
                }
            }
            catch (Exception ex) when (ex is FormatException || ex is OverflowException)
            {
                HYMessageBox.Show("请输入正确的墙高度值!");
                txtInWallHeight.Text = InHeight;
            }
            InHeight = txtInWallHeight.Text;
        }

        /// <summary>
        /// Outer counterpart of txtInWallHeight_TextChanged, checked the same way and restored from
        /// OutHeight.
        /// </summary>
        private void txtOutWallHeight_TextChanged(object sender, EventArgs e)
        {
            try
            {
                if (Geometry.Lessthan_Or_Equal(int.Parse(txtOutWallHeight.Text), 0.0))
                {
                    HYMessageBox.Show("请输入正确的墙高度值!");
                    txtOutWallHeight.Text = OutHeight;
                    return;
                }
            }
            catch (Exception ex) when (ex is FormatException || ex is OverflowException)
            {
                HYMessageBox.Show("请输入正确的墙高度值!");
                txtOutWallHeight.Text = OutHeight;
            }
            OutHeight = txtOutWallHeight.Text;
        }

        /// <summary>
        /// Both level boxes share ControlWallHeightEnable, which updates both height boxes at once.
        /// </summary>
        private void cmbOutLevel_SelectedIndexChanged(object sender, EventArgs e)
        {
            ControlWallHeightEnable();
        }

        private void cmbInsideLevel_SelectedIndexChanged(object sender, EventArgs e)
        {
            ControlWallHeightEnable();
        }

        /// <summary>
        /// Escape closes the form, which runs DlgAxisToWall_FormClosing and its state save. The key
        /// is still passed on to the base handler.
        /// </summary>
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            if (keyData == Keys.Escape)
            {
                Close();
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Layout: the outer group at the top holds the offset box and range label, the inner group
        /// sits below it, and the checkbox sits under both. Both type boxes are DropDownList and
        /// Sorted, so added copies take their alphabetical place. The designer's CenterParent start
        /// position is replaced by OnStartPosition, and its icon by Resource.WelviVioIcon in the
        /// constructor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DlgAxisToWall));
            this.hygroupBoxBlackSide1 = new WelviVio.LIB.HYControls.HYGroupBoxBlackSide();
            this.lbl = new System.Windows.Forms.Label();
            this.txtInWallHeight = new System.Windows.Forms.TextBox();
            this.label19 = new System.Windows.Forms.Label();
            this.btnNewInWall = new System.Windows.Forms.Button();
            this.label16 = new System.Windows.Forms.Label();
            this.label17 = new System.Windows.Forms.Label();
            this.label15 = new System.Windows.Forms.Label();
            this.cmbInCurveType = new System.Windows.Forms.ComboBox();
            this.cmbInWallType = new Assist.HYComboBox();
            this.cmbInsideLevel = new System.Windows.Forms.ComboBox();
            this.hygroupBoxBlackSide2 = new WelviVio.LIB.HYControls.HYGroupBoxBlackSide();
            this.label18 = new System.Windows.Forms.Label();
            this.txtOutWallHeight = new System.Windows.Forms.TextBox();
            this.label12 = new System.Windows.Forms.Label();
            this.btnNewOutWall = new System.Windows.Forms.Button();
            this.lblOffsetRange = new System.Windows.Forms.Label();
            this.label7 = new System.Windows.Forms.Label();
            this.txtOutOffset = new System.Windows.Forms.TextBox();
            this.label5 = new System.Windows.Forms.Label();
            this.label11 = new System.Windows.Forms.Label();
            this.label13 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.cmbOutCurveType = new System.Windows.Forms.ComboBox();
            this.cmbOutWallType = new Assist.HYComboBox();
            this.cmbOutLevel = new System.Windows.Forms.ComboBox();
            this.cbxBreak = new System.Windows.Forms.CheckBox();
            this.hygroupBoxBlackSide1.SuspendLayout();
            this.hygroupBoxBlackSide2.SuspendLayout();
            this.SuspendLayout();
            // 
            // hygroupBoxBlackSide1
            // 
            this.hygroupBoxBlackSide1.Controls.Add(this.lbl);
            this.hygroupBoxBlackSide1.Controls.Add(this.txtInWallHeight);
            this.hygroupBoxBlackSide1.Controls.Add(this.label19);
            this.hygroupBoxBlackSide1.Controls.Add(this.btnNewInWall);
            this.hygroupBoxBlackSide1.Controls.Add(this.label16);
            this.hygroupBoxBlackSide1.Controls.Add(this.label17);
            this.hygroupBoxBlackSide1.Controls.Add(this.label15);
            this.hygroupBoxBlackSide1.Controls.Add(this.cmbInCurveType);
            this.hygroupBoxBlackSide1.Controls.Add(this.cmbInWallType);
            this.hygroupBoxBlackSide1.Controls.Add(this.cmbInsideLevel);
            this.hygroupBoxBlackSide1.Location = new System.Drawing.Point(8, 155);
            this.hygroupBoxBlackSide1.Name = "hygroupBoxBlackSide1";
            this.hygroupBoxBlackSide1.Size = new System.Drawing.Size(233, 123);
            this.hygroupBoxBlackSide1.TabIndex = 3;
            this.hygroupBoxBlackSide1.TabStop = false;
            this.hygroupBoxBlackSide1.Text = "内轮廓";
            // 
            // lbl
            // 
            this.lbl.AutoSize = true;
            this.lbl.Location = new System.Drawing.Point(129, 98);
            this.lbl.Name = "lbl";
            this.lbl.Size = new System.Drawing.Size(17, 12);
            this.lbl.TabIndex = 20;
            this.lbl.Text = "mm";
            // 
            // txtInWallHeight
            // 
            this.txtInWallHeight.ImeMode = System.Windows.Forms.ImeMode.Disable;
            this.txtInWallHeight.Location = new System.Drawing.Point(61, 95);
            this.txtInWallHeight.Name = "txtInWallHeight";
            this.txtInWallHeight.Size = new System.Drawing.Size(62, 21);
            this.txtInWallHeight.TabIndex = 19;
            this.txtInWallHeight.TextChanged += new System.EventHandler(this.txtInWallHeight_TextChanged);
            // 
            // label19
            // 
            this.label19.AutoSize = true;
            this.label19.Location = new System.Drawing.Point(18, 99);
            this.label19.Name = "label19";
            this.label19.Size = new System.Drawing.Size(41, 12);
            this.label19.TabIndex = 18;
            this.label19.Text = "高度：";
            // 
            // btnNewInWall
            // 
            this.btnNewInWall.Location = new System.Drawing.Point(189, 44);
            this.btnNewInWall.Name = "btnNewInWall";
            this.btnNewInWall.Size = new System.Drawing.Size(38, 22);
            this.btnNewInWall.TabIndex = 15;
            this.btnNewInWall.Text = "复制";
            this.btnNewInWall.UseVisualStyleBackColor = true;
            this.btnNewInWall.Click += new System.EventHandler(this.btnNewInWall_Click);
            // 
            // label16
            // 
            this.label16.AutoSize = true;
            this.label16.Location = new System.Drawing.Point(6, 74);
            this.label16.Name = "label16";
            this.label16.Size = new System.Drawing.Size(53, 12);
            this.label16.TabIndex = 12;
            this.label16.Text = "基准标高";
            // 
            // label17
            // 
            this.label17.AutoSize = true;
            this.label17.Location = new System.Drawing.Point(6, 48);
            this.label17.Name = "label17";
            this.label17.Size = new System.Drawing.Size(53, 12);
            this.label17.TabIndex = 13;
            this.label17.Text = "墙类型：";
            // 
            // label15
            // 
            this.label15.AutoSize = true;
            this.label15.Location = new System.Drawing.Point(18, 22);
            this.label15.Name = "label15";
            this.label15.Size = new System.Drawing.Size(41, 12);
            this.label15.TabIndex = 14;
            this.label15.Text = "墙族：";
            // 
            // cmbInCurveType
            // 
            this.cmbInCurveType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbInCurveType.FormattingEnabled = true;
            this.cmbInCurveType.Location = new System.Drawing.Point(61, 19);
            this.cmbInCurveType.Name = "cmbInCurveType";
            this.cmbInCurveType.Size = new System.Drawing.Size(165, 20);
            this.cmbInCurveType.TabIndex = 10;
            this.cmbInCurveType.SelectedIndexChanged += new System.EventHandler(this.cmbInCurveType_SelectedIndexChanged);
            // 
            // cmbInWallType
            // 
            this.cmbInWallType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbInWallType.FormattingEnabled = true;
            this.cmbInWallType.Location = new System.Drawing.Point(61, 45);
            this.cmbInWallType.Name = "cmbInWallType";
            this.cmbInWallType.Size = new System.Drawing.Size(124, 20);
            this.cmbInWallType.Sorted = true;
            this.cmbInWallType.TabIndex = 9;
            // 
            // cmbInsideLevel
            // 
            this.cmbInsideLevel.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbInsideLevel.FormattingEnabled = true;
            this.cmbInsideLevel.Location = new System.Drawing.Point(61, 71);
            this.cmbInsideLevel.Name = "cmbInsideLevel";
            this.cmbInsideLevel.Size = new System.Drawing.Size(165, 20);
            this.cmbInsideLevel.TabIndex = 11;
            this.cmbInsideLevel.SelectedIndexChanged += new System.EventHandler(this.cmbInsideLevel_SelectedIndexChanged);
            // 
            // hygroupBoxBlackSide2
            // 
            this.hygroupBoxBlackSide2.Controls.Add(this.label18);
            this.hygroupBoxBlackSide2.Controls.Add(this.txtOutWallHeight);
            this.hygroupBoxBlackSide2.Controls.Add(this.label12);
            this.hygroupBoxBlackSide2.Controls.Add(this.btnNewOutWall);
            this.hygroupBoxBlackSide2.Controls.Add(this.lblOffsetRange);
            this.hygroupBoxBlackSide2.Controls.Add(this.label7);
            this.hygroupBoxBlackSide2.Controls.Add(this.txtOutOffset);
            this.hygroupBoxBlackSide2.Controls.Add(this.label5);
            this.hygroupBoxBlackSide2.Controls.Add(this.label11);
            this.hygroupBoxBlackSide2.Controls.Add(this.label13);
            this.hygroupBoxBlackSide2.Controls.Add(this.label2);
            this.hygroupBoxBlackSide2.Controls.Add(this.cmbOutCurveType);
            this.hygroupBoxBlackSide2.Controls.Add(this.cmbOutWallType);
            this.hygroupBoxBlackSide2.Controls.Add(this.cmbOutLevel);
            this.hygroupBoxBlackSide2.Location = new System.Drawing.Point(8, 3);
            this.hygroupBoxBlackSide2.Name = "hygroupBoxBlackSide2";
            this.hygroupBoxBlackSide2.Size = new System.Drawing.Size(233, 150);
            this.hygroupBoxBlackSide2.TabIndex = 4;
            this.hygroupBoxBlackSide2.TabStop = false;
            this.hygroupBoxBlackSide2.Text = "外轮廓";
            // 
            // label18
            // 
            this.label18.AutoSize = true;
            this.label18.Location = new System.Drawing.Point(129, 125);
            this.label18.Name = "label18";
            this.label18.Size = new System.Drawing.Size(17, 12);
            this.label18.TabIndex = 17;
            this.label18.Text = "mm";
            // 
            // txtOutWallHeight
            // 
            this.txtOutWallHeight.ImeMode = System.Windows.Forms.ImeMode.Disable;
            this.txtOutWallHeight.Location = new System.Drawing.Point(61, 122);
            this.txtOutWallHeight.Name = "txtOutWallHeight";
            this.txtOutWallHeight.Size = new System.Drawing.Size(62, 21);
            this.txtOutWallHeight.TabIndex = 16;
            this.txtOutWallHeight.TextChanged += new System.EventHandler(this.txtOutWallHeight_TextChanged);
            // 
            // label12
            // 
            this.label12.AutoSize = true;
            this.label12.Location = new System.Drawing.Point(18, 126);
            this.label12.Name = "label12";
            this.label12.Size = new System.Drawing.Size(41, 12);
            this.label12.TabIndex = 15;
            this.label12.Text = "高度：";
            // 
            // btnNewOutWall
            // 
            this.btnNewOutWall.Location = new System.Drawing.Point(189, 44);
            this.btnNewOutWall.Name = "btnNewOutWall";
            this.btnNewOutWall.Size = new System.Drawing.Size(38, 22);
            this.btnNewOutWall.TabIndex = 14;
            this.btnNewOutWall.Text = "复制";
            this.btnNewOutWall.UseVisualStyleBackColor = true;
            this.btnNewOutWall.Click += new System.EventHandler(this.btnNewOutWall_Click);
            // 
            // lblOffsetRange
            // 
            this.lblOffsetRange.AutoSize = true;
            this.lblOffsetRange.Location = new System.Drawing.Point(128, 100);
            this.lblOffsetRange.Name = "lblOffsetRange";
            this.lblOffsetRange.Size = new System.Drawing.Size(29, 12);
            this.lblOffsetRange.TabIndex = 12;
            this.lblOffsetRange.Text = "偏移";
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(99, 100);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(17, 12);
            this.label7.TabIndex = 11;
            this.label7.Text = "mm";
            // 
            // txtOutOffset
            // 
            this.txtOutOffset.ImeMode = System.Windows.Forms.ImeMode.Disable;
            this.txtOutOffset.Location = new System.Drawing.Point(61, 97);
            this.txtOutOffset.Name = "txtOutOffset";
            this.txtOutOffset.Size = new System.Drawing.Size(34, 21);
            this.txtOutOffset.TabIndex = 10;
            this.txtOutOffset.TextChanged += new System.EventHandler(this.txtOutOffset_TextChanged);
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(18, 100);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(41, 12);
            this.label5.TabIndex = 9;
            this.label5.Text = "位置：";
            // 
            // label11
            // 
            this.label11.AutoSize = true;
            this.label11.Location = new System.Drawing.Point(6, 74);
            this.label11.Name = "label11";
            this.label11.Size = new System.Drawing.Size(53, 12);
            this.label11.TabIndex = 6;
            this.label11.Text = "基准标高";
            // 
            // label13
            // 
            this.label13.AutoSize = true;
            this.label13.Location = new System.Drawing.Point(6, 48);
            this.label13.Name = "label13";
            this.label13.Size = new System.Drawing.Size(53, 12);
            this.label13.TabIndex = 7;
            this.label13.Text = "墙类型：";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(18, 22);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(41, 12);
            this.label2.TabIndex = 8;
            this.label2.Text = "墙族：";
            // 
            // cmbOutCurveType
            // 
            this.cmbOutCurveType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbOutCurveType.FormattingEnabled = true;
            this.cmbOutCurveType.Location = new System.Drawing.Point(61, 19);
            this.cmbOutCurveType.Name = "cmbOutCurveType";
            this.cmbOutCurveType.Size = new System.Drawing.Size(165, 20);
            this.cmbOutCurveType.TabIndex = 4;
            this.cmbOutCurveType.SelectedIndexChanged += new System.EventHandler(this.cmbOutCurveType_SelectedIndexChanged);
            // 
            // cmbOutWallType
            // 
            this.cmbOutWallType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbOutWallType.FormattingEnabled = true;
            this.cmbOutWallType.Location = new System.Drawing.Point(61, 45);
            this.cmbOutWallType.Name = "cmbOutWallType";
            this.cmbOutWallType.Size = new System.Drawing.Size(124, 20);
            this.cmbOutWallType.Sorted = true;
            this.cmbOutWallType.TabIndex = 3;
            this.cmbOutWallType.SelectedIndexChanged += new System.EventHandler(this.cmbOutWallType_SelectedIndexChanged);
            // 
            // cmbOutLevel
            // 
            this.cmbOutLevel.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbOutLevel.FormattingEnabled = true;
            this.cmbOutLevel.Location = new System.Drawing.Point(61, 71);
            this.cmbOutLevel.Name = "cmbOutLevel";
            this.cmbOutLevel.Size = new System.Drawing.Size(165, 20);
            this.cmbOutLevel.TabIndex = 5;
            this.cmbOutLevel.SelectedIndexChanged += new System.EventHandler(this.cmbOutLevel_SelectedIndexChanged);
            // 
            // cbxBreak
            // 
            this.cbxBreak.AutoSize = true;
            this.cbxBreak.Location = new System.Drawing.Point(8, 284);
            this.cbxBreak.Name = "cbxBreak";
            this.cbxBreak.Size = new System.Drawing.Size(72, 16);
            this.cbxBreak.TabIndex = 10;
            this.cbxBreak.Text = "断墙连接";
            this.cbxBreak.UseVisualStyleBackColor = true;
            // 
            // DlgAxisToWall
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(248, 310);
            this.Controls.Add(this.cbxBreak);
            this.Controls.Add(this.hygroupBoxBlackSide2);
            this.Controls.Add(this.hygroupBoxBlackSide1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DlgAxisToWall";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "按轮廓生成墙";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.DlgAxisToWall_FormClosing);
            this.MouseLeave += new System.EventHandler(this.DlgAxisToWall_MouseLeave);
            this.hygroupBoxBlackSide1.ResumeLayout(false);
            this.hygroupBoxBlackSide1.PerformLayout();
            this.hygroupBoxBlackSide2.ResumeLayout(false);
            this.hygroupBoxBlackSide2.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}
