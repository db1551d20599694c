/*
 * Shows a set of wall element ids in a small Revit dialog. The user can select all of them at
 * once, or step through them one at a time with wrap-around while the active view zooms around
 * each wall. The zoom margin comes from a slider running from -5 to 5, read by ElementZoom on each
 * step and again on each scroll. The current index and the show-all flag decide whether a scroll
 * re-zooms. On close, the slider value and window position are written to a temp file, and they
 * are read back on load.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using HYArchMethodLibrary.Utils;
using WallCreateAndEdit.Properties;

namespace WallCreateAndEdit.WallModule.EditWall
{
    /// <summary>
    ///     识别结果显示窗口
    /// </summary>
    public class ViewResultsForm : System.Windows.Forms.Form
    {
        private readonly UIDocument _uiDoc;
        private readonly UIView _uiView;
        /// <summary>
        /// The constructor replaces this list with the caller's list reference, so the caller and
        /// the form share the same list.
        /// </summary>
        private readonly List<ElementId> _wallsId = new List<ElementId>();
        /// <summary>
        /// Index into _wallsId that Last and Next move with wrap-around; it starts at 0.
        /// </summary>
        private int _curWallIndex;
        private bool _isFormExpend = true;
        /// <summary>
        /// True after the Show All button or at start; while true, moving the slider does not
        /// re-zoom.
        /// </summary>
        private bool _showsAllWalls = true;
        /// <summary>
        /// Pixel height that btnExpend_Click adds to or removes from the form.
        /// </summary>
        private int _offsetDistance;

        #region 构造函数

        public ViewResultsForm(UIDocument uiDoc,
            List<ElementId> elementsIdList)
        {
            _uiDoc = uiDoc;
            _wallsId = elementsIdList;
            InitializeComponent();
            btnExpend.Image = Resources.right;
            _isFormExpend = true;
            _showsAllWalls = true;
            // Integer division runs first, so a label height of 12 gives 12/3*5 = 20. The form
            // then starts shorter by that amount.
            _offsetDistance = lblOutput.Height / 3 * 5;
            Height -= _offsetDistance;

            // The traverse handlers index the list without checking its count, so disabling these
            // controls keeps them from running when there are no walls.
            if (_wallsId.Count == 0)
            {
                btnLast.Enabled = false;
                btnAll.Enabled = false;
                btnNext.Enabled = false;
                barLevel.Enabled = false;
                btnOK.Enabled = false;
            }

            _curWallIndex = 0;
            // Finds the open UIView that shows the active view; ElementZoom zooms through it. If
            // none matches, _uiView stays null.
            foreach (var uiv in _uiDoc.GetOpenUIViews())
            {
                if (uiv.ViewId.Equals(_uiDoc.ActiveView.Id))
                {
                    _uiView = uiv;
                    break;
                }
            }
        }

        #endregion

        #region 其他方法

        /// <summary>
        ///     获取窗口对象
        /// </summary>
        /// <param name="output"></param>
        public void SetOutput(string output)
        {
            // With AutoSize on, the label width follows the new text, so the label is centered
            // after the text is set.
            if (_wallsId.Count == 0)
            {
                lblOutput.Text = @"未选择到墙元素!";
            }
            else
            {
                lblOutput.Text = output;
            }
            lblOutput.Left = (Width - lblOutput.Width) / 2;
        }

        private void btnAll_Click(object sender, EventArgs e)
        {
            if (_wallsId.Count > 0)
            {
                SetSelection(_wallsId);
                _uiDoc.ShowElements(_wallsId);
                _showsAllWalls = true;
            }
        }

        /// <summary>
        /// With 3 walls at index 0, Last moves to -1 and wraps to 2. The initial index is 0, so the
        /// first Next click shows the wall at index 1.
        /// </summary>
        private void btnTraverse_Last_Click(object sender, EventArgs e)
        {
            //循环索引
            _curWallIndex--;
            if (_curWallIndex == -1)
            {
                _curWallIndex = _wallsId.Count - 1;
            }

            var curWall = _uiDoc.Document.GetElement(_wallsId[_curWallIndex]);
            ElementZoom(curWall);
            _showsAllWalls = false;
        }

        //循环索引
        private void btnTraverse_Next_Click(object sender, EventArgs e)
        {
            // With 3 walls at index 2, Next moves to 3 and wraps to 0.
            _curWallIndex++;
            if (_curWallIndex == _wallsId.Count)
            {
                _curWallIndex = 0;
            }

            var curWall = _uiDoc.Document.GetElement(_wallsId[_curWallIndex]);
            ElementZoom(curWall);
            _showsAllWalls = false;
        }

        /// <summary>
        ///     将当前构件显示到屏幕指定位置方法.
        /// </summary>
        /// <param name="curWall">需要定位的构件</param>
        private void ElementZoom(Element curWall)
        {
            //设置选中构件
            SetSelection(curWall);

            // The element may have no box in the active view. In that case a flat box is built
            // from the wall's location line or arc, with Z set to 0; without either, no zoom.
            var bb = curWall.get_BoundingBox(_uiDoc.ActiveView);
            // Only walls whose location is a line or an arc get a fallback box; their 2D box U and
            // V become X and Y.
            if (bb == null)
            {
                if (!(curWall is Wall wall))
                {
                    return;
                }

                var curve =
                    (wall.Location as LocationCurve)?.Curve;
                var curveType = curve?.GetType();
                if (curveType == typeof(Line))
                {
                    var lineBoundingBox = Geometry.CalculateBoundingBox2D(curve as Line);
                    bb = new BoundingBoxXYZ();
                    bb.Min = new XYZ(lineBoundingBox.Min.U, lineBoundingBox.Min.V, 0);
                    bb.Max = new XYZ(lineBoundingBox.Max.U, lineBoundingBox.Max.V, 0);
                }
                else if (curveType == typeof(Arc))
                {
                    var arcBoundingBox = Geometry.CalculateBoundingBox2D(curve as Arc);
                    bb = new BoundingBoxXYZ();
                    bb.Min = new XYZ(arcBoundingBox.Min.U, arcBoundingBox.Min.V, 0);
                    bb.Max = new XYZ(arcBoundingBox.Max.U, arcBoundingBox.Max.V, 0);
                }
                if (bb == null)
                {
                    return;
                }
            }

            // Slider 0 keeps a scale of 2. A value of 3 gives 2*(3+1) = 8, and -3 gives 2/(3+1) =
            // 0.5.
            double scale = 2;
            var zoomValue = barLevel.Value;
            if (zoomValue > 0)
            {
                scale *= zoomValue + 1;
            }
            else if (zoomValue < 0)
            {
                scale /= -zoomValue + 1;
            }
            // Each corner moves outward along the box diagonal by length*scale. So with a diagonal
            // of 10 and a scale of 2, the zoom rectangle's diagonal becomes 10 + 2*20 = 50.
            var direction = (bb.Min - bb.Max).Normalize();
            var rDir = -direction;
            var dir = bb.Min - bb.Max;
            var length = dir.GetLength();
            var newMin = bb.Min + direction * length * scale;
            var newMax = bb.Max + rDir * length * scale;
            _uiView.ZoomAndCenterRectangle(newMin, newMax);
        }

        /// <summary>
        ///     查询指定构件并选中
        /// </summary>
        /// <param name="element">构件</param>
        private void SetSelection(Element element)
        {
            // Clearing first makes the single wall the whole selection rather than an addition to
            // it.
            Assist.RevitVersionFuncs.ClearSelection(_uiDoc.Selection);
            Assist.RevitVersionFuncs.AddToSelection(_uiDoc.Selection, element);
        }

        /// <summary>
        ///     查询指定构件并选中
        /// </summary>
        /// <param name="elementsId">构件ID</param>
        private void SetSelection(List<ElementId> elementsId)
        {
            // Looks up every id in the current document and hands the resulting elements to the
            // selection call in one batch.
            var elements = new List<Element>();
            foreach (var elementId in elementsId)
            {
                var element = _uiDoc.Document.GetElement(elementId);
                elements.Add(element);
            }

            Assist.RevitVersionFuncs.SetSelection(_uiDoc.Selection, elements);
        }

        /// <summary>
        ///     清除选择
        /// </summary>
        private void ClearSelection()
        {
            Assist.RevitVersionFuncs.ClearSelection(_uiDoc.Selection);
        }

        #endregion

        #region 窗口设计

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// When _isFormExpend is true, the form is in its shortened state. A click adds the offset
        /// back, switches the arrow image, and flips the flag; the next click reverses this.
        /// </summary>
        private void btnExpend_Click(object sender, EventArgs e)
        {
            if (_isFormExpend)
            {
                btnExpend.Image = Resources.left;
                Height += _offsetDistance;
                _isFormExpend = false;
            }
            else
            {
                btnExpend.Image = Resources.right;
                Height -= _offsetDistance;
                _isFormExpend = true;
            }
        }

        private void barLevel_Scroll(object sender, EventArgs e)
        {
            // Re-zooms only while a single wall is being shown. After Show All, the new slider
            // value takes effect on the next Last or Next click.
            if (_curWallIndex < _wallsId.Count
                && _curWallIndex != -1)
            {
                if (!_showsAllWalls)
                {
                    var curWall = _uiDoc.Document.GetElement(_wallsId[_curWallIndex]);
                    if (curWall == null) return;
                    ElementZoom(curWall);
                }
            }
        }

        /// <summary>
        /// Replaces the designer icon, then restores the saved slider value and position before the
        /// form is shown.
        /// </summary>
        private void ViewResultsForm_Load(object sender, EventArgs e)
        {
            Icon = WelviVio.LIB.Resource.WelviVioIcon;
            LoadSettings();
        }

        private void ViewResultsForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            SaveSettings();
        }

        private void LoadSettings()
        {
            // The settings file holds three lines in this order: slider value, X, then Y. SaveSettings
            // writes the same order.
            var fileName = Path.GetTempPath() + "fjBzhRsetting";
            // Without a saved file, the form opens centered with the slider at 0.
            if (!File.Exists(fileName))
            {
                StartPosition = FormStartPosition.CenterScreen;
                barLevel.Value = 0;
                return;
            }

            StartPosition = FormStartPosition.Manual;
            var fstream = new FileStream(fileName, FileMode.Open);
            var reader = new StreamReader(fstream);
            reader.BaseStream.Seek(0, SeekOrigin.Begin);
            //传barLevel的值
            barLevel.Value = Convert.ToInt32(reader.ReadLine());
            try
            {
                var locationX = Convert.ToInt32(reader.ReadLine());
                var locationY = Convert.ToInt32(reader.ReadLine());
                Location = new System.Drawing.Point(locationX, locationY);
            }
            catch (Exception)
            {
                reader.Close();
                fstream.Close();
                return;
            }

            reader.Close();
            fstream.Close();
        }

        /// <summary>
        /// FileMode.Create overwrites any earlier file, so only the last closed session's values
        /// are kept.
        /// </summary>
        private void SaveSettings()
        {
            var fstream = new FileStream(Path.GetTempPath()
                                         + "fjBzhRsetting", FileMode.Create);
            var writer = new StreamWriter(fstream);
            writer.WriteLine(barLevel.Value);
            writer.WriteLine(Location.X);
            writer.WriteLine(Location.Y);
            writer.Flush();

            writer.Close();
            fstream.Close();
        }

        /// <summary>
        /// MouseMove fires repeatedly, so the tooltip is reassigned from the button's Tag only when
        /// it differs from what is already set.
        /// </summary>
        private void btnTraverse_Last_MouseMove(object sender, MouseEventArgs e)
        {
            if (toolTip1.GetToolTip(btnLast) == btnLast.Tag.ToString())
            {
                return;
            }

            toolTip1.SetToolTip(btnLast, btnLast.Tag.ToString());
        }

        private void btnTraverse_Next_MouseMove(object sender, MouseEventArgs e)
        {
            if (toolTip1.GetToolTip(btnNext) == btnNext.Tag.ToString())
            {
                return;
            }

            toolTip1.SetToolTip(btnNext, btnNext.Tag.ToString());
        }

        private void btnAll_MouseMove(object sender, MouseEventArgs e)
        {
            if (toolTip1.GetToolTip(btnAll) == btnAll.Tag.ToString())
            {
                return;
            }

            toolTip1.SetToolTip(btnAll, btnAll.Tag.ToString());
        }

        private void btnExpend_MouseMove(object sender, MouseEventArgs e)
        {
            if (toolTip1.GetToolTip(btnExpend) == btnExpend.Tag.ToString())
            {
                return;
            }

            toolTip1.SetToolTip(btnExpend, btnExpend.Tag.ToString());
        }

        #region 设计器生成的代码

        //窗口私有成员
        private System.ComponentModel.IContainer components;
        private Label lblOutput;
        private Button btnAll;
        private Button btnOK;
        private Button btnCancel;
        private Button btnNext;
        private Button btnLast;
        private Button btnExpend;
        /// <summary>
        /// Its range of -5 to 5, set in InitializeComponent, bounds the zoom scale between 2/6 and
        /// 2*6.
        /// </summary>
        private TrackBar barLevel;
        private Label lblBarText;
        private ToolTip toolTip1;

        /// <summary>
        /// Builds and lays out the controls and wires their events. OK and Cancel carry dialog
        /// results, so clicking either closes the form when it is shown modally, and Cancel also
        /// answers the Esc key.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            var resources = new System.ComponentModel.ComponentResourceManager(typeof(ViewResultsForm));
            lblOutput = new Label();
            btnAll = new Button();
            btnOK = new Button();
            btnCancel = new Button();
            btnNext = new Button();
            btnLast = new Button();
            btnExpend = new Button();
            barLevel = new TrackBar();
            lblBarText = new Label();
            toolTip1 = new ToolTip(components);
            ((System.ComponentModel.ISupportInitialize)barLevel).BeginInit();
            SuspendLayout();

            //提示信息Lable
            lblOutput.AutoSize = true;
            lblOutput.Font = new System.Drawing.Font("Microsoft YaHei UI", 9F,
                System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 134);
            lblOutput.ForeColor = System.Drawing.SystemColors.ControlText;
            lblOutput.Location = new System.Drawing.Point(38, 23);
            lblOutput.Name = "lblOutput";
            lblOutput.Size = new System.Drawing.Size(41, 12);
            lblOutput.TabIndex = 0;
            lblOutput.Text = @"未选择到墙元素!";

            //全部构件显示Button
            btnAll.Location = new System.Drawing.Point(36, 61);
            btnAll.Name = "btnAll";
            btnAll.Size = new System.Drawing.Size(73, 23);
            btnAll.TabIndex = 1;
            btnAll.Tag = "视图列表窗口";
            btnAll.Text = @"视图列表窗口";
            btnAll.UseVisualStyleBackColor = true;
            btnAll.Click += btnAll_Click;
            btnAll.MouseMove += btnAll_MouseMove;

            //菜单栏Button
            btnOK.DialogResult = DialogResult.OK;
            btnOK.Location = new System.Drawing.Point(207, 61);
            btnOK.Name = "btnOK";
            btnOK.Size = new System.Drawing.Size(28, 23);
            btnOK.TabIndex = 2;
            btnOK.Text = @"开启";
            btnOK.UseVisualStyleBackColor = true;

            //菜单关闭Button
            btnCancel.DialogResult = DialogResult.Cancel;
            btnCancel.Location = new System.Drawing.Point(241, 61);
            btnCancel.Name = "btnCancel";
            btnCancel.Size = new System.Drawing.Size(28, 23);
            btnCancel.TabIndex = 3;
            btnCancel.Text = @"关闭";
            btnCancel.UseVisualStyleBackColor = true;

            //下一个构件Button
            btnNext.Location = new System.Drawing.Point(115, 61);
            btnNext.Name = "btnNext";
            btnNext.Size = new System.Drawing.Size(25, 23);
            btnNext.TabIndex = 4;
            btnNext.Tag = "下一根墙";
            btnNext.Text = @">>";
            btnNext.UseVisualStyleBackColor = true;
            btnNext.Click += btnTraverse_Next_Click;
            btnNext.MouseMove += btnTraverse_Next_MouseMove;

            //上一个构件Button
            btnLast.Location = new System.Drawing.Point(6, 61);
            btnLast.Name = "btnLast";
            btnLast.Size = new System.Drawing.Size(25, 23);
            btnLast.TabIndex = 5;
            btnLast.Tag = "上一根墙";
            btnLast.Text = @"<<";
            btnLast.UseVisualStyleBackColor = true;
            btnLast.Click += btnTraverse_Last_Click;
            btnLast.MouseMove += btnTraverse_Last_MouseMove;

            //展开或回缩Button
            btnExpend.Image = (System.Drawing.Image)resources.GetObject("btnExpend.Image");
            btnExpend.Location = new System.Drawing.Point(146, 61);
            btnExpend.Name = "btnExpend";
            btnExpend.Size = new System.Drawing.Size(23, 23);
            btnExpend.TabIndex = 6;
            btnExpend.Tag = "展开面板";
            btnExpend.UseVisualStyleBackColor = true;
            btnExpend.Click += btnExpend_Click;
            btnExpend.MouseMove += btnExpend_MouseMove;

            //滚动条
            barLevel.Location = new System.Drawing.Point(111, 90);
            barLevel.Maximum = 5;
            barLevel.Minimum = -5;
            barLevel.Name = "barLevel";
            barLevel.Size = new System.Drawing.Size(104, 45);
            barLevel.TabIndex = 7;
            barLevel.TickStyle = TickStyle.None;
            barLevel.Scroll += barLevel_Scroll;

            //滚动条说明Lable
            lblBarText.AutoSize = true;
            lblBarText.Location = new System.Drawing.Point(8, 94);
            lblBarText.Name = "lblBarText";
            lblBarText.Size = new System.Drawing.Size(101, 12);
            lblBarText.TabIndex = 8;
            lblBarText.Text = @"缩放范围";

            //窗口设置
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            AutoScaleMode = AutoScaleMode.Font;
            CancelButton = btnCancel;
            ClientSize = new System.Drawing.Size(281, 117);
            Controls.Add(lblBarText);
            Controls.Add(barLevel);
            Controls.Add(btnExpend);
            Controls.Add(btnLast);
            Controls.Add(btnNext);
            Controls.Add(btnCancel);
            Controls.Add(btnOK);
            Controls.Add(btnAll);
            Controls.Add(lblOutput);
            FormBorderStyle = FormBorderStyle.FixedSingle;
            Icon = (System.Drawing.Icon)resources.GetObject("$this.Icon");
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "ViewResultsForm";
            ShowInTaskbar = false;
            Text = @"绘图区线墙定位";
            FormClosing += ViewResultsForm_FormClosing;
            Load += ViewResultsForm_Load;
            ((System.ComponentModel.ISupportInitialize)barLevel).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }

        #endregion
    }

    #endregion
}
