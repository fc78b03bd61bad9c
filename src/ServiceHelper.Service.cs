using System;
using System.IO;
using System.ServiceProcess;
using System.Windows.Forms;

namespace ServiceManager
{
    internal partial class ServiceHelper
    {
        /// <summary>
        /// The service chosen in the Option menu and its machine are kept in this file beside the program.
        /// </summary>
        public static string CONFIG = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ServiceManager.xml");

        public void getStatus(object obj)
        {
            if (_scMain != null)
                getStatus(null, _scMain);
            if (_menuOpt != null)
            {
                foreach (ToolStripItem t in _menuOpt)
                    getStatus(t, (ServiceControllerMng)t.Tag);
            }
        }

        /// <summary>
        /// A null item stands for the watched service, shown in the tray.
        /// </summary>
        private void getStatus(ToolStripItem item, ServiceControllerMng sc)
        {
            try
            {
                sc.Refresh();
                setIcon(item, sc.Status.ToString());
            }
            catch (Exception err)
            {
                OnErrorMsg(err.Message);
            }
        }

        /// <summary>
        /// Stops and then starts the watched service, as asked, waiting up to iTime milliseconds
        /// for each new status.
        /// </summary>
        public void controlService(bool bStop, bool bStart, int iTime)
        {
            try
            {
                if (bStop)
                {
                    _scMain.Stop();
                    _scMain.WaitForStatus(ServiceControllerStatus.Stopped, TimeSpan.FromMilliseconds(iTime));
                }
                if (bStart)
                {
                    _scMain.Start();
                    _scMain.WaitForStatus(ServiceControllerStatus.Running, TimeSpan.FromMilliseconds(iTime));
                }
                getStatus(null);
            }
            catch (Exception err)
            {
                OnErrorMsg(err.Message);
            }
        }

        /// <summary>
        /// One Option entry per service on the machine, with its controller as Tag.
        /// </summary>
        public void fillMenuOpt(string strMachine)
        {
            try
            {
                foreach (ServiceController sc in ServiceController.GetServices(strMachine))
                    _menuOpt.Add(sc.DisplayName).Tag = new ServiceControllerMng(sc.ServiceName, strMachine);
            }
            catch (Exception err)
            {
                OnErrorMsg(err.Message);
            }
        }

        /// <summary>
        /// Watches the service from now on and keeps the choice in CONFIG.
        /// </summary>
        public void setService(string strService, string strMachine)
        {
            ServiceControllerMng sc = _scMain;
            _scMain = new ServiceControllerMng(strService, strMachine);
            sc?.Dispose();
            using (XMLHelper xml = new XMLHelper(CONFIG, "config"))
            {
                xml.createNode("service", strService);
                xml.createNode("machine", strMachine);
                xml.saveXML();
            }
            getStatus(null);
        }
    }
}
