/*
 * Base of the processes that talk to a device on a worker thread and report when they finish.
 */
using System;

namespace PJAW.Controller.Process
{
    public abstract class CommunicateProcessBase
    {
        public delegate void ProcessFinishedEventHandler(object sender, EventArgs e);

        public event ProcessFinishedEventHandler Finished;

        public ErrorId Result { get; protected set; }

        protected void OnFinished() => Finished?.Invoke(this, EventArgs.Empty);
    }
}
