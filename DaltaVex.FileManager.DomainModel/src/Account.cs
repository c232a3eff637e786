/*
 * Opens the signup page for an account by starting a process on the URL stored under the SignupUrl
 * configuration key; any failure is logged rather than thrown, so callers get no error signal.
 */
namespace DaltaVex.FileManager.DomainModel
{
    using System;

    using DaltaVex.FileManager.Util;
    using DaltaVex.Util;

    public class Account : IAccount
    {
        private const string SignupUrlKey = "SignupUrl";

        private readonly IProcessProvider processProvider;
        private readonly IConfigurationProvider configurationProvider;

        private readonly ILogger<Account> logger;

        public Account(IProcessProvider processProvider, IConfigurationProvider configurationProvider, ILogger<Account> logger)
        {
            this.processProvider = processProvider;
            this.configurationProvider = configurationProvider;
            this.logger = logger;
        }
        
        public void Signup()
        {
            try
            {
                // Both the configuration lookup and the process start sit inside the try, so a
                // missing key is logged the same way as a failed launch.
                this.processProvider.Start(this.configurationProvider[SignupUrlKey]);
            }
            catch (Exception e)
            {
                this.logger.Error(() => "Failed launching the signup url", e);
            }
        }
    }
}
