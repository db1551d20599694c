/*
 * A small floating WinForms dialog inside Revit offers three wall-join choices, numbered 0 to 2,
 * as image buttons. Clicking one stores the choice, highlights that button, sets the pick flag and
 * sends a focus message and an Esc keystroke to the Revit window whose handle CmdSetWallJoin
 * holds. On load the dialog restores its screen position and last choice from a temp file, and it
 * writes them back when closing.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Autodesk.Revit.UI;
using WelviVio.LIB;
using WallCreateAndEdit.Properties;

namespace WallCreateAndEdit.WallModule
{
	public class SetWallJoinForm : Form
	{
		private ExternalCommandData m_cmdData;

		/// <summary>
		/// Selected join type: 0 or 1, and any other value is treated as 2 by both switches.
		/// </summary>
		private int m_joinType;

		/// <summary>
		/// Set to true by every button click and never reset inside this form.
		/// </summary>
		private bool m_pickButton;

		private IContainer components;

		private ToolTip toolTip;

		private Button btnType2;

		private Button btnType1;

		private Button btnType0;

		public int TheType => m_joinType;

		public bool PickButton
		{
			get
			{
				return m_pickButton;
			}
			set
			{
				m_pickButton = value;
			}
		}

		[DllImport("user32.dll", EntryPoint = "keybd_event")]
		public static extern void keybd_event(byte bVk, byte bScan, int dwFlags, int dwExtraInfo);

		[DllImport("user32.dll", EntryPoint = "SendMessageA")]
		public static extern int SendMessage(IntPtr hwnd, int wMsg, IntPtr wParam, IntPtr lParam);

		public SetWallJoinForm(ExternalCommandData cmdData)
		{
			m_cmdData = cmdData;
			InitializeComponent();
		}

		private void btnType0_Click(object sender, EventArgs e)
		{
			m_joinType = 0;
			UpdateButtonImages();
			m_pickButton = true;
			int escKey = 27;
			int keyDown = 0;
			int keyUp = 2;
			int wmSetFocus = 7;
			// Message 7 (WM_SETFOCUS) goes to Revit's main window, then an Esc press and release
			// follows (flag 0 is down, flag 2 is up); keybd_event feeds the system input stream
			// rather than a chosen window.
			SendMessage(CmdSetWallJoin._hWndRevit.Handle, wmSetFocus, IntPtr.Zero, IntPtr.Zero);
			keybd_event((byte)escKey, 0, keyDown, 0);
			keybd_event((byte)escKey, 0, keyUp, 0);
		}

		private void btnType1_Click(object sender, EventArgs e)
		{
			m_joinType = 1;
			UpdateButtonImages();
			m_pickButton = true;
			int escKey = 27;
			int keyDown = 0;
			int keyUp = 2;
			int wmSetFocus = 7;
			SendMessage(CmdSetWallJoin._hWndRevit.Handle, wmSetFocus, IntPtr.Zero, IntPtr.Zero);
			keybd_event((byte)escKey, 0, keyDown, 0);
			keybd_event((byte)escKey, 0, keyUp, 0);
		}

		private void btnType2_Click(object sender, EventArgs e)
		{
			m_joinType = 2;
			UpdateButtonImages();
			m_pickButton = true;
			int escKey = 27;
			int keyDown = 0;
			int keyUp = 2;
			int wmSetFocus = 7;
			SendMessage(CmdSetWallJoin._hWndRevit.Handle, wmSetFocus, IntPtr.Zero, IntPtr.Zero);
			keybd_event((byte)escKey, 0, keyDown, 0);
			keybd_event((byte)escKey, 0, keyUp, 0);
		}

		/// <summary>
		/// The form's MouseLeave also fires when the pointer moves onto a child button, so the
		/// client-rectangle test separates a real exit, which hands focus to Revit, from a move
		/// onto a button, where the form keeps focus.
		/// </summary>
		private void SetWallJoinForm_MouseLeave(object sender, EventArgs e)
		{
			if (!base.ClientRectangle.Contains(PointToClient(Cursor.Position)))
			{
				int wmSetFocus = 7;
				SendMessage(CmdSetWallJoin._hWndRevit.Handle, wmSetFocus, IntPtr.Zero, IntPtr.Zero);
			}
			else
			{
				Focus();
			}
		}

		/// <summary>
		/// Sends the same Esc press and release as a button click, but without the focus message
		/// first.
		/// </summary>
		private void SetWallJoinForm_FormClosed(object sender, FormClosedEventArgs e)
		{
			int escKey = 27;
			int keyDown = 0;
			int keyUp = 2;
			keybd_event((byte)escKey, 0, keyDown, 0);
			keybd_event((byte)escKey, 0, keyUp, 0);
		}

		/// <summary>
		/// The tooltip text comes from the button's Tag and is set only when it differs, so
		/// repeated mouse moves don't reset it.
		/// </summary>
		private void btnType0_MouseMove(object sender, MouseEventArgs e)
		{
			if (toolTip.GetToolTip(btnType0) != btnType0.Tag.ToString())
			{
				toolTip.SetToolTip(btnType0, btnType0.Tag.ToString());
			}
		}

		private void btnType1_MouseMove(object sender, MouseEventArgs e)
		{
			if (toolTip.GetToolTip(btnType1) != btnType1.Tag.ToString())
			{
				toolTip.SetToolTip(btnType1, btnType1.Tag.ToString());
			}
		}

		private void btnType2_MouseMove(object sender, MouseEventArgs e)
		{
			if (toolTip.GetToolTip(btnType2) != btnType2.Tag.ToString())
			{
				toolTip.SetToolTip(btnType2, btnType2.Tag.ToString());
			}
		}

		private void SetWallJoinForm_Load(object sender, EventArgs e)
		{
			base.Icon = Resource.WelviVioIcon;
			// Runs before the form is shown, so the restored position and StartPosition take
			// effect on first display.
			ReadDlgData();
		}

		private void SetWallJoinForm_FormClosing(object sender, FormClosingEventArgs e)
		{
			SaveDlgData();
		}

		private void SaveDlgData()
		{
			// The file holds three lines: X, Y and join type; FileMode.Create overwrites any
			// earlier file.
			FileStream fileStream = new FileStream(Path.GetTempPath() + HiddenStrings.GetString(3500), FileMode.Create);
			StreamWriter streamWriter = new StreamWriter(fileStream);
			streamWriter.WriteLine(base.Location.X);
			streamWriter.WriteLine(base.Location.Y);
			streamWriter.WriteLine(m_joinType);
			streamWriter.Flush();
			streamWriter.Close();
			fileStream.Close();
		}

		/// <summary>
		/// Returns true on every path; a missing file leaves the dialog centered with type 0
		/// highlighted.
		/// </summary>
		private bool ReadDlgData()
		{
			string path = Path.GetTempPath() + HiddenStrings.GetString(3500);
			if (!File.Exists(path))
			{
				base.StartPosition = FormStartPosition.CenterScreen;
				m_joinType = 0;
				UpdateButtonImages();
				return true;
			}
			base.StartPosition = FormStartPosition.Manual;
			FileStream fileStream = new FileStream(path, FileMode.Open);
			StreamReader streamReader = new StreamReader(fileStream);
			streamReader.BaseStream.Seek(0L, SeekOrigin.Begin);
			int x = Convert.ToInt32(streamReader.ReadLine());
			int y = Convert.ToInt32(streamReader.ReadLine());
			base.Location = new Point(x, y);
			try
			{
				// If the third line is absent, ReadLine returns null and Convert.ToInt32 turns
				// that into 0; non-numeric text throws, and the catch keeps the earlier
				// m_joinType.
				m_joinType = Convert.ToInt32(streamReader.ReadLine());
				// Gives the restored button tab index 0 for initial focus; for example, a stored 5
				// selects btnType2.
				switch (m_joinType)
				{
				case 0:
					btnType0.TabIndex = 0;
					break;
				case 1:
					btnType1.TabIndex = 0;
					break;
				default:
					btnType2.TabIndex = 0;
					break;
				}
				UpdateButtonImages();
			}
			catch (Exception)
			{
				UpdateButtonImages();
				streamReader.Close();
				fileStream.Close();
				return true;
			}
			streamReader.Close();
			fileStream.Close();
			return true;
		}

		private void UpdateButtonImages()
		{
			// Exactly one button shows its highlighted image; the other two get plain images.
			switch (m_joinType)
			{
			case 0:
				btnType0.Image = Resources.Type0HighlightedImage();
				btnType1.Image = Resources.Type1Image();
				btnType2.Image = Resources.Type2Image();
				break;
			case 1:
				btnType0.Image = Resources.Type0Image();
				btnType1.Image = Resources.Type1HighlightedImage();
				btnType2.Image = Resources.Type2Image();
				break;
			default:
				btnType0.Image = Resources.Type0Image();
				btnType1.Image = Resources.Type1Image();
				btnType2.Image = Resources.Type2HighlightedImage();
				break;
			}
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
			components = new Container();
			ComponentResourceManager componentResourceManager = new ComponentResourceManager(typeof(SetWallJoinForm));
			toolTip = new System.Windows.Forms.ToolTip(components);
			btnType2 = new System.Windows.Forms.Button();
			btnType1 = new System.Windows.Forms.Button();
			btnType0 = new System.Windows.Forms.Button();
			SuspendLayout();
			btnType2.Image = Resources.Type2Image();
			btnType2.Location = new Point(148, 10);
			btnType2.Name = HiddenStrings.GetString(3542);
			btnType2.Size = new Size(44, 40);
			btnType2.TabIndex = 2;
			btnType2.Tag = HiddenStrings.GetString(3562);
			btnType2.UseVisualStyleBackColor = true;
			btnType2.Click += btnType2_Click;
			btnType2.MouseMove += btnType2_MouseMove;
			btnType1.Image = Resources.Type1Image();
			btnType1.Location = new Point(83, 10);
			btnType1.Name = HiddenStrings.GetString(3604);
			btnType1.Size = new Size(44, 40);
			btnType1.TabIndex = 1;
			btnType1.Tag = HiddenStrings.GetString(3620);
			btnType1.UseVisualStyleBackColor = true;
			btnType1.Click += btnType1_Click;
			btnType1.MouseMove += btnType1_MouseMove;
			btnType0.Image = Resources.Type0Image();
			btnType0.Location = new Point(18, 10);
			btnType0.Name = HiddenStrings.GetString(3658);
			btnType0.Size = new Size(44, 40);
			btnType0.TabIndex = 0;
			btnType0.Tag = HiddenStrings.GetString(3680);
			btnType0.UseVisualStyleBackColor = true;
			btnType0.Click += btnType0_Click;
			btnType0.MouseMove += btnType0_MouseMove;
			base.AutoScaleDimensions = new SizeF(6f, 12f);
			base.AutoScaleMode = AutoScaleMode.Font;
			base.ClientSize = new Size(210, 60);
			base.Controls.Add(btnType2);
			base.Controls.Add(btnType1);
			base.Controls.Add(btnType0);
			base.FormBorderStyle = FormBorderStyle.FixedSingle;
			base.Icon = (Icon)componentResourceManager.GetObject(HiddenStrings.GetString(52));
			base.MaximizeBox = false;
			base.MinimizeBox = false;
			base.Name = HiddenStrings.GetString(3724);
			base.ShowInTaskbar = false;
			Text = HiddenStrings.GetString(3758);
			FormClosing += SetWallJoinForm_FormClosing;
			FormClosed += SetWallJoinForm_FormClosed;
			Load += SetWallJoinForm_Load;
			MouseLeave += SetWallJoinForm_MouseLeave;
			ResumeLayout(false);
		}
	}
}
