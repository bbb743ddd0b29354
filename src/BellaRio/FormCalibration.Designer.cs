namespace BellaRio
{
    partial class FormCalibration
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
            this.labelDate = new System.Windows.Forms.Label();
            this.labelDevice = new System.Windows.Forms.Label();
            this.listViewPoints = new System.Windows.Forms.ListView();
            this.columnPoint = new System.Windows.Forms.ColumnHeader();
            this.columnDevice = new System.Windows.Forms.ColumnHeader();
            this.columnManometer = new System.Windows.Forms.ColumnHeader();
            this.labelManometer = new System.Windows.Forms.Label();
            this.textBoxManometer = new System.Windows.Forms.TextBox();
            this.buttonMemorize = new System.Windows.Forms.Button();
            this.buttonReset = new System.Windows.Forms.Button();
            this.buttonPump = new System.Windows.Forms.Button();
            this.labelPumpLimit = new System.Windows.Forms.Label();
            this.buttonOK = new System.Windows.Forms.Button();
            this.timerRefresh = new System.Windows.Forms.Timer(this.components);
            this.SuspendLayout();
            // 
            // labelDate
            // 
            this.labelDate.AutoSize = true;
            this.labelDate.Location = new System.Drawing.Point(12, 12);
            this.labelDate.Name = "labelDate";
            this.labelDate.TabIndex = 0;
            // 
            // labelDevice
            // 
            this.labelDevice.AutoSize = true;
            this.labelDevice.Location = new System.Drawing.Point(12, 36);
            this.labelDevice.Name = "labelDevice";
            this.labelDevice.TabIndex = 1;
            // 
            // listViewPoints
            // 
            this.listViewPoints.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnPoint,
            this.columnDevice,
            this.columnManometer});
            this.listViewPoints.FullRowSelect = true;
            this.listViewPoints.GridLines = true;
            this.listViewPoints.Location = new System.Drawing.Point(12, 60);
            this.listViewPoints.Name = "listViewPoints";
            this.listViewPoints.Size = new System.Drawing.Size(396, 150);
            this.listViewPoints.TabIndex = 2;
            this.listViewPoints.UseCompatibleStateImageBehavior = false;
            this.listViewPoints.View = System.Windows.Forms.View.Details;
            // 
            // columnPoint
            // 
            this.columnPoint.Text = "Точка калибровки";
            this.columnPoint.Width = 130;
            // 
            // columnDevice
            // 
            this.columnDevice.Text = "Прибор (кПа)";
            this.columnDevice.Width = 125;
            // 
            // columnManometer
            // 
            this.columnManometer.Text = "Манометр (кПа)";
            this.columnManometer.Width = 125;
            // 
            // labelManometer
            // 
            this.labelManometer.AutoSize = true;
            this.labelManometer.Location = new System.Drawing.Point(12, 225);
            this.labelManometer.Name = "labelManometer";
            this.labelManometer.TabIndex = 3;
            this.labelManometer.Text = "Манометр";
            // 
            // textBoxManometer
            // 
            this.textBoxManometer.Location = new System.Drawing.Point(100, 222);
            this.textBoxManometer.Name = "textBoxManometer";
            this.textBoxManometer.Size = new System.Drawing.Size(80, 20);
            this.textBoxManometer.TabIndex = 4;
            // 
            // buttonMemorize
            // 
            this.buttonMemorize.Location = new System.Drawing.Point(190, 220);
            this.buttonMemorize.Name = "buttonMemorize";
            this.buttonMemorize.Size = new System.Drawing.Size(100, 23);
            this.buttonMemorize.TabIndex = 5;
            this.buttonMemorize.Text = "Запомнить";
            this.buttonMemorize.UseVisualStyleBackColor = true;
            this.buttonMemorize.Click += new System.EventHandler(this.buttonMemorize_Click);
            // 
            // buttonReset
            // 
            this.buttonReset.Location = new System.Drawing.Point(308, 220);
            this.buttonReset.Name = "buttonReset";
            this.buttonReset.Size = new System.Drawing.Size(100, 23);
            this.buttonReset.TabIndex = 6;
            this.buttonReset.Text = "Сброс";
            this.buttonReset.UseVisualStyleBackColor = true;
            this.buttonReset.Click += new System.EventHandler(this.buttonReset_Click);
            // 
            // buttonPump
            // 
            this.buttonPump.Location = new System.Drawing.Point(12, 255);
            this.buttonPump.Name = "buttonPump";
            this.buttonPump.Size = new System.Drawing.Size(100, 23);
            this.buttonPump.TabIndex = 7;
            this.buttonPump.Text = "Накачка";
            this.buttonPump.UseVisualStyleBackColor = true;
            this.buttonPump.Click += new System.EventHandler(this.buttonPump_Click);
            // 
            // labelPumpLimit
            // 
            this.labelPumpLimit.AutoSize = true;
            this.labelPumpLimit.Location = new System.Drawing.Point(120, 260);
            this.labelPumpLimit.Name = "labelPumpLimit";
            this.labelPumpLimit.TabIndex = 8;
            this.labelPumpLimit.Text = "40 кПа (300 мм.рт.ст.)";
            // 
            // buttonOK
            // 
            this.buttonOK.Location = new System.Drawing.Point(333, 295);
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.Size = new System.Drawing.Size(75, 23);
            this.buttonOK.TabIndex = 9;
            this.buttonOK.Text = "OK";
            this.buttonOK.UseVisualStyleBackColor = true;
            this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
            // 
            // timerRefresh
            // 
            this.timerRefresh.Enabled = true;
            this.timerRefresh.Interval = 200;
            this.timerRefresh.Tick += new System.EventHandler(this.timerRefresh_Tick);
            // 
            // FormCalibration
            // 
            this.AcceptButton = this.buttonOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(420, 330);
            this.Controls.Add(this.labelDate);
            this.Controls.Add(this.labelDevice);
            this.Controls.Add(this.listViewPoints);
            this.Controls.Add(this.labelManometer);
            this.Controls.Add(this.textBoxManometer);
            this.Controls.Add(this.buttonMemorize);
            this.Controls.Add(this.buttonReset);
            this.Controls.Add(this.buttonPump);
            this.Controls.Add(this.labelPumpLimit);
            this.Controls.Add(this.buttonOK);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormCalibration";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Калибровка";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.FormCalibration_FormClosing);
            this.Load += new System.EventHandler(this.FormCalibration_Load);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label labelDate;
        private System.Windows.Forms.Label labelDevice;
        private System.Windows.Forms.ListView listViewPoints;
        private System.Windows.Forms.ColumnHeader columnPoint;
        private System.Windows.Forms.ColumnHeader columnDevice;
        private System.Windows.Forms.ColumnHeader columnManometer;
        private System.Windows.Forms.Label labelManometer;
        private System.Windows.Forms.TextBox textBoxManometer;
        private System.Windows.Forms.Button buttonMemorize;
        private System.Windows.Forms.Button buttonReset;
        private System.Windows.Forms.Button buttonPump;
        private System.Windows.Forms.Label labelPumpLimit;
        private System.Windows.Forms.Button buttonOK;
        private System.Windows.Forms.Timer timerRefresh;
    }
}
