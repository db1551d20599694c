/*
 * Shows a dialog that gathers settings for building walls from picked curves: wall kind, wall
 * type, level, location-line offset and height, plus a checked list of line graphics styles. The
 * constructor fills the styles list and the wall-type and level lists, then restores the previous
 * session's choices from a text file in the temp folder. `DataToFile` writes that file back when
 * the form closes. While the dialog is open, pressing pick or changing the style selection sets
 * the `SendESC` and `PickBotton` flags, gives focus to the Revit main window and synthesizes an
 * Escape keystroke. `PickBotton` tells the two cases apart. `GetWallData` converts the accepted
 * millimetre text into feet and resolves the type and level against the active document.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Forms;

using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Events;
using Autodesk.Revit.UI.Selection;

using Application = Autodesk.Revit.ApplicationServices.Application;
using Exception = System.Exception;
using Form = System.Windows.Forms.Form;
using ComboBox = System.Windows.Forms.ComboBox;
using TextBox = System.Windows.Forms.TextBox;
using WelviVio.Controls;
using WelviVio.LIB;
using WelviVio.LIB.HYControls;

using HYArchMethodLibrary.Utils;


using WallCreateAndEdit.WallModule;

using WallCreateAndEdit.Assist;


namespace WallCreateAndEdit.WallModule
{ 
    /// <summary>
    /// 拾取线生成墙对话框
    /// </summary>
    public class DlgCurvesToWall : Form
    {
        #region 成员
        /// <summary>
        /// Every document lookup in this dialog goes through the active UI document of this command
        /// data.
        /// </summary>
        public ExternalCommandData m_Revit;                          // Revit数据

        /// <summary>
        /// Kept index-for-index with `listBoxLayerStyle.Items`. `LayerStyleName` and
        /// `SetLayerStyle` translate between the two by position, so both must always be appended
        /// together.
        /// </summary>
        private List<string> m_listLayerStyle = new List<string>();  // 墙图层列表
        /// <summary>
        /// Filled per wall kind by `InitControls`. `InitComboboxTypeSelect` copies one of them into
        /// `cbxWallType` by mode index 0, 1 or 2, and `btnNewWallType_Click` appends new types so
        /// later refills keep them.
        /// </summary>
        private List<WallType> mListTypeBasic = null;                // 基本墙类型列表
        private List<WallType> mListTypeStacked = null;              // 层叠墙类型列表
        private List<WallType> mListTypeCurtainWall = null;          // 幕墙类型列表

        /// <summary>
        /// Last accepted offset text in mm. The TextChanged validators revert the textbox to it on
        /// bad input, and `GetWallData` and `DataToFile` read this field rather than the textbox.
        /// Both start values are overwritten by `InitControls`.
        /// </summary>
        private string preWallOffset = "200";                        // 原先的偏移值
        private string m_preWallHeight = "3000";                        // 原先的墙高
        /// <summary>
        /// Stays false for the whole constructor, so `listBoxLayerStyle_SelectedIndexChanged` does
        /// nothing while the lists are filled and restored.
        /// </summary>
        private bool initialized = false;                            // 初始化完成
        /// <summary>
        /// Set true by both pick and a style-selection change. It is settable from outside so the
        /// flag can be cleared after being handled.
        /// </summary>
        private bool sendESC = false;                                // 是否发送ESC消息
        /// <summary>
        /// True after the pick button and false after a style-selection change. It is read-only
        /// from outside.
        /// </summary>
        private bool pickBotton = false;                             // 按键状态
        /// <summary>
        /// One-shot flag. It lets a programmatic selection made by `SetLayerStyle` pass without
        /// triggering the focus-and-Escape sequence.
        /// </summary>
        private bool skipSelectionChange = false;                    // 忽略下一次列表选择改变

        private System.ComponentModel.IContainer components = null;
        private HYGroupBoxBlackSide groupBoxWall;
        private Label lbLevel;
        private Label lbWallType;
        private Label lbMode;
        private ComboBox cbxMode;
        private HYComboBox cbxWallType;
        private ComboBox combBoxLevel;
        private Button btnNewWallType;
        private Label lbWallThickOffset;
        private Label lbOffsetUnit;
        private TextBox txbWallThickOffset;
        private Label lbOffset;
        private HYGroupBoxBlackSide groupBoxLayer;
        private Button btnPick;
        private CheckedListBox listBoxLayerStyle;
        public CheckBox cbxBreak;
        private Label lbHeightUnit;
        private TextBox txbWallHeight;
        private Label lbWallHeight;

        /// <summary>
        /// 是否发送ESC消息
        /// </summary>
        public bool SendESC {
            get{ return sendESC; }
            set{ sendESC = value; }
        }

        /// <summary>
        /// 查看按键状态
        /// </summary>
        public bool PickBotton {
            get{ return pickBotton; }
        }

        /// <summary>
        /// Used only to send WM_SETFOCUS (7) to the window handle held by `CmdWallCreateByCurves`.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "SendMessageA")]
        public static extern int SendMessage(
            IntPtr hwnd,    // handle to destination window
            int wMsg,       // message
            IntPtr wParam,  // first message parameter
            IntPtr lParam   // second message parameter
        );

        /// <summary>
        /// Injects keystrokes into system input, so they reach whichever window has focus at that
        /// moment.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "keybd_event")]
        public static extern void keybd_event(
            byte bVk, byte bScan, int dwFlags, int dwExtraInfo);
        #endregion

        #region 构造函数
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="cmdData">Revit数据</param>
        public DlgCurvesToWall(ExternalCommandData cmdData)
        {
            // Order matters: controls must exist before they are filled, and `LoadPosition` runs
            // last so saved selections find their items already present.
            m_Revit = cmdData;

            initialized = false;

            InitializeComponent();

            InitLayerStyle();                // 初始化图层风格列表

            InitControls();                  // 控件初始化

            LoadPosition();                  // 载入窗口位置信息

            initialized = true;    
        }

        /// <summary>
        /// 控件初始化
        /// </summary>
        public void InitControls()
        {
            // Selecting mode index 0 below fires `cbxMode_SelectedIndexChanged`, which fills
            // `cbxWallType` with basic types and selects one. That in turn fires
            // `cbxWallType_SelectedIndexChanged`.
            Document doc = m_Revit.Application.ActiveUIDocument.Document;

            mListTypeBasic = new List<WallType>();
            mListTypeCurtainWall = new List<WallType>();
            mListTypeStacked = new List<WallType>();

            // 筛选不同类型的墙体图层
            foreach ( WallType wt in Common.GetWallTypes(doc) ) {
                if (wt.Kind == WallKind.Basic)                             // 基本墙类型
                    mListTypeBasic.Add(wt);
                else if (wt.Kind == WallKind.Curtain)                     // 幕墙类型
                    mListTypeCurtainWall.Add(wt);
                else if (wt.Kind == WallKind.Stacked)                      // 层叠墙类型
                    mListTypeStacked.Add(wt);
            }

            // 墙标高列表
            combBoxLevel.Items.Add("默认");

            // 添加高于当前视图标高的标高
            Level curLevel = AssistFunc.GetCurrentViewLevel(doc);
            // With a current view level, only levels strictly higher are listed. For example, with
            // the view on the level at 0 and levels at 0, 3000 and 6000, only the latter two are
            // added. Without a current level, every level is listed. "默认" is always item 0.
            foreach ( Level l in Common.GetSortLevels(doc, Double.MinValue, Double.MaxValue ) ) {
                if (curLevel != null) {
                    if (curLevel.Elevation < l.Elevation) {
                        combBoxLevel.Items.Add( l.Name );
                    }
                }
                else {
                    combBoxLevel.Items.Add( l.Name );
                }
            }

            cbxMode.SelectedIndex = 0;  // 选择基墙
            if (combBoxLevel.Items.Count > 0) {
                combBoxLevel.SelectedIndex = 0;  // 选择默认
            }

            // Assigning the text fires the matching TextChanged validator, which accepts the value
            // and stores it back into the field.
            preWallOffset = "0";  // 墙体定位线的偏移
            txbWallThickOffset.Text = preWallOffset;

            m_preWallHeight = "3000";  // 墙高
            txbWallHeight.Text = m_preWallHeight;

            return;
        }

        /// <summary>
        /// 获取对话框的墙数据
        /// </summary>
        public void GetWallData( ref WallData data )
        {
            // Reads the stored fields, not the textboxes, so only values that passed validation
            // are returned.
            Document doc = m_Revit.Application.ActiveUIDocument.Document;

            // 墙类型
            data.OutType = AssistFunc.GetWallTypeByName(doc, cbxWallType.SelectedItem?.ToString());

            // 墙偏移
            data.OutOffset = AssistFunc.mmToFeet( (int)Convert.ToDouble( preWallOffset ) );  // 偏移值

            // 墙高
            if ( txbWallHeight.Enabled ) {
                // Height is sent only while the height box is enabled, that is, while the level is
                // "默认". For example, "3000" becomes 3000 mm converted to feet. A chosen level
                // gives 0.0 instead.
                data.OutWallHeight = AssistFunc.mmToFeet( (int)Convert.ToDouble(m_preWallHeight) );  // 墙高
            }
            else {
                data.OutWallHeight = 0.0;
            }

            // 墙标高
            Level l = AssistFunc.GetLevelByName(doc, combBoxLevel.SelectedItem.ToString());
            // When no level is found for the selected name, as for the "默认" entry if no level
            // bears that name, the id is `InvalidElementId`.
            if ( l != null ) data.IdOutLevel = l.Id;
            else data.IdOutLevel = ElementId.InvalidElementId;  // 默认选择
        }
        #endregion

        /// <summary>
        /// 图层风格列表
        /// </summary>
        /// <returns></returns>
        public List<string> LayerStyleName()
        {
            // Returns the names of checked items in list order, mapped through `m_listLayerStyle`.
            // It returns an empty list when nothing is checked.
            List<string> items = new List<string>();

            for ( int i = 0; i < listBoxLayerStyle.Items.Count; ++i ) {
                if ( listBoxLayerStyle.GetItemChecked(i) )
                    items.Add( m_listLayerStyle[i] );
            }
            return items;
        }

        /// <summary>
        /// 设置对话框的列表置为选择
        /// </summary>
        /// <param name="layerStyleName"></param>
        public void SetLayerStyle(string layerStyleName)
        {
            // An unknown name leaves the list untouched. A match is checked and then selected.
            int index = m_listLayerStyle.FindIndex( delegate(string s) { return s.CompareTo(layerStyleName) == 0; } );
            if (index != -1) {
                listBoxLayerStyle.SetItemChecked(index, true);
                // Set before the `SelectedIndex` assignment, because that assignment raises
                // `SelectedIndexChanged`, which consumes the flag and returns early.
                skipSelectionChange = true;
                listBoxLayerStyle.SelectedIndex = index;
            }
        }

        #region 初始化图层风格列表

        /// <summary>
        /// 初始化图层列表风格
        /// </summary>
        private void InitLayerStyle()
        {
            // Only graphics styles under a category whose parent is named "线" or "常规模型" are
            // listed.
            foreach ( Element elem in new FilteredElementCollector(m_Revit.Application.ActiveUIDocument.Document).
                OfClass(typeof(GraphicsStyle))) {
                // Elements that are not graphics styles, or that have no style category or no
                // parent category, are skipped.
                GraphicsStyle gsty = elem as GraphicsStyle;
                if ( gsty != null ) {
                    Category cg = gsty.GraphicsStyleCategory;
                    if ( cg != null ) {
                        // 判断父类是否为线和常规模型
                        Category parCate = cg.Parent;
                        if ( parCate != null) {
                            if ( parCate.Name.CompareTo("线") == 0 || parCate.Name.CompareTo("常规模型") == 0 ) {
                                // Keeps only styles whose name equals their category name. The
                                // `IndexOf` check stops a category name from being listed twice.
                                if ( cg.Name.CompareTo( gsty.Name) == 0 && listBoxLayerStyle.Items.IndexOf( cg.Name ) == -1 ) {
                                    // A positive id marks a user-created subcategory, which is
                                    // always admitted. A non-positive id is a built-in category,
                                    // admitted only when it is one of the listed values.
                                    if ( cg.Id.IntegerValue > 0 ) {
                                        listBoxLayerStyle.Items.Add(cg.Name);
                                        m_listLayerStyle.Add(cg.Name);
                                    }
                                    else {
                                        BuiltInCategory bic = (BuiltInCategory)cg.Id.IntegerValue;
                                        if ( (int)bic == -2000078 ||
                                             (int)bic == -2000288 ||
                                             (int)bic == -2000285 ||
                                             (int)bic == -2000284 ||
                                             (int)bic == -2000287 ||
                                             (int)bic == -2000286 ||
                                             (int)bic == -2000043 ||
                                             (int)bic == -2000044 ||
                                             (int)bic == -2000042 ||
                                             (int)bic == -2009504) {
                                            listBoxLayerStyle.Items.Add(cg.Name);
                                            m_listLayerStyle.Add(cg.Name);
                                        }
                                    }                                    
                                }  // endif ( cg.Name.CompareTo( gsty.Name) == 0 && 
                            }  // endif
                        }  // endif
                    }  // endif
                }  // endif
            }  // endif
        }
        #endregion

        #region 墙类型 初始化 改变选择
        /// <summary>
        /// 不同的墙体类型选中列表
        /// </summary>
        /// <param name="index"></param>
        /// <param name="isSpecial"></param>
        /// <param name="combobox"></param>
        private void InitComboboxTypeSelect(int index, bool isSpecial, ComboBox combobox)
        {
            // An index outside 0–2, such as -1 with no mode selected, leaves the box empty.
            combobox.Items.Clear();

            if ( index == 0 ) {         // 基墙
                foreach ( WallType wt in mListTypeBasic) {
                    AddWallTypeToWallTypeLayer(wt, combobox);
                }
            }
            else if ( index == 1 ) {    // 层叠墙列表
                foreach ( WallType wt in mListTypeStacked ) {
                    AddWallTypeToWallTypeLayer(wt, combobox);
                }
            }
            else if ( index == 2 ) {    // 幕墙列表
                foreach ( WallType wt in mListTypeCurtainWall ) {
                    AddWallTypeToWallTypeLayer(wt, combobox);
                }
            }

            // 默认选中第一项
            if ( combobox.Items.Count > 0 )
                combobox.SelectedIndex = 0;
        }

        /// <summary>
        /// 将墙类型名称加入列表
        /// </summary>
        /// <param name="wType"></param>
        /// <param name="combobox"></param>
        private void AddWallTypeToWallTypeLayer(WallType wType, ComboBox combobox)
        {
            combobox.Items.Add( wType.Name );
        }
        #endregion 

        #region 保存当前对话框的窗口位置

        /// <summary>
        /// 保存窗口位置信息
        /// </summary>
        private void DlgCurvesToWall_FormClosing(object sender, FormClosingEventArgs e)
        {
            // 数据到文件
            DataToFile();

            // After the settings are saved, the same Escape key-down and key-up pair used by pick
            // and style changes is sent to whichever window has focus.
            int VK_ESCAPE = 0x1B;    //This is 27 
            int KEYEVENTF_KEYDOWN = 0x0000;
            int KEYEVENTF_KEYUP = 0x0002;
            keybd_event((byte)VK_ESCAPE, 0, KEYEVENTF_KEYDOWN, 0);       // 按下
            keybd_event((byte)VK_ESCAPE, 0, KEYEVENTF_KEYUP, 0);             // 释放
        }

        /// <summary>
        /// 从文件中获取基墙属性
        /// </summary>
        private bool LoadPosition()
        {
            // Reads eight lines in the order `DataToFile` writes them: mode, type, level, break
            // flag, X, Y, offset, height. With no file, the form is centred and the defaults from
            // `InitControls` remain.
            string filePath = System.IO.Path.GetTempPath() + "基墙拾取记忆文件.txt";
            if ( !System.IO.File.Exists(filePath) ) {
                // 如果不存在，屏幕居中
                StartPosition = FormStartPosition.CenterScreen;
                return true;
            }

            // Manual start position is needed for the Location assigned below to take effect when
            // the form is shown.
            StartPosition = FormStartPosition.Manual;
            // 存在，获取对话框的属性值
            FileStream fs = new FileStream(filePath, FileMode.Open);
            StreamReader sr = new StreamReader(fs);

            sr.BaseStream.Seek(0, SeekOrigin.Begin);

            // 模式
            string line = sr.ReadLine();
            // Mode is restored before type because changing the mode refills `cbxWallType`.
            // Restoring the type first would be wiped out by that refill.
            cbxMode.SelectedItem = line;

            // 墙类型
            line = sr.ReadLine();
            cbxWallType.SelectedItem = line;

            // 墙标高
            line = sr.ReadLine();
            combBoxLevel.SelectedItem = line;

            // 定位线
            line = sr.ReadLine();
            bool isBreak = false;
            // An unparsable or missing line leaves `isBreak` false.
            Boolean.TryParse(line, out isBreak);
            cbxBreak.Checked = isBreak;

            // 数据
            try {
                // `Convert.ToInt32` returns 0 for a null line but throws on non-numeric text,
                // which drops into the catch with default offset and height.
                int x = Convert.ToInt32(sr.ReadLine());
                int y = Convert.ToInt32(sr.ReadLine());
                this.Location = new System.Drawing.Point(x, y);

                // In a file shorter than seven lines, `ReadLine` returns null here, `CompareTo`
                // then throws, and the catch applies the defaults "0" and "3000".
                preWallOffset = sr.ReadLine();
                if ( preWallOffset.CompareTo("") == 0 )
                    preWallOffset = "0";
                txbWallThickOffset.Text = preWallOffset;

                m_preWallHeight = sr.ReadLine();
                if ( m_preWallHeight.CompareTo("") == 0 )
                    m_preWallHeight = "3000";
                txbWallHeight.Text = m_preWallHeight;

                // Runs after the level was restored so the height box matches the saved level
                // choice.
                UIEnable();
            }
            catch ( Exception ex ) {
                preWallOffset = "0";
                txbWallThickOffset.Text = preWallOffset;

                m_preWallHeight = "3000";
                txbWallHeight.Text = m_preWallHeight;

                // 用默认设置
                UIEnable();

                sr.Close();
                fs.Close();
                return true;
            }

            sr.Close();
            fs.Close();

            return true;
        }

        /// <summary>
        /// Height is editable only when the level is "默认". With a named level chosen, the box is
        /// disabled and `GetWallData` returns height 0.0.
        /// </summary>
        private void UIEnable()
        {
            // 墙高度编辑
            if ( combBoxLevel.SelectedItem != null && combBoxLevel.SelectedItem.ToString().CompareTo("默认") == 0 ) {
                txbWallHeight.Enabled = true;
            }
            else {
                txbWallHeight.Enabled = false;
            }
        }

        /// <summary>
        /// 数据到文件
        /// </summary>
        /// <returns></returns>
        private void DataToFile()
        {
            // 保存窗口位置信息
            FileStream fs = new FileStream(
                System.IO.Path.GetTempPath() + "基墙拾取记忆文件.txt", FileMode.Create);
            // `FileMode.Create` truncates any old file. The write order must stay in step with
            // `LoadPosition`.
            StreamWriter sw = new StreamWriter(fs);
            try {
                sw.WriteLine(cbxMode.SelectedItem.ToString());
                // With no type selected, an empty line is written. On reload that name matches no
                // item.
                sw.WriteLine(cbxWallType.SelectedItem?.ToString());
                sw.WriteLine(combBoxLevel.SelectedItem.ToString());
                sw.WriteLine(cbxBreak.Checked.ToString());
                sw.WriteLine(Location.X);
                sw.WriteLine(Location.Y);

                sw.WriteLine(preWallOffset);
                sw.WriteLine(m_preWallHeight);

                // Flushed explicitly, and the finally block closes writer and stream even if a
                // write throws.
                sw.Flush();
            }
            finally {
                sw.Close();
                fs.Close();
            }
        }
        #endregion

        #region 对话框控件消息处理函数
        /// <summary>
        /// 墙类型改变
        /// </summary>
        private void cbxMode_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Each mode change rebuilds the type list from the matching cached list.
            int index = cbxMode.SelectedIndex;
            InitComboboxTypeSelect(index, true, cbxWallType);
        }

        /// <summary>
        /// 鼠标离开对话框
        /// </summary>
        private void DlgCurvesToWall_MouseLeave(object sender, EventArgs e)
        {
            // `MouseLeave` also fires when the cursor moves onto a child control, so focus goes to
            // the Revit window only when the cursor is really outside the client area. Otherwise
            // the dialog keeps focus.
            if ( !this.ClientRectangle.Contains(this.PointToClient(System.Windows.Forms.Cursor.Position)) ) {
                int WM_SETFOCUS = 7;
                SendMessage(CmdWallCreateByCurves._hWndRevit.Handle, WM_SETFOCUS, IntPtr.Zero, IntPtr.Zero);
                return;
            }
            this.Focus();
        }

        /// <summary>
        /// 墙类型改变
        /// </summary>
        private void cbxWallType_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Type width in feet is converted to mm for the label. For example, a 200 mm type
            // shows "墙体偏移量(200/2mm)".
            double width = AssistFunc.feetToMM(AssistFunc.GetWallTypeByName(m_Revit.Application.ActiveUIDocument.Document,
                cbxWallType.SelectedItem.ToString()).Width);

            lbWallThickOffset.Text = "墙体偏移量("+width.ToString()+"/2mm)";

            // Changing the type resets the offset to 0, which every width takes; an old offset may
            // be outside the new type's range.
            txbWallThickOffset.Text = "0";  // 初始偏移值
        }

        /// <summary>
        /// 自定义墙图层
        /// </summary>
        private void btnNewWallType_Click(object sender, EventArgs e)
        {
            // `NewWallType` runs inside a transaction. When it reports failure, the transaction is
            // rolled back and the lists stay unchanged.
            Document doc = m_Revit.Application.ActiveUIDocument.Document;
            WallType selectedType = AssistFunc.GetWallTypeByName(doc, cbxWallType.SelectedItem.ToString());

            WallThicknessEditer editer = new WallThicknessEditer(m_Revit);

            Transaction transaction = new Transaction(doc);
            transaction.Start("创建新墙类型 - 基墙");

            WallType newWallType = null; ;                       // 新建的墙类型
            string newName = "";
            if (!editer.NewWallType(selectedType, ref newWallType, ref newName) ) {
                transaction.RollBack();
                return;
            }
            transaction.Commit();

            // The new type joins the cache for the current mode so a later mode switch does not
            // lose it.
            int sel = cbxMode.SelectedIndex;
            if ( 0 == sel )			// 基墙
                mListTypeBasic.Add(newWallType);                      // 加入到现有墙表
            else if ( 1 == sel )		// 层叠墙列表
                mListTypeStacked.Add(newWallType);
            else if ( 2 == sel )		// 幕墙列表
                mListTypeCurtainWall.Add(newWallType);
            
            // Because the box is sorted, the name lands alphabetically. Setting Text then selects
            // it, which fires `cbxWallType_SelectedIndexChanged` and resets the offset to 0.
            cbxWallType.Items.Add(newWallType.Name);                 // 加入到现有墙类型

            // 设置默认为编辑墙体
            cbxWallType.Text = newWallType.Name;
        }


        /// <summary>
        /// 输入的墙偏移量
        /// </summary>
        private void txbWallOffset_TextChanged(object sender, EventArgs e)
        {
            // With no type found, the width falls back to 0, so only an offset of 0 passes the
            // check.
            double width = AssistFunc.feetToMM(AssistFunc.GetWallTypeByName(m_Revit.Application.ActiveUIDocument.Document,
                cbxWallType.SelectedItem?.ToString())?.Width ?? 0.0);

            try {
                // A lone "-" is let through as a partial entry while typing a negative number.
                // Returning here leaves `preWallOffset` at the last good value.
                if ( txbWallThickOffset.Text.CompareTo("-") == 0 ) return;

                // The absolute offset must not exceed half the width. For example, a 240 mm type
                // allows -120 to 120, and "130" is rejected and reverted. `int.Parse` also rejects
                // "12.5" and empty text.
                if ( !HYArchMethodLibrary.Utils.Geometry.Lessthan_Or_Equal( System.Math.Abs( (double)int.Parse(txbWallThickOffset.Text)), width / 2 ) ) {
                    HYMessageBox.Show("墙体偏移值必须小于等于墙体厚度的一半!");
                    txbWallThickOffset.Text = preWallOffset;
                    return;
                }
            }
            catch ( System.Exception fe ) when ( fe is System.FormatException || fe is System.OverflowException ) {
                HYMessageBox.Show("偏移量格式不对,偏移量为整数!");
                txbWallThickOffset.Text = preWallOffset;            
            }   

            // Reached after a catch too, in which case the text was reverted and the same old
            // value is stored again.
            preWallOffset = txbWallThickOffset.Text;    
        }

        /// <summary>
        /// 确定
        /// </summary>
        private void btnPick_Click(object sender, EventArgs e)
        {
            // 按下确定
            sendESC = true;
            // Both flags are set before the keystroke so they are already current when the Escape
            // arrives.
            pickBotton = true;

            // Focus is moved to the Revit window first so the synthesized Escape is delivered
            // there rather than to this dialog.
            int WM_SETFOCUS = 7;
            SendMessage(CmdWallCreateByCurves._hWndRevit.Handle, WM_SETFOCUS, IntPtr.Zero, IntPtr.Zero);

            int VK_ESCAPE = 0x1B;    //This is 27 
            int KEYEVENTF_KEYDOWN = 0x0000;
            int KEYEVENTF_KEYUP = 0x0002;
            keybd_event((byte)VK_ESCAPE, 0, KEYEVENTF_KEYDOWN, 0);       // 按下
            keybd_event((byte)VK_ESCAPE, 0, KEYEVENTF_KEYUP, 0);             // 释放
        }

        /// <summary>
        /// 列表项选择改变
        /// </summary>
        private void listBoxLayerStyle_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Ignores the selection changes raised while the constructor fills and restores the
            // list.
            if ( !initialized ) return;

            // 重新获取……重新拾取
            if ( skipSelectionChange ) {
                skipSelectionChange = false;
                return;
            }

            // Same sequence as pick, but `pickBotton` is false, which marks a style-list change
            // rather than a confirm.
            sendESC = true;
            pickBotton = false;

            int WM_SETFOCUS = 7;
            SendMessage(CmdWallCreateByCurves._hWndRevit.Handle, WM_SETFOCUS, IntPtr.Zero, IntPtr.Zero);

            int VK_ESCAPE = 0x1B;    //This is 27 
            int KEYEVENTF_KEYDOWN = 0x0000;
            int KEYEVENTF_KEYUP = 0x0002;
            keybd_event((byte)VK_ESCAPE, 0, KEYEVENTF_KEYDOWN, 0);       // 按下
            keybd_event((byte)VK_ESCAPE, 0, KEYEVENTF_KEYUP, 0);             // 释放
        }      
        
        /// <summary>
        /// 墙图层中的鼠标操作
        /// </summary>
        private void listBoxLayerStyle_MouseClick(object sender, MouseEventArgs e)
        {
            // Clicking blank space below the items clears the selection. That raises
            // `SelectedIndexChanged` and so also runs the Escape sequence.
            if (listBoxLayerStyle.SelectedItem != null) {
                if (((ListBox)sender).IndexFromPoint(e.X, e.Y) == -1) {
                    listBoxLayerStyle.ClearSelected();
                }
            }
        }

        /// <summary>
        /// 墙图层中鼠标操作
        /// </summary>
        private void listBoxLayerStyle_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            // Same blank-space handling as a single click, applied to double clicks.
            if (listBoxLayerStyle.SelectedItem != null) {
                if (((ListBox)sender).IndexFromPoint(e.X, e.Y) == -1) {
                    listBoxLayerStyle.ClearSelected();
                }
            }
        }

        /// <summary>
        /// 加载事件
        /// </summary>
        private void DlgCurvesToWall_Load(object sender, EventArgs e)
        {
            // Replaces the designer icon each time the form loads.
            Icon = WelviVio.LIB.Resource.WelviVioIcon;  // 图标
        }

        /// <summary>
        /// 墙高
        /// </summary>
        private void txbWallHeight_TextChanged(object sender, EventArgs e)
        {
            try {
                // Any height that is not a positive integer is rejected, for example "0", "-5", ""
                // or "abc", and the box reverts to the last accepted height.
                if ( HYArchMethodLibrary.Utils.Geometry.Lessthan_Or_Equal( int.Parse(txbWallHeight.Text), 0 ) ) {
                    HYMessageBox.Show("墙高应大于0");
                    txbWallHeight.Text = m_preWallHeight;
                    return;
                }
            }
            catch ( System.Exception fe ) when ( fe is System.FormatException || fe is System.OverflowException ) {
                HYMessageBox.Show("墙高应大于0");
                txbWallHeight.Text = m_preWallHeight;
            }

            m_preWallHeight = txbWallHeight.Text;
        }

        /// <summary>
        /// 墙标高
        /// </summary>
        private void combBoxLevel_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The level choice decides whether height is editable.
            UIEnable();
        }
        #endregion

        #region 窗体设计器生成的代码
        /// <summary>
        /// 释放资源
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // `components` is null unless the designer created container-managed components.
            if (disposing && components != null) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// 初始化控件
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DlgCurvesToWall));
            this.groupBoxWall = new HYGroupBoxBlackSide();
            this.lbHeightUnit = new Label();
            this.txbWallHeight = new TextBox();
            this.lbWallHeight = new Label();
            this.btnNewWallType = new Button();
            this.lbWallThickOffset = new Label();
            this.lbOffsetUnit = new Label();
            this.txbWallThickOffset = new TextBox();
            this.lbOffset = new Label();
            this.lbLevel = new Label();
            this.lbWallType = new Label();
            this.lbMode = new Label();
            this.cbxMode = new ComboBox();
            this.cbxWallType = new HYComboBox();
            this.combBoxLevel = new ComboBox();
            this.groupBoxLayer = new HYGroupBoxBlackSide();
            this.listBoxLayerStyle = new CheckedListBox();
            this.btnPick = new Button();
            this.cbxBreak = new CheckBox();
            this.groupBoxWall.SuspendLayout();
            this.groupBoxLayer.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBoxWall
            // 
            this.groupBoxWall.Controls.Add(this.lbHeightUnit);
            this.groupBoxWall.Controls.Add(this.txbWallHeight);
            this.groupBoxWall.Controls.Add(this.lbWallHeight);
            this.groupBoxWall.Controls.Add(this.btnNewWallType);
            this.groupBoxWall.Controls.Add(this.lbWallThickOffset);
            this.groupBoxWall.Controls.Add(this.lbOffsetUnit);
            this.groupBoxWall.Controls.Add(this.txbWallThickOffset);
            this.groupBoxWall.Controls.Add(this.lbOffset);
            this.groupBoxWall.Controls.Add(this.lbLevel);
            this.groupBoxWall.Controls.Add(this.lbWallType);
            this.groupBoxWall.Controls.Add(this.lbMode);
            this.groupBoxWall.Controls.Add(this.cbxMode);
            this.groupBoxWall.Controls.Add(this.cbxWallType);
            this.groupBoxWall.Controls.Add(this.combBoxLevel);
            this.groupBoxWall.Location = new System.Drawing.Point(8, 3);
            this.groupBoxWall.Name = "groupBoxWall";
            this.groupBoxWall.Size = new System.Drawing.Size(233, 150);
            this.groupBoxWall.TabIndex = 4;
            this.groupBoxWall.TabStop = false;
            this.groupBoxWall.Text = "";
            // 
            // lbHeightUnit
            // 
            this.lbHeightUnit.AutoSize = true;
            this.lbHeightUnit.Location = new System.Drawing.Point(128, 125);
            this.lbHeightUnit.Name = "lbHeightUnit";
            this.lbHeightUnit.Size = new System.Drawing.Size(17, 12);
            this.lbHeightUnit.TabIndex = 20;
            this.lbHeightUnit.Text = "";
            // 
            // txbWallHeight
            // 
            this.txbWallHeight.ImeMode = ImeMode.Disable;
            this.txbWallHeight.Location = new System.Drawing.Point(61, 122);
            this.txbWallHeight.Name = "txbWallHeight";
            this.txbWallHeight.Size = new System.Drawing.Size(62, 21);
            this.txbWallHeight.TabIndex = 19;
            this.txbWallHeight.TextChanged += new System.EventHandler(this.txbWallHeight_TextChanged);
            // 
            // lbWallHeight
            // 
            this.lbWallHeight.AutoSize = true;
            this.lbWallHeight.Location = new System.Drawing.Point(18, 126);
            this.lbWallHeight.Name = "lbWallHeight";
            this.lbWallHeight.Size = new System.Drawing.Size(41, 12);
            this.lbWallHeight.TabIndex = 18;
            this.lbWallHeight.Text = "";
            // 
            // btnNewWallType
            // 
            this.btnNewWallType.Location = new System.Drawing.Point(189, 44);
            this.btnNewWallType.Name = "btnNewWallType";
            this.btnNewWallType.Size = new System.Drawing.Size(38, 22);
            this.btnNewWallType.TabIndex = 14;
            this.btnNewWallType.Text = "";
            this.btnNewWallType.UseVisualStyleBackColor = true;
            this.btnNewWallType.Click += new System.EventHandler(this.btnNewWallType_Click);
            // 
            // lbWallThickOffset
            // 
            this.lbWallThickOffset.AutoSize = true;
            this.lbWallThickOffset.Location = new System.Drawing.Point(128, 100);
            this.lbWallThickOffset.Name = "lbWallThickOffset";
            this.lbWallThickOffset.Size = new System.Drawing.Size(29, 12);
            this.lbWallThickOffset.TabIndex = 12;
            this.lbWallThickOffset.Text = "";
            // 
            // lbOffsetUnit
            // 
            this.lbOffsetUnit.AutoSize = true;
            this.lbOffsetUnit.Location = new System.Drawing.Point(99, 100);
            this.lbOffsetUnit.Name = "lbOffsetUnit";
            this.lbOffsetUnit.Size = new System.Drawing.Size(17, 12);
            this.lbOffsetUnit.TabIndex = 11;
            this.lbOffsetUnit.Text = "";
            // 
            // txbWallThickOffset
            // 
            this.txbWallThickOffset.ImeMode = ImeMode.Disable;
            this.txbWallThickOffset.Location = new System.Drawing.Point(61, 97);
            this.txbWallThickOffset.Name = "txbWallThickOffset";
            this.txbWallThickOffset.Size = new System.Drawing.Size(34, 21);
            this.txbWallThickOffset.TabIndex = 10;
            this.txbWallThickOffset.TextChanged += new System.EventHandler(this.txbWallOffset_TextChanged);
            // 
            // lbOffset
            // 
            this.lbOffset.AutoSize = true;
            this.lbOffset.Location = new System.Drawing.Point(18, 100);
            this.lbOffset.Name = "lbOffset";
            this.lbOffset.Size = new System.Drawing.Size(41, 12);
            this.lbOffset.TabIndex = 9;
            this.lbOffset.Text = "";
            // 
            // lbLevel
            // 
            this.lbLevel.AutoSize = true;
            this.lbLevel.Location = new System.Drawing.Point(6, 74);
            this.lbLevel.Name = "lbLevel";
            this.lbLevel.Size = new System.Drawing.Size(53, 12);
            this.lbLevel.TabIndex = 6;
            this.lbLevel.Text = "";
            // 
            // lbWallType
            // 
            this.lbWallType.AutoSize = true;
            this.lbWallType.Location = new System.Drawing.Point(6, 48);
            this.lbWallType.Name = "lbWallType";
            this.lbWallType.Size = new System.Drawing.Size(53, 12);
            this.lbWallType.TabIndex = 7;
            this.lbWallType.Text = "";
            // 
            // lbMode
            // 
            this.lbMode.AutoSize = true;
            this.lbMode.Location = new System.Drawing.Point(18, 22);
            this.lbMode.Name = "lbMode";
            this.lbMode.Size = new System.Drawing.Size(41, 12);
            this.lbMode.TabIndex = 8;
            this.lbMode.Text = "";
            // 
            // cbxMode
            // 
            this.cbxMode.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cbxMode.FormattingEnabled = true;
            this.cbxMode.Items.AddRange(new object[] {
            "",
            "",
            ""});
            this.cbxMode.Location = new System.Drawing.Point(61, 19);
            this.cbxMode.Name = "cbxMode";
            this.cbxMode.Size = new System.Drawing.Size(165, 20);
            this.cbxMode.TabIndex = 4;
            this.cbxMode.SelectedIndexChanged += new System.EventHandler(this.cbxMode_SelectedIndexChanged);
            // 
            // cbxWallType
            // 
            this.cbxWallType.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cbxWallType.FormattingEnabled = true;
            this.cbxWallType.Location = new System.Drawing.Point(61, 45);
            this.cbxWallType.Name = "cbxWallType";
            this.cbxWallType.Size = new System.Drawing.Size(124, 20);
            this.cbxWallType.Sorted = true;
            this.cbxWallType.TabIndex = 3;
            this.cbxWallType.SelectedIndexChanged += new System.EventHandler(this.cbxWallType_SelectedIndexChanged);
            // 
            // combBoxLevel
            // 
            this.combBoxLevel.DropDownStyle = ComboBoxStyle.DropDownList;
            this.combBoxLevel.FormattingEnabled = true;
            this.combBoxLevel.Location = new System.Drawing.Point(61, 71);
            this.combBoxLevel.Name = "combBoxLevel";
            this.combBoxLevel.Size = new System.Drawing.Size(165, 20);
            this.combBoxLevel.TabIndex = 5;
            this.combBoxLevel.SelectedIndexChanged += new System.EventHandler(this.combBoxLevel_SelectedIndexChanged);
            // 
            // groupBoxLayer
            // 
            this.groupBoxLayer.Controls.Add(this.listBoxLayerStyle);
            this.groupBoxLayer.Controls.Add(this.btnPick);
            this.groupBoxLayer.Location = new System.Drawing.Point(8, 157);
            this.groupBoxLayer.Name = "groupBoxLayer";
            this.groupBoxLayer.Size = new System.Drawing.Size(233, 197);
            this.groupBoxLayer.TabIndex = 8;
            this.groupBoxLayer.TabStop = false;
            this.groupBoxLayer.Text = "";
            // 
            // listBoxLayerStyle
            // 
            this.listBoxLayerStyle.CheckOnClick = true;
            this.listBoxLayerStyle.FormattingEnabled = true;
            this.listBoxLayerStyle.Location = new System.Drawing.Point(13, 20);
            this.listBoxLayerStyle.Name = "listBoxLayerStyle";
            this.listBoxLayerStyle.Size = new System.Drawing.Size(172, 164);
            this.listBoxLayerStyle.TabIndex = 9;
            this.listBoxLayerStyle.MouseClick += new MouseEventHandler(this.listBoxLayerStyle_MouseClick);
            this.listBoxLayerStyle.SelectedIndexChanged += new System.EventHandler(this.listBoxLayerStyle_SelectedIndexChanged);
            this.listBoxLayerStyle.MouseDoubleClick += new MouseEventHandler(this.listBoxLayerStyle_MouseDoubleClick);
            // 
            // btnPick
            // 
            this.btnPick.DialogResult = DialogResult.OK;
            this.btnPick.Location = new System.Drawing.Point(189, 20);
            this.btnPick.Name = "btnPick";
            this.btnPick.Size = new System.Drawing.Size(38, 23);
            this.btnPick.TabIndex = 1;
            this.btnPick.Text = "";
            this.btnPick.UseVisualStyleBackColor = true;
            this.btnPick.Click += new System.EventHandler(this.btnPick_Click);
            // 
            // cbxBreak
            // 
            this.cbxBreak.AutoSize = true;
            this.cbxBreak.Location = new System.Drawing.Point(8, 359);
            this.cbxBreak.Name = "cbxBreak";
            this.cbxBreak.Size = new System.Drawing.Size(72, 16);
            this.cbxBreak.TabIndex = 9;
            this.cbxBreak.Text = "";
            this.cbxBreak.UseVisualStyleBackColor = true;
            // 
            // DlgCurvesToWall
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(248, 379);
            this.Controls.Add(this.cbxBreak);
            this.Controls.Add(this.groupBoxLayer);
            this.Controls.Add(this.groupBoxWall);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DlgCurvesToWall";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "";
            this.FormClosing += new FormClosingEventHandler(this.DlgCurvesToWall_FormClosing);
            this.Load += new System.EventHandler(this.DlgCurvesToWall_Load);
            this.MouseLeave += new System.EventHandler(this.DlgCurvesToWall_MouseLeave);
            this.groupBoxWall.ResumeLayout(false);
            this.groupBoxWall.PerformLayout();
            this.groupBoxLayer.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
    }
}
