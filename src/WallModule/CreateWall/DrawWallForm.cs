/*
 * Runs a Revit wall-drawing dialog with two tabs. The first tab collects free wall settings: core
 * width, insulation widths and materials, purpose, fill, location line, height and offset. The
 * second tab picks an existing wall type from a tree built from the document. Each tab has a
 * Previewer that draws a schematic rectangle held in m_lstLeftOutline or m_lstRightOutline; value
 * handlers rescale it, and DefWndProc turns it into outline, location and insulation curves. Load
 * restores controls from ControlInfoManager and then the XML config, FormClosed writes both back
 * and sends Escape to Revit, and the caller reads the choices through GetUseData.
 */
using Autodesk.Revit.DB;
using WelviVio.Controls;
using WelviVio.LIB;
using HYArchMethodLibrary.Utils;
using HYArchMethodLibrary.Utils.SelectMaterial;
using HYRevitCode.FormUtility;
using HYTools.PublicPreViewer;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Xml;

namespace WallCreateAndEdit.WallModule.CreateWall
{
    public class DrawWallForm : System.Windows.Forms.Form
    {
        public bool m_isExist;

        /// <summary>
        /// Set to true by either draw-page material button and never cleared in this class, so once
        /// a picker has been opened it stays true for the rest of the form's life.
        /// </summary>
        public bool m_isChangeMaterial;

        /// <summary>
        /// Source of the wall-type tree. The constructor sets it to the caller's list;
        /// ReloadWallTypes replaces it with every WallType found in the document.
        /// </summary>
        public List<WallType> m_lstWallTypes;

        /// <summary>
        /// Text of the width the left outline was last scaled to. UpdateWallOutline divides the new
        /// width by it, so the starting "300" means the seeded 0.8-unit rectangle stands for a 300
        /// width.
        /// </summary>
        private string m_WallWidthPre;

        /// <summary>
        /// Same role as m_WallWidthPre, but for the wall-type page's outline, so the two previews
        /// scale independently.
        /// </summary>
        private string m_WallWidthPreSecond;

        private Document m_OriginalDoc;

        /// <summary>
        /// State shared between handlers: width text, insulation widths and material ids, page
        /// number and wall type id. GetUseData and SaveConfig read it.
        /// </summary>
        private ControlData m_controlData;

        /// <summary>
        /// Null until ReadConfig finds a wall type id node. While it is null, InitWallTypeTree
        /// selects the first basic wall type instead of searching for it.
        /// </summary>
        private ElementId m_WallSelectedTypeId;

        /// <summary>
        /// Location-line choice parsed from cmbLocation on every text change and used by
        /// GetLocationCurve for the draw page.
        /// </summary>
        private LocationCv m_locationCv;

        /// <summary>
        /// Location-line choice for the wall-type page, parsed from cmbLocationSecond.
        /// </summary>
        private LocationCv m_locationCvSecond;

        /// <summary>
        /// False until InitComboBoxes has set every initial selection. This keeps the TextChanged
        /// and MouseLeave handlers from refreshing previews or rebuilding height lists during
        /// setup.
        /// </summary>
        private bool m_selectedIndexChangeable;

        /// <summary>
        /// True while the wall-type tab is shown. It picks which previewer receives curves, which
        /// outline is drawn, and which height combo MouseLeave checks.
        /// </summary>
        private bool m_bIsWallTypePage;

        /// <summary>
        /// Set to true by PressEsc before Escape is sent to Revit, so the caller can tell the
        /// dialog's own close path ran.
        /// </summary>
        public bool m_bIsClickCLose;

        /// <summary>
        /// Backing list for the draw-page height combo. ReadConfig fills it, MouseLeave rewrites
        /// its slots 1..9, and SaveConfig stores it joined with '|'.
        /// </summary>
        private List<string> m_lstWallHeight;

        private List<string> m_lstWallHeightSecond;

        /// <summary>
        /// Draws on tabPageDraw at panelPreviewLeft's bounds; DefWndProc hands it curves while the
        /// draw tab is active.
        /// </summary>
        private Previewer m_leftPreViewer;

        private Previewer m_rightPreViewer;

        /// <summary>
        /// Four preview corners in the order top-left, bottom-left, bottom-right, top-right.
        /// AddKeepWarmCurves and CalcLocationCurve index them by position, so UpdateWallOutline
        /// must rebuild them in this order.
        /// </summary>
        private List<XYZ> m_lstLeftOutline;

        private List<XYZ> m_lstRightOutline;

        /// <summary>
        /// Marks which side's material the next ChangeMaterialType result belongs to. The click
        /// handler sets it and ChangeMaterialType clears it.
        /// </summary>
        private bool m_isLeftMaterialClick;

        private bool m_isRightMaterialClick;

        /// <summary>
        /// Built from this form and m_ComboboxList. It pushes stored control values into the form
        /// on Load and collects them again on close.
        /// </summary>
        private ControlInfoManager m_controlInfo;

        /// <summary>
        /// Every ComboBox that sits directly on a tab page, each paired with false, as collected by
        /// CollectComboBoxes.
        /// </summary>
        private List<KeyValuePair<Control, bool>> m_ComboboxList;

        /// <summary>
        /// Optional wall type name from the constructor. When it is not null, Load switches to the
        /// type page and selects the first tree node whose text matches it.
        /// </summary>
        private string m_wallTypeNameToSelect;

        /// <summary>
        /// Next index of m_lstWallHeight to overwrite with a newly typed height. It cycles 1..9, so
        /// index 0 is kept.
        /// </summary>
        private int m_wallHeightSlot;

        private int m_wallHeightSlotSecond;

        /// <summary>
        /// Config path set by each LoadConfigRoot call; SaveConfig writes back to it.
        /// </summary>
        private string m_strFileName;

        private XmlDocument m_configXml;

        private IContainer components;

        /// <summary>
        /// Used only for its bounds when the left Previewer is created. The constructor hides it
        /// afterwards.
        /// </summary>
        private System.Windows.Forms.Panel panelPreviewLeft;

        private System.Windows.Forms.Panel panelPreviewRight;

        private NumericUpDown numRightKeepWarmWidth;

        private NumericUpDown numWallWidth;

        private NumericUpDown numLeftKeepWarmWidth;

        private Label lblWall;

        private Button btnRightMaterial;

        private Button btnLeftMaterial;

        private Label lblWallOffset;

        private Label lblWallHeight;

        private Label lblLocation;

        private Label lblMaterial;

        private Label lblPurpose;

        private ComboBox cmbLocation;

        private ComboBox cmbMaterial;

        private ComboBox cmbPurpose;

        private ComboBox cmbWallHeight;

        private TextBox txtWallOffset;

        private TextBox txtWallOffsetSecond;

        private ComboBox cmbWallHeightSecond;

        private ComboBox cmbLocationSecond;

        private ComboBox cmbMaterialSecond;

        private ComboBox cmbPurposeSecond;

        private Label lblWallOffsetSecond;

        private Label lblWallHeightSecond;

        private Label lblLocationSecond;

        private Label lblMaterialSecond;

        private Label lblPurposeSecond;

        private NumericUpDown numRightKeepWarmWidthSecond;

        private NumericUpDown numWallWidthSecond;

        private NumericUpDown numLeftKeepWarmWidthSecond;

        private Label lblWallSecond;

        private Button btnRightMaterialSecond;

        private Button btnLeftMaterialSecond;

        /// <summary>
        /// Holds the wall-type tree. The form's client width only reaches it on the type page,
        /// where SwitchPage widens the form by this panel's width.
        /// </summary>
        private System.Windows.Forms.Panel panelWallTypes;

        /// <summary>
        /// Top-level nodes are the three wall-kind groups. Each child node's Name holds the wall
        /// type's integer id and its Text holds the type name.
        /// </summary>
        private TreeView treeWallTypes;

        private TabControl tabWall;

        private TabPage tabPageDraw;

        private TabPage tabPageWallType;

        /// <summary>
        /// Its Bottom sets the form's client height in both page layouts.
        /// </summary>
        private ToolStrip toolStripWallShape;

        /// <summary>
        /// Checked together with btnArcWall as a mutually exclusive pair; GetUseData reads only
        /// btnArcWall.Checked.
        /// </summary>
        private ToolStripButton btnArchWall;

        private ToolStripButton btnArcWall;

        /// <summary>
        /// Win32 SendMessage import; PressEsc uses it to send WM_SETFOCUS to the Revit window.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "SendMessageA")]
        public static extern int SendMessage(IntPtr hwnd, int wMsg, IntPtr wParam, IntPtr lParam);

        /// <summary>
        /// Win32 keybd_event import; PressEsc uses it to synthesize the Escape key press and
        /// release.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "keybd_event")]
        public static extern void keybd_event(byte bVk, byte bScan, int dwFlags, int dwExtraInfo);

        /// <summary>
        /// Order matters: the controls must exist before InitControlData fills them, and
        /// m_ComboboxList must be filled before ControlInfoManager receives it. The previewers are
        /// created last so they take the final panel bounds.
        /// </summary>
        public DrawWallForm(Document inputdoc, List<WallType> inputTypes, string strWallFSType = null)
        {
            m_isExist = true;
            m_lstWallTypes = new List<WallType>();
            m_WallWidthPre = "300";
            m_WallWidthPreSecond = "300";
            m_lstWallHeight = new List<string>();
            m_lstWallHeightSecond = new List<string>();
            m_lstLeftOutline = new List<XYZ>();
            m_lstRightOutline = new List<XYZ>();
            m_ComboboxList = new List<KeyValuePair<Control, bool>>();
            m_wallHeightSlot = 1;
            m_wallHeightSlotSecond = 1;
            m_wallTypeNameToSelect = strWallFSType;
            m_OriginalDoc = inputdoc;
            m_lstWallTypes = inputTypes;
            InitializeComponent();
            InitControlData();
            m_controlInfo = new ControlInfoManager(this, m_ComboboxList);
            // At the designer sizes this is 198+8 = 206 by 382+28+5 = 415, which cuts off
            // panelWallTypes at x = 212, so the tree is hidden on the draw page.
            base.ClientSize = new Size(tabWall.Width + 8, toolStripWallShape.Bottom + 5);
            m_leftPreViewer = new Previewer(tabPageDraw, panelPreviewLeft.Left, panelPreviewLeft.Top, panelPreviewLeft.Width, panelPreviewLeft.Height);
            // The Previewer draws directly on the tab page, so the placeholder panel is hidden to
            // keep it from covering the drawing.
            panelPreviewLeft.Visible = false;
            m_rightPreViewer = new Previewer(tabPageWallType, panelPreviewRight.Left, panelPreviewRight.Top, panelPreviewRight.Width, panelPreviewRight.Height);
            panelPreviewRight.Visible = false;
        }

        private void tabWall_SelectedIndexChanged(object sender, EventArgs e)
        {
            SwitchPage();
        }

        /// <summary>
        /// Keeps the page flag, the stored page number and the form size in step with the selected
        /// tab; SaveConfig later writes the page number.
        /// </summary>
        private void SwitchPage()
        {
            if (tabWall.SelectedIndex == 0)
            {
                m_bIsWallTypePage = false;
                m_controlData.nPageNum = 0;
                // Shrinks back to the draw-page size so the wall-type tree panel falls outside the
                // client area again.
                base.ClientSize = new Size(tabWall.Width + 8, toolStripWallShape.Bottom + 5);
                return;
            }
            if (tabWall.SelectedIndex == 1)
            {
                m_bIsWallTypePage = true;
                m_controlData.nPageNum = 1;
                // On the type page the width and material controls are disabled, so these values
                // are shown but cannot be edited.
                btnLeftMaterialSecond.Enabled = false;
                btnRightMaterialSecond.Enabled = false;
                numLeftKeepWarmWidthSecond.Enabled = false;
                numRightKeepWarmWidthSecond.Enabled = false;
                numWallWidthSecond.Enabled = false;
                numRightKeepWarmWidthSecond.Enabled = false;
                cmbPurposeSecond.Enabled = false;
                cmbMaterialSecond.Enabled = false;
                // Widens the form to include the tree panel: 198+169+18 = 385 at the designer
                // sizes.
                base.ClientSize = new Size(tabWall.Width + panelWallTypes.Width + 18, toolStripWallShape.Bottom + 5);
                // Rebuilds the tree from the document each time the page is entered.
                // InitWallTypeTree then sets a selection, which raises AfterSelect and refreshes
                // the right preview.
                ReloadWallTypes();
            }
        }

