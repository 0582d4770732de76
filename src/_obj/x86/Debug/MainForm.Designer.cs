namespace OHWMonitor_Serial_Output {
    using System;
    
    
    /// <summary>
    ///OHWMon_Serial_Form
    /// </summary>
    public partial class OHWMon_Serial_Form : global::System.Windows.Forms.Form {
        
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private global::System.ComponentModel.IContainer components;
        
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        
        #region Windows Form Designer generated code
        
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            this.components = new global::System.ComponentModel.Container();
            global::System.ComponentModel.ComponentResourceManager resources = new global::System.ComponentModel.ComponentResourceManager(typeof(OHWMon_Serial_Form));
            this.buttonSerialToggle = new global::System.Windows.Forms.Button();
            this.labelCPUTemp = new global::System.Windows.Forms.Label();
            this.comboBoxCOM = new global::System.Windows.Forms.ComboBox();
            this.ohwmonTrayIcon = new global::System.Windows.Forms.NotifyIcon(this.components);
            this.SuspendLayout();
            // 
            // buttonSerialToggle
            // 
            this.buttonSerialToggle.Location = new global::System.Drawing.Point(12, 12);
            this.buttonSerialToggle.Name = "buttonSerialToggle";
            this.buttonSerialToggle.Size = new global::System.Drawing.Size(125, 23);
            this.buttonSerialToggle.TabIndex = 0;
            this.buttonSerialToggle.Text = "Begin Serial Output";
            this.buttonSerialToggle.UseVisualStyleBackColor = true;
            this.buttonSerialToggle.Click += new global::System.EventHandler(this.button1_Click);
            // 
            // labelCPUTemp
            // 
            this.labelCPUTemp.AutoSize = true;
            this.labelCPUTemp.Location = new global::System.Drawing.Point(155, 17);
            this.labelCPUTemp.Name = "labelCPUTemp";
            this.labelCPUTemp.Size = new global::System.Drawing.Size(65, 13);
            this.labelCPUTemp.TabIndex = 1;
            this.labelCPUTemp.Text = "CPU Temp: ";
            // 
            // comboBoxCOM
            // 
            this.comboBoxCOM.FormattingEnabled = true;
            this.comboBoxCOM.Location = new global::System.Drawing.Point(12, 41);
            this.comboBoxCOM.Name = "comboBoxCOM";
            this.comboBoxCOM.Size = new global::System.Drawing.Size(208, 21);
            this.comboBoxCOM.TabIndex = 2;
            this.comboBoxCOM.Text = "(Select COM Port...)";
            this.comboBoxCOM.SelectedIndexChanged += new global::System.EventHandler(this.comboBox1_SelectedIndexChanged);
            // 
            // ohwmonTrayIcon
            // 
            this.ohwmonTrayIcon.Icon = ((global::System.Drawing.Icon)(resources.GetObject("ohwmonTrayIcon.Icon")));
            this.ohwmonTrayIcon.Text = "OHWMon Serial Out";
            this.ohwmonTrayIcon.Visible = true;
            this.ohwmonTrayIcon.MouseDoubleClick += new global::System.Windows.Forms.MouseEventHandler(this.notifyIcon1_MouseDoubleClick);
            // 
            // OHWMon_Serial_Form
            // 
            this.AutoScaleDimensions = new global::System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = global::System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new global::System.Drawing.Size(314, 74);
            this.Controls.Add(this.comboBoxCOM);
            this.Controls.Add(this.labelCPUTemp);
            this.Controls.Add(this.buttonSerialToggle);
            this.Icon = ((global::System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "OHWMon_Serial_Form";
            this.Text = "OHW Monitor Serial Program";
            this.Load += new global::System.EventHandler(this.OHWMon_Serial_Form_Load);
            this.Resize += new global::System.EventHandler(this.OHWMon_Serial_Form_Resize);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        
        #endregion
        private global::System.Windows.Forms.Button buttonSerialToggle;
        private global::System.Windows.Forms.Label labelCPUTemp;
        private global::System.Windows.Forms.ComboBox comboBoxCOM;
        private global::System.Windows.Forms.NotifyIcon ohwmonTrayIcon;
    }
}
