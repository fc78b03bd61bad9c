/*
 * Polls one Windows service in the background and reports through two events: the poll loop calls
 * getStatus and sleeps, and the form subscribes to EvSetIcon and EvErrorMsg to update the tray and
 * the message list. The watched controller is _scMain, and the controllers for the Option menu
 * live in the Tag of each entry of _menuOpt. _bStopWork is shared with the UI thread, which sets
 * it to end the loop. Dispose closes and releases every one of those controllers.
 */
using System;
using System.IO;
using System.Runtime.Remoting;
using System.Windows.Forms;
using System.ServiceProcess;
using System.Threading;

namespace ServiceManager
{
    public delegate void DeleThreadErr(string strErr); // Show in Listbox
    public delegate void DeleThreadIco(Object obj); // Show in Tray Icon
    public delegate void DeleErrorThread(string strErr);
    public delegate void DeleSetIconThread(Object obj);

    internal partial class ServiceHelper : IDisposable
    {
        /// <summary>
        /// The pause between polls, in milliseconds (5 seconds). It is static and writable, so a
        /// change applies to the next sleep of every instance.
        /// </summary>
        public static int TIMETOWAIT = 5000;
        DeleSetIconThread setIconHandler;
        DeleErrorThread errorMsgHandler;

        public event DeleSetIconThread EvSetIcon
        {
            // Subscriptions are changed under a lock on this, so concurrent add and remove do not
            // lose a handler.
            add { lock (this) { setIconHandler += value; } }
            remove { lock (this) { setIconHandler -= value; } }
        }
        protected void OnSetIcon(object obj)
        {
            // Reading the field into a local first means a handler removed between the check and
            // the call cannot leave a null delegate to invoke.
            DeleSetIconThread handler = setIconHandler;
            if (handler != null) handler(obj);
        }

        public event DeleErrorThread EvErrorMsg
        {
            add { lock (this) { errorMsgHandler += value; } }
            remove { lock (this) { errorMsgHandler -= value; } }
        }
        protected void OnErrorMsg(string strErr)
        {
            DeleErrorThread handler = errorMsgHandler;
            if (handler != null) handler(strErr);
        }

        /// <summary>
        /// Stays null when the parameterless constructor finds no config file, which is why
        /// disposal and the form test it for null.
        /// </summary>
        public ServiceControllerMng _scMain;        
        public ToolStripItemCollection _menuOpt;
        /// <summary>
        /// Checked only after each sleep, so a stop request can take up to TIMETOWAIT ms to end
        /// DoWork.
        /// </summary>
        public bool _bStopWork;

        public ServiceHelper(string strService,string strMachine)
        {
            // Create controller from first parameter as serviceName
            //	and  second parameter as machineName (local machine is '.)
            _scMain = new ServiceControllerMng(strService, strMachine);
        }

        /// <summary>
        /// Reads the "service" and "machine" children of the config root element; if the file is
        /// absent, _scMain remains null.
        /// </summary>
        public ServiceHelper()
        {
            // The service chosen last in the Option menu, if any
            if (File.Exists(CONFIG))
            {
                using (XMLHelper xml = new XMLHelper())
                {
                    xml.Load(CONFIG);
                    _scMain = new ServiceControllerMng(xml.DocumentElement["service"].InnerText, xml.DocumentElement["machine"].InnerText);
                }
            }
        }


        private void KillMe()
        {
            if (_menuOpt != null)
            {
                // Each entry's Tag is cast to ServiceControllerMng; a Tag of another type throws
                // here.
                foreach (ToolStripItem t in _menuOpt)
                {
                    ServiceControllerMng sc = (ServiceControllerMng)t.Tag;
                    if (sc != null)
                        sc.Close();
                    sc?.Dispose();
                }
            }
            _scMain?.Dispose();
        }

        public void DoWork()
        {
            //Control ServiceButton
            //Get Status
            if (!_bStopWork)
            {
                // The first status check runs at once, and the loop then repeats every TIMETOWAIT
                // ms.
                do
                {
                    getStatus(null);
                    Thread.Sleep(ServiceHelper.TIMETOWAIT);
                }
                while (!_bStopWork);
            }
        }

        public void setIcon(ToolStripItem item, string strIco)
        {
            // Packs the entry and the status name into a two-element array, in the order the
            // form's handler unpacks them: [0] item, [1] name.
            setIconHandler?.Invoke(new object[] { item, strIco });
        }

        protected virtual void Dispose(bool bDisposing)
        {
            if (bDisposing)
            {
                this.KillMe();
            }
        }

        /// <summary>
        /// Runs the shared disposal path with bDisposing true, which is the only case in which
        /// KillMe is called.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