        /// <summary>
        /// The side flag must be set before ChangeMaterialType runs, because that method decides by
        /// the flag where the picked material goes.
        /// </summary>
        private void btnLeftMaterial_Click(object sender, EventArgs e)
        {
            m_isLeftMaterialClick = true;
            m_isChangeMaterial = true;
            ChangeMaterialType();
        }

        private void btnRightMaterial_Click(object sender, EventArgs e)
        {
            m_isRightMaterialClick = true;
            m_isChangeMaterial = true;
            ChangeMaterialType();
        }

        /// <summary>
        /// Opens the material picker inside a transaction on the document. A chosen material goes
        /// to whichever side flag is set, and that flag is then cleared. Cancelling resets both
        /// sides to InvalidElementId, not only the clicked one, and clears both flags.
        /// </summary>
        public void ChangeMaterialType()
        {
            // The picker runs inside this transaction. The transaction is committed whether the
            // user picks a material or cancels.
            Transaction transaction = new Transaction(m_OriginalDoc, "MaterialSeleter");
            transaction.Start();
            ElementId materialId = null;
            // The picker starts with no preselected material and returns the choice through
            // materialId.
            if (MaterialSelectManager.MaterialSelect(m_OriginalDoc, ElementId.InvalidElementId, ref materialId))
            {
                if (m_isRightMaterialClick)
                {
                    m_controlData.rightKeepWarmId = materialId;
                    m_isRightMaterialClick = false;
                }
                if (m_isLeftMaterialClick)
                {
                    m_controlData.leftKeepWarmId = materialId;
                    m_isLeftMaterialClick = false;
                }
            }
            else
            {
                m_controlData.rightKeepWarmId = ElementId.InvalidElementId;
                m_controlData.leftKeepWarmId = ElementId.InvalidElementId;
                m_isRightMaterialClick = false;
                m_isLeftMaterialClick = false;
            }
            transaction.Commit();
        }

        /// <summary>
        /// Shows the selected wall type in the right preview. The spinner gets the type's full
        /// width, while the preview rectangle gets the type's core width.
        /// </summary>
        private void treeWallTypes_AfterSelect(object sender, TreeViewEventArgs e)
        {
            double previewWidth = 0.0;
            WallType wallType = null;
            TreeNode selectedNode = treeWallTypes.SelectedNode;
            // Group nodes have an empty Name, so selecting a wall-kind group leaves wallType null
            // and the handler returns without changing anything.
            if (selectedNode != null && selectedNode.Name != "")
            {
                ElementId id = new ElementId(int.Parse(selectedNode.Name));
                wallType = m_OriginalDoc.GetElement(id) as WallType;
            }
            if (wallType == null) return;
            // Stored here so GetUseData and SaveConfig use the type picked last in the tree.
            m_controlData.wallTypeId = wallType.Id;
            switch (wallType.Kind)
            {
                case WallKind.Stacked:
                case WallKind.Curtain:
                    previewWidth = wallType.Width;
                    break;
                // For basic walls only the core layers are summed. For example, finish 20, core
                // 200 and finish 20 give a preview width of 200 while the spinner shows 240.
                case WallKind.Basic:
                    {
                        int firstCoreLayerIndex = wallType.GetCompoundStructure().GetFirstCoreLayerIndex();
                        int lastCoreLayerIndex = wallType.GetCompoundStructure().GetLastCoreLayerIndex();
                        for (int i = firstCoreLayerIndex; i <= lastCoreLayerIndex; i++)
                        {
                            previewWidth += wallType.GetCompoundStructure().GetLayerWidth(i);
                        }
                        break;
                    }
            }
            // Width is in Revit internal units; DataDefine.m_dUnit converts it into the spinner's
            // units before the value is set.
            numWallWidthSecond.Value = decimal.Parse((wallType.Width * DataDefine.m_dUnit).ToString());
            // Other wall kinds leave previewWidth at 0, and UpdateWallOutline returns on 0, so the
            // right outline keeps its previous shape.
            UpdateWallOutline(previewWidth * DataDefine.m_dUnit, isLeft: false);
            m_rightPreViewer.Refresh();
        }

        private void DrawWallForm_Load(object sender, EventArgs e)
        {
            // Seeds a default rectangle from x 3.2 to 4.0 and y 2 to 4, with corners in the order
            // UpdateWallOutline and the curve builders expect.
            if (m_lstLeftOutline.Count == 0)
            {
                m_lstLeftOutline.Add(new XYZ(3.2, 4.0, 0.0));
                m_lstLeftOutline.Add(new XYZ(3.2, 2.0, 0.0));
                m_lstLeftOutline.Add(new XYZ(4.0, 2.0, 0.0));
                m_lstLeftOutline.Add(new XYZ(4.0, 4.0, 0.0));
            }
            if (m_lstRightOutline.Count == 0)
            {
                // The right outline starts with the same corner points as the left one.
                m_lstRightOutline.AddRange(m_lstLeftOutline);
            }
            Icon = Resource.HongYeIcon;
            // Stored control values are applied first; ReadConfig then runs, so config values
            // replace them for the controls it touches.
            m_controlInfo.SetControlInfoToForm();
            btnArchWall.Checked = true;
            // ReadConfig can change the tab, which runs SwitchPage and may reload the tree before
            // the steps below.
            ReadConfig();
            // Scales the right outline from the draw-page width spinner, using
            // m_WallWidthPreSecond as the old width.
            UpdateWallOutline(double.Parse(numWallWidth.Value.ToString()), isLeft: false);
            m_rightPreViewer.Refresh();
            if (m_wallTypeNameToSelect != null)
            {
                // Runs last, so a name passed by the caller overrides any tree selection made
                // during the config read.
                SelectWallType(m_wallTypeNameToSelect);
            }
        }

        private void DrawWallForm_FormClosed(object sender, FormClosedEventArgs e)
        {
            try
            {
                // If the config file cannot be loaded, LoadConfigRoot returns null and SaveConfig
                // fails. The empty catch lets the close go on without writing anything.
                m_controlInfo.GetControlInfoToXml();
                SaveConfig();
            }
            catch (Exception)
            {
            }
            // The form is disposed before PressEsc runs; PressEsc then uses only the Revit window
            // handle and the static imports.
            base.Dispose();
            PressEsc();
        }

        /// <summary>
        /// Message 1125 is handled here and never reaches the base class. It rebuilds the preview
        /// curves only when WParam is 1; every other message goes to the default handling.
        /// </summary>
        protected override void DefWndProc(ref Message m)
        {
            List<CurveInfo> list = new List<CurveInfo>();
            switch (m.Msg)
            {
                case 1125:
                    if (m.WParam.ToInt32() == 1)
                    {
                        try
                        {
                            list = GetPreviewCurves();
                            // The page flag, not the tab index, picks the previewer.
                            // GetPreviewCurves reads the tab index, so both must agree for a
                            // consistent picture.
                            if (!m_bIsWallTypePage)
                            {
                                m_leftPreViewer.Curves = list;
                            }
                            else
                            {
                                m_rightPreViewer.Curves = list;
                            }
                        }
                        catch (Exception)
                        {
                        }
                    }
                    break;
                default:
                    base.DefWndProc(ref m);
                    break;
            }
        }

        /// <summary>
        /// Gives focus to the Revit main window and then synthesizes Escape down and up, so the
        /// Escape is delivered to whatever window holds focus at that moment.
        /// </summary>
        public void PressEsc()
        {
            m_bIsClickCLose = true;
            byte VK_ESCAPE = 27;
            int keyDownFlags = 0;
            int KEYEVENTF_KEYUP = 2;
            int WM_SETFOCUS = 7;
            SendMessage(DrawWallManager._hWndRevit.Handle, WM_SETFOCUS, IntPtr.Zero, IntPtr.Zero);
            keybd_event(VK_ESCAPE, 0, keyDownFlags, 0);
            keybd_event(VK_ESCAPE, 0, KEYEVENTF_KEYUP, 0);
        }

        /// <summary>
        /// A zero width shows a message and resets the text to the default. The outline update then
        /// runs on every change, and UpdateWallOutline ignores a zero width.
        /// </summary>
        private void numWallWidth_ValueChanged(object sender, EventArgs e)
        {
            if (numWallWidth.Value.ToString() == "0")
            {
                HYMessageBox.Show("墙体厚度不能为0！！");
                numWallWidth.Text = DataDefine.m_strDefaultWallWidth;
            }
            if (numWallWidth.Value.ToString() != null)
            {
                // For example, going from 300 to 600 doubles the bottom edge from 0.8 to 1.6, so
                // the right corners move to x 4.8.
                UpdateWallOutline(double.Parse(numWallWidth.Value.ToString()));
                m_leftPreViewer.Refresh();
            }
        }

        /// <summary>
        /// Copies both insulation widths into m_controlData before the refresh, because
        /// AddKeepWarmCurves takes its offsets from there.
        /// </summary>
        private void numLeftKeepWarmWidth_ValueChanged(object sender, EventArgs e)
        {
            if (numLeftKeepWarmWidth.Value.ToString() != null)
            {
                UpdateKeepWarmWidth();
                m_leftPreViewer.Refresh();
            }
        }

        private void numRightKeepWarmWidth_ValueChanged(object sender, EventArgs e)
        {
            if (numRightKeepWarmWidth.Value.ToString() != null)
            {
                UpdateKeepWarmWidth();
                m_leftPreViewer.Refresh();
            }
        }

        /// <summary>
        /// The choice is parsed on every text change, including during setup. The preview refresh
        /// is skipped until InitComboBoxes has finished.
        /// </summary>
        private void cmbLocation_TextChanged(object sender, EventArgs e)
        {
            m_locationCv = GetLocation(cmbLocation.Text);
            if (m_selectedIndexChangeable)
            {
                m_leftPreViewer.Refresh();
            }
        }

        private void cmbLocationSecond_TextChanged(object sender, EventArgs e)
        {
            m_locationCvSecond = GetLocation(cmbLocationSecond.Text);
            if (m_selectedIndexChangeable)
            {
                m_rightPreViewer.Refresh();
            }
        }

        /// <summary>
        /// Re-assigns the typed value as text. A zero is replaced by the default width after a
        /// message is shown.
        /// </summary>
        private void numWallWidth_KeyUp(object sender, KeyEventArgs e)
        {
            string text = numWallWidth.Value.ToString();
            if (numWallWidth.Value.ToString() == "0")
            {
                HYMessageBox.Show("墙体厚度不能为0！！");
                numWallWidth.Text = DataDefine.m_strDefaultWallWidth;
            }
            else
            {
                numWallWidth.Text = text;
            }
        }

        /// <summary>
        /// Typing into the spinner raises KeyUp before the value is committed, so this updates the
        /// widths and the preview from the current Value.
        /// </summary>
        private void numLeftKeepWarmWidth_KeyUp(object sender, KeyEventArgs e)
        {
            UpdateKeepWarmWidth();
            m_leftPreViewer.Refresh();
        }

        private void numRightKeepWarmWidth_KeyUp(object sender, KeyEventArgs e)
        {
            UpdateKeepWarmWidth();
            m_leftPreViewer.Refresh();
        }

