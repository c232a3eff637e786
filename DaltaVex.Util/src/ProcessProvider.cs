using System.Collections.Generic;
using System.Diagnostics;

namespace DaltaVex.Util
{
    public class ProcessProvider : IProcessProvider
    {
        public void Start(string fileOrUrl)
        {
            Process.Start(fileOrUrl);
        }

        public List<Process> GetLocalProcesses(string processName, bool currentSessionOnly)
        {
            var processes = new List<Process>(Process.GetProcessesByName(processName));

            if (currentSessionOnly)
            {
                int sessionId = Process.GetCurrentProcess().SessionId;
                processes.RemoveAll(process => process.SessionId != sessionId);
            }

            return processes;
        }
    }
}
