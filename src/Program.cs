using System;
using System.Windows.Forms;

namespace ServiceManager
{
    static class Program
    {
        /// <summary>
        /// Arguments: the service to watch and its machine ('.' or none for the local machine).
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            Application.Run(new frmMain(args));
        }
    }
}
