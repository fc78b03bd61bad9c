using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Net;
using System.Security;
using System.Security.Permissions;
using System.ServiceProcess;
using System.Windows.Forms;
using System.Reflection;

namespace ServiceManager
{
    public partial class frmMain : Form
    {
        protected static int DEF_QUICK = 100;
        protected static int DEF_TIME = 5000;
        private int iWidth;
        private int iHeight;
        private string m_szStatus;
        /// <summary>
        /// While true, a user close only hides the window. Exit clears it so the next Close really
        /// ends the form. Being static, it is shared by every frmMain.
        /// </summary>
        private static bool bExit = true;
        private ServiceHelper _shlp;
        private static Assembly _assembly = Assembly.GetEntryAssembly();

        private void KillMe()
        {
            this.ShowIcon = false;
            System.Diagnostics.EventLog eventLog = this.eventLogServer;
                if (eventLog != null)
                {
                    // Initialisation of the event log is ended before it is disposed.
                    eventLog.EndInit();
                    IDisposable disposable = this.eventLogServer;
                    if (disposable != null)
                    {
                        disposable.Dispose();
                    }
                }
                IContainer icontainer = this.components;
                if (icontainer != null)
                {
                    ((IContainer)icontainer).Dispose();
                }
                object obj = this._shlp;
                if (obj != null)
                {
                    ((IDisposable)obj).Dispose();
                }
        }

        private void writeErrorThread(string strErr)
        {
            if (lstBoxMsg.InvokeRequired)
            {
                // Using Delegate to update Listbox
                object[] objArray = new object[1] { strErr};
                // Calls from the polling thread are forwarded to the UI thread. Invoke waits until
                // the line has been added.
                lstBoxMsg.Invoke((Delegate)new DeleThreadErr(writeErrorThread), objArray);
            }
            else
            {
                DateTime dt = DateTime.Now;
                this.lstBoxMsg.Items.Add((dt.ToString())+":"+strErr);
                // Selecting the newest line scrolls it into view.
                this.lstBoxMsg.SetSelected(this.lstBoxMsg.Items.Count - 1, true);
            }
        }

        private void getConnectedScreens()
        {
            int intScreenIndex = 0;
            Screen[] arrScreens = Screen.AllScreens;
            for (int i = 0; i <= arrScreens.GetUpperBound(0); i++)
            {
                // Some of the information availible to the user
                lstBoxMsg.Items.Add("Device Name: " + arrScreens[intScreenIndex].DeviceName);
                lstBoxMsg.Items.Add("Bounds: " + arrScreens[intScreenIndex].Bounds.Width + "|" + arrScreens[intScreenIndex].Bounds.Height);
                lstBoxMsg.Items.Add("Type: " + arrScreens[intScreenIndex].GetType().ToString());
                lstBoxMsg.Items.Add("Working Area: " + arrScreens[intScreenIndex].WorkingArea.ToString());
                lstBoxMsg.Items.Add("Primary Screen: " + arrScreens[intScreenIndex].Primary.ToString());
                lstBoxMsg.Items.Add("");

                intScreenIndex += 1;
            }
            lstBoxMsg.SetSelected(lstBoxMsg.Items.Count - 1, true);
        }

        /// <summary>
        /// Only the first address the resolver lists for this host is returned.
        /// </summary>
        private static string getIPAddress()
        {
            IPHostEntry ipEntry = Dns.GetHostEntry(Dns.GetHostName());
            if (ipEntry != null) {
                return ipEntry.AddressList[0].ToString();
            }
            return null;
        }

        private class MYSTRUCT
        {
            public string ip;
            public string usr;
            public string pwd;
        }
        private readonly MYSTRUCT myStruct;

        private void exitToolStripMenuItem_Click(object sender, EventArgs e)
        {
            ServiceHelper obj = _shlp;
            if (obj != null)
            {
                // The stop flag is set before closing so the polling loop ends at its next check.
                obj._bStopWork = true;
            }
            // With the flag cleared, frmMain_FormClosing no longer cancels the close.
            bExit = false;
            this.Close();
        }

        private void clearToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.lstBoxMsg.Items.Clear();
        }

        private void copyToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (this.lstBoxMsg.SelectedItems.Count == 1)
            {
                Clipboard.SetDataObject(this.lstBoxMsg.SelectedItem.ToString());
            }
        }

        private void lstBoxMsg_MouseClick(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
            {
                bool visible = this.contextListBox.Visible;
                Point point = new Point(e.X, e.Y);
                this.contextListBox.Show(sender as Control, point);
            }
        }

        private void lstBoxMsg_Click(object sender, EventArgs e)
        {
            Point point = Control.MousePosition;
            Point location = Control.MousePosition;
            // Rebuilds a mouse event from the cursor and the buttons currently held, so the
            // context menu opens only if the right button is still down.
            this.lstBoxMsg_MouseClick(sender, new MouseEventArgs(Control.MouseButtons, 1, location.X, point.Y, 0));
        }

        private void frmMain_FormClosing(object sender, FormClosingEventArgs e)
        {
            // A user close hides and minimises the window, and it is cancelled unless Exit cleared
            // the flag.
            if (e.CloseReason == CloseReason.UserClosing)
            {
                this.Visible = false;
                this.WindowState = FormWindowState.Minimized;
                e.Cancel = bExit;
            }
            // A Windows shutdown is never cancelled, but it goes through Exit first so the polling
            // loop is told to stop.
            if (e.CloseReason == CloseReason.WindowsShutDown)
            {
                if (bExit == true)
                    exitToolStripMenuItem_Click(sender, new EventArgs());
            }
        }
    }
}
