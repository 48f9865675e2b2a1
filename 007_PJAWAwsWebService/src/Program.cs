/*
 * PJAW.AwsWebService.exe: hosts AwsWebService over HTTP for both of its contracts at the base
 * address of its .config (on 127.0.0.1) and runs until it is stopped.
 */
using System;
using System.Configuration;
using System.ServiceModel;
using System.Threading;

namespace PJAW.AwsWebService
{
    public static class Program
    {
        public static ServiceHost CreateHost(Uri baseAddress)
        {
            var host = new ServiceHost(typeof(AwsWebService), baseAddress);
            var binding = new BasicHttpBinding { MaxReceivedMessageSize = int.MaxValue };
            host.AddServiceEndpoint(typeof(AwsWebServiceInterface), binding, "");
            host.AddServiceEndpoint(typeof(brinotixInterface), binding, "brinotix");
            return host;
        }

        public static int Main(string[] args)
        {
            var host = CreateHost(new Uri(ConfigurationManager.AppSettings["BaseAddress"]));
            host.Open();
            Console.WriteLine("PJAW.AwsWebService started on {0}", host.BaseAddresses[0]);
            var stop = new ManualResetEvent(false);
            Console.CancelKeyPress += (s, e) => { e.Cancel = true; stop.Set(); };
            stop.WaitOne();
            host.Close();
            return 0;
        }
    }
}
