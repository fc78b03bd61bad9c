using System.ServiceProcess;

namespace ServiceManager
{ 
	public class ServiceControllerMng : ServiceController
	{ 
		// serviceName is the name of the service on the computer you are trying 
		// to control, machineName is the name of that computer ("." for the
		// local machine)

		private string _machine;
		private string _service;

		// Use the constructors to define the constructors that 
		// are in the base 
		//class  ServiceController 

		public ServiceControllerMng(string serviceName,string machineName): 
			base(serviceName,machineName) 
		{
            // The flag stays false only if an assignment throws, and then the base controller is
            // disposed before the exception leaves the constructor.
            bool bOK = false;
			try
			{
				this._service = serviceName; 
				this._machine = machineName;
                bOK = true;
			}
			finally
			{
				if (!(bOK))
				{
					this.Dispose(true);
				}
			} 
		}

		//add the public property Service

		public string Service  
		{  
			// These setters change only the stored copy; the service and machine the base
			// controller addresses stay as given to the constructor.
			get { return _service;}  
			set { _service  = value;}  
		}  

		//add the public property Machine  

		public string Machine  
		{
			get { return _machine;}  
			set { _machine = value;}  
		}

	}
}
