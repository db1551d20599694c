/*
 * Shows a dialog where the user names a new wall type and reviews or edits the width of each
 * thickness entry, then hands both back through NewWallTypeName and WallThicknessInfos. The
 * constructor fills the grid from the caller's list. Edits in the width column are parsed as they
 * are typed and written straight back into that same list object, so the caller sees them without
 * any copying. When the dialog closes with any result other than Cancel, the closing handler
 * checks the type name and the core boundary width, and keeps the dialog open if a check fails.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI.Events;
using WelviVio.Controls;
using WelviVio.LIB.HYControls;

namespace WallCreateAndEdit.WallModule
{
    /// <summary>
    /// 编辑墙厚度信息（新增、编辑、删除等）
    /// </summary>
    public class EditWallThicknessForm : System.Windows.Forms.Form
    {
        public string NewWallTypeName
        {
            // Read live from the text box, so it returns whatever the box holds when the caller
            // asks, typically after the dialog has closed.
            get { return textBoxTypeName.Text; }
        }
        public List<WallThicknessInfos> WallThicknessInfos
        {
            // Returns the same list object that was passed to the constructor, including any
            // widths replaced while editing.
            get { return thicknessInfos; }
        }
        
        /// <summary>
        /// Any kind other than Basic makes every grid row read-only in RefreshdataGridView.
        /// </summary>
        private WallKind wallKind;                   // 待创建的墙族类型
        private List<string> existingWallTypeNames = new List<string>();        // 当前已有的墙族类型名称
        private List<WallThicknessInfos> thicknessInfos = new List<WallThicknessInfos>();

        /// <summary>
        /// Both start at 1 and are overwritten by WinDPIManager; only the X factor is used, to
        /// widen the grid columns.
        /// </summary>
        private double scaleFactorX = 1;
        private double scaleFactorY = 1;

        /// <summary>
        /// 编辑墙厚度信息构造函数
        /// </summary>
        /// <param name="wallKind">墙族类型</param>
        /// <param name="refWallTypeName">参照墙族类型名称</param>
        /// <param name="wallThicknessInfos">墙厚度信息</param>
        /// <param name="allWallTypeNames">所有墙族类型名称</param>
        public EditWallThicknessForm(WallKind wallKind, string refWallTypeName,
            List<WallThicknessInfos> wallThicknessInfos, List<string> allWallTypeNames)
        {
            // The controls must exist before the DPI scaling and the grid fill below touch them.
            InitializeComponent();
            // Replaces the icon that InitializeComponent loaded from the form's resources.
            this.Icon = WelviVio.LIB.Resource.WelviVioIcon;
            WinDPIManager.GetWinFormXYDpi(ref scaleFactorX, ref scaleFactorY);
            AdaptiveWinFormControl();
            this.wallKind = wallKind;
            existingWallTypeNames = allWallTypeNames;
            thicknessInfos = wallThicknessInfos;
            // wallKind and thicknessInfos are assigned first because the refresh reads both.
            RefreshdataGridView();
            textBoxTypeName.Text = refWallTypeName;
        }
        
        #region 事件
        /// <summary>
        /// 编辑厚度名称、数值事件(委托)
        /// </summary>
        private void ThicknessEditValue(object sender,
            DataGridViewEditingControlShowingEventArgs e)
        {
            // Only text-box editors are hooked, so in the width column each keystroke runs
            // WallThicknessEditValueChanged.
            TextBox editingTextBox = e.Control as TextBox;
            if (editingTextBox != null)
            {
                // The grid reuses its editing box, so the handler is taken off before it is added.
                editingTextBox.TextChanged -= new EventHandler(WallThicknessEditValueChanged);
                editingTextBox.TextChanged +=
                    new EventHandler(WallThicknessEditValueChanged);
            }
        }

        /// <summary>
        /// 标识列刷新
        /// </summary>
        private void RefreshdataGridView()
        {
            dataGridViewThickness.Rows.Clear();
            if (thicknessInfos.Count > 0)
            {
                // Setting RowCount creates one empty row per entry, so grid row i matches list
                // index i, which the width handler relies on.
                dataGridViewThickness.RowCount = thicknessInfos.Count;
                for (int i = 0; i < thicknessInfos.Count; i++)
                {
                    //标识名称
                    dataGridViewThickness.Rows[i].Cells[0].Value =
                        thicknessInfos[i].m_Name;
                    //厚度值
                    dataGridViewThickness.Rows[i].Cells[1].Value = thicknessInfos[i].m_Width.ToString();
                    //若非基本墙
                    if (wallKind != WallKind.Basic)
                    {
                        // Column 0 is already read-only from the designer; for non-Basic kinds the
                        // whole row, width included, is locked and greyed.
                        dataGridViewThickness.Rows[i].ReadOnly = true;
                        dataGridViewThickness.Rows[i].DefaultCellStyle.BackColor = System.Drawing.Color.LightGray;
                        dataGridViewThickness.Rows[i].DefaultCellStyle.ForeColor = System.Drawing.Color.Black;
                    }
                }
            }
        }

        /// <summary>
        /// 校验输入的宽度
        /// </summary>
        private void WallThicknessEditValueChanged(object sender, EventArgs e)
        {
            int rightColumnIndex = 1;
            // Edits in the name column are ignored here; only the width column is validated and
            // stored.
            if (dataGridViewThickness.CurrentCell.ColumnIndex == rightColumnIndex)
            {
                // Grid rows map one-to-one to list entries because users cannot add, delete or
                // sort rows.
                int rowIndex = dataGridViewThickness.CurrentCell.RowIndex;
                string strWidth = (sender as TextBox).Text;
                double width = 0;
                try
                {
                    // Only whole numbers parse: "240" is stored as 240, while "12.5", "abc" or an
                    // emptied box throw, and the box reverts to the stored width.
                    width = System.Convert.ToInt32(strWidth);
                }
                catch (Exception)
                {
                    (sender as TextBox).Text =
                       thicknessInfos[rowIndex].m_Width.ToString();
                    return;
                }
                // Zero is accepted; "-5" parses but is refused with a message, and the old width
                // is restored.
                if (width < 0)
                {
                    (sender as TextBox).Text =
                       thicknessInfos[rowIndex].m_Width.ToString();
                    HYMessageBox.Show("请输入正确宽度！");
                    return;
                }
                // The entry is replaced rather than changed in place, keeping its function and
                // name and taking the new width.
                WallThicknessInfos info = new WallThicknessInfos(thicknessInfos[rowIndex].m_Funtion,
                    thicknessInfos[rowIndex].m_Name, width);
                thicknessInfos[rowIndex] = info;
            }
        }

        /// <summary>
        /// 检查可用字符
        /// </summary>
        private bool HasInvalidChar(string targetString)
        {
            char[] invalidFileNameChars = { '/', '\\', ':', '*', '?', '\"', '<', '>', '|' };
            // Split returns a single piece only when none of the listed characters occurs:
            // "Wall/A" gives two pieces and counts as invalid, while an empty string gives one
            // piece and passes.
            if (targetString.Split(invalidFileNameChars).Length == 1)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 重名检查
        /// </summary>
        private void formClosingHandler(object sender, FormClosingEventArgs e)
        {
            // A Cancel result, from the Cancel button, Escape or the window's close box, skips
            // every check.
            if (this.DialogResult == DialogResult.Cancel)
            {
                return;
            }
            string typeName = textBoxTypeName.Text;
            // Each failed check below sets e.Cancel, which keeps the dialog open so the user can
            // correct the input.
            if (typeName.CompareTo("") == 0)
            {
                HYMessageBox.Show("墙的类型名称必须输入，请重新输入。");
                e.Cancel = true;
            }
            // The name must not exactly match any of the existing wall type names passed to the
            // constructor.
            if (existingWallTypeNames.FindIndex(m => m.CompareTo(typeName) == 0) >= 0)
            {
                HYMessageBox.Show("已经创建了同名墙类型，请重新输入其他的名称。");
                e.Cancel = true;
            }
            if (HasInvalidChar(typeName))
            {
                HYMessageBox.Show("名称不能包含 : \\ / : * ? \" < > | 这些字符串");
                e.Cancel = true;
            }
            foreach (WallThicknessInfos item in thicknessInfos)
            {
                // An entry named core boundary must have a width within the AlmostEqual tolerance
                // of 0; the first violation stops the scan.
                if (item.m_Name.CompareTo("核心边界") == 0 &&
                    !AlmostEqual(item.m_Width, 0))
                {
                    HYMessageBox.Show("核心边界的宽度不能大于0。");
                    e.Cancel = true;
                    break;
                }
            }
        }

        private bool LessThan(double left, double right)
        {
            // The negative tolerance means left must lie more than 1E-9 below right: LessThan(0,
            // 5E-10) is false, while LessThan(0, 2E-9) is true.
            double tolerence = -1E-9;
            return left - right < tolerence;
        }
        /// <summary>
        /// True only when the two values are within 1E-9 of each other,
        /// so the core boundary check below accepts 0 or 5E-10 but rejects any width at or above
        /// about 1E-9.
        /// </summary>
        private bool AlmostEqual(double left, double right)
        {
            return !LessThan(left, right) && !LessThan(right, left);
        }
        #endregion

        /// <summary>
        /// 自适应
        /// </summary>
        private void AdaptiveWinFormControl()
        {
            // Each width is multiplied by the X factor and truncated, so the 70-pixel value column
            // becomes 105 at a factor of 1.5.
            for (int i = 0; i < dataGridViewThickness.ColumnCount; i++)
            {
                int columnWidth = dataGridViewThickness.Columns[i].Width;
                dataGridViewThickness.Columns[i].Width =
                    (int)(columnWidth * scaleFactorX);
            }
        }

        #region 刷新界面
        /// <summary>
        /// 清理对象
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Releases the designer container when present, then lets the base form dispose its
            // controls.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        /// <summary>
        /// Builds the controls and wires the two handlers the class depends on,
        /// EditingControlShowing to ThicknessEditValue and FormClosing to formClosingHandler; the
        /// OK button sets DialogResult.OK, which lets the closing checks run.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources =
                new System.ComponentModel.ComponentResourceManager(typeof(EditWallThicknessForm));
            this.buttonOK = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.dataGridViewThickness = new System.Windows.Forms.DataGridView();
            this.dataGridViewTextBoxColumn1 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn2 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.textBoxTypeName = new System.Windows.Forms.TextBox();
            this.labelTypeName = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewThickness)).BeginInit();
            this.SuspendLayout();
            // 
            // buttonOK
            // 
            this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.buttonOK.Location = new System.Drawing.Point(20, 338);
            this.buttonOK.Margin = new System.Windows.Forms.Padding(4);
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.Size = new System.Drawing.Size(112, 34);
            this.buttonOK.TabIndex = 3;
            this.buttonOK.Text = "确定";
            this.buttonOK.UseVisualStyleBackColor = true;
            // 
            // buttonCancel
            // 
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.Location = new System.Drawing.Point(166, 338);
            this.buttonCancel.Margin = new System.Windows.Forms.Padding(4);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(112, 34);
            this.buttonCancel.TabIndex = 4;
            this.buttonCancel.Text = "取消";
            this.buttonCancel.UseVisualStyleBackColor = true;
            // 
            // dataGridViewThickness
            // 
            this.dataGridViewThickness.AllowUserToAddRows = false;
            this.dataGridViewThickness.AllowUserToDeleteRows = false;
            this.dataGridViewThickness.BackgroundColor = System.Drawing.SystemColors.Window;
            this.dataGridViewThickness.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.dataGridViewThickness.ClipboardCopyMode =
                System.Windows.Forms.DataGridViewClipboardCopyMode.EnableWithoutHeaderText;
            this.dataGridViewThickness.ColumnHeadersHeightSizeMode =
                System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridViewThickness.Columns.AddRange(
                new System.Windows.Forms.DataGridViewColumn[] {
            this.dataGridViewTextBoxColumn1,
            this.dataGridViewTextBoxColumn2});
            this.dataGridViewThickness.Location = new System.Drawing.Point(20, 72);
            this.dataGridViewThickness.Margin = new System.Windows.Forms.Padding(4);
            this.dataGridViewThickness.MultiSelect = false;
            this.dataGridViewThickness.Name = "dataGridViewThickness";
            this.dataGridViewThickness.RowHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.Single;
            this.dataGridViewThickness.RowHeadersVisible = false;
            this.dataGridViewThickness.RowTemplate.Height = 18;
            this.dataGridViewThickness.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.CellSelect;
            this.dataGridViewThickness.Size = new System.Drawing.Size(260, 252);
            this.dataGridViewThickness.TabIndex = 30;
            this.dataGridViewThickness.EditingControlShowing
                += new System.Windows.Forms.DataGridViewEditingControlShowingEventHandler(this.ThicknessEditValue);
            // 
            // dataGridViewTextBoxColumn1
            // 
            this.dataGridViewTextBoxColumn1.HeaderText = "参数名，如核心边界";
            this.dataGridViewTextBoxColumn1.MaxInputLength = 100;
            this.dataGridViewTextBoxColumn1.Name = "dataGridViewTextBoxColumn1";
            this.dataGridViewTextBoxColumn1.ReadOnly = true;
            this.dataGridViewTextBoxColumn1.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.dataGridViewTextBoxColumn1.ToolTipText = "参数名，如核心边界";
            // 
            // dataGridViewTextBoxColumn2
            // 
            this.dataGridViewTextBoxColumn2.HeaderText = "参数值";
            this.dataGridViewTextBoxColumn2.MaxInputLength = 100;
            this.dataGridViewTextBoxColumn2.Name = "dataGridViewTextBoxColumn2";
            this.dataGridViewTextBoxColumn2.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.dataGridViewTextBoxColumn2.ToolTipText = "参数值";
            this.dataGridViewTextBoxColumn2.Width = 70;
            // 
            // textBoxTypeName
            // 
            this.textBoxTypeName.Location = new System.Drawing.Point(129, 18);
            this.textBoxTypeName.Margin = new System.Windows.Forms.Padding(4);
            this.textBoxTypeName.Name = "textBoxTypeName";
            this.textBoxTypeName.Size = new System.Drawing.Size(148, 28);
            this.textBoxTypeName.TabIndex = 31;
            // 
            // labelTypeName
            // 
            this.labelTypeName.AutoSize = true;
            this.labelTypeName.Location = new System.Drawing.Point(20, 22);
            this.labelTypeName.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.labelTypeName.Name = "labelTypeName";
            this.labelTypeName.Size = new System.Drawing.Size(98, 18);
            this.labelTypeName.TabIndex = 32;
            this.labelTypeName.Text = "墙厚度名称：";
            // 
            // EditWallThicknessForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(9F, 18F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.buttonCancel;
            this.ClientSize = new System.Drawing.Size(298, 386);
            this.Controls.Add(this.labelTypeName);
            this.Controls.Add(this.textBoxTypeName);
            this.Controls.Add(this.dataGridViewThickness);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.buttonOK);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Margin = new System.Windows.Forms.Padding(4);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "EditWallThicknessForm";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "设置墙类型";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.formClosingHandler);
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewThickness)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion

        #region 控件
        private IContainer components = null;
        private Button buttonOK;
        private Button buttonCancel;
        private DataGridView dataGridViewThickness;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn1;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn2;
        private TextBox textBoxTypeName;
        private Label labelTypeName;
        #endregion
    }
}
