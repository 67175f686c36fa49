namespace RenraTra
{
    partial class Form1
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Form1));
            this.notifyIcon1 = new System.Windows.Forms.NotifyIcon(this.components);
            this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.CMS1 = new System.Windows.Forms.ToolStripMenuItem();
            this.CMS2 = new System.Windows.Forms.ToolStripMenuItem();
            this.ReConnectTimer = new System.Windows.Forms.Timer(this.components);
            this.contextMenuStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // notifyIcon1
            // 
            this.notifyIcon1.ContextMenuStrip = this.contextMenuStrip1;
            this.notifyIcon1.Icon = ((System.Drawing.Icon)(resources.GetObject("notifyIcon1.Icon")));
            this.notifyIcon1.Text = "تشخیص چهره welvoza";
            this.notifyIcon1.Visible = true;
            this.notifyIcon1.BalloonTipClicked += new System.EventHandler(this.notifyIcon1_BalloonTipClicked);
            this.notifyIcon1.Click += new System.EventHandler(this.notifyIcon1_Click);
            // 
            // contextMenuStrip1
            // 
            this.contextMenuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.CMS1,
            this.CMS2});
            this.contextMenuStrip1.Name = "contextMenuStrip1";
            this.contextMenuStrip1.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.contextMenuStrip1.Size = new System.Drawing.Size(145, 48);
            // 
            // CMS1
            // 
            this.CMS1.Name = "CMS1";
            this.CMS1.Size = new System.Drawing.Size(144, 22);
            this.CMS1.Text = "دریافت اطلاعات";
            this.CMS1.Click += new System.EventHandler(this.CMS1_Click);
            // 
            // CMS2
            // 
            this.CMS2.Name = "CMS2";
            this.CMS2.Size = new System.Drawing.Size(144, 22);
            this.CMS2.Text = "خروج";
            this.CMS2.Click += new System.EventHandler(this.CMS2_Click);
            // 
            // ReConnectTimer
            // 
            this.ReConnectTimer.Interval = 1000000;
            this.ReConnectTimer.Enabled = true;
            this.ReConnectTimer.Tick += new System.EventHandler(this.ReConnectTimer_Tick);
            // 
            // Form1
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(451, 131);
            this.Name = "Form1";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Text = "Form1";
            this.Load += new System.EventHandler(this.Form1_Load);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.Form1_FormClosing);
            this.contextMenuStrip1.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        private System.Windows.Forms.NotifyIcon notifyIcon1;
        private System.Windows.Forms.ContextMenuStrip contextMenuStrip1;
        private System.Windows.Forms.ToolStripMenuItem CMS1;
        private System.Windows.Forms.ToolStripMenuItem CMS2;
        private System.Windows.Forms.Timer ReConnectTimer;
    }
}
