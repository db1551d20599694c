/*
 * Lets the user pick a wall alignment option and choose between linked and self-only offsetting,
 * then exposes both choices through read-only properties. The Load handler restores the last
 * choices and window position from a text file in the temp folder. The FormClosing handler writes
 * them back, so the dialog reopens as it was left. The file holds five lines in fixed order: combo
 * index, linked flag, self flag, X and Y.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace WallCreateAndEdit.WallModule.EditWall
{
    /// <summary>
    /// 墙偏移时窗口对话框
    /// </summary>
    public partial class OutWallOffsetForm : Form
    {
        /// <summary>
        /// 构造函数，初始化窗口显示
        /// </summary>
        public OutWallOffsetForm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 查询用户是否勾选了【仅修改自身偏移】，是则由用户选取要偏移的墙
        /// </summary>
        public bool SelectOutWall
        {
            get
            {
                // The two radio buttons share one container, so only one can be checked; false
                // therefore means the linked option is chosen.
                if (selfOffsetRadioButton.Checked) return true;
                return false;
            }
        }
        /// <summary>
        /// 查询用户勾选的墙对齐方式
        /// </summary>
        public WallRefLineType TheWallRefLineType
        {
            // The cast turns the combo's item position straight into the enum value; for example,
            // index 2 gives the member whose value is 2.
            get { return (WallRefLineType)refLineComboBox.SelectedIndex; }
        }
        /// <summary>
        /// 窗口的关闭过程的事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OutWallOffsetForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            // This runs on every close, whether through OK, Cancel or the title bar, so the last
            // state is saved either way.
            SaveTheFormSet();
        }
        /// <summary>
        /// 窗口初始化事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OutWallOffsetForm_Load(object sender, EventArgs e)
        {
            // 配置窗口的图标
            this.Icon = WelviVio.LIB.Resource.WelviVioIcon;
            InitializeFormSet();
        }

        /// <summary>
        /// 配置窗口的显示信息
        /// </summary>
        private void InitializeFormSet()
        {
            // 获取文件路径,配置文件存储路径：(自己挑选)
            string filePath = Path.GetTempPath() + "/WallOffsetConfig.txt";
            //首先，如果没有，直接以默认参数显示
            if (!File.Exists(filePath))
            {
                // With no saved file, the dialog centres on screen and shows the first alignment
                // item with linked offsetting.
                this.StartPosition = FormStartPosition.CenterScreen;
                refLineComboBox.SelectedIndex = 0;
                linkedOffsetRadioButton.Checked = true;
                selfOffsetRadioButton.Checked = false;
                return;
            }
            // Manual start position is required for the Location set below to take effect.
            this.StartPosition = FormStartPosition.Manual;
            //如果文件存在，读取文件
            FileStream fs = new FileStream(filePath, FileMode.Open);
            StreamReader sr = new StreamReader(fs);
            sr.BaseStream.Seek(0, SeekOrigin.Begin);
            // Lines are read back in the same order SaveTheFormSet writes them.
            refLineComboBox.SelectedIndex = Convert.ToInt32(sr.ReadLine());
            linkedOffsetRadioButton.Checked = Convert.ToBoolean(sr.ReadLine());
            selfOffsetRadioButton.Checked = Convert.ToBoolean(sr.ReadLine());
            //注意，这个配置是防止前面的文件是错的，后面的是对的，读不出来
            try
            {
                // If either position line cannot be parsed, the catch closes the reader and stream
                // and leaves the location unset, keeping the choices already restored.
                int positionX = Convert.ToInt32(sr.ReadLine());
                int positionY = Convert.ToInt32(sr.ReadLine());
                this.Location = new System.Drawing.Point(positionX, positionY);
            }
            catch (Exception)
            {
                sr.Close();
                fs.Close();
                return;
            }
            sr.Close();
            fs.Close();
        }

        /// <summary>
        /// 保存当前窗口的显示信息
        /// </summary>
        private void SaveTheFormSet()
        {
            // FileMode.Create replaces any earlier file, so only the latest five values remain.
            FileStream fs = new FileStream(Path.GetTempPath() + "/WallOffsetConfig.txt", FileMode.Create);
            StreamWriter sw = new StreamWriter(fs);
            sw.WriteLine(refLineComboBox.SelectedIndex);
            sw.WriteLine(linkedOffsetRadioButton.Checked);
            sw.WriteLine(selfOffsetRadioButton.Checked);
            sw.WriteLine(this.Location.X);
            sw.WriteLine(this.Location.Y);
            sw.Flush();
            sw.Close();
            fs.Close();
        }
    }
}
