using System;
using System.Windows.Forms;

namespace WallCreateAndEdit.WallModule.EditWall 
{
    partial class OutWallOffsetForm
    {
        /// <summary>
        /// 所有者
        /// </summary>
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// 清除正在使用的所有资源
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null)) components.Dispose();
            base.Dispose(disposing);
        }
        
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(OutWallOffsetForm));
            selfOffsetRadioButton = new System.Windows.Forms.RadioButton();
            linkedOffsetRadioButton = new System.Windows.Forms.RadioButton();
            refLineComboBox = new ComboBox();
            refLineLabel = new Label();
            buttonCancel = new Button();
            buttonOK = new Button();
            this.SuspendLayout();
            // 
            // selfOffsetRadioButton
            // 
            selfOffsetRadioButton.AutoSize = true;
            selfOffsetRadioButton.Location = new System.Drawing.Point(146, 45);
            selfOffsetRadioButton.Name = "selfOffsetRadioButton";
            selfOffsetRadioButton.Size = new System.Drawing.Size(95, 16);
            selfOffsetRadioButton.TabIndex = 11;
            selfOffsetRadioButton.Text = "仅修改自身偏移";
            selfOffsetRadioButton.UseVisualStyleBackColor = true;
            // 
            // linkedOffsetRadioButton
            // 
            linkedOffsetRadioButton.AutoSize = true;
            linkedOffsetRadioButton.Checked = true;
            linkedOffsetRadioButton.Location = new System.Drawing.Point(21, 45);
            linkedOffsetRadioButton.Name = "linkedOffsetRadioButton";
            linkedOffsetRadioButton.Size = new System.Drawing.Size(119, 16);
            linkedOffsetRadioButton.TabIndex = 10;
            linkedOffsetRadioButton.TabStop = true;
            linkedOffsetRadioButton.Text = "联动关联外墙偏移";
            linkedOffsetRadioButton.UseVisualStyleBackColor = true;
            // 
            // refLineComboBox
            // 
            refLineComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            refLineComboBox.FormattingEnabled = true;
            refLineComboBox.Items.AddRange(new object[] {
            "墙体核心层表面以内",
            "墙体核心层表面以外",
            "墙面对齐",
            "墙体核心层中心线",
            "墙体核心层内部边",
            "墙体核心层外部边"});
            refLineComboBox.Location = new System.Drawing.Point(117, 14);
            refLineComboBox.Name = "refLineComboBox";
            refLineComboBox.Size = new System.Drawing.Size(102, 20);
            refLineComboBox.TabIndex = 9;
            // 
            // refLineLabel
            // 
            refLineLabel.AutoSize = true;
            refLineLabel.Location = new System.Drawing.Point(40, 17);
            refLineLabel.Name = "refLineLabel";
            refLineLabel.Size = new System.Drawing.Size(65, 12);
            refLineLabel.TabIndex = 8;
            refLineLabel.Text = "墙对齐方式";
            // 
            // buttonCancel
            // 
            buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            buttonCancel.Location = new System.Drawing.Point(146, 73);
            buttonCancel.Name = "buttonCancel";
            buttonCancel.Size = new System.Drawing.Size(75, 23);
            buttonCancel.TabIndex = 7;
            buttonCancel.Text = "取消";
            buttonCancel.UseVisualStyleBackColor = true;
            // 
            // buttonOK
            // 
            buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            buttonOK.Location = new System.Drawing.Point(42, 73);
            buttonOK.Name = "buttonOK";
            buttonOK.Size = new System.Drawing.Size(75, 23);
            buttonOK.TabIndex = 6;
            buttonOK.Text = "应该";
            buttonOK.UseVisualStyleBackColor = true;
            // 
            // OutWallOffsetForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.buttonCancel;
            this.ClientSize = new System.Drawing.Size(259, 109);
            this.Controls.Add(selfOffsetRadioButton);
            this.Controls.Add(linkedOffsetRadioButton);
            this.Controls.Add(refLineComboBox);
            this.Controls.Add(refLineLabel);
            this.Controls.Add(buttonCancel);
            this.Controls.Add(buttonOK);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "OutWallOffsetForm";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "输出对话框";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(OutWallOffsetForm_FormClosing);
            this.Load += new System.EventHandler(OutWallOffsetForm_Load);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        private System.Windows.Forms.RadioButton selfOffsetRadioButton;
        private System.Windows.Forms.RadioButton linkedOffsetRadioButton;
        private System.Windows.Forms.ComboBox refLineComboBox;
        private System.Windows.Forms.Label refLineLabel;
        private System.Windows.Forms.Button buttonCancel;
        private System.Windows.Forms.Button buttonOK;
    }
}
