/*
 * Tray window for one Windows service, started by Program with optional service and machine
 * arguments. A background thread runs ServiceHelper.DoWork, and the helper's icon and message
 * events are passed back to the UI thread through Invoke. They update the tray icon, the
 * Start/Stop/Restart menu, the Option entries and a time-stamped message list that also shows
 * Application event log entries and screen details. Closing the window by hand only hides it, and
 * the program ends only through Exit or a system shutdown.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Net;
using System.Security;
using System.Security.Permissions;
using System.ServiceProcess;
using System.Threading;
using System.Windows.Forms;
using System.Reflection;

namespace ServiceManager
{
    public partial class frmMain : Form
    {
        protected static int DEF_QUICK = 100;
        /// <summary>
        /// Passed as the wait argument of every Start, Stop and Restart request.
        /// </summary>
        protected static int DEF_TIME = 5000;
        private int iWidth;
        private int iHeight;
        /// <summary>
        /// The last status written to the list, so that only changes are logged.
        /// </summary>
        private string m_szStatus;
        /// <summary>
        /// While true, a user close only hides the window; Exit sets it false so that the close
        /// goes through.
        /// </summary>
        private static bool bExit = true;
        private ServiceHelper _shlp;
        private static Assembly _assembly = Assembly.GetEntryAssembly();
        /// <summary>
        /// Each status icon, and its bitmap in _images, is loaded once and then reused.
        /// </summary>
        private Hashtable _icons = new Hashtable();
        private Hashtable _images = new Hashtable();

        /// <summary>
        /// args: the service to watch and its machine ('.' or none for the local machine); with no
        /// service, the one chosen last in the Option menu.
        /// </summary>
        public frmMain(string[] args)
        {
            InitializeComponent();
            // For example, args {"MyService"} watches MyService on ".", the local machine.
            if (args.Length > 0)
                _shlp = new ServiceHelper(args[0], args.Length > 1 ? args[1] : ".");
            else
                _shlp = new ServiceHelper();
            _shlp.EvErrorMsg += new DeleErrorThread(writeErrorThread);
            _shlp.EvSetIcon += new DeleSetIconThread(setIconThread);
            _shlp._menuOpt = optionToolStripMenuItem.DropDownItems;
            // With no controller, the local machine is assumed for the label and the menu.
            string strMachine = _shlp._scMain != null ? _shlp._scMain.Machine : ".";
            // "." is shown as the first address the host name resolves to.
            serverToolStripMenuItem.Text = "Server: " + (strMachine == "." ? getIPAddress() : strMachine);
            _shlp.fillMenuOpt(strMachine);
            getConnectedScreens();
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // The poll starts once the window exists, so that it reaches the controls through Invoke.
            Thread thread = new Thread(new ThreadStart(_shlp.DoWork));
            // As a background thread, it does not keep the process alive after the form closes.
            thread.IsBackground = true;
            thread.Start();
        }

        private void KillMe()
        {
            this.ShowIcon = false;
            if (this.eventLogApplication != null)
            {
                this.eventLogApplication.EndInit();
                this.eventLogApplication.Dispose();
            }
            // Mono's NotifyIcon does not join the container it is given
            this.TrayIcon.Dispose();
            if (this.components != null)
            {
                this.components.Dispose();
            }
            // The helper's disposal also closes the controllers held by the Option entries.
            if (this._shlp != null)
            {
                this._shlp.Dispose();
            }
        }

        private void writeErrorThread(string strErr)
        {
            // On the polling thread, Invoke runs this same method again on the UI thread, where
            // the else branch adds the line.
            if (lstBoxMsg.InvokeRequired)
            {
                // Using Delegate to update Listbox
                // Calls from the polling thread are forwarded to the UI thread. Invoke waits until
                // the line has been added.
                lstBoxMsg.Invoke(new DeleThreadErr(writeErrorThread), new object[1] { strErr });
            }
            else
            {
                this.lstBoxMsg.Items.Add(DateTime.Now.ToString() + ":" + strErr);
                // Selecting the newest line scrolls the list to it.
                this.lstBoxMsg.SetSelected(this.lstBoxMsg.Items.Count - 1, true);
            }
        }

        /// <summary>
        /// obj holds the Option entry (null for the watched service, shown in the tray) and its status name.
        /// </summary>
        private void setIconThread(object obj)
        {
            // The return ensures that the rest of the method runs only on the UI thread.
            if (lstBoxMsg.InvokeRequired)
            {
                lstBoxMsg.Invoke(new DeleThreadIco(setIconThread), new object[1] { obj });
                return;
            }
            object[] objArray = (object[])obj;
            ToolStripMenuItem item = (ToolStripMenuItem)objArray[0];
            string strIco = (string)objArray[1];
            if (!_icons.ContainsKey(strIco))
            {
                // The resource name comes from the status name; for example, "Running" gives
                // "ServiceManager.Resources.Running.ico".
                Icon ico = new Icon(_assembly.GetManifestResourceStream("ServiceManager.Resources." + strIco + ".ico"));
                _icons[strIco] = ico;
                _images[strIco] = ico.ToBitmap();
            }
            if (item != null)
            {
                item.Image = (Image)_images[strIco];
                // The check mark follows the watched service by service name alone, so the same
                // name on another machine is also marked.
                item.Checked = ((ServiceControllerMng)item.Tag).Service == _shlp._scMain?.Service;
                return;
            }
            this.TrayIcon.Icon = (Icon)_icons[strIco];
            this.TrayIcon.Text = _shlp._scMain.Service + ": " + strIco;
            this.Text = "Serverstatus: " + strIco;
            // Start is enabled only when the status is Stopped, Stop and Restart only when it is
            // Running; a status such as "StartPending" disables all three.
            this.startToolStripMenuItem.Enabled = strIco == ServiceControllerStatus.Stopped.ToString();
            this.stopToolStripMenuItem.Enabled = strIco == ServiceControllerStatus.Running.ToString();
            this.restartToolStripMenuItem.Enabled = this.stopToolStripMenuItem.Enabled;
            // Repeated polls with the same status add nothing to the list.
            if (strIco != m_szStatus)
            {
                m_szStatus = strIco;
                writeErrorThread(_shlp._scMain.Service + ": " + strIco);
            }
        }

        private void getConnectedScreens()
        {
            int intScreenIndex = 0;
            Screen[] arrScreens = Screen.AllScreens;
            // GetUpperBound(0) is Length - 1, so the loop runs once per screen, and intScreenIndex
            // always equals i.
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

        private static string getIPAddress()
        {
            IPHostEntry ipEntry = Dns.GetHostEntry(Dns.GetHostName());
            if (ipEntry != null) {
                // Takes the first address in the order returned, which may be IPv4 or IPv6.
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

        private void startToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // The flags are (false, true) here, (true, false) for Stop and (true, true) for
            // Restart.
            _shlp.controlService(false, true, DEF_TIME);
        }

        private void stopToolStripMenuItem_Click(object sender, EventArgs e)
        {
            _shlp.controlService(true, false, DEF_TIME);
        }

        private void restartToolStripMenuItem_Click(object sender, EventArgs e)
        {
            _shlp.controlService(true, true, DEF_TIME);
        }

        private void optionToolStripMenuItem_DropDownItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            ServiceControllerMng sc = (ServiceControllerMng)e.ClickedItem.Tag;
            // Switches the watched service to the one stored in the clicked entry's Tag.
            _shlp.setService(sc.Service, sc.Machine);
        }

        private void TrayIcon_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            // Brings back the window that a user close hid.
            this.Visible = true;
            this.WindowState = FormWindowState.Normal;
        }

        /// <summary>
        /// The designer sets SynchronizingObject to this form, so this handler already runs on the
        /// UI thread.
        /// </summary>
        private void eventLogApplication_EntryWritten(object sender, EntryWrittenEventArgs e)
        {
            writeErrorThread(e.Entry.Source + ": " + e.Entry.Message);
        }

        private void exitToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (_shlp != null)
            {
                // The poll loop ends after its current sleep.
                _shlp._bStopWork = true;
            }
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
                this.contextListBox.Show(sender as Control, e.Location);
            }
        }

        private void lstBoxMsg_Click(object sender, EventArgs e)
        {
            Point location = this.lstBoxMsg.PointToClient(Control.MousePosition);
            // Replays the click as a MouseClick with the current button and cursor position, so a
            // right click opens the list menu.
            this.lstBoxMsg_MouseClick(sender, new MouseEventArgs(Control.MouseButtons, 1, location.X, location.Y, 0));
        }

        private void frmMain_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (e.CloseReason == CloseReason.UserClosing)
            {
                this.Visible = false;
                this.WindowState = FormWindowState.Minimized;
                // The close is cancelled unless Exit cleared bExit, which keeps the program
                // running in the tray.
                e.Cancel = bExit;
            }
            if (e.CloseReason == CloseReason.WindowsShutDown)
            {
                // On shutdown, unless Exit already ran, the Exit path stops the poll and closes
                // the form.
                if (bExit == true)
                    exitToolStripMenuItem_Click(sender, new EventArgs());
            }
        }
    }
}
