/*
 * Dialog that reads a wall thickness and passes it, with the reference wall, to Revit commands.
 * The caller may preset m_dNewThick, which OnLoad shows in the text box; the read button runs a
 * command that lists matching walls, and the create button parses the box and runs a set-thickness
 * command.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using WelviVio.LIB;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Point = System.Drawing.Point;

namespace WallCreateAndEdit.WallModule
{
	public class DlgChangeWallThick : Form
	{
		public double m_dNewThick;
		private ExternalCommandData m_cmdData;
		private string m_message;
		private ElementSet m_elements;
		private Wall m_refWall;
		private IContainer components;
		private Button m_btnCreate;
		private Button m_btnCancel;
		private Button m_btnReadLine;
		private Label m_thicLabel;
		private TextBox m_wallThickBox;
		private Label label1;

		public DlgChangeWallThick()
		{
			InitializeComponent();
		}

		public DlgChangeWallThick(ExternalCommandData cmdData, ref string message, ElementSet elements, Wall refWall)
			: this()
		{
			m_cmdData = cmdData;
			// Copies the string, so text the commands write into m_message never reaches the
			// constructor's caller.
			m_message = message;
			m_elements = elements;
			m_refWall = refWall;
		}

		private void OnReadWallClick(object sender, EventArgs e)
		{
			// Disabling blocks further clicks until Execute returns.
			Enabled = false;
			CmdShowSameWalls cmdShowSameWalls = new CmdShowSameWalls();
			cmdShowSameWalls.m_refWall = m_refWall;
			cmdShowSameWalls.Execute(m_cmdData, ref m_message, m_elements);
			Enabled = true;
		}

		private void OnCreateClick(object sender, EventArgs e)
		{
			try
			{
				// Parses using the current culture; empty or malformed text throws FormatException
				// and stops before any command runs.
				m_dNewThick = Convert.ToDouble(m_wallThickBox.Text);
			}
			catch (Exception ex) when (ex is FormatException || ex is OverflowException)
			{
				WelviVio.Controls.HYMessageBox.Show("请输入正确的墙厚度值!");
				return;
			}
			// The dialog stays open afterwards, so further values can be applied.
			new CmdSetNewThick
			{
				m_dNewThick = m_dNewThick,
				m_refWall = m_refWall
			}.Execute(m_cmdData, ref m_message, m_elements);
		}

		private void OnLoad(object sender, EventArgs e)
		{
			Icon = Resource.WelviVioIcon;
			m_wallThickBox.Text = m_dNewThick.ToString();
		}

		private void OnClose(object sender, EventArgs e)
		{
			Close();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			ComponentResourceManager resources = new ComponentResourceManager(typeof(DlgChangeWallThick));
			m_btnCreate = new Button();
			m_btnCancel = new Button();
			m_btnReadLine = new Button();
			m_thicLabel = new Label();
			m_wallThickBox = new TextBox();
			label1 = new Label();
			SuspendLayout();
			m_btnCreate.Location = new Point(19, 57);
			m_btnCreate.Name = "m_btnCreate";
			m_btnCreate.Size = new Size(75, 23);
			m_btnCreate.TabIndex = 0;
			m_btnCreate.Text = "宸ョ▼鍒涘缓";
			m_btnCreate.UseVisualStyleBackColor = true;
			m_btnCreate.Click += OnCreateClick;
			m_btnCancel.DialogResult = DialogResult.Cancel;
			m_btnCancel.Location = new Point(177, 57);
			m_btnCancel.Name = "m_btnCancel";
			m_btnCancel.Size = new Size(75, 23);
			m_btnCancel.TabIndex = 1;
			m_btnCancel.Text = "鍙栨秷";
			m_btnCancel.UseVisualStyleBackColor = true;
			m_btnCancel.Click += OnClose;
			m_btnReadLine.Location = new Point(98, 57);
			m_btnReadLine.Name = "m_btnReadLine";
			m_btnReadLine.Size = new Size(75, 23);
			m_btnReadLine.TabIndex = 2;
			m_btnReadLine.Text = "鎷惧彇涓績绾?";
			m_btnReadLine.UseVisualStyleBackColor = true;
			m_btnReadLine.Click += OnReadWallClick;
			m_thicLabel.AutoSize = true;
			m_thicLabel.Location = new Point(29, 22);
			m_thicLabel.Name = "m_thicLabel";
			m_thicLabel.Size = new Size(77, 12);
			m_thicLabel.TabIndex = 3;
			m_thicLabel.Text = "鏂版敼鍔ㄥ帤搴︼細";
			m_wallThickBox.Location = new Point(113, 19);
			m_wallThickBox.Name = "m_wallThickBox";
			m_wallThickBox.Size = new Size(116, 21);
			m_wallThickBox.TabIndex = 4;
			label1.AutoSize = true;
			label1.Location = new Point(235, 22);
			label1.Name = "label1";
			label1.Size = new Size(17, 12);
			label1.TabIndex = 3;
			label1.Text = "mm";
			AcceptButton = m_btnCreate;
			AutoScaleDimensions = new SizeF(6f, 12f);
			AutoScaleMode = AutoScaleMode.Font;
			CancelButton = m_btnCancel;
			ClientSize = new Size(271, 95);
			Controls.Add(m_wallThickBox);
			Controls.Add(label1);
			Controls.Add(m_thicLabel);
			Controls.Add(m_btnReadLine);
			Controls.Add(m_btnCancel);
			Controls.Add(m_btnCreate);
			FormBorderStyle = FormBorderStyle.FixedDialog;
			Icon = (Icon)resources.GetObject("$this.Icon");
			MaximizeBox = false;
			MinimizeBox = false;
			Name = "DlgChangeWallThick";
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterParent;
			Text = "鏉挎按鍘氬害淇敼";
			Load += OnLoad;
			ResumeLayout(false);
			PerformLayout();
		}
	}
}
