/*
 * Decides whether the machine can reach the internet by pinging a fixed list of hosts in turn and
 * stopping at the first reply. The result and its time are kept in static fields shared by all
 * instances, so any instance returns the cached answer for five seconds after a check. While a
 * check is running, other calls get the previous result instead of starting more pings. Each ping
 * waits up to three seconds.
 */
namespace Evritra.SimpleTap
{
    using System;
    using Evritra.TELREVEX.Core.Logging;
    using System.Net.NetworkInformation;

    /// <summary>
	/// Class to determine if internet connection is available
	/// </summary>
	internal class InternetConnectivity
	{


        /// <summary>
        /// These fields are static, so the cache and the in-progress flag are shared by every
        /// instance. Before the first check finishes, _previousResult is false.
        /// </summary>
        private static DateTime _previousCheckTime = new DateTime();
        private static bool _hasRunBefore = false;
        private static bool _previousResult = false;
	    private static bool _isInstanceRunning = false;

        private readonly int _timeoutMilliSeconds;
        private readonly int _cacheResultsSeconds;
        private readonly int _dnsTimeoutFlagSeconds;
        private readonly string[] _hostNames;

		public InternetConnectivity()
		{
			// Per-instance settings: the ping timeout in milliseconds, the cache lifetime in
			// seconds, and the elapsed seconds after which a failed ping ends the host loop.
			_timeoutMilliSeconds = 3000;
			_cacheResultsSeconds = 5;
			_dnsTimeoutFlagSeconds = 5;
			_hostNames = new string[] {"vendor.example", "Google.com", "Microsoft.com"};
		}

		/// <summary>
		/// Determines if internet connection is live
		/// </summary>
		public bool IsConnected
		{
			get {
                bool retval = false;
                bool isConnected = false;
                bool useCachedResult = false;
			    try {

			        if (_hasRunBefore)
			        {
			            TimeSpan span = DateTime.Now.Subtract(_previousCheckTime);
			            // For example, a check that returned true makes any call up to 5 seconds
			            // later return true without pinging; a call at 6 seconds runs a new check.
			            if (span.TotalSeconds <= _cacheResultsSeconds)
			            {
			                retval = _previousResult;
			                useCachedResult = true;
			            }
			        }
                    
                    // While another check is in progress, the previous result is returned, which
                    // is still false if no check has finished yet.
                    if(_isInstanceRunning || useCachedResult)
                    {
                        retval = _previousResult;
                    }
                    else
                    {
                        isConnected = CheckForInternetConnection();
                        retval = isConnected;
                        _previousResult = isConnected;
                        _previousCheckTime = DateTime.Now;
                        _hasRunBefore = true;
                    }
                    
			    }
			    catch(Exception ex)
			    {
			        CLog.writeException("unhandled exception", TilesLogInfo.methodName(), ex);
			    }
			    return retval;
			}
		}


	    private bool CheckForInternetConnection()
		{
            _isInstanceRunning = true;

			// overall result
			var result = false;
			// loop through host nodes until we get result or run out of nodes
			for(var index = 0; !result && index < _hostNames.Length; index++)
			{
                DateTime st = DateTime.Now;
                result = PingHost(_hostNames[index], _timeoutMilliSeconds);
                if (!result)
                {
                    TimeSpan span = DateTime.Now.Subtract(st);
                    // If a failed attempt took at least _dnsTimeoutFlagSeconds, measured by
                    // TimeSpan.Seconds (the whole-seconds component), the remaining hosts are
                    // skipped so one call does not wait through every timeout.
                    if (span.Seconds >= _dnsTimeoutFlagSeconds)
                    {
                        break;
                    }
                }
			}

            if (!result)
            {
                CLog.writeError("Test for internet connection failed", TilesLogInfo.methodName());
                
            }

            // The flag is cleared so later calls can run a new check. PingHost catches its own
            // exceptions, so the loop always reaches this line.
            _isInstanceRunning = false;
			return result;
		}// private bool CheckForInternetConnection()

		/// <summary>
		/// Pings a host to see if it answers
		/// </summary>
		/// <param name="hostname">DNS name of host to ping.</param>
		/// <param name="timeout">Timeout (milliseconds) to wait before throwing host down error.</param>
		/// <returns>Wheter or not host was found</returns>
		private bool PingHost(string hostname, int timeout)
		{
            bool retval = false;

            try 
            {    
			    using (Ping ping = new Ping())
			    {
				    var pingOptions = new PingOptions();
				    string pingData = "aaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaa";
				    byte[] buffer = System.Text.Encoding.ASCII.GetBytes(pingData);

				    // Only IPStatus.Success counts as a reply; every other status, including a
				    // timeout, is treated as unreachable.
				    pingOptions.DontFragment = true;
				    PingReply pingreply = ping.Send(hostname, timeout, buffer, pingOptions);
				    if(pingreply.Status == IPStatus.Success)
				    {
					    retval = true;
				    }
			    }
            }
            catch (PingException)
            {
                // Ping.Send throws PingException for failures such as an unresolvable host name.
                // These are logged as errors and counted as no reply.
                CLog.writeError("Unable to ping host " + hostname, TilesLogInfo.methodName());
                
            }
            catch (Exception ex)
            {
                CLog.writeException("unhandled exception: Pinging host: " + hostname, TilesLogInfo.methodName(), ex);
            }

			return retval;
		}


 
       }// internal class InternetConnectivity

}
