using System.Collections.Generic;
using System.Diagnostics;

namespace DaltaVex.Util
{
    public interface IProcessProvider
    {
        /// <summary>
        /// Hands a file, program or URL to the shell.
        /// </summary>
        void Start(string fileOrUrl);

        /// <summary>
        /// The processes of this machine with the given name (no extension), only those of the
        /// current session when currentSessionOnly is true.
        /// </summary>
        List<Process> GetLocalProcesses(string processName, bool currentSessionOnly);
    }
}
