// Stand-in for ROOT.INTEL_SBA.SBA.ApplicationState, the generated wrapper of the backup tool's WMI
// class SBA_ApplicationState in the namespace root\INTEL_SBA. Without the backup tool there is no
// such class; the instances are the ones configured in SBA_ApplicationState.xml beside this
// assembly:
//   <SBA_ApplicationState>
//     <ApplicationState ApplicationId="BACKUP" ApplicationSeverityLevel="1" />
//   </SBA_ApplicationState>
// No file gives no instances.
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace ROOT.INTEL_SBA.SBA
{
    public class ApplicationState
    {
        public static readonly string StateFile = Path.Combine(Path.GetDirectoryName(typeof(ApplicationState).Assembly.Location), "SBA_ApplicationState.xml");

        public string ApplicationId { get; private set; }

        /// <summary>0 not configured, 1 good, 2 warning, 3 critical.</summary>
        public int ApplicationSeverityLevel { get; private set; }

        public static ApplicationState[] GetInstances()
        {
            if (!File.Exists(StateFile))
            {
                return new ApplicationState[0];
            }
            return XDocument.Load(StateFile).Root.Elements("ApplicationState")
                .Select(e => new ApplicationState
                {
                    ApplicationId = (string)e.Attribute("ApplicationId"),
                    ApplicationSeverityLevel = (int)e.Attribute("ApplicationSeverityLevel")
                })
                .ToArray();
        }
    }
}
