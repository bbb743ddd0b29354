namespace BellaRio
{
    partial class FormMain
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormMain));
            this.buttonStart = new System.Windows.Forms.Button();
            this.buttonStop = new System.Windows.Forms.Button();
            this.statusStripMain = new System.Windows.Forms.StatusStrip();
            this.panelButtons = new System.Windows.Forms.Panel();
            this.comboLanguage = new System.Windows.Forms.ComboBox();
            this.comboBoxPulseAmpl = new System.Windows.Forms.ComboBox();
            this.comboBoxTimeScale = new System.Windows.Forms.ComboBox();
            this.buttonAnalysis = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.comboBoxPressure = new System.Windows.Forms.ComboBox();
            this.buttonMeasure = new System.Windows.Forms.Button();
            this.timerPlot = new System.Windows.Forms.Timer(this.components);
            this.timer1sec = new System.Windows.Forms.Timer(this.components);
            this.hScrollBarOxyPlotMain = new System.Windows.Forms.HScrollBar();
            this.menuStripMain = new System.Windows.Forms.MenuStrip();
            this.fileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.openToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.saveToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem3 = new System.Windows.Forms.ToolStripSeparator();
            this.экспортИзмеренийToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem2 = new System.Windows.Forms.ToolStripSeparator();
            this.exitToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.видToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.анализToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.analysisRepeatToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.deviceToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.infoToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem1 = new System.Windows.Forms.ToolStripSeparator();
            this.poverkaToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.calibrationToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.справкаToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.panelSplitContainer = new System.Windows.Forms.Panel();
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.panelButtons.SuspendLayout();
            this.menuStripMain.SuspendLayout();
            this.panelSplitContainer.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
            this.splitContainer1.SuspendLayout();
            this.SuspendLayout();
            // 
            // buttonStart
            // 
            this.buttonStart.Location = new System.Drawing.Point(3, 3);
            this.buttonStart.Name = "buttonStart";
            this.buttonStart.Size = new System.Drawing.Size(75, 23);
            this.buttonStart.TabIndex = 0;
            this.buttonStart.Text = "Включить";
            this.buttonStart.UseVisualStyleBackColor = true;
            this.buttonStart.Click += new System.EventHandler(this.buttonStart_Click);
            // 
            // buttonStop
            // 
            this.buttonStop.Enabled = false;
            this.buttonStop.Location = new System.Drawing.Point(83, 3);
            this.buttonStop.Name = "buttonStop";
            this.buttonStop.Size = new System.Drawing.Size(75, 23);
            this.buttonStop.TabIndex = 1;
            this.buttonStop.Text = "Выключить";
            this.buttonStop.UseVisualStyleBackColor = true;
            this.buttonStop.Click += new System.EventHandler(this.buttonStop_Click);
            // 
            // statusStripMain
            // 
            this.statusStripMain.ImageScalingSize = new System.Drawing.Size(24, 24);
            this.statusStripMain.Location = new System.Drawing.Point(0, 479);
            this.statusStripMain.Name = "statusStripMain";
            this.statusStripMain.Size = new System.Drawing.Size(944, 22);
            this.statusStripMain.TabIndex = 4;
            this.statusStripMain.Text = "statusStrip1";
            // 
            // panelButtons
            // 
            this.panelButtons.Controls.Add(this.comboLanguage);
            this.panelButtons.Controls.Add(this.comboBoxPulseAmpl);
            this.panelButtons.Controls.Add(this.comboBoxTimeScale);
            this.panelButtons.Controls.Add(this.buttonAnalysis);
            this.panelButtons.Controls.Add(this.buttonCancel);
            this.panelButtons.Controls.Add(this.comboBoxPressure);
            this.panelButtons.Controls.Add(this.buttonMeasure);
            this.panelButtons.Controls.Add(this.buttonStop);
            this.panelButtons.Controls.Add(this.buttonStart);
            this.panelButtons.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelButtons.Location = new System.Drawing.Point(0, 24);
            this.panelButtons.Name = "panelButtons";
            this.panelButtons.Size = new System.Drawing.Size(944, 29);
            this.panelButtons.TabIndex = 5;
            // 
            // comboBoxPulseAmpl
            // 
            this.comboBoxPulseAmpl.FormattingEnabled = true;
            this.comboBoxPulseAmpl.Location = new System.Drawing.Point(591, 3);
            this.comboBoxPulseAmpl.Name = "comboBoxPulseAmpl";
            this.comboBoxPulseAmpl.Size = new System.Drawing.Size(121, 21);
            this.comboBoxPulseAmpl.TabIndex = 7;
            this.comboBoxPulseAmpl.SelectedIndexChanged += new System.EventHandler(this.comboBoxPulseAmpl_SelectedIndexChanged);
            // 
            // comboBoxTimeScale
            // 
            this.comboBoxTimeScale.FormattingEnabled = true;
            this.comboBoxTimeScale.Location = new System.Drawing.Point(463, 4);
            this.comboBoxTimeScale.Name = "comboBoxTimeScale";
            this.comboBoxTimeScale.Size = new System.Drawing.Size(121, 21);
            this.comboBoxTimeScale.TabIndex = 6;
            this.comboBoxTimeScale.SelectedIndexChanged += new System.EventHandler(this.comboBoxTimeScale_SelectedIndexChanged);
            // 
            // buttonAnalysis
            // 
            this.buttonAnalysis.Location = new System.Drawing.Point(766, 4);
            this.buttonAnalysis.Name = "buttonAnalysis";
            this.buttonAnalysis.Size = new System.Drawing.Size(75, 23);
            this.buttonAnalysis.TabIndex = 5;
            this.buttonAnalysis.Text = "Анализ";
            this.buttonAnalysis.UseVisualStyleBackColor = true;
            this.buttonAnalysis.Visible = false;
            this.buttonAnalysis.Click += new System.EventHandler(this.buttonAnalysis_Click);
            // 
            // buttonCancel
            // 
            this.buttonCancel.Enabled = false;
            this.buttonCancel.Location = new System.Drawing.Point(382, 3);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(75, 23);
            this.buttonCancel.TabIndex = 4;
            this.buttonCancel.Text = "Прервать";
            this.buttonCancel.UseVisualStyleBackColor = true;
            this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
            // 
            // comboBoxPressure
            // 
            this.comboBoxPressure.FormattingEnabled = true;
            this.comboBoxPressure.Location = new System.Drawing.Point(164, 4);
            this.comboBoxPressure.Name = "comboBoxPressure";
            this.comboBoxPressure.Size = new System.Drawing.Size(132, 21);
            this.comboBoxPressure.TabIndex = 3;
            this.comboBoxPressure.SelectedIndexChanged += new System.EventHandler(this.comboBoxPressure_SelectedIndexChanged);
            // 
            // buttonMeasure
            // 
            this.buttonMeasure.Enabled = false;
            this.buttonMeasure.Location = new System.Drawing.Point(301, 3);
            this.buttonMeasure.Name = "buttonMeasure";
            this.buttonMeasure.Size = new System.Drawing.Size(75, 23);
            this.buttonMeasure.TabIndex = 2;
            this.buttonMeasure.Text = "Измерение";
            this.buttonMeasure.UseVisualStyleBackColor = true;
            this.buttonMeasure.Click += new System.EventHandler(this.buttonMeasure_Click);
            // 
            // timerPlot
            // 
            this.timerPlot.Interval = 50;
            this.timerPlot.Tick += new System.EventHandler(this.timerPlot_Tick);
            // 
            // timer1sec
            // 
            this.timer1sec.Interval = 1000;
            this.timer1sec.Tick += new System.EventHandler(this.timer1_Tick);
            // 
            // hScrollBarOxyPlotMain
            // 
            this.hScrollBarOxyPlotMain.Cursor = System.Windows.Forms.Cursors.Default;
            this.hScrollBarOxyPlotMain.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.hScrollBarOxyPlotMain.Location = new System.Drawing.Point(0, 462);
            this.hScrollBarOxyPlotMain.Name = "hScrollBarOxyPlotMain";
            this.hScrollBarOxyPlotMain.Size = new System.Drawing.Size(944, 17);
            this.hScrollBarOxyPlotMain.TabIndex = 9;
            this.hScrollBarOxyPlotMain.TabStop = true;
            this.hScrollBarOxyPlotMain.ValueChanged += new System.EventHandler(this.hScrollBarOxyPlotMain_ValueChanged);
            // 
            // menuStripMain
            // 
            this.menuStripMain.ImageScalingSize = new System.Drawing.Size(24, 24);
            this.menuStripMain.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.fileToolStripMenuItem,
            this.видToolStripMenuItem,
            this.анализToolStripMenuItem,
            this.deviceToolStripMenuItem,
            this.справкаToolStripMenuItem});
            this.menuStripMain.Location = new System.Drawing.Point(0, 0);
            this.menuStripMain.Name = "menuStripMain";
            this.menuStripMain.Size = new System.Drawing.Size(944, 24);
            this.menuStripMain.TabIndex = 10;
            this.menuStripMain.Text = "menuStrip1";
            // 
            // fileToolStripMenuItem
            // 
            this.fileToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.openToolStripMenuItem,
            this.saveToolStripMenuItem,
            this.toolStripMenuItem3,
            this.экспортИзмеренийToolStripMenuItem,
            this.toolStripMenuItem2,
            this.exitToolStripMenuItem});
            this.fileToolStripMenuItem.Name = "fileToolStripMenuItem";
            this.fileToolStripMenuItem.Size = new System.Drawing.Size(48, 20);
            this.fileToolStripMenuItem.Text = "Файл";
            this.fileToolStripMenuItem.Click += new System.EventHandler(this.fileToolStripMenuItem_Click);
            // 
            // openToolStripMenuItem
            // 
            this.openToolStripMenuItem.Name = "openToolStripMenuItem";
            this.openToolStripMenuItem.Size = new System.Drawing.Size(183, 22);
            this.openToolStripMenuItem.Text = "Открыть";
            this.openToolStripMenuItem.Click += new System.EventHandler(this.openToolStripMenuItem_Click);
            // 
            // saveToolStripMenuItem
            // 
            this.saveToolStripMenuItem.Name = "saveToolStripMenuItem";
            this.saveToolStripMenuItem.Size = new System.Drawing.Size(183, 22);
            this.saveToolStripMenuItem.Text = "Записать";
            this.saveToolStripMenuItem.Click += new System.EventHandler(this.saveToolStripMenuItem_Click);
            // 
            // toolStripMenuItem3
            // 
            this.toolStripMenuItem3.Name = "toolStripMenuItem3";
            this.toolStripMenuItem3.Size = new System.Drawing.Size(180, 6);
            this.toolStripMenuItem3.Visible = false;
            // 
            // экспортИзмеренийToolStripMenuItem
            // 
            this.экспортИзмеренийToolStripMenuItem.Enabled = false;
            this.экспортИзмеренийToolStripMenuItem.Name = "экспортИзмеренийToolStripMenuItem";
            this.экспортИзмеренийToolStripMenuItem.Size = new System.Drawing.Size(183, 22);
            this.экспортИзмеренийToolStripMenuItem.Text = "Экспорт измерений";
            this.экспортИзмеренийToolStripMenuItem.Visible = false;
            // 
            // toolStripMenuItem2
            // 
            this.toolStripMenuItem2.Name = "toolStripMenuItem2";
            this.toolStripMenuItem2.Size = new System.Drawing.Size(180, 6);
            // 
            // exitToolStripMenuItem
            // 
            this.exitToolStripMenuItem.Name = "exitToolStripMenuItem";
            this.exitToolStripMenuItem.Size = new System.Drawing.Size(183, 22);
            this.exitToolStripMenuItem.Text = "Выход";
            this.exitToolStripMenuItem.Click += new System.EventHandler(this.exitToolStripMenuItem_Click);
            // 
            // видToolStripMenuItem
            // 
            this.видToolStripMenuItem.Enabled = false;
            this.видToolStripMenuItem.Name = "видToolStripMenuItem";
            this.видToolStripMenuItem.Size = new System.Drawing.Size(39, 20);
            this.видToolStripMenuItem.Text = "Вид";
            this.видToolStripMenuItem.Visible = false;
            // 
            // анализToolStripMenuItem
            // 
            this.анализToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.analysisRepeatToolStripMenuItem});
            this.анализToolStripMenuItem.Name = "анализToolStripMenuItem";
            this.анализToolStripMenuItem.Size = new System.Drawing.Size(59, 20);
            this.анализToolStripMenuItem.Text = "Анализ";
            this.анализToolStripMenuItem.Click += new System.EventHandler(this.анализToolStripMenuItem_Click);
            // 
            // analysisRepeatToolStripMenuItem
            // 
            this.analysisRepeatToolStripMenuItem.Name = "analysisRepeatToolStripMenuItem";
            this.analysisRepeatToolStripMenuItem.Size = new System.Drawing.Size(136, 22);
            this.analysisRepeatToolStripMenuItem.Text = "Выполнить";
            this.analysisRepeatToolStripMenuItem.Click += new System.EventHandler(this.автоToolStripMenuItem_Click);
            // 
            // deviceToolStripMenuItem
            // 
            this.deviceToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.infoToolStripMenuItem,
            this.toolStripMenuItem1,
            this.poverkaToolStripMenuItem,
            this.calibrationToolStripMenuItem});
            this.deviceToolStripMenuItem.Enabled = false;
            this.deviceToolStripMenuItem.Name = "deviceToolStripMenuItem";
            this.deviceToolStripMenuItem.Size = new System.Drawing.Size(63, 20);
            this.deviceToolStripMenuItem.Text = "Прибор";
            // 
            // infoToolStripMenuItem
            // 
            this.infoToolStripMenuItem.Name = "infoToolStripMenuItem";
            this.infoToolStripMenuItem.Size = new System.Drawing.Size(148, 22);
            this.infoToolStripMenuItem.Text = "Информация";
            this.infoToolStripMenuItem.Visible = false;
            // 
            // toolStripMenuItem1
            // 
            this.toolStripMenuItem1.Name = "toolStripMenuItem1";
            this.toolStripMenuItem1.Size = new System.Drawing.Size(145, 6);
            this.toolStripMenuItem1.Visible = false;
            // 
            // poverkaToolStripMenuItem
            // 
            this.poverkaToolStripMenuItem.Name = "poverkaToolStripMenuItem";
            this.poverkaToolStripMenuItem.Size = new System.Drawing.Size(148, 22);
            this.poverkaToolStripMenuItem.Text = "Поверка";
            this.poverkaToolStripMenuItem.Click += new System.EventHandler(this.poverkaToolStripMenuItem_Click);
            // 
            // calibrationToolStripMenuItem
            // 
            this.calibrationToolStripMenuItem.Name = "calibrationToolStripMenuItem";
            this.calibrationToolStripMenuItem.Size = new System.Drawing.Size(148, 22);
            this.calibrationToolStripMenuItem.Text = "Калибровка";
            this.calibrationToolStripMenuItem.Click += new System.EventHandler(this.calibrationToolStripMenuItem_Click);
            // 
            // справкаToolStripMenuItem
            // 
            this.справкаToolStripMenuItem.Enabled = false;
            this.справкаToolStripMenuItem.Name = "справкаToolStripMenuItem";
            this.справкаToolStripMenuItem.Size = new System.Drawing.Size(65, 20);
            this.справкаToolStripMenuItem.Text = "Справка";
            this.справкаToolStripMenuItem.Visible = false;
            // 
            // panelSplitContainer
            // 
            this.panelSplitContainer.Controls.Add(this.splitContainer1);
            this.panelSplitContainer.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelSplitContainer.Location = new System.Drawing.Point(0, 53);
            this.panelSplitContainer.Name = "panelSplitContainer";
            this.panelSplitContainer.Size = new System.Drawing.Size(944, 409);
            this.panelSplitContainer.TabIndex = 11;
            // 
            // splitContainer1
            // 
            this.splitContainer1.BackColor = System.Drawing.SystemColors.Control;
            this.splitContainer1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer1.Location = new System.Drawing.Point(0, 0);
            this.splitContainer1.Name = "splitContainer1";
            this.splitContainer1.Orientation = System.Windows.Forms.Orientation.Horizontal;
            this.splitContainer1.Size = new System.Drawing.Size(944, 409);
            this.splitContainer1.SplitterDistance = 130;
            this.splitContainer1.SplitterWidth = 3;
            this.splitContainer1.TabIndex = 8;
            // 
            // comboLanguage
            // 
            this.comboLanguage.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboLanguage.FormattingEnabled = true;
            this.comboLanguage.Location = new System.Drawing.Point(896, 4);
            this.comboLanguage.Name = "comboLanguage";
            this.comboLanguage.Size = new System.Drawing.Size(48, 21);
            this.comboLanguage.TabIndex = 8;
            this.comboLanguage.SelectedIndexChanged += new System.EventHandler(this.comboBox1_SelectedIndexChanged);
            // 
            // FormMain
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(944, 501);
            this.Controls.Add(this.panelSplitContainer);
            this.Controls.Add(this.hScrollBarOxyPlotMain);
            this.Controls.Add(this.panelButtons);
            this.Controls.Add(this.statusStripMain);
            this.Controls.Add(this.menuStripMain);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MainMenuStrip = this.menuStripMain;
            this.MinimumSize = new System.Drawing.Size(960, 540);
            this.Name = "FormMain";
            this.Text = "Систола";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.FormMain_FormClosing);
            this.Load += new System.EventHandler(this.Form1_Load);
            this.panelButtons.ResumeLayout(false);
            this.menuStripMain.ResumeLayout(false);
            this.menuStripMain.PerformLayout();
            this.panelSplitContainer.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).EndInit();
            this.splitContainer1.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Button buttonStart;
        private System.Windows.Forms.Button buttonStop;
        private System.Windows.Forms.StatusStrip statusStripMain;
        private System.Windows.Forms.Panel panelButtons;
        private System.Windows.Forms.Timer timerPlot;
        private System.Windows.Forms.Timer timer1sec;
        private System.Windows.Forms.ComboBox comboBoxPressure;
        private System.Windows.Forms.Button buttonMeasure;
        private System.Windows.Forms.Button buttonCancel;
        private System.Windows.Forms.HScrollBar hScrollBarOxyPlotMain;
        private System.Windows.Forms.MenuStrip menuStripMain;
        private System.Windows.Forms.ToolStripMenuItem fileToolStripMenuItem;
        private System.Windows.Forms.Panel panelSplitContainer;
        private System.Windows.Forms.SplitContainer splitContainer1;
        private System.Windows.Forms.ToolStripMenuItem openToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripMenuItem2;
        private System.Windows.Forms.ToolStripMenuItem exitToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem видToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem анализToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem справкаToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem saveToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem analysisRepeatToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem deviceToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem calibrationToolStripMenuItem;
        private System.Windows.Forms.Button buttonAnalysis;
        private System.Windows.Forms.ComboBox comboBoxTimeScale;
        private System.Windows.Forms.ToolStripMenuItem infoToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripMenuItem1;
        private System.Windows.Forms.ToolStripSeparator toolStripMenuItem3;
        private System.Windows.Forms.ToolStripMenuItem экспортИзмеренийToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem poverkaToolStripMenuItem;
        private System.Windows.Forms.ComboBox comboBoxPulseAmpl;
        private System.Windows.Forms.ComboBox comboLanguage;
    }
}