        /// <summary>
        /// Only digits and backspace get through. A '0' is refused only when the box is empty, so a
        /// leading zero is blocked while "120" can still be typed.
        /// </summary>
        private void cmbWallHeight_KeyPress(object sender, KeyPressEventArgs e)
        {
            if ((e.KeyChar < '0' || e.KeyChar > '9') && e.KeyChar != '\b')
            {
                e.Handled = true;
            }
            else if (cmbWallHeight.Text == "" && cmbWallHeight.Text.Length == 0 && e.KeyChar == '0')
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// A height of exactly "0" is replaced by DataDefine.m_strWallHeightMin after a message is
        /// shown.
        /// </summary>
        private void cmbWallHeight_KeyUp(object sender, KeyEventArgs e)
        {
            if (cmbWallHeight.Text == "0")
            {
                HYMessageBox.Show("墙高不能为0");
                cmbWallHeight.Text = DataDefine.m_strWallHeightMin;
            }
        }

        private void cmbWallHeightSecond_KeyUp(object sender, KeyEventArgs e)
        {
            if (cmbWallHeightSecond.Text == "0")
            {
                HYMessageBox.Show("墙高不能为0");
                cmbWallHeightSecond.Text = DataDefine.m_strWallHeightMin;
            }
        }

        private void cmbWallHeightSecond_KeyPress(object sender, KeyPressEventArgs e)
        {
            if ((e.KeyChar < '0' || e.KeyChar > '9') && e.KeyChar != '\b')
            {
                e.Handled = true;
            }
            else if (cmbWallHeightSecond.Text == "" && cmbWallHeightSecond.Text.Length == 0 && e.KeyChar == '0')
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// Same digit filter as the height combos, but a '-' is also accepted, at any position, so
        /// negative offsets can be typed.
        /// </summary>
        private void txtWallOffset_KeyPress(object sender, KeyPressEventArgs e)
        {
            if ((e.KeyChar < '0' || e.KeyChar > '9') && e.KeyChar != '\b' && e.KeyChar != '-')
            {
                e.Handled = true;
            }
            else if (txtWallOffset.Text == "" && txtWallOffset.Text.Length == 0 && e.KeyChar == '0')
            {
                e.Handled = true;
            }
        }

        private void txtWallOffsetSecond_KeyPress(object sender, KeyPressEventArgs e)
        {
            if ((e.KeyChar < '0' || e.KeyChar > '9') && e.KeyChar != '\b' && e.KeyChar != '-')
            {
                e.Handled = true;
            }
            else if (txtWallOffsetSecond.Text == "" && txtWallOffsetSecond.Text.Length == 0 && e.KeyChar == '0')
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// Tree nodes are owner-drawn: selected ones get a DodgerBlue fill and white text, and all
        /// others fall back to the default drawing.
        /// </summary>
        private void treeWallTypes_DrawNode(object sender, DrawTreeNodeEventArgs e)
        {
            if ((e.State & TreeNodeStates.Selected) != 0)
            {
                e.Graphics.FillRectangle(Brushes.DodgerBlue, e.Node.Bounds);
                Font nodeFont = e.Node.NodeFont;
                if (nodeFont == null)
                {
                    // Nodes without their own font use the tree's font, so selected text matches
                    // the unselected look.
                    nodeFont = ((TreeView)sender).Font;
                }
                // The text rectangle is widened by 2 pixels on each side so the redrawn text is
                // not clipped.
                e.Graphics.DrawString(e.Node.Text, nodeFont, Brushes.White, Rectangle.Inflate(e.Bounds, 2, 0));
            }
            else
            {
                e.DrawDefault = true;
            }
            // Only the focused node gets a dotted black frame on top of its fill.
            if ((e.State & TreeNodeStates.Focused) == 0)
            {
                return;
            }
            using (Pen pen = new Pen(System.Drawing.Color.Black))
            {
                pen.DashStyle = System.Drawing.Drawing2D.DashStyle.Dot;
                Rectangle bounds = e.Node.Bounds;
                // Shrinks the frame by one pixel, because DrawRectangle paints one pixel past
                // width and height and the frame would otherwise spill outside the node bounds.
                bounds.Size = new Size(bounds.Width - 1, bounds.Height - 1);
                e.Graphics.DrawRectangle(pen, bounds);
            }
        }

        /// <summary>
        /// Keeps a ring of remembered heights. A new entry replaces slot m_wallHeightSlot*,
        /// which cycles through 1..9, so slot 0 is never overwritten. The list needs at least ten
        /// entries or RemoveAt throws.
        /// </summary>
        private void cmbWallHeight_MouseLeave(object sender, EventArgs e)
        {
            // Becomes true only when the typed height is new; the combo's items are rebuilt only
            // in that case.
            bool isHeightAdded = false;
            // m_bIsWallTypePage, not the sender, decides which combo is checked; both height combos share
            // this handler.
            if (!m_bIsWallTypePage && cmbWallHeight.Text == "")
            {
                HYMessageBox.Show("墙高不能为空！");
            }
            else if (m_bIsWallTypePage && cmbWallHeightSecond.Text == "")
            {
                HYMessageBox.Show("墙高不能为空！");
            }
            else
            {
                // Raises the form's own MouseLeave before the height list is updated.
                base.OnMouseLeave(e);
                if (!m_bIsWallTypePage)
                {
                    // For example, with slot 1 and a new "3200", index 1 is replaced, the slot
                    // moves to 2, and after slot 9 it wraps back to 1.
                    if (cmbWallHeight.Text != "" && !m_lstWallHeight.Contains(cmbWallHeight.Text))
                    {
                        isHeightAdded = true;
                        m_lstWallHeight.RemoveAt(m_wallHeightSlot);
                        m_lstWallHeight.Insert(m_wallHeightSlot, cmbWallHeight.Text);
                        m_wallHeightSlot++;
                        if (m_wallHeightSlot > 9)
                        {
                            m_wallHeightSlot = 1;
                        }
                    }
                    if (m_selectedIndexChangeable && isHeightAdded)
                    {
                        // Rebuilding the items keeps the drop-down in the order of the ring list,
                        // so replaced heights disappear from it.
                        cmbWallHeight.Items.Clear();
                        foreach (string item in m_lstWallHeight)
                        {
                            cmbWallHeight.Items.Add(item);
                        }
                        cmbWallHeight.Refresh();
                    }
                }
                else
                {
                    if (cmbWallHeightSecond.Text != "" && !m_lstWallHeightSecond.Contains(cmbWallHeightSecond.Text))
                    {
                        isHeightAdded = true;
                        m_lstWallHeightSecond.RemoveAt(m_wallHeightSlotSecond);
                        m_lstWallHeightSecond.Insert(m_wallHeightSlotSecond, cmbWallHeightSecond.Text);
                        m_wallHeightSlotSecond++;
                        if (m_wallHeightSlotSecond > 9)
                        {
                            m_wallHeightSlotSecond = 1;
                        }
                    }
                    if (m_selectedIndexChangeable && isHeightAdded)
                    {
                        cmbWallHeightSecond.Items.Clear();
                        foreach (string item in m_lstWallHeightSecond)
                        {
                            cmbWallHeightSecond.Items.Add(item);
                        }
                        cmbWallHeightSecond.Refresh();
                    }
                }
            }
        }

        /// <summary>
        /// The tree is built first, then the combos are filled, and only then are the combos
        /// collected for ControlInfoManager.
        /// </summary>
        private void InitControlData()
        {
            InitWallTypeTree();
            InitComboBoxes();
            CollectComboBoxes();
        }

        /// <summary>
        /// Switches to the type page and selects the first child node whose text equals the name.
        /// If nothing matches, the selection left by InitWallTypeTree stays.
        /// </summary>
        private void SelectWallType(string strTargetWallName)
        {
            tabWall.SelectedIndex = 1;
            // Called directly as well, because setting SelectedIndex raises SelectedIndexChanged
            // only when the index actually changes.
            SwitchPage();
            foreach (TreeNode node in treeWallTypes.Nodes)
            {
                foreach (TreeNode typeNode in node.Nodes)
                {
                    if (typeNode.Text == strTargetWallName)
                    {
                        if (treeWallTypes.SelectedNode != null)
                        {
                            treeWallTypes.SelectedNode.Checked = false;
                        }
                        typeNode.Checked = true;
                        // Setting SelectedNode raises AfterSelect, which stores the type id and
                        // refreshes the right preview.
                        treeWallTypes.SelectedNode = typeNode;
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Fills both pages' combos from DataDefine. cmbMaterialSecond gets no items and no
        /// selection.
        /// </summary>
        private void InitComboBoxes()
        {
            foreach (string strUse in DataDefine.m_useArray)
            {
                cmbPurpose.Items.Add(strUse);
                cmbPurposeSecond.Items.Add(strUse);
            }
            foreach (string strMaterial in DataDefine.m_materialArray)
            {
                cmbMaterial.Items.Add(strMaterial);
            }
            foreach (string strLocation in DataDefine.m_locationArray)
            {
                cmbLocation.Items.Add(strLocation);
                cmbLocationSecond.Items.Add(strLocation);
            }
            // The loop stops once either combo has an item, so each height combo starts with only
            // the first default height; ReadConfig can later replace it with the saved list.
            foreach (string item in DataDefine.m_wallHeight)
            {
                if (cmbWallHeight.Items.Count > 0 || cmbWallHeightSecond.Items.Count > 0)
                {
                    break;
                }
                cmbWallHeight.Items.Add(item);
                cmbWallHeightSecond.Items.Add(item);
            }
            // Unlike the combos, the backing lists get every default height, because MouseLeave
            // needs indexes up to 9.
            foreach (string item in DataDefine.m_wallHeight)
            {
                m_lstWallHeight.Add(item);
                m_lstWallHeightSecond.Add(item);
            }
            // Each index 0 needs its DataDefine array to be non-empty. These assignments raise
            // TextChanged while m_selectedIndexChangeable is still false.
            cmbPurpose.SelectedIndex = 0;
            cmbPurposeSecond.SelectedIndex = 0;
            cmbMaterial.SelectedIndex = 0;
            cmbLocation.SelectedIndex = 0;
            cmbLocationSecond.SelectedIndex = 0;
            cmbWallHeight.SelectedIndex = 0;
            cmbWallHeightSecond.SelectedIndex = 0;
            // Set last, so the setup selections above do not trigger preview refreshes.
            m_selectedIndexChangeable = true;
        }

        /// <summary>
        /// Builds three group nodes in fixed order (basic, stacked, curtain). Each wall type
        /// becomes a child with its id as key and its name as text; types of any other kind are
        /// left out.
        /// </summary>
        private void InitWallTypeTree()
        {
            treeWallTypes.Nodes.Clear();
            TreeNode basicNode = treeWallTypes.Nodes.Add(DataDefine.m_strBaseWall);
            TreeNode stackedNode = treeWallTypes.Nodes.Add(DataDefine.m_strLaminatedWall);
            TreeNode curtainNode = treeWallTypes.Nodes.Add(DataDefine.m_strCurtainWall);
            foreach (WallType wallType in m_lstWallTypes)
            {
                string name = wallType.Name;
                string idText = wallType.Id.IntegerValue.ToString();
                if (wallType.Kind == WallKind.Basic)
                {
                    basicNode.Nodes.Add(idText, name);
                }
                else if (wallType.Kind == WallKind.Stacked)
                {
                    stackedNode.Nodes.Add(idText, name);
                }
                else if (wallType.Kind == WallKind.Curtain)
                {
                    curtainNode.Nodes.Add(idText, name);
                }
            }
            treeWallTypes.ExpandAll();
            if (m_WallSelectedTypeId == null)
            {
                // With no remembered id the first basic type is selected. If there is none,
                // FirstNode is null and the tree ends up with no selection.
                treeWallTypes.SelectedNode = treeWallTypes.Nodes[0].FirstNode;
                return;
            }
            foreach (TreeNode node in treeWallTypes.Nodes)
            {
                foreach (TreeNode typeNode in node.Nodes)
                {
                    if (int.Parse(typeNode.Name) == m_WallSelectedTypeId.IntegerValue)
                    {
                        treeWallTypes.SelectedNode = typeNode;
                        // This break leaves only the inner loop, but ids are unique in the
                        // document, so at most one node matches.
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Replaces the wall-type list with every WallType in the document and rebuilds the tree,
        /// so types added since the form opened appear.
        /// </summary>
        private void ReloadWallTypes()
        {
            List<WallType> wallTypes = new List<WallType>();
            foreach (Autodesk.Revit.DB.Element item in new FilteredElementCollector(m_OriginalDoc).OfClass(typeof(WallType)).ToElements())
            {
                if (item is WallType wallType)
                {
                    wallTypes.Add(wallType);
                }
            }
            m_lstWallTypes = wallTypes;
            InitWallTypeTree();
        }

        /// <summary>
        /// Looks only two levels down: form controls, then their children that are tab pages, then
        /// controls placed directly on those pages. Here that finds the four combos on each page.
        /// </summary>
        private void CollectComboBoxes()
        {
            foreach (Control control in Controls)
            {
                foreach (Control child in control.Controls)
                {
                    if (!(child is TabPage))
                    {
                        continue;
                    }
                    foreach (Control pageControl in child.Controls)
                    {
                        if (pageControl is ComboBox)
                        {
                            m_ComboboxList.Add(new KeyValuePair<Control, bool>(pageControl, value: false));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Yellow outline edges come first, then the blue location line. Red insulation lines are
        /// added only on the draw page.
        /// </summary>
        private List<CurveInfo> GetPreviewCurves()
        {
            List<CurveInfo> list = new List<CurveInfo>();
            list = GetWallOutlineCurves();
            list.Add(GetLocationCurve());
            if (tabWall.SelectedIndex == 0)
            {
                list.AddRange(GetKeepWarmCurves());
            }
            return list;
        }

        /// <summary>
        /// On the draw page the lines depend on the insulation widths. On the type page curtain
        /// walls get none, and other types get lines at a fixed offset.
        /// </summary>
        private List<CurveInfo> GetKeepWarmCurves()
        {
            List<CurveInfo> list = new List<CurveInfo>();
            if (tabWall.SelectedIndex == 0)
            {
                AddKeepWarmCurves(ref list);
            }
            else if (tabWall.SelectedIndex == 1)
            {
                WallType wallType = null;
                TreeNode selectedNode = treeWallTypes.SelectedNode;
                if (selectedNode != null && selectedNode.Name != null)
                {
                    ElementId id = new ElementId(int.Parse(selectedNode.Name));
                    wallType = m_OriginalDoc.GetElement(id) as WallType;
                }
                if (wallType != null && wallType.Kind == WallKind.Curtain)
                {
                    return list;
                }
                AddKeepWarmCurves(ref list, isLeft: false);
            }
            return list;
        }

        /// <summary>
        /// Each insulation line copies one vertical edge of the outline: corners 0 and 1 are moved
        /// left, corners 2 and 3 are moved right.
        /// </summary>
        private void AddKeepWarmCurves(ref List<CurveInfo> lstCurveInfo, bool isLeft = true)
        {
            if (isLeft)
            {
                List<XYZ> outline = new List<XYZ>();
                outline.AddRange(m_lstLeftOutline);
                // A side gets a line only when its spinner text differs from
                // DataDefine.m_strKeepWarmThickness. The offset itself is read from m_controlData,
                // which the spinner handlers update first.
                if (numLeftKeepWarmWidth.Value.ToString() != DataDefine.m_strKeepWarmThickness)
                {
                    XYZ leftTop = new XYZ(outline[0].X - DataDefine.MMToViewData(m_controlData.strLeftKeepWarmWidth), outline[0].Y, outline[0].Z);
                    XYZ leftBottom = new XYZ(outline[1].X - DataDefine.MMToViewData(m_controlData.strLeftKeepWarmWidth), outline[1].Y, outline[1].Z);
                    lstCurveInfo.Add(CreateCurveInfo(PenColor.Red, 2f, leftTop, leftBottom));
                }
                if (numRightKeepWarmWidth.Value.ToString() != DataDefine.m_strKeepWarmThickness)
                {
                    XYZ rightBottom = new XYZ(outline[2].X + DataDefine.MMToViewData(m_controlData.strRightKeepWarmWidth), outline[2].Y, outline[2].Z);
                    XYZ rightTop = new XYZ(outline[3].X + DataDefine.MMToViewData(m_controlData.strRightKeepWarmWidth), outline[3].Y, outline[3].Z);
                    lstCurveInfo.Add(CreateCurveInfo(PenColor.Red, 2f, rightBottom, rightTop));
                }
            }
            else
            {
                List<XYZ> outline = new List<XYZ>();
                outline.AddRange(m_lstRightOutline);
                // On the type page both sides use m_dExtendLocationCv, so the red lines match
                // where CalcLocationCurve puts the outer surface line.
                XYZ leftTop = new XYZ(outline[0].X - DataDefine.m_dExtendLocationCv, outline[0].Y, outline[0].Z);
                XYZ leftBottom = new XYZ(outline[1].X - DataDefine.m_dExtendLocationCv, outline[1].Y, outline[1].Z);
                lstCurveInfo.Add(CreateCurveInfo(PenColor.Red, 2f, leftTop, leftBottom));
                XYZ rightBottom = new XYZ(outline[2].X + DataDefine.m_dExtendLocationCv, outline[2].Y, outline[2].Z);
                XYZ rightTop = new XYZ(outline[3].X + DataDefine.m_dExtendLocationCv, outline[3].Y, outline[3].Z);
                lstCurveInfo.Add(CreateCurveInfo(PenColor.Red, 2f, rightBottom, rightTop));
            }
        }

        /// <summary>
        /// Returns an empty CurveInfo when the tab index is neither 0 nor 1.
        /// </summary>
        private CurveInfo GetLocationCurve()
        {
            CurveInfo curveInfo = default(CurveInfo);
            if (tabWall.SelectedIndex == 0)
            {
                CalcLocationCurve(m_locationCv, ref curveInfo);
                return curveInfo;
            }
            if (tabWall.SelectedIndex == 1)
            {
                CalcLocationCurve(m_locationCvSecond, ref curveInfo, isLeft: false);
                return curveInfo;
            }
            return curveInfo;
        }

        /// <summary>
        /// Starts from the line joining the midpoints of the top edge (corners 0 and 3) and the
        /// bottom edge (1 and 2), lengthened by m_dExtendLocationCv at both ends. Each case then
        /// moves it sideways.
        /// </summary>
        private void CalcLocationCurve(LocationCv location, ref CurveInfo curveInfo, bool isLeft = true)
        {
            double leftOffset = 0.0;
            double rightOffset = 0.0;
            List<XYZ> outline = new List<XYZ>();
            if (isLeft)
            {
                outline.AddRange(m_lstLeftOutline);
                leftOffset = DataDefine.MMToViewData(numLeftKeepWarmWidth.Value.ToString());
                rightOffset = DataDefine.MMToViewData(numRightKeepWarmWidth.Value.ToString());
            }
            else
            {
                outline.AddRange(m_lstRightOutline);
                // On the type page only the outer offset is set, so the inner surface line sits on
                // the outline's right edge.
                leftOffset = DataDefine.m_dExtendLocationCv;
            }
            XYZ ptTop = HYRGeometry.Geometry.CalculatMidPoint(outline[0], outline[3]);
            XYZ ptBottom = HYRGeometry.Geometry.CalculatMidPoint(outline[1], outline[2]);
            // With the default outline the midpoints are (3.6, 4) and (3.6, 2), so the line runs
            // from y 4+e down to 2−e.
            ptTop = new XYZ(ptTop.X, ptTop.Y + DataDefine.m_dExtendLocationCv, ptTop.Z);
            ptBottom = new XYZ(ptBottom.X, ptBottom.Y - DataDefine.m_dExtendLocationCv, ptBottom.Z);
            switch (location)
            {
                case LocationCv.WallCenter:
                    // On the draw page the wall center includes the insulation, so it is computed
                    // from the widened outline; the type page uses the plain center.
                    if (isLeft)
                    {
                        CalcWallCenterCurve(ref curveInfo);
                    }
                    else
                    {
                        curveInfo = CreateCurveInfo(PenColor.Blue, 2f, ptTop, ptBottom);
                    }
                    break;
                case LocationCv.CoreCenter:
                    curveInfo = CreateCurveInfo(PenColor.Blue, 2f, ptTop, ptBottom);
                    break;
                case LocationCv.SurfaceLayerOuter:
                    // The x comes from the outline edge, while the y values keep the lengthened
                    // ends computed above.
                    ptTop = new XYZ(outline[0].X - leftOffset, ptTop.Y, ptTop.Z);
                    ptBottom = new XYZ(outline[1].X - leftOffset, ptBottom.Y, ptBottom.Z);
                    curveInfo = CreateCurveInfo(PenColor.Blue, 2f, ptTop, ptBottom);
                    break;
                case LocationCv.SurfaceLayerInner:
                    ptTop = new XYZ(outline[3].X + rightOffset, ptTop.Y, ptTop.Z);
                    ptBottom = new XYZ(outline[2].X + rightOffset, ptBottom.Y, ptBottom.Z);
                    curveInfo = CreateCurveInfo(PenColor.Blue, 2f, ptTop, ptBottom);
                    break;
                case LocationCv.CoreLayerOuter:
                    ptTop = new XYZ(outline[0].X, ptTop.Y, ptTop.Z);
                    ptBottom = new XYZ(outline[1].X, ptBottom.Y, ptBottom.Z);
                    curveInfo = CreateCurveInfo(PenColor.Blue, 2f, ptTop, ptBottom);
                    break;
                case LocationCv.CoreLayerInner:
                    ptTop = new XYZ(outline[3].X, ptTop.Y, ptTop.Z);
                    ptBottom = new XYZ(outline[2].X, ptBottom.Y, ptBottom.Z);
                    curveInfo = CreateCurveInfo(PenColor.Blue, 2f, ptTop, ptBottom);
                    break;
            }
        }

        /// <summary>
        /// Widens the outline by both insulation widths before taking the midline. With 3.2..4.0
        /// and a left offset of 0.2, the line sits at x 3.5 instead of 3.6.
        /// </summary>
        private void CalcWallCenterCurve(ref CurveInfo curveInfo)
        {
            List<XYZ> outline = new List<XYZ>();
            outline.AddRange(m_lstLeftOutline);
            double leftOffset = DataDefine.MMToViewData(numLeftKeepWarmWidth.Value.ToString());
            double rightOffset = DataDefine.MMToViewData(numRightKeepWarmWidth.Value.ToString());
            outline[0] = new XYZ(outline[0].X - leftOffset, outline[0].Y, outline[0].Z);
            outline[1] = new XYZ(outline[1].X - leftOffset, outline[1].Y, outline[1].Z);
            outline[2] = new XYZ(outline[2].X + rightOffset, outline[2].Y, outline[2].Z);
            outline[3] = new XYZ(outline[3].X + rightOffset, outline[3].Y, outline[3].Z);
            XYZ ptTop = HYRGeometry.Geometry.CalculatMidPoint(outline[0], outline[3]);
            XYZ ptBottom = HYRGeometry.Geometry.CalculatMidPoint(outline[1], outline[2]);
            ptTop = new XYZ(ptTop.X, ptTop.Y + DataDefine.m_dExtendLocationCv, ptTop.Z);
            ptBottom = new XYZ(ptBottom.X, ptBottom.Y - DataDefine.m_dExtendLocationCv, ptBottom.Z);
            curveInfo = CreateCurveInfo(PenColor.Blue, 2f, ptTop, ptBottom);
        }

        /// <summary>
        /// Draws the outline as a closed polygon: edges i to i+1 plus a closing edge from the last
        /// point back to the first, so four corners give four edges.
        /// </summary>
        private List<CurveInfo> GetWallOutlineCurves()
        {
            List<XYZ> outline = new List<XYZ>();
            List<CurveInfo> curves = new List<CurveInfo>();
            if (!m_bIsWallTypePage)
            {
                outline.AddRange(m_lstLeftOutline);
            }
            else
            {
                outline.AddRange(m_lstRightOutline);
            }
            // With fewer than three points no polygon is drawn and the list comes back empty.
            if (outline.Count > 2)
            {
                for (int i = 0; i < outline.Count - 1; i++)
                {
                    CurveInfo item = CreateCurveInfo(PenColor.Yellow, 2f, outline[i], outline[i + 1]);
                    // An edge whose line could not be built has a null CurveObj and is left out.
                    if (item.CurveObj != null)
                    {
                        curves.Add(item);
                    }
                }
                int index = outline.Count - 1;
                CurveInfo item2 = CreateCurveInfo(PenColor.Yellow, 2f, outline[index], outline[0]);
                if (item2.CurveObj != null)
                {
                    curves.Add(item2);
                }
            }
            return curves;
        }

        private void UpdateWallOutline(double dwallWidth, bool isLeft = true)
        {
            double scale = 1.0;
            Autodesk.Revit.DB.Line bottomEdge = null;
            XYZ topLeft = null;
            // A zero width returns before anything changes, so neither the outline nor its
            // previous width moves.
            if (dwallWidth == 0.0)
            {
                return;
            }
            // Stored even for the right outline, so m_controlData holds the width of whichever
            // preview was scaled last.
            m_controlData.strWallWidth = dwallWidth.ToString();
            if (isLeft)
            {
                if (m_lstLeftOutline.Count == 0)
                {
                    return;
                }
                // Only the bottom edge's length and the first corner are kept. The other three
                // corners are rebuilt from fixed coordinates below.
                bottomEdge = Autodesk.Revit.DB.Line.CreateBound(m_lstLeftOutline[1], m_lstLeftOutline[2]);
                topLeft = m_lstLeftOutline[0];
                m_lstLeftOutline.Clear();
            }
            else
            {
                if (m_lstRightOutline.Count == 0)
                {
                    return;
                }
                bottomEdge = Autodesk.Revit.DB.Line.CreateBound(m_lstRightOutline[1], m_lstRightOutline[2]);
                topLeft = m_lstRightOutline[0];
                m_lstRightOutline.Clear();
            }
            double bottomLength = bottomEdge.Length;
            // The ratio is taken from the text forms of the widths, so equal text keeps a factor
            // of 1. Each outline keeps its own previous width (m_WallWidthPre for the left one,
            // m_WallWidthPreSecond for the right), updated afterwards, which makes its next call
            // scale from this width.
            string widthPre = isLeft ? m_WallWidthPre : m_WallWidthPreSecond;
            if (m_controlData.strWallWidth != "" && m_controlData.strWallWidth != widthPre)
            {
                scale = double.Parse(m_controlData.strWallWidth) / double.Parse(widthPre);
            }
            if (isLeft) m_WallWidthPre = dwallWidth.ToString(); else m_WallWidthPreSecond = dwallWidth.ToString();
            // For example, a previous width of "300" and a new width of 600 give a scale of 2, so
            // a bottom edge of 0.8 becomes 1.6.
            bottomLength *= scale;
            if (isLeft)
            {
                // The left edge stays at x 3.2 and the height stays from y 2 to 4; only the right
                // edge moves with the width.
                m_lstLeftOutline.Add(topLeft);
                m_lstLeftOutline.Add(new XYZ(3.2, 2.0, 0.0));
                m_lstLeftOutline.Add(new XYZ(3.2 + bottomLength, 2.0, 0.0));
                m_lstLeftOutline.Add(new XYZ(3.2 + bottomLength, 4.0, 0.0));
            }
            else
            {
                m_lstRightOutline.Add(topLeft);
                m_lstRightOutline.Add(new XYZ(3.2, 2.0, 0.0));
                m_lstRightOutline.Add(new XYZ(3.2 + bottomLength, 2.0, 0.0));
                m_lstRightOutline.Add(new XYZ(3.2 + bottomLength, 4.0, 0.0));
            }
        }

        /// <summary>
        /// Copies both spinner values into m_controlData, where AddKeepWarmCurves reads the
        /// insulation offsets.
        /// </summary>
        private void UpdateKeepWarmWidth()
        {
            if (numLeftKeepWarmWidth.Value.ToString() != null)
            {
                m_controlData.strLeftKeepWarmWidth = numLeftKeepWarmWidth.Value.ToString();
            }
            if (numRightKeepWarmWidth.Value.ToString() != null)
            {
                m_controlData.strRightKeepWarmWidth = numRightKeepWarmWidth.Value.ToString();
            }
        }

        /// <summary>
        /// The transform is a product of identity transforms, so the points pass through unchanged.
        /// When Line.CreateBound throws, as it does for coincident points, the result carries a
        /// null line.
        /// </summary>
        private CurveInfo CreateCurveInfo(PenColor clr, float width, XYZ ptFrom, XYZ ptTo)
        {
            Autodesk.Revit.DB.Transform transform = null;
            Autodesk.Revit.DB.Transform identity = Autodesk.Revit.DB.Transform.Identity;
            Autodesk.Revit.DB.Transform r = Autodesk.Revit.DB.Transform.Identity;
            Autodesk.Revit.DB.Transform r2 = Autodesk.Revit.DB.Transform.Identity;
            transform = identity.Multiply(r);
            transform = transform.Multiply(r2);
            XYZ ptStart = Geometry.TransformPoint(ptFrom, transform);
            XYZ ptEnd = Geometry.TransformPoint(ptTo, transform);
            Autodesk.Revit.DB.Line line = null;
            try
            {
                line = Autodesk.Revit.DB.Line.CreateBound(ptStart, ptEnd);
                return new CurveInfo(line, clr, width);
            }
            catch (Exception)
            {
                return new CurveInfo(line, clr, width);
            }
        }

        /// <summary>
        /// Maps the combo text to a location choice by comparing it with the DataDefine strings.
        /// Text matching none of them gives WallCenter.
        /// </summary>
        private LocationCv GetLocation(string strLocation)
        {
            if (strLocation == DataDefine.m_strLocationWallCenter)
            {
                return LocationCv.WallCenter;
            }
            if (strLocation == DataDefine.m_strLocationCoreCenter)
            {
                return LocationCv.CoreCenter;
            }
            if (strLocation == DataDefine.m_strLocationSurfaceOuter)
            {
                return LocationCv.SurfaceLayerOuter;
            }
            if (strLocation == DataDefine.m_strLocationSurfaceInner)
            {
                return LocationCv.SurfaceLayerInner;
            }
            if (strLocation == DataDefine.m_strLocationCoreOuter)
            {
                return LocationCv.CoreLayerOuter;
            }
            if (strLocation == DataDefine.m_strLocationCoreInner)
            {
                return LocationCv.CoreLayerInner;
            }
            return LocationCv.WallCenter;
        }

        /// <summary>
        /// The width values, purpose and fill come from the draw-page controls on both pages.
        /// Offset, height, location and type id depend on the active page.
        /// </summary>
        public UseData GetUseData()
        {
            UseData result = default(UseData);
            result.strLeftKeepWarmWidth = numLeftKeepWarmWidth.Value.ToString();
            result.strRightKeepWarmWidth = numRightKeepWarmWidth.Value.ToString();
            result.strWallWidth = numWallWidth.Value.ToString();
            result.strPurpose = cmbPurpose.Text;
            result.strMaterial2FillName = GetMaterialFill(cmbMaterial.Text);
            if (m_bIsWallTypePage)
            {
                // An empty offset is written back into the text box as "0", so the form shows the
                // value that was returned.
                if (txtWallOffsetSecond.Text == "")
                {
                    txtWallOffsetSecond.Text = "0";
                }
                result.strWallOffset = txtWallOffsetSecond.Text;
                result.wallTypeId = m_controlData.wallTypeId;
                result.strWallHeight = cmbWallHeightSecond.Text;
                result.location = GetLocation(cmbLocationSecond.Text);
            }
            else
            {
                if (txtWallOffset.Text == "")
                {
                    txtWallOffset.Text = "0";
                }
                result.strWallOffset = txtWallOffset.Text;
                // The draw page returns an invalid type id, which tells the caller that no
                // existing wall type was chosen.
                result.wallTypeId = ElementId.InvalidElementId;
                result.strWallHeight = cmbWallHeight.Text;
                result.location = GetLocation(cmbLocation.Text);
            }
            result.createArcWall = btnArcWall.Checked;
            result.leftKeepWarmId = m_controlData.leftKeepWarmId;
            result.rightKeepWarmId = m_controlData.rightKeepWarmId;
            return result;
        }

        /// <summary>
        /// Pairs the chosen material text with its fill name from ten DataDefine pairs. Text
        /// matching none of them returns the default pair, with null key and value.
        /// </summary>
        private KeyValuePair<string, string> GetMaterialFill(string materialString)
        {
            if (materialString == DataDefine.m_strMaterialName1)
            {
                return new KeyValuePair<string, string>(materialString, DataDefine.m_strMaterialFill1);
            }
            if (materialString == DataDefine.m_strMaterialName2)
            {
                return new KeyValuePair<string, string>(materialString, DataDefine.m_strMaterialFill2);
            }
            if (materialString == DataDefine.m_strMaterialName3)
            {
                return new KeyValuePair<string, string>(materialString, DataDefine.m_strMaterialFill3);
            }
            if (materialString == DataDefine.m_strMaterialName4)
            {
                return new KeyValuePair<string, string>(materialString, DataDefine.m_strMaterialFill4);
            }
            if (materialString == DataDefine.m_strMaterialName5)
            {
                return new KeyValuePair<string, string>(materialString, DataDefine.m_strMaterialFill5);
            }
            if (materialString == DataDefine.m_strMaterialName6)
            {
                return new KeyValuePair<string, string>(materialString, DataDefine.m_strMaterialFill6);
            }
            if (materialString == DataDefine.m_strMaterialName7)
            {
                return new KeyValuePair<string, string>(materialString, DataDefine.m_strMaterialFill7);
            }
            if (materialString == DataDefine.m_strMaterialName8)
            {
                return new KeyValuePair<string, string>(materialString, DataDefine.m_strMaterialFill8);
            }
            if (materialString == DataDefine.m_strMaterialName9)
            {
                return new KeyValuePair<string, string>(materialString, DataDefine.m_strMaterialFill9);
            }
            if (materialString == DataDefine.m_strMaterialName10)
            {
                return new KeyValuePair<string, string>(materialString, DataDefine.m_strMaterialFill10);
            }
            return default(KeyValuePair<string, string>);
        }

        /// <summary>
        /// Loads the config file from Product.DataLocation and keeps the document in m_configXml, which
        /// SaveConfig later writes back to m_strFileName. It returns null and shows a message on
        /// any load failure.
        /// </summary>
        private XmlElement LoadConfigRoot()
        {
            XmlElement result = null;
            string fileName = Product.DataLocation + DataDefine.m_wallDataFileName;
            m_strFileName = fileName;
            try
            {
                m_configXml = new XmlDocument();
                m_configXml.XmlResolver = null;
                m_configXml.Load(fileName);
                result = m_configXml.DocumentElement;
                return result;
            }
            catch (Exception)
            {
                HYMessageBox.Show("配置文档:" + DataDefine.m_wallDataFileName + "缺失，请检查文件是否存在");
                return result;
            }
        }

        /// <summary>
        /// Reloads the file fresh and then sets the value attribute of each node it recognizes.
        /// Nodes missing from the file are not created, and unknown nodes are kept as they are.
        /// </summary>
        private void SaveConfig()
        {
            foreach (XmlNode childNode in LoadConfigRoot().ChildNodes)
            {
                if (childNode.Name == DataDefine.m_strNodeWallHeight)
                {
                    if (childNode is XmlElement element)
                    {
                        // Saved with a trailing '|' after each height, in the format SplitValues
                        // reads back.
                        element.SetAttribute(DataDefine.m_strValueAttribute, JoinValues(m_lstWallHeight));
                    }
                }
                else if (childNode.Name == DataDefine.m_strNodeWallHeightSecond)
                {
                    if (childNode is XmlElement element)
                    {
                        element.SetAttribute(DataDefine.m_strValueAttribute, JoinValues(m_lstWallHeightSecond));
                    }
                }
                else if (childNode.Name == DataDefine.m_strNodeLeftKeepWarmWidth)
                {
                    if (childNode is XmlElement element)
                    {
                        element.SetAttribute(DataDefine.m_strValueAttribute, numLeftKeepWarmWidth.Value.ToString());
                    }
                }
                else if (childNode.Name == DataDefine.m_strNodeWallWidth)
                {
                    if (childNode is XmlElement element)
                    {
                        element.SetAttribute(DataDefine.m_strValueAttribute, numWallWidth.Value.ToString());
                    }
                }
                else if (childNode.Name == DataDefine.m_strNodeRightKeepWarmWidth)
                {
                    if (childNode is XmlElement element)
                    {
                        element.SetAttribute(DataDefine.m_strValueAttribute, numRightKeepWarmWidth.Value.ToString());
                    }
                }
                else if (childNode.Name == DataDefine.m_strNodeLeftKeepWarmId)
                {
                    if (childNode is XmlElement element)
                    {
                        element.SetAttribute(DataDefine.m_strValueAttribute, m_controlData.leftKeepWarmId.IntegerValue.ToString());
                    }
                }
                else if (childNode.Name == DataDefine.m_strNodeRightKeepWarmId)
                {
                    if (childNode is XmlElement element)
                    {
                        element.SetAttribute(DataDefine.m_strValueAttribute, m_controlData.rightKeepWarmId.IntegerValue.ToString());
                    }
                }
                else if (childNode.Name == DataDefine.m_strNodePageNum)
                {
                    if (childNode is XmlElement element)
                    {
                        element.SetAttribute(DataDefine.m_strValueAttribute, m_controlData.nPageNum.ToString());
                    }
                }
                else if (childNode.Name == DataDefine.m_strNodeWallTypeId)
                {
                    if (childNode is XmlElement element)
                    {
                        element.SetAttribute(DataDefine.m_strValueAttribute, m_controlData.wallTypeId.IntegerValue.ToString());
                    }
                }
                else if (childNode.Name == DataDefine.m_strNodeWallOffset)
                {
                    XmlElement element = childNode as XmlElement;
                    element.SetAttribute(DataDefine.m_strValueAttribute, txtWallOffset.Text);
                }
                else if (childNode.Name == DataDefine.m_strNodeWallOffsetSecond)
                {
                    XmlElement element = childNode as XmlElement;
                    element.SetAttribute(DataDefine.m_strValueAttribute, txtWallOffsetSecond.Text);
                }
                else if (childNode.Name == DataDefine.m_strNodeCreateArcWall)
                {
                    XmlElement element = childNode as XmlElement;
                    // bool.ToString writes "True" or "False", which ReadConfig compares in upper
                    // case.
                    element.SetAttribute(DataDefine.m_strValueAttribute, btnArcWall.Checked.ToString());
                }
            }
            m_configXml.Save(m_strFileName);
        }

        /// <summary>
        /// A missing file leaves the defaults in place. The nodes are applied in file order, and a
        /// non-numeric id or page value makes int.Parse throw out of this method.
        /// </summary>
        private void ReadConfig()
        {
            XmlElement root = LoadConfigRoot();
            if (root == null)
            {
                return;
            }
            foreach (XmlNode childNode in root.ChildNodes)
            {
                if (childNode.Name == DataDefine.m_strNodeWallHeight)
                {
                    XmlElement element = childNode as XmlElement;
                    // The remembered heights fill both the combo and the list that it is rebuilt
                    // from and that SaveConfig writes back.
                    cmbWallHeight.Items.Clear();
                    m_lstWallHeight.Clear();
                    foreach (string item in SplitValues(element.GetAttribute(DataDefine.m_strValueAttribute)))
                    {
                        cmbWallHeight.Items.Add(item);
                        m_lstWallHeight.Add(item);
                    }
                    continue;
                }
                if (childNode.Name == DataDefine.m_strNodeWallHeightSecond)
                {
                    XmlElement element = childNode as XmlElement;
                    cmbWallHeightSecond.Items.Clear();
                    m_lstWallHeightSecond.Clear();
                    foreach (string item in SplitValues(element.GetAttribute(DataDefine.m_strValueAttribute)))
                    {
                        cmbWallHeightSecond.Items.Add(item);
                        m_lstWallHeightSecond.Add(item);
                    }
                    continue;
                }
                if (childNode.Name == DataDefine.m_strNodeLeftKeepWarmWidth)
                {
                    XmlElement element = childNode as XmlElement;
                    numLeftKeepWarmWidth.Text = element.GetAttribute(DataDefine.m_strValueAttribute);
                    continue;
                }
                if (childNode.Name == DataDefine.m_strNodeWallWidth)
                {
                    XmlElement element = childNode as XmlElement;
                    numWallWidth.Text = element.GetAttribute(DataDefine.m_strValueAttribute);
                    continue;
                }
                if (childNode.Name == DataDefine.m_strNodeRightKeepWarmWidth)
                {
                    XmlElement element = childNode as XmlElement;
                    numRightKeepWarmWidth.Text = element.GetAttribute(DataDefine.m_strValueAttribute);
                    continue;
                }
                if (childNode.Name == DataDefine.m_strNodeLeftKeepWarmId)
                {
                    XmlElement element = childNode as XmlElement;
                    m_controlData.leftKeepWarmId = new ElementId(int.Parse(element.GetAttribute(DataDefine.m_strValueAttribute)));
                    continue;
                }
                if (childNode.Name == DataDefine.m_strNodeRightKeepWarmId)
                {
                    XmlElement element = childNode as XmlElement;
                    m_controlData.rightKeepWarmId = new ElementId(int.Parse(element.GetAttribute(DataDefine.m_strValueAttribute)));
                    continue;
                }
                if (childNode.Name == DataDefine.m_strNodePageNum)
                {
                    XmlElement element = childNode as XmlElement;
                    m_controlData.nPageNum = int.Parse(element.GetAttribute(DataDefine.m_strValueAttribute));
                    // Setting the tab raises SwitchPage, which for page 1 rebuilds the tree. A
                    // wall type id node read after this affects tree selection only on a later
                    // rebuild.
                    tabWall.SelectedIndex = m_controlData.nPageNum;
                    continue;
                }
                if (childNode.Name == DataDefine.m_strNodeWallOffset)
                {
                    XmlElement element = childNode as XmlElement;
                    txtWallOffset.Text = element.GetAttribute(DataDefine.m_strValueAttribute);
                    continue;
                }
                if (childNode.Name == DataDefine.m_strNodeWallOffsetSecond)
                {
                    XmlElement element = childNode as XmlElement;
                    txtWallOffsetSecond.Text = element.GetAttribute(DataDefine.m_strValueAttribute);
                    continue;
                }
                if (childNode.Name == DataDefine.m_strNodeCreateArcWall)
                {
                    XmlElement element = childNode as XmlElement;
                    // The comparison ignores case; any value other than "TRUE" selects the
                    // arch-wall button.
                    bool isArc = element.GetAttribute(DataDefine.m_strValueAttribute).ToUpper().CompareTo("TRUE") == 0;
                    btnArchWall.Checked = !isArc;
                    btnArcWall.Checked = isArc;
                    continue;
                }
                if (childNode.Name == DataDefine.m_strNodeWallTypeId)
                {
                    XmlElement element = childNode as XmlElement;
                    m_controlData.wallTypeId = new ElementId(int.Parse(element.GetAttribute(DataDefine.m_strValueAttribute)));
                    try
                    {
                        // If the stored type no longer exists, the first basic type is used
                        // instead. The empty catch keeps the stored id when that lookup throws,
                        // for example when there are no basic types.
                        if (m_OriginalDoc.GetElement(m_controlData.wallTypeId) == null)
                        {
                            m_controlData.wallTypeId = new ElementId(int.Parse(treeWallTypes.Nodes[0].FirstNode.Name));
                        }
                    }
                    catch (Exception)
                    {
                    }
                    // Remembered so that later tree rebuilds select this type.
                    m_WallSelectedTypeId = m_controlData.wallTypeId;
                }
            }
        }

        /// <summary>
        /// Appends "|" after each item: ["2800","3000"] gives "2800|3000|". An empty list returns
        /// null.
        /// </summary>
        private string JoinValues(List<string> strLst)
        {
            string text = null;
            foreach (string item in strLst)
            {
                text = text + item + "|";
            }
            return text;
        }

        /// <summary>
        /// Reverses JoinValues: "2800|3000|" gives ["2800","3000"]. Text after the last '|' is
        /// dropped, so "a|b" gives ["a"], and "" or "|" give an empty list.
        /// </summary>
        private List<string> SplitValues(string strValue)
        {
            int barIndex = 0;
            List<string> list = new List<string>();
            while (true)
            {
                if (strValue == "|")
                {
                    break;
                }
                barIndex = strValue.IndexOf("|");
                if (barIndex == -1)
                {
                    break;
                }
                list.Add(strValue.Substring(0, barIndex));
                // Cuts the string at the bar and then removes the bar itself, so the next pass
                // starts at the following value.
                strValue = strValue.Substring(barIndex).Remove(0, 1);
                barIndex = 0;
            }
            return list;
        }

        /// <summary>
        /// KeyPreview is on, so Escape from any control reaches here. Close raises FormClosed,
        /// which calls PressEsc as well, so this path sends Escape to Revit twice.
        /// </summary>
        private void DrawWallForm_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar == 27)
            {
                Close();
                PressEsc();
            }
        }

        /// <summary>
        /// Makes the two shape buttons act as a pair, so exactly one is checked after a click.
        /// </summary>
        private void btnArchWall_Click(object sender, EventArgs e)
        {
            btnArchWall.Checked = true;
            btnArcWall.Checked = false;
        }

        private void btnArcWall_Click(object sender, EventArgs e)
        {
            btnArchWall.Checked = false;
            btnArcWall.Checked = true;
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
        /// Creates both tab pages with controls at identical positions, wires the event handlers,
        /// turns on KeyPreview and owner-drawn tree text, and places the wall-type panel at x 212,
        /// outside the draw-page width.
        /// </summary>
        private void InitializeComponent()
        {
            this.txtWallOffset = new System.Windows.Forms.TextBox();
            this.cmbWallHeight = new System.Windows.Forms.ComboBox();
            this.cmbLocation = new System.Windows.Forms.ComboBox();
            this.cmbMaterial = new System.Windows.Forms.ComboBox();
            this.cmbPurpose = new System.Windows.Forms.ComboBox();
            this.lblWallOffset = new System.Windows.Forms.Label();
            this.lblWallHeight = new System.Windows.Forms.Label();
            this.lblLocation = new System.Windows.Forms.Label();
            this.lblMaterial = new System.Windows.Forms.Label();
            this.lblPurpose = new System.Windows.Forms.Label();
            this.numRightKeepWarmWidth = new System.Windows.Forms.NumericUpDown();
            this.numWallWidth = new System.Windows.Forms.NumericUpDown();
            this.numLeftKeepWarmWidth = new System.Windows.Forms.NumericUpDown();
            this.lblWall = new System.Windows.Forms.Label();
            this.btnRightMaterial = new System.Windows.Forms.Button();
            this.btnLeftMaterial = new System.Windows.Forms.Button();
            this.panelPreviewLeft = new System.Windows.Forms.Panel();
            this.txtWallOffsetSecond = new System.Windows.Forms.TextBox();
            this.cmbWallHeightSecond = new System.Windows.Forms.ComboBox();
            this.cmbLocationSecond = new System.Windows.Forms.ComboBox();
            this.cmbMaterialSecond = new System.Windows.Forms.ComboBox();
            this.cmbPurposeSecond = new System.Windows.Forms.ComboBox();
            this.lblWallOffsetSecond = new System.Windows.Forms.Label();
            this.lblWallHeightSecond = new System.Windows.Forms.Label();
            this.lblLocationSecond = new System.Windows.Forms.Label();
            this.lblMaterialSecond = new System.Windows.Forms.Label();
            this.lblPurposeSecond = new System.Windows.Forms.Label();
            this.numRightKeepWarmWidthSecond = new System.Windows.Forms.NumericUpDown();
            this.numWallWidthSecond = new System.Windows.Forms.NumericUpDown();
            this.numLeftKeepWarmWidthSecond = new System.Windows.Forms.NumericUpDown();
            this.lblWallSecond = new System.Windows.Forms.Label();
            this.btnRightMaterialSecond = new System.Windows.Forms.Button();
            this.btnLeftMaterialSecond = new System.Windows.Forms.Button();
            this.panelPreviewRight = new System.Windows.Forms.Panel();
            this.panelWallTypes = new System.Windows.Forms.Panel();
            this.treeWallTypes = new System.Windows.Forms.TreeView();
            this.tabWall = new System.Windows.Forms.TabControl();
            this.tabPageDraw = new System.Windows.Forms.TabPage();
            this.tabPageWallType = new System.Windows.Forms.TabPage();
            this.toolStripWallShape = new System.Windows.Forms.ToolStrip();
            this.btnArcWall = new System.Windows.Forms.ToolStripButton();
            this.btnArchWall = new System.Windows.Forms.ToolStripButton();
            ((System.ComponentModel.ISupportInitialize)(this.numRightKeepWarmWidth)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numWallWidth)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numLeftKeepWarmWidth)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numRightKeepWarmWidthSecond)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numWallWidthSecond)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numLeftKeepWarmWidthSecond)).BeginInit();
            this.panelWallTypes.SuspendLayout();
            this.tabWall.SuspendLayout();
            this.tabPageDraw.SuspendLayout();
            this.tabPageWallType.SuspendLayout();
            this.toolStripWallShape.SuspendLayout();
            this.SuspendLayout();
            // 
            // txtWallOffset
            // 
            this.txtWallOffset.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txtWallOffset.Location = new System.Drawing.Point(91, 321);
            this.txtWallOffset.Name = "txtWallOffset";
            this.txtWallOffset.Size = new System.Drawing.Size(93, 21);
            this.txtWallOffset.TabIndex = 16;
            this.txtWallOffset.Text = "0";
            this.txtWallOffset.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtWallOffset_KeyPress);
            // 
            // cmbWallHeight
            // 
            this.cmbWallHeight.FormattingEnabled = true;
            this.cmbWallHeight.Location = new System.Drawing.Point(88, 294);
            this.cmbWallHeight.MaxLength = 9;
            this.cmbWallHeight.Name = "cmbWallHeight";
            this.cmbWallHeight.Size = new System.Drawing.Size(97, 20);
            this.cmbWallHeight.TabIndex = 15;
            this.cmbWallHeight.Text = "0";
            this.cmbWallHeight.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.cmbWallHeight_KeyPress);
            this.cmbWallHeight.KeyUp += new System.Windows.Forms.KeyEventHandler(this.cmbWallHeight_KeyUp);
            this.cmbWallHeight.MouseLeave += new System.EventHandler(this.cmbWallHeight_MouseLeave);
            // 
            // cmbLocation
            // 
            this.cmbLocation.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbLocation.FormattingEnabled = true;
            this.cmbLocation.Location = new System.Drawing.Point(88, 267);
            this.cmbLocation.Name = "cmbLocation";
            this.cmbLocation.Size = new System.Drawing.Size(97, 20);
            this.cmbLocation.TabIndex = 14;
            this.cmbLocation.TextChanged += new System.EventHandler(this.cmbLocation_TextChanged);
            // 
            // cmbMaterial
            // 
            this.cmbMaterial.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbMaterial.FormattingEnabled = true;
            this.cmbMaterial.Location = new System.Drawing.Point(88, 240);
            this.cmbMaterial.Name = "cmbMaterial";
            this.cmbMaterial.Size = new System.Drawing.Size(97, 20);
            this.cmbMaterial.TabIndex = 13;
            // 
            // cmbPurpose
            // 
            this.cmbPurpose.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbPurpose.FormattingEnabled = true;
            this.cmbPurpose.Location = new System.Drawing.Point(88, 214);
            this.cmbPurpose.Name = "cmbPurpose";
            this.cmbPurpose.Size = new System.Drawing.Size(97, 20);
            this.cmbPurpose.TabIndex = 12;
            // 
            // lblWallOffset
            // 
            this.lblWallOffset.AutoSize = true;
            this.lblWallOffset.Location = new System.Drawing.Point(2, 326);
            this.lblWallOffset.Name = "lblWallOffset";
            this.lblWallOffset.Size = new System.Drawing.Size(89, 12);
            this.lblWallOffset.TabIndex = 11;
            this.lblWallOffset.Text = "断开偏移距离：";
            // 
            // lblWallHeight
            // 
            this.lblWallHeight.AutoSize = true;
            this.lblWallHeight.Location = new System.Drawing.Point(23, 299);
            this.lblWallHeight.Name = "lblWallHeight";
            this.lblWallHeight.Size = new System.Drawing.Size(65, 12);
            this.lblWallHeight.TabIndex = 10;
            this.lblWallHeight.Text = "墙高(内部)：";
            // 
            // lblLocation
            // 
            this.lblLocation.AutoSize = true;
            this.lblLocation.Location = new System.Drawing.Point(35, 272);
            this.lblLocation.Name = "lblLocation";
            this.lblLocation.Size = new System.Drawing.Size(53, 12);
            this.lblLocation.TabIndex = 9;
            this.lblLocation.Text = "标高线定位：";
            // 
            // lblMaterial
            // 
            this.lblMaterial.AutoSize = true;
            this.lblMaterial.Location = new System.Drawing.Point(47, 245);
            this.lblMaterial.Name = "lblMaterial";
            this.lblMaterial.Size = new System.Drawing.Size(41, 12);
            this.lblMaterial.TabIndex = 8;
            this.lblMaterial.Text = "填充类型：";
            // 
            // lblPurpose
            // 
            this.lblPurpose.AutoSize = true;
            this.lblPurpose.Location = new System.Drawing.Point(47, 218);
            this.lblPurpose.Name = "lblPurpose";
            this.lblPurpose.Size = new System.Drawing.Size(41, 12);
            this.lblPurpose.TabIndex = 7;
            this.lblPurpose.Text = "墙体类型：";
            // 
            // numRightKeepWarmWidth
            // 
            this.numRightKeepWarmWidth.Increment = new decimal(new int[] {
            10,
            0,
            0,
            0});
            this.numRightKeepWarmWidth.Location = new System.Drawing.Point(131, 188);
            this.numRightKeepWarmWidth.Maximum = new decimal(new int[] {
            1000,
            0,
            0,
            0});
            this.numRightKeepWarmWidth.Name = "numRightKeepWarmWidth";
            this.numRightKeepWarmWidth.Size = new System.Drawing.Size(54, 21);
            this.numRightKeepWarmWidth.TabIndex = 6;
            this.numRightKeepWarmWidth.ValueChanged += new System.EventHandler(this.numRightKeepWarmWidth_ValueChanged);
            this.numRightKeepWarmWidth.KeyUp += new System.Windows.Forms.KeyEventHandler(this.numRightKeepWarmWidth_KeyUp);
            // 
            // numWallWidth
            // 
            this.numWallWidth.Increment = new decimal(new int[] {
            10,
            0,
            0,
            0});
            this.numWallWidth.Location = new System.Drawing.Point(66, 188);
            this.numWallWidth.Maximum = new decimal(new int[] {
            1000,
            0,
            0,
            0});
            this.numWallWidth.Name = "numWallWidth";
            this.numWallWidth.Size = new System.Drawing.Size(55, 21);
            this.numWallWidth.TabIndex = 5;
            this.numWallWidth.Value = new decimal(new int[] {
            200,
            0,
            0,
            0});
            this.numWallWidth.ValueChanged += new System.EventHandler(this.numWallWidth_ValueChanged);
            this.numWallWidth.KeyUp += new System.Windows.Forms.KeyEventHandler(this.numWallWidth_KeyUp);
            // 
            // numLeftKeepWarmWidth
            // 
            this.numLeftKeepWarmWidth.Increment = new decimal(new int[] {
            10,
            0,
            0,
            0});
            this.numLeftKeepWarmWidth.Location = new System.Drawing.Point(4, 188);
            this.numLeftKeepWarmWidth.Maximum = new decimal(new int[] {
            1000,
            0,
            0,
            0});
            this.numLeftKeepWarmWidth.Name = "numLeftKeepWarmWidth";
            this.numLeftKeepWarmWidth.Size = new System.Drawing.Size(51, 21);
            this.numLeftKeepWarmWidth.TabIndex = 4;
            this.numLeftKeepWarmWidth.ValueChanged += new System.EventHandler(this.numLeftKeepWarmWidth_ValueChanged);
            this.numLeftKeepWarmWidth.KeyUp += new System.Windows.Forms.KeyEventHandler(this.numLeftKeepWarmWidth_KeyUp);
            // 
            // lblWall
            // 
            this.lblWall.AutoSize = true;
            this.lblWall.Location = new System.Drawing.Point(79, 162);
            this.lblWall.Name = "lblWall";
            this.lblWall.Size = new System.Drawing.Size(29, 12);
            this.lblWall.TabIndex = 3;
            this.lblWall.Text = "墙体";
            // 
            // btnRightMaterial
            // 
            this.btnRightMaterial.Location = new System.Drawing.Point(131, 158);
            this.btnRightMaterial.Name = "btnRightMaterial";
            this.btnRightMaterial.Size = new System.Drawing.Size(54, 23);
            this.btnRightMaterial.TabIndex = 2;
            this.btnRightMaterial.Text = "材质";
            this.btnRightMaterial.UseVisualStyleBackColor = true;
            this.btnRightMaterial.Click += new System.EventHandler(this.btnRightMaterial_Click);
            // 
            // btnLeftMaterial
            // 
            this.btnLeftMaterial.Location = new System.Drawing.Point(4, 158);
            this.btnLeftMaterial.Name = "btnLeftMaterial";
            this.btnLeftMaterial.Size = new System.Drawing.Size(54, 23);
            this.btnLeftMaterial.TabIndex = 1;
            this.btnLeftMaterial.Text = "材质";
            this.btnLeftMaterial.UseVisualStyleBackColor = true;
            this.btnLeftMaterial.Click += new System.EventHandler(this.btnLeftMaterial_Click);
            // 
            // panelPreviewLeft
            // 
            this.panelPreviewLeft.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panelPreviewLeft.Location = new System.Drawing.Point(4, 5);
            this.panelPreviewLeft.Name = "panelPreviewLeft";
            this.panelPreviewLeft.Size = new System.Drawing.Size(181, 147);
            this.panelPreviewLeft.TabIndex = 0;
            // 
            // txtWallOffsetSecond
            // 
            this.txtWallOffsetSecond.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txtWallOffsetSecond.Location = new System.Drawing.Point(91, 321);
            this.txtWallOffsetSecond.Name = "txtWallOffsetSecond";
            this.txtWallOffsetSecond.Size = new System.Drawing.Size(93, 21);
            this.txtWallOffsetSecond.TabIndex = 32;
            this.txtWallOffsetSecond.Text = "0";
            this.txtWallOffsetSecond.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtWallOffsetSecond_KeyPress);
            // 
            // cmbWallHeightSecond
            // 
            this.cmbWallHeightSecond.FormattingEnabled = true;
            this.cmbWallHeightSecond.Location = new System.Drawing.Point(88, 294);
            this.cmbWallHeightSecond.MaxLength = 9;
            this.cmbWallHeightSecond.Name = "cmbWallHeightSecond";
            this.cmbWallHeightSecond.Size = new System.Drawing.Size(97, 20);
            this.cmbWallHeightSecond.TabIndex = 31;
            this.cmbWallHeightSecond.Text = "0";
            this.cmbWallHeightSecond.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.cmbWallHeightSecond_KeyPress);
            this.cmbWallHeightSecond.KeyUp += new System.Windows.Forms.KeyEventHandler(this.cmbWallHeightSecond_KeyUp);
            this.cmbWallHeightSecond.MouseLeave += new System.EventHandler(this.cmbWallHeight_MouseLeave);
            // 
            // cmbLocationSecond
            // 
            this.cmbLocationSecond.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbLocationSecond.FormattingEnabled = true;
            this.cmbLocationSecond.Location = new System.Drawing.Point(88, 267);
            this.cmbLocationSecond.Name = "cmbLocationSecond";
            this.cmbLocationSecond.Size = new System.Drawing.Size(97, 20);
            this.cmbLocationSecond.TabIndex = 30;
            this.cmbLocationSecond.TextChanged += new System.EventHandler(this.cmbLocationSecond_TextChanged);
            // 
            // cmbMaterialSecond
            // 
            this.cmbMaterialSecond.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbMaterialSecond.FormattingEnabled = true;
            this.cmbMaterialSecond.Location = new System.Drawing.Point(88, 240);
            this.cmbMaterialSecond.Name = "cmbMaterialSecond";
            this.cmbMaterialSecond.Size = new System.Drawing.Size(97, 20);
            this.cmbMaterialSecond.TabIndex = 29;
            // 
            // cmbPurposeSecond
            // 
            this.cmbPurposeSecond.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbPurposeSecond.FormattingEnabled = true;
            this.cmbPurposeSecond.Location = new System.Drawing.Point(88, 214);
            this.cmbPurposeSecond.Name = "cmbPurposeSecond";
            this.cmbPurposeSecond.Size = new System.Drawing.Size(97, 20);
            this.cmbPurposeSecond.TabIndex = 28;
            // 
            // lblWallOffsetSecond
            // 
            this.lblWallOffsetSecond.AutoSize = true;
            this.lblWallOffsetSecond.Location = new System.Drawing.Point(2, 326);
            this.lblWallOffsetSecond.Name = "lblWallOffsetSecond";
            this.lblWallOffsetSecond.Size = new System.Drawing.Size(89, 12);
            this.lblWallOffsetSecond.TabIndex = 27;
            this.lblWallOffsetSecond.Text = "断开偏移距离：";
            // 
            // lblWallHeightSecond
            // 
            this.lblWallHeightSecond.AutoSize = true;
            this.lblWallHeightSecond.Location = new System.Drawing.Point(23, 299);
            this.lblWallHeightSecond.Name = "lblWallHeightSecond";
            this.lblWallHeightSecond.Size = new System.Drawing.Size(65, 12);
            this.lblWallHeightSecond.TabIndex = 26;
            this.lblWallHeightSecond.Text = "墙高(内部)：";
            // 
            // lblLocationSecond
            // 
            this.lblLocationSecond.AutoSize = true;
            this.lblLocationSecond.Location = new System.Drawing.Point(35, 272);
            this.lblLocationSecond.Name = "lblLocationSecond";
            this.lblLocationSecond.Size = new System.Drawing.Size(53, 12);
            this.lblLocationSecond.TabIndex = 25;
            this.lblLocationSecond.Text = "标高线定位：";
            // 
            // lblMaterialSecond
            // 
            this.lblMaterialSecond.AutoSize = true;
            this.lblMaterialSecond.Location = new System.Drawing.Point(47, 245);
            this.lblMaterialSecond.Name = "lblMaterialSecond";
            this.lblMaterialSecond.Size = new System.Drawing.Size(41, 12);
            this.lblMaterialSecond.TabIndex = 24;
            this.lblMaterialSecond.Text = "填充类型：";
            // 
            // lblPurposeSecond
            // 
            this.lblPurposeSecond.AutoSize = true;
            this.lblPurposeSecond.Location = new System.Drawing.Point(47, 218);
            this.lblPurposeSecond.Name = "lblPurposeSecond";
            this.lblPurposeSecond.Size = new System.Drawing.Size(41, 12);
            this.lblPurposeSecond.TabIndex = 23;
            this.lblPurposeSecond.Text = "墙体类型：";
            // 
            // numRightKeepWarmWidthSecond
            // 
            this.numRightKeepWarmWidthSecond.Location = new System.Drawing.Point(131, 188);
            this.numRightKeepWarmWidthSecond.Maximum = new decimal(new int[] {
            1000,
            0,
            0,
            0});
            this.numRightKeepWarmWidthSecond.Name = "numRightKeepWarmWidthSecond";
            this.numRightKeepWarmWidthSecond.Size = new System.Drawing.Size(54, 21);
            this.numRightKeepWarmWidthSecond.TabIndex = 22;
            // 
            // numWallWidthSecond
            // 
            this.numWallWidthSecond.Increment = new decimal(new int[] {
            10,
            0,
            0,
            0});
            this.numWallWidthSecond.Location = new System.Drawing.Point(66, 188);
            this.numWallWidthSecond.Maximum = new decimal(new int[] {
            1000,
            0,
            0,
            0});
            this.numWallWidthSecond.Name = "numWallWidthSecond";
            this.numWallWidthSecond.Size = new System.Drawing.Size(55, 21);
            this.numWallWidthSecond.TabIndex = 21;
            this.numWallWidthSecond.Value = new decimal(new int[] {
            200,
            0,
            0,
            0});
            // 
            // numLeftKeepWarmWidthSecond
            // 
            this.numLeftKeepWarmWidthSecond.Increment = new decimal(new int[] {
            10,
            0,
            0,
            0});
            this.numLeftKeepWarmWidthSecond.Location = new System.Drawing.Point(4, 188);
            this.numLeftKeepWarmWidthSecond.Maximum = new decimal(new int[] {
            1000,
            0,
            0,
            0});
            this.numLeftKeepWarmWidthSecond.Name = "numLeftKeepWarmWidthSecond";
            this.numLeftKeepWarmWidthSecond.Size = new System.Drawing.Size(51, 21);
            this.numLeftKeepWarmWidthSecond.TabIndex = 20;
            // 
            // lblWallSecond
            // 
            this.lblWallSecond.AutoSize = true;
            this.lblWallSecond.Location = new System.Drawing.Point(79, 162);
            this.lblWallSecond.Name = "lblWallSecond";
            this.lblWallSecond.Size = new System.Drawing.Size(29, 12);
            this.lblWallSecond.TabIndex = 19;
            this.lblWallSecond.Text = "墙体";
            // 
            // btnRightMaterialSecond
            // 
            this.btnRightMaterialSecond.Location = new System.Drawing.Point(131, 158);
            this.btnRightMaterialSecond.Name = "btnRightMaterialSecond";
            this.btnRightMaterialSecond.Size = new System.Drawing.Size(54, 23);
            this.btnRightMaterialSecond.TabIndex = 18;
            this.btnRightMaterialSecond.Text = "材质";
            this.btnRightMaterialSecond.UseVisualStyleBackColor = true;
            // 
            // btnLeftMaterialSecond
            // 
            this.btnLeftMaterialSecond.Location = new System.Drawing.Point(4, 158);
            this.btnLeftMaterialSecond.Name = "btnLeftMaterialSecond";
            this.btnLeftMaterialSecond.Size = new System.Drawing.Size(54, 23);
            this.btnLeftMaterialSecond.TabIndex = 17;
            this.btnLeftMaterialSecond.Text = "材质";
            this.btnLeftMaterialSecond.UseVisualStyleBackColor = true;
            // 
            // panelPreviewRight
            // 
            this.panelPreviewRight.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panelPreviewRight.Location = new System.Drawing.Point(4, 5);
            this.panelPreviewRight.Name = "panelPreviewRight";
            this.panelPreviewRight.Size = new System.Drawing.Size(181, 147);
            this.panelPreviewRight.TabIndex = 0;
            // 
            // panelWallTypes
            // 
            this.panelWallTypes.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panelWallTypes.Controls.Add(this.treeWallTypes);
            this.panelWallTypes.Location = new System.Drawing.Point(212, 27);
            this.panelWallTypes.Name = "panelWallTypes";
            this.panelWallTypes.Size = new System.Drawing.Size(169, 382);
            this.panelWallTypes.TabIndex = 1;
            // 
            // treeWallTypes
            // 
            this.treeWallTypes.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.treeWallTypes.DrawMode = System.Windows.Forms.TreeViewDrawMode.OwnerDrawText;
            this.treeWallTypes.ForeColor = System.Drawing.SystemColors.WindowText;
            this.treeWallTypes.HideSelection = false;
            this.treeWallTypes.Location = new System.Drawing.Point(3, 5);
            this.treeWallTypes.Name = "treeWallTypes";
            this.treeWallTypes.Size = new System.Drawing.Size(162, 371);
            this.treeWallTypes.TabIndex = 0;
            this.treeWallTypes.DrawNode += new System.Windows.Forms.DrawTreeNodeEventHandler(this.treeWallTypes_DrawNode);
            this.treeWallTypes.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.treeWallTypes_AfterSelect);
            // 
            // tabWall
            // 
            this.tabWall.Controls.Add(this.tabPageDraw);
            this.tabWall.Controls.Add(this.tabPageWallType);
            this.tabWall.Location = new System.Drawing.Point(4, 5);
            this.tabWall.Margin = new System.Windows.Forms.Padding(2);
            this.tabWall.Name = "tabWall";
            this.tabWall.SelectedIndex = 0;
            this.tabWall.Size = new System.Drawing.Size(198, 373);
            this.tabWall.TabIndex = 2;
            this.tabWall.SelectedIndexChanged += new System.EventHandler(this.tabWall_SelectedIndexChanged);
            // 
            // tabPageDraw
            // 
            this.tabPageDraw.Controls.Add(this.txtWallOffset);
            this.tabPageDraw.Controls.Add(this.panelPreviewLeft);
            this.tabPageDraw.Controls.Add(this.cmbWallHeight);
            this.tabPageDraw.Controls.Add(this.btnLeftMaterial);
            this.tabPageDraw.Controls.Add(this.cmbLocation);
            this.tabPageDraw.Controls.Add(this.btnRightMaterial);
            this.tabPageDraw.Controls.Add(this.cmbMaterial);
            this.tabPageDraw.Controls.Add(this.lblWall);
            this.tabPageDraw.Controls.Add(this.cmbPurpose);
            this.tabPageDraw.Controls.Add(this.numLeftKeepWarmWidth);
            this.tabPageDraw.Controls.Add(this.lblWallOffset);
            this.tabPageDraw.Controls.Add(this.numWallWidth);
            this.tabPageDraw.Controls.Add(this.lblWallHeight);
            this.tabPageDraw.Controls.Add(this.numRightKeepWarmWidth);
            this.tabPageDraw.Controls.Add(this.lblLocation);
            this.tabPageDraw.Controls.Add(this.lblPurpose);
            this.tabPageDraw.Controls.Add(this.lblMaterial);
            this.tabPageDraw.Location = new System.Drawing.Point(4, 22);
            this.tabPageDraw.Margin = new System.Windows.Forms.Padding(2);
            this.tabPageDraw.Name = "tabPageDraw";
            this.tabPageDraw.Padding = new System.Windows.Forms.Padding(2);
            this.tabPageDraw.Size = new System.Drawing.Size(190, 347);
            this.tabPageDraw.TabIndex = 0;
            this.tabPageDraw.Text = "圆拱墙";
            this.tabPageDraw.UseVisualStyleBackColor = true;
            // 
            // tabPageWallType
            // 
            this.tabPageWallType.Controls.Add(this.txtWallOffsetSecond);
            this.tabPageWallType.Controls.Add(this.panelPreviewRight);
            this.tabPageWallType.Controls.Add(this.cmbWallHeightSecond);
            this.tabPageWallType.Controls.Add(this.btnLeftMaterialSecond);
            this.tabPageWallType.Controls.Add(this.cmbLocationSecond);
            this.tabPageWallType.Controls.Add(this.btnRightMaterialSecond);
            this.tabPageWallType.Controls.Add(this.cmbMaterialSecond);
            this.tabPageWallType.Controls.Add(this.lblWallSecond);
            this.tabPageWallType.Controls.Add(this.cmbPurposeSecond);
            this.tabPageWallType.Controls.Add(this.numLeftKeepWarmWidthSecond);
            this.tabPageWallType.Controls.Add(this.lblWallOffsetSecond);
            this.tabPageWallType.Controls.Add(this.numWallWidthSecond);
            this.tabPageWallType.Controls.Add(this.lblWallHeightSecond);
            this.tabPageWallType.Controls.Add(this.numRightKeepWarmWidthSecond);
            this.tabPageWallType.Controls.Add(this.lblLocationSecond);
            this.tabPageWallType.Controls.Add(this.lblPurposeSecond);
            this.tabPageWallType.Controls.Add(this.lblMaterialSecond);
            this.tabPageWallType.Location = new System.Drawing.Point(4, 22);
            this.tabPageWallType.Margin = new System.Windows.Forms.Padding(2);
            this.tabPageWallType.Name = "tabPageWallType";
            this.tabPageWallType.Padding = new System.Windows.Forms.Padding(2);
            this.tabPageWallType.Size = new System.Drawing.Size(190, 347);
            this.tabPageWallType.TabIndex = 1;
            this.tabPageWallType.Text = "墙";
            this.tabPageWallType.UseVisualStyleBackColor = true;
            // 
            // toolStripWallShape
            // 
            this.toolStripWallShape.AccessibleRole = System.Windows.Forms.AccessibleRole.TitleBar;
            this.toolStripWallShape.AutoSize = false;
            this.toolStripWallShape.BackColor = System.Drawing.SystemColors.Control;
            this.toolStripWallShape.Dock = System.Windows.Forms.DockStyle.None;
            this.toolStripWallShape.GripMargin = new System.Windows.Forms.Padding(0);
            this.toolStripWallShape.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.toolStripWallShape.ImageScalingSize = new System.Drawing.Size(20, 20);
            this.toolStripWallShape.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.btnArcWall,
            this.btnArchWall});
            this.toolStripWallShape.Location = new System.Drawing.Point(124, 382);
            this.toolStripWallShape.Name = "toolStripWallShape";
            this.toolStripWallShape.Padding = new System.Windows.Forms.Padding(0);
            this.toolStripWallShape.RenderMode = System.Windows.Forms.ToolStripRenderMode.Professional;
            this.toolStripWallShape.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.toolStripWallShape.Size = new System.Drawing.Size(78, 28);
            this.toolStripWallShape.TabIndex = 3;
            // 
            // btnArcWall
            // 
            this.btnArcWall.AutoSize = false;
            this.btnArcWall.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.btnArcWall.Image = global::WallCreateAndEdit.Properties.Resources.ArcWall;
            this.btnArcWall.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.btnArcWall.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnArcWall.Margin = new System.Windows.Forms.Padding(2, 1, 2, 2);
            this.btnArcWall.Name = "btnArcWall";
            this.btnArcWall.Size = new System.Drawing.Size(25, 25);
            this.btnArcWall.ToolTipText = "弧形墙";
            this.btnArcWall.Click += new System.EventHandler(this.btnArcWall_Click);
            // 
            // btnArchWall
            // 
            this.btnArchWall.AutoSize = false;
            this.btnArchWall.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.btnArchWall.Image = global::WallCreateAndEdit.Properties.Resources.ArchWall;
            this.btnArchWall.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.btnArchWall.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnArchWall.Margin = new System.Windows.Forms.Padding(0, 1, 5, 2);
            this.btnArchWall.Name = "btnArchWall";
            this.btnArchWall.Size = new System.Drawing.Size(25, 25);
            this.btnArchWall.ToolTipText = "圆拱墙";
            this.btnArchWall.Click += new System.EventHandler(this.btnArchWall_Click);
            // 
            // DrawWallForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(391, 416);
            this.Controls.Add(this.toolStripWallShape);
            this.Controls.Add(this.tabWall);
            this.Controls.Add(this.panelWallTypes);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DrawWallForm";
            this.ShowInTaskbar = false;
            this.Text = "创建墙体(F3切换面/中心/轴线)";
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.DrawWallForm_FormClosed);
            this.Load += new System.EventHandler(this.DrawWallForm_Load);
            this.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.DrawWallForm_KeyPress);
            ((System.ComponentModel.ISupportInitialize)(this.numRightKeepWarmWidth)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numWallWidth)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numLeftKeepWarmWidth)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numRightKeepWarmWidthSecond)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numWallWidthSecond)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numLeftKeepWarmWidthSecond)).EndInit();
            this.panelWallTypes.ResumeLayout(false);
            this.tabWall.ResumeLayout(false);
            this.tabPageDraw.ResumeLayout(false);
            this.tabPageDraw.PerformLayout();
            this.tabPageWallType.ResumeLayout(false);
            this.tabPageWallType.PerformLayout();
            this.toolStripWallShape.ResumeLayout(false);
            this.toolStripWallShape.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
