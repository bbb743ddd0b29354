namespace BellaRio
{
    partial class FormPoverka
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.labelExpectedTitle = new System.Windows.Forms.Label();
            this.labelExpected = new System.Windows.Forms.Label();
            this.labelCurrentTitle = new System.Windows.Forms.Label();
            this.labelCurrent = new System.Windows.Forms.Label();
            this.labelRange = new System.Windows.Forms.Label();
            this.labelNotCalibrated = new System.Windows.Forms.Label();
            this.buttonPump = new System.Windows.Forms.Button();
            this.timerRefresh = new System.Windows.Forms.Timer(this.components);
            this.SuspendLayout();
            // 
            // labelExpectedTitle
            // 
            this.labelExpectedTitle.AutoSize = true;
            this.labelExpectedTitle.Location = new System.Drawing.Point(12, 12);
            this.labelExpectedTitle.Name = "labelExpectedTitle";
            this.labelExpectedTitle.TabIndex = 0;
            this.labelExpectedTitle.Text = "Показания манометра (ожидаемые)";
            // 
            // labelExpected
            // 
            this.labelExpected.AutoSize = true;
            this.labelExpected.Font = new System.Drawing.Font("Microsoft Sans Serif", 14F, System.Drawing.FontStyle.Bold);
            this.labelExpected.Location = new System.Drawing.Point(12, 32);
            this.labelExpected.Name = "labelExpected";
            this.labelExpected.TabIndex = 1;
            // 
            // labelCurrentTitle
            // 
            this.labelCurrentTitle.AutoSize = true;
            this.labelCurrentTitle.Location = new System.Drawing.Point(12, 72);
            this.labelCurrentTitle.Name = "labelCurrentTitle";
            this.labelCurrentTitle.TabIndex = 2;
            this.labelCurrentTitle.Text = "Показания прибора (текущие)";
            // 
            // labelCurrent
            // 
            this.labelCurrent.AutoSize = true;
            this.labelCurrent.Location = new System.Drawing.Point(12, 92);
            this.labelCurrent.Name = "labelCurrent";
            this.labelCurrent.TabIndex = 3;
            // 
            // labelRange
            // 
            this.labelRange.AutoSize = true;
            this.labelRange.Location = new System.Drawing.Point(12, 122);
            this.labelRange.Name = "labelRange";
            this.labelRange.TabIndex = 4;
            // 
            // labelNotCalibrated
            // 
            this.labelNotCalibrated.AutoSize = true;
            this.labelNotCalibrated.ForeColor = System.Drawing.Color.Red;
            this.labelNotCalibrated.Location = new System.Drawing.Point(12, 146);
            this.labelNotCalibrated.Name = "labelNotCalibrated";
            this.labelNotCalibrated.TabIndex = 5;
            this.labelNotCalibrated.Text = "Прибор не калиброван.";
            // 
            // buttonPump
            // 
            this.buttonPump.Location = new System.Drawing.Point(12, 172);
            this.buttonPump.Name = "buttonPump";
            this.buttonPump.Size = new System.Drawing.Size(100, 23);
            this.buttonPump.TabIndex = 6;
            this.buttonPump.Text = "Накачка";
            this.buttonPump.UseVisualStyleBackColor = true;
            this.buttonPump.Click += new System.EventHandler(this.buttonPump_Click);
            // 
            // timerRefresh
            // 
            this.timerRefresh.Enabled = true;
            this.timerRefresh.Interval = 200;
            this.timerRefresh.Tick += new System.EventHandler(this.timerRefresh_Tick);
            // 
            // FormPoverka
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(340, 210);
            this.Controls.Add(this.labelExpectedTitle);
            this.Controls.Add(this.labelExpected);
            this.Controls.Add(this.labelCurrentTitle);
            this.Controls.Add(this.labelCurrent);
            this.Controls.Add(this.labelRange);
            this.Controls.Add(this.labelNotCalibrated);
            this.Controls.Add(this.buttonPump);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormPoverka";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Поверка";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.FormPoverka_FormClosing);
            this.Load += new System.EventHandler(this.FormPoverka_Load);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label labelExpectedTitle;
        private System.Windows.Forms.Label labelExpected;
        private System.Windows.Forms.Label labelCurrentTitle;
        private System.Windows.Forms.Label labelCurrent;
        private System.Windows.Forms.Label labelRange;
        private System.Windows.Forms.Label labelNotCalibrated;
        private System.Windows.Forms.Button buttonPump;
        private System.Windows.Forms.Timer timerRefresh;
    }
}
