// Stand-in for the Windows Service Control Manager, which these machines lack (Mono's
// ServiceController throws NotImplementedException on Linux). Each service is a file in the folder
// named by the environment variable SCM_SERVICES: file name = service name, content = status name.
// Machine "." or this host's name is that folder; any other machine can't be reached.
using System.ComponentModel;
using System.IO;
using System.Threading;

namespace System.ServiceProcess
{
    public enum ServiceControllerStatus
    {
        Stopped = 1,
        StartPending,
        StopPending,
        Running,
        ContinuePending,
        PausePending,
        Paused
    }

    public class ServiceController : Component
    {
        private string _machine;
        private ServiceControllerStatus? _status;

        public ServiceController(string serviceName, string machineName)
        {
            ServiceName = serviceName;
            _machine = machineName;
        }

        public string ServiceName { get; private set; }

        public string DisplayName
        {
            get { return ServiceName; }
        }

        public static ServiceController[] GetServices(string machineName)
        {
            string[] files = Directory.GetFiles(getFolder(machineName));
            Array.Sort(files);
            return Array.ConvertAll(files, f => new ServiceController(Path.GetFileName(f), machineName));
        }

        private static string getFolder(string machineName)
        {
            if (machineName != "." && !string.Equals(machineName, Environment.MachineName, StringComparison.OrdinalIgnoreCase))
                throw new InvalidOperationException("Cannot open Service Control Manager on computer '" + machineName + "'.");
            return Environment.GetEnvironmentVariable("SCM_SERVICES");
        }

        private string getFile()
        {
            string path = Path.Combine(getFolder(_machine), ServiceName);
            if (!File.Exists(path))
                throw new InvalidOperationException("Service " + ServiceName + " was not found on computer '" + _machine + "'.");
            return path;
        }

        /// <summary>
        /// Read once and kept until Refresh, as the real controller does.
        /// </summary>
        public ServiceControllerStatus Status
        {
            get
            {
                if (_status == null)
                    _status = (ServiceControllerStatus)Enum.Parse(typeof(ServiceControllerStatus), File.ReadAllText(getFile()).Trim());
                return _status.Value;
            }
        }

        public void Refresh()
        {
            _status = null;
        }

        public void Start()
        {
            Refresh();
            setStatus(ServiceControllerStatus.Running, Status != ServiceControllerStatus.Stopped);
        }

        public void Stop()
        {
            Refresh();
            setStatus(ServiceControllerStatus.Stopped, Status == ServiceControllerStatus.Stopped);
        }

        private void setStatus(ServiceControllerStatus status, bool bRefused)
        {
            if (bRefused)
                throw new InvalidOperationException("Service " + ServiceName + " is " + Status + " on computer '" + _machine + "'.");
            File.WriteAllText(getFile(), status.ToString());
        }

        public void WaitForStatus(ServiceControllerStatus desiredStatus, TimeSpan timeout)
        {
            DateTime end = DateTime.Now + timeout;
            for (Refresh(); Status != desiredStatus; Refresh())
            {
                if (DateTime.Now >= end)
                    throw new TimeoutException("Time out has expired and the operation has not been completed.");
                Thread.Sleep(100);
            }
        }

        /// <summary>
        /// There is no handle to release.
        /// </summary>
        public void Close()
        {
        }
    }
}
