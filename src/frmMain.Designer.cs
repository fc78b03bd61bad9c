using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

namespace ServiceManager
{
    public partial class frmMain : Form
    {
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                try
                {
                    this.KillMe();
                }
                finally
                {
                    base.Dispose(true);
                }
            }
            else
            {
                base.Dispose(false);
            }
        }
       
        private NotifyIcon TrayIcon;
        private ContextMenuStrip contextTrayMenu;
        private ToolStripMenuItem startToolStripMenuItem;
        private ToolStripMenuItem restartToolStripMenuItem;
        private ToolStripMenuItem stopToolStripMenuItem;
        private ToolStripMenuItem optionToolStripMenuItem;
        private ToolStripMenuItem exitToolStripMenuItem;
        private ListBox lstBoxMsg;
        private ContextMenuStrip contextListBox;
        private ToolStripMenuItem clearToolStripMenuItem;
        private ToolStripMenuItem copyToolStripMenuItem;
        private ToolStripMenuItem serverToolStripMenuItem;
        private ToolStripSeparator toolStripSeparator2;
        private IContainer components;
        private ToolStripSeparator toolStripSeparator3;
        private EventLog eventLogApplication;
        private EventLog eventLogServer;

        private void InitializeComponent()
        {
            this.components = new Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(frmMain));
            this.TrayIcon = new NotifyIcon(this.components);
            this.contextTrayMenu = new ContextMenuStrip(this.components);
            this.serverToolStripMenuItem = new ToolStripMenuItem();
            this.toolStripSeparator2 = new ToolStripSeparator();
            this.startToolStripMenuItem = new ToolStripMenuItem();
            this.restartToolStripMenuItem = new ToolStripMenuItem();
            this.stopToolStripMenuItem = new ToolStripMenuItem();
            this.toolStripSeparator3 = new ToolStripSeparator();
            this.optionToolStripMenuItem = new ToolStripMenuItem();
            this.exitToolStripMenuItem = new ToolStripMenuItem();
            this.lstBoxMsg = new ListBox();
            this.contextListBox = new ContextMenuStrip(this.components);
            this.clearToolStripMenuItem = new ToolStripMenuItem();
            this.copyToolStripMenuItem = new ToolStripMenuItem();
            this.eventLogApplication = new EventLog();
            this.contextTrayMenu.SuspendLayout();
            this.contextListBox.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.eventLogApplication)).BeginInit();
            base.SuspendLayout();
            this.TrayIcon.ContextMenuStrip = this.contextTrayMenu;
            this.TrayIcon.Icon = (Icon)resources.GetObject("TrayIcon.Icon");
            this.TrayIcon.Text = "TrayIconText";
            this.TrayIcon.Visible = true;
            this.TrayIcon.MouseDoubleClick += new MouseEventHandler(this.TrayIcon_MouseDoubleClick);
            this.contextTrayMenu.Items.AddRange(new ToolStripItem[] { this.serverToolStripMenuItem, this.toolStripSeparator2, this.startToolStripMenuItem, this.restartToolStripMenuItem, this.stopToolStripMenuItem, this.toolStripSeparator3, this.optionToolStripMenuItem, this.exitToolStripMenuItem });
            this.contextTrayMenu.Name = "contextTrayIcon";
            this.contextTrayMenu.Size = new Size(153, 170);
            this.serverToolStripMenuItem.Enabled = false;
            this.serverToolStripMenuItem.Name = "serverToolStripMenuItem";
            this.serverToolStripMenuItem.Size = new Size(152, 22);
            this.serverToolStripMenuItem.Text = "Server";
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Size = new Size(149, 6);
            this.startToolStripMenuItem.Image = (Image)resources.GetObject("startToolStripMenuItem.Image");
            this.startToolStripMenuItem.Name = "startToolStripMenuItem";
            this.startToolStripMenuItem.Size = new Size(152, 22);
            this.startToolStripMenuItem.Text = "&Start";
            this.startToolStripMenuItem.Click += new EventHandler(this.startToolStripMenuItem_Click);
            this.restartToolStripMenuItem.Image = (Image)resources.GetObject("restartToolStripMenuItem.Image");
            this.restartToolStripMenuItem.Name = "restartToolStripMenuItem";
            this.restartToolStripMenuItem.Size = new Size(152, 22);
            this.restartToolStripMenuItem.Text = "&Restart";
            this.restartToolStripMenuItem.Click += new EventHandler(this.restartToolStripMenuItem_Click);
            this.stopToolStripMenuItem.Image = (Image)resources.GetObject("stopToolStripMenuItem.Image");
            this.stopToolStripMenuItem.Name = "stopToolStripMenuItem";
            this.stopToolStripMenuItem.Size = new Size(152, 22);
            this.stopToolStripMenuItem.Text = "Sto&p";
            this.stopToolStripMenuItem.Click += new EventHandler(this.stopToolStripMenuItem_Click);
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            this.toolStripSeparator3.Size = new Size(149, 6);
            this.optionToolStripMenuItem.Name = "optionToolStripMenuItem";
            this.optionToolStripMenuItem.Size = new Size(152, 22);
            this.optionToolStripMenuItem.Text = "&Option";
            this.optionToolStripMenuItem.DropDownItemClicked += new ToolStripItemClickedEventHandler(this.optionToolStripMenuItem_DropDownItemClicked);
            this.exitToolStripMenuItem.Name = "exitToolStripMenuItem";
            this.exitToolStripMenuItem.Size = new Size(152, 22);
            this.exitToolStripMenuItem.Text = "&Exit";
            this.exitToolStripMenuItem.Click += new EventHandler(this.exitToolStripMenuItem_Click);
            this.lstBoxMsg.ContextMenuStrip = this.contextListBox;
            this.lstBoxMsg.Dock = DockStyle.Fill;
            this.lstBoxMsg.FormattingEnabled = true;
            this.lstBoxMsg.ImeMode = ImeMode.NoControl;
            this.lstBoxMsg.IntegralHeight = false;
            this.lstBoxMsg.Location = new Point(0, 0);
            this.lstBoxMsg.Name = "lstBoxMsg";
            this.lstBoxMsg.ScrollAlwaysVisible = true;
            this.lstBoxMsg.Size = new Size(292, 273);
            this.lstBoxMsg.TabIndex = 1;
            this.lstBoxMsg.MouseClick += new MouseEventHandler(this.lstBoxMsg_MouseClick);
            this.lstBoxMsg.Click += new EventHandler(lstBoxMsg_Click);
            this.contextListBox.Items.AddRange(new ToolStripItem[] { this.clearToolStripMenuItem, this.copyToolStripMenuItem });
            this.contextListBox.Name = "contextListBox";
            this.contextListBox.Size = new Size(111, 48);
            this.clearToolStripMenuItem.DisplayStyle = ToolStripItemDisplayStyle.Text;
            this.clearToolStripMenuItem.Name = "clearToolStripMenuItem";
            this.clearToolStripMenuItem.Size = new Size(110, 22);
            this.clearToolStripMenuItem.Text = "Clear";
            this.clearToolStripMenuItem.Click += new EventHandler(this.clearToolStripMenuItem_Click);
            this.copyToolStripMenuItem.DisplayStyle = ToolStripItemDisplayStyle.Text;
            this.copyToolStripMenuItem.Name = "copyToolStripMenuItem";
            this.copyToolStripMenuItem.Size = new Size(110, 22);
            this.copyToolStripMenuItem.Text = "Copy";
            this.copyToolStripMenuItem.Click += new EventHandler(this.copyToolStripMenuItem_Click);
            this.eventLogApplication.EnableRaisingEvents = true;
            this.eventLogApplication.Log = "Application";
            this.eventLogApplication.SynchronizingObject = this;
            this.eventLogApplication.EntryWritten += new EntryWrittenEventHandler(this.eventLogApplication_EntryWritten);
            base.AutoScaleDimensions = new SizeF(6f, 13f);
            base.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            base.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            base.ClientSize = new Size(292, 273);
            base.Controls.Add(this.lstBoxMsg);
            base.Icon = (Icon)resources.GetObject("$this.Icon");
            base.MaximizeBox = false;
            base.MinimizeBox = false;
            base.Name = "frmMain";
            base.ShowInTaskbar = false;
            base.StartPosition = FormStartPosition.Manual;
            this.Text = "Serverstatus: ";
            base.WindowState = FormWindowState.Minimized;
            this.FormClosing += new FormClosingEventHandler(this.frmMain_FormClosing);
            this.contextTrayMenu.ResumeLayout(false);
            this.contextListBox.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.eventLogApplication)).EndInit();
            base.ResumeLayout(false);
        }
    }
}
