namespace BioComponentMonitor
{
    partial class MainForm
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainForm));
            this.uiStart = new System.Windows.Forms.Button();
            this.uiKillBcs = new System.Windows.Forms.Button();
            this.uiShutdownBcs = new System.Windows.Forms.Button();
            this.uiOutput = new System.Windows.Forms.TextBox();
            this.uiLogs = new System.Windows.Forms.Button();
            this.uiNotifyIcon = new System.Windows.Forms.NotifyIcon(this.components);
            this.uiContextMenuStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.uiOpenConsoleMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.uiRestartMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.uiShutDownMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.uiShutdownBioComponents = new System.Windows.Forms.Button();
            this.uiClear = new System.Windows.Forms.Button();
            this.uiStatutLabel = new System.Windows.Forms.Label();
            this.uiState = new System.Windows.Forms.Label();
            this.uiContextMenuStrip.SuspendLayout();
            this.SuspendLayout();
            // 
            // uiStart
            // 
            this.uiStart.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.uiStart.Location = new System.Drawing.Point(18, 494);
            this.uiStart.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.uiStart.Name = "uiStart";
            this.uiStart.Size = new System.Drawing.Size(112, 35);
            this.uiStart.TabIndex = 0;
            this.uiStart.Text = "Start";
            this.uiStart.UseVisualStyleBackColor = true;
            this.uiStart.Click += new System.EventHandler(this.uiStart_Click);
            // 
            // uiKillBcs
            // 
            this.uiKillBcs.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.uiKillBcs.Location = new System.Drawing.Point(690, 525);
            this.uiKillBcs.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.uiKillBcs.Name = "uiKillBcs";
            this.uiKillBcs.Size = new System.Drawing.Size(112, 35);
            this.uiKillBcs.TabIndex = 1;
            this.uiKillBcs.Text = "Kill BCS";
            this.uiKillBcs.UseVisualStyleBackColor = true;
            this.uiKillBcs.Click += new System.EventHandler(this.uiKillBcs_Click);
            // 
            // uiShutdownBcs
            // 
            this.uiShutdownBcs.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.uiShutdownBcs.Location = new System.Drawing.Point(812, 523);
            this.uiShutdownBcs.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.uiShutdownBcs.Name = "uiShutdownBcs";
            this.uiShutdownBcs.Size = new System.Drawing.Size(138, 35);
            this.uiShutdownBcs.TabIndex = 3;
            this.uiShutdownBcs.Text = "Shutdown BCS";
            this.uiShutdownBcs.UseVisualStyleBackColor = true;
            this.uiShutdownBcs.Click += new System.EventHandler(this.uiShutdownBcs_Click);
            // 
            // uiOutput
            // 
            this.uiOutput.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.uiOutput.BackColor = System.Drawing.Color.White;
            this.uiOutput.Location = new System.Drawing.Point(18, 18);
            this.uiOutput.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.uiOutput.Multiline = true;
            this.uiOutput.Name = "uiOutput";
            this.uiOutput.ReadOnly = true;
            this.uiOutput.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.uiOutput.Size = new System.Drawing.Size(991, 464);
            this.uiOutput.TabIndex = 4;
            // 
            // uiLogs
            // 
            this.uiLogs.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.uiLogs.Location = new System.Drawing.Point(360, 494);
            this.uiLogs.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.uiLogs.Name = "uiLogs";
            this.uiLogs.Size = new System.Drawing.Size(112, 35);
            this.uiLogs.TabIndex = 5;
            this.uiLogs.Text = "Logs";
            this.uiLogs.UseVisualStyleBackColor = true;
            this.uiLogs.Click += new System.EventHandler(this.uiLogs_Click);
            // 
            // uiNotifyIcon
            // 
            this.uiNotifyIcon.BalloonTipIcon = System.Windows.Forms.ToolTipIcon.Info;
            this.uiNotifyIcon.ContextMenuStrip = this.uiContextMenuStrip;
            this.uiNotifyIcon.Icon = ((System.Drawing.Icon)(resources.GetObject("uiNotifyIcon.Icon")));
            this.uiNotifyIcon.Text = "BioComponentMonitor";
            this.uiNotifyIcon.Visible = true;
            this.uiNotifyIcon.BalloonTipClicked += new System.EventHandler(this.uiNotifyIcon_BalloonTipClicked);
            this.uiNotifyIcon.MouseClick += new System.Windows.Forms.MouseEventHandler(this.uiNotifyIcon_MouseClick);
            // 
            // uiContextMenuStrip
            // 
            this.uiContextMenuStrip.ImageScalingSize = new System.Drawing.Size(24, 24);
            this.uiContextMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.uiOpenConsoleMenuItem,
            this.uiRestartMenuItem,
            this.uiShutDownMenuItem});
            this.uiContextMenuStrip.Name = "uiContextMenuStrip";
            this.uiContextMenuStrip.Size = new System.Drawing.Size(199, 127);
            // 
            // uiOpenConsoleMenuItem
            // 
            this.uiOpenConsoleMenuItem.Name = "uiOpenConsoleMenuItem";
            this.uiOpenConsoleMenuItem.Size = new System.Drawing.Size(198, 30);
            this.uiOpenConsoleMenuItem.Text = "Open Console";
            this.uiOpenConsoleMenuItem.Click += new System.EventHandler(this.uiOpenConsoleMenuItem_Click);
            // 
            // uiRestartMenuItem
            // 
            this.uiRestartMenuItem.Name = "uiRestartMenuItem";
            this.uiRestartMenuItem.Size = new System.Drawing.Size(198, 30);
            this.uiRestartMenuItem.Text = "Restart";
            this.uiRestartMenuItem.Click += new System.EventHandler(this.uiRestartMenuItem_Click);
            // 
            // uiShutDownMenuItem
            // 
            this.uiShutDownMenuItem.Name = "uiShutDownMenuItem";
            this.uiShutDownMenuItem.Size = new System.Drawing.Size(198, 30);
            this.uiShutDownMenuItem.Text = "Shutdown";
            this.uiShutDownMenuItem.Click += new System.EventHandler(this.uiShutDownMenuItem_Click);
            // 
            // uiShutdownBioComponents
            // 
            this.uiShutdownBioComponents.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.uiShutdownBioComponents.Location = new System.Drawing.Point(140, 494);
            this.uiShutdownBioComponents.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.uiShutdownBioComponents.Name = "uiShutdownBioComponents";
            this.uiShutdownBioComponents.Size = new System.Drawing.Size(212, 35);
            this.uiShutdownBioComponents.TabIndex = 6;
            this.uiShutdownBioComponents.Text = "Shutdown BioComponents";
            this.uiShutdownBioComponents.UseVisualStyleBackColor = true;
            this.uiShutdownBioComponents.Click += new System.EventHandler(this.uiShutdownBioComponents_Click);
            // 
            // uiClear
            // 
            this.uiClear.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.uiClear.Location = new System.Drawing.Point(482, 494);
            this.uiClear.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.uiClear.Name = "uiClear";
            this.uiClear.Size = new System.Drawing.Size(112, 35);
            this.uiClear.TabIndex = 7;
            this.uiClear.Text = "Clear";
            this.uiClear.UseVisualStyleBackColor = true;
            this.uiClear.Click += new System.EventHandler(this.uiClear_Click);
            // 
            // uiStatutLabel
            // 
            this.uiStatutLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.uiStatutLabel.AutoSize = true;
            this.uiStatutLabel.Location = new System.Drawing.Point(766, 502);
            this.uiStatutLabel.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.uiStatutLabel.Name = "uiStatutLabel";
            this.uiStatutLabel.Size = new System.Drawing.Size(60, 20);
            this.uiStatutLabel.TabIndex = 8;
            this.uiStatutLabel.Text = "Status:";
            // 
            // uiState
            // 
            this.uiState.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.uiState.AutoSize = true;
            this.uiState.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.uiState.Location = new System.Drawing.Point(824, 502);
            this.uiState.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.uiState.Name = "uiState";
            this.uiState.Size = new System.Drawing.Size(80, 20);
            this.uiState.TabIndex = 9;
            this.uiState.Text = "STATUS";
            // 
            // MainForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(9F, 20F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1029, 548);
            this.Controls.Add(this.uiState);
            this.Controls.Add(this.uiStatutLabel);
            this.Controls.Add(this.uiClear);
            this.Controls.Add(this.uiShutdownBioComponents);
            this.Controls.Add(this.uiLogs);
            this.Controls.Add(this.uiOutput);
            this.Controls.Add(this.uiShutdownBcs);
            this.Controls.Add(this.uiKillBcs);
            this.Controls.Add(this.uiStart);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(980, 573);
            this.Name = "MainForm";
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.Text = "Fabrikam BioComponent Monitor";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.MainForm_FormClosing);
            this.Load += new System.EventHandler(this.MainForm_Load);
            this.uiContextMenuStrip.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.Button uiStart;
        private System.Windows.Forms.Button uiKillBcs;
        private System.Windows.Forms.Button uiShutdownBcs;
        private System.Windows.Forms.TextBox uiOutput;
        private System.Windows.Forms.Button uiLogs;
        private System.Windows.Forms.NotifyIcon uiNotifyIcon;
        private System.Windows.Forms.Button uiShutdownBioComponents;
        private System.Windows.Forms.ContextMenuStrip uiContextMenuStrip;
        private System.Windows.Forms.ToolStripMenuItem uiRestartMenuItem;
        private System.Windows.Forms.ToolStripMenuItem uiShutDownMenuItem;
        private System.Windows.Forms.ToolStripMenuItem uiOpenConsoleMenuItem;
        private System.Windows.Forms.Button uiClear;
        private System.Windows.Forms.Label uiStatutLabel;
        private System.Windows.Forms.Label uiState;
    }
}
