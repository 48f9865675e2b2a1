/*
 * PJAW.exe, the main server: loads its settings, model definitions, projector tree, users,
 * activation and error log, starts the update worker, publishes AdvanceWarningInterface over
 * .NET Remoting on 127.0.0.1, serves the RMDB pipe, and runs until it is stopped.
 */
using System;
using System.Collections;
using System.Configuration;
using System.IO;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Tcp;
using System.Runtime.Serialization.Formatters;
using System.Threading;

namespace PJAW
{
    public static class Program
    {
        /// <summary>The URI under which the interface is published: tcp://127.0.0.1:port/AdvanceWarningInterface.</summary>
        public const string ObjectUri = "AdvanceWarningInterface";

        public static int Main(string[] args)
        {
            Directory.CreateDirectory(ApplicationInfo.DataFolderPath);
            var awi = Start();
            if (awi == null)
                return 1;

            var props = new Hashtable { ["port"] = int.Parse(ConfigurationManager.AppSettings["RemotingPort"]), ["bindTo"] = "127.0.0.1" };
            var provider = new BinaryServerFormatterSinkProvider { TypeFilterLevel = TypeFilterLevel.Full };
            ChannelServices.RegisterChannel(new TcpChannel(props, null, provider), false);
            RemotingServices.Marshal(awi, ObjectUri);
            RmdbPipeServer.Start(int.Parse(ConfigurationManager.AppSettings["RmdbPipePort"]));
            Console.WriteLine("PJAW started on 127.0.0.1:{0}", props["port"]);

            var stop = new ManualResetEvent(false);
            Console.CancelKeyPress += (s, e) => { e.Cancel = true; stop.Set(); };
            stop.WaitOne();
            awi.StopWorker(DateTime.Now);
            awi.SaveAllFiles();
            return 0;
        }

        /// <summary>
        /// Loads what the server works on and starts the worker; null when a load fails. A tree
        /// that cannot be read has already been replaced by an empty one, and the server goes on.
        /// </summary>
        public static AdvanceWarningInterface Start()
        {
            var awi = AdvanceWarningInterface.Instance;
            ErrorId ret;
            if ((ret = awi.LoadConfiguration()) != ErrorId.Success
                || (ret = awi.LoadRmiaAccountSettingFile()) != ErrorId.Success
                || (ret = awi.LoadModelDefinition(ApplicationInfo.DefinitionsFileFolder)) != ErrorId.Success
                || ((ret = awi.LoadProjectorTree()) != ErrorId.Success && ret != ErrorId.ErrorLoadProjectorTreeData)
                || (ret = awi.LoadUserList()) != ErrorId.Success
                || (ret = awi.LoadActivationInfo()) != ErrorId.Success
                || (ret = awi.LoadErrorLog()) != ErrorId.Success
                || (ret = awi.LoadCukAdjustHistory()) != ErrorId.Success
                || (ret = awi.LoadMmcsSheduleInfo()) != ErrorId.Success
                || (ret = awi.UpdateSelfNotificationSetting()) != ErrorId.Success
                || (ret = awi.ValidateAndRestoreAllFiles()) != ErrorId.Success
                || (ret = awi.CreateBackupServiceFile()) != ErrorId.Success
                || (ret = awi.StartWorker()) != ErrorId.Success)
            {
                Logger.Instance.WriteErrorTrace("PJAW could not start.", ret);
                Console.Error.WriteLine("PJAW could not start: {0}", ret);
                return null;
            }
            return awi;
        }
    }
}
