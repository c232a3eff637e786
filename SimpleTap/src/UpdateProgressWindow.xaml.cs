/*
 * Downloads the update file from SelfUpdate.UpdateUrl into SelfUpdate.LocalUpdatePath with a
 * WebClient once the window loads, and shows percent progress in a progress bar. When the download
 * completes, SuccessfullyDownloadUpdate is set only if it was neither cancelled nor failed, and
 * the window then closes. The Cancel button, or closing the window while the client is still busy,
 * cancels the download and sets Canceled. The caller reads these two flags after the window has
 * closed. The client is disposed when the window unloads.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Net;
using System.Windows;
using System.Windows.Controls;
using Evritra.SimpleTapResources.StringTables;
using Evritra.TELREVEX.Core.Logging;

namespace Evritra.SimpleTap
{
    /// <summary>
    /// UpdateProgressWindow.xaml 的交互逻辑
    /// </summary>
    public sealed partial class UpdateProgressWindow : Window, IDisposable
    {
        public UpdateProgressWindow()
        {
            try
            {
                InitializeComponent();
            }
            catch (Exception ex)
            {
                CLog.writeException("unhandled exception", TilesLogInfo.methodName(), ex, 0, null, null);
                throw;
            }

            try
            {

                Canceled = false;
                SuccessfullyDownloadUpdate = false;
                cancelButton.Content = StringTable.cancel;
                labelTitle.Content = StringTable.downloadingUpdate;
            }
            catch (Exception ex)
            {
                CLog.writeException("unhandled exception", TilesLogInfo.methodName(), ex, 0, null, null);
            }
        }

        /// <summary>
        /// The result of downloadUpdate is not checked; when it returns false, no download starts
        /// and the window stays open.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                downloadUpdate();
            }
            catch (Exception ex)
            {
                CLog.writeException("unhandled exception", TilesLogInfo.methodName(), ex, 0, null, null);
            }
        }
        /// <summary>
        /// Stays null until downloadUpdate creates it.
        /// </summary>
        private WebClient m_client;
        /// <summary>
        /// Returns true once the asynchronous download has started, not when it finishes; an empty
        /// update URL or local path is logged and returns false.
        /// </summary>
        private bool downloadUpdate()
        {
            bool bResult = false;

            try
            {
                string updateUrl = SelfUpdate.UpdateUrl;
                string localSetupFullname = Path.Combine(SelfUpdate.LocalUpdatePath, SelfUpdate.UpdateFilename);

                if (!string.IsNullOrEmpty(updateUrl))
                {
                    if (!string.IsNullOrEmpty(localSetupFullname))
                    {
                        m_client = new WebClient();
                        // Refresh level: the request bypasses the local cache.
                        m_client.CachePolicy = new System.Net.Cache.HttpRequestCachePolicy(System.Net.Cache.HttpRequestCacheLevel.Refresh);//直接从远程下载
                        m_client.Headers.Add("user-agent", SelfUpdate.UserAgent);
                        m_client.DownloadProgressChanged += new DownloadProgressChangedEventHandler(client_DownloadProgressChanged);
                        m_client.DownloadFileCompleted += new AsyncCompletedEventHandler(client_DownloadFileCompleted);
                        // Returns immediately; progress and completion arrive later through the
                        // two handlers attached above, raised on the UI thread that started the
                        // download.
                        m_client.DownloadFileAsync(new Uri(updateUrl), localSetupFullname);
                        bResult = true;
                    }
                    else
                    {
                        CLog.writeError("Invalid LocalUpdatePath", TilesLogInfo.methodName(), 0, null, null);
                    }
                }
                else
                {
                    CLog.writeError("Invalid UpdateUrl", TilesLogInfo.methodName(), 0, null, null);
                }
            }
            catch (Exception ex)
            {
                CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), ex, 0, null, null);
            }
            return bResult;
        }

        private void client_DownloadProgressChanged(object sender, DownloadProgressChangedEventArgs e)
        {
            try
            {
                if (null != progressBarDownloadUpdate)
                {
                    if (null != e)
                    {
                        // ProgressPercentage is the share of bytes received, for example 25 once a
                        // quarter of the file has arrived.
                        progressBarDownloadUpdate.Value = e.ProgressPercentage;
                    }
                    else
                    {
                        CLog.writeError("e is null", TilesLogInfo.methodName(), 0, null, null);
                    }
                }
                else
                {
                    CLog.writeError("m_progressBar is null", TilesLogInfo.methodName(), 0, null, null);
                }
            }
            catch (Exception ex)
            {
                CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), ex, 0, null, null);
            }
        }

        /// <summary>
        /// Closes the window once the download completes for any reason, unless an exception
        /// escapes before Close.
        /// </summary>
        private void client_DownloadFileCompleted(object sender, AsyncCompletedEventArgs e)
        {
            try
            {
                if (null != e)
                {
                    // A cancelled download sets neither flag here, because Canceled was already
                    // set where CancelAsync was called.
                    if (e.Cancelled == false)
                    {
                        if (null == e.Error)
                        {
                            SuccessfullyDownloadUpdate = true;
                        }
                        else
                        {
                            CLog.writeException("Download failed", TilesLogInfo.methodName(), e.Error, 0, null, null);
                        }
                    }
                }
                else
                {
                    CLog.writeError("e is null", TilesLogInfo.methodName(), 0, null, null);
                }
                Close();
            }
            catch (Exception ex)
            {
                CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), ex, 0, null, null);
            }
        }

        /// <summary>
        /// CancelAsync leads to a completion callback with Cancelled true, and that callback closes
        /// the window.
        /// </summary>
        private void cancelButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                m_client.CancelAsync();
                Canceled = true;
            }
            catch (Exception ex)
            {
                CLog.writeException("unhandled exception", TilesLogInfo.methodName(), ex, 0, null, null);
            }
        }

        /// <summary>
        /// Unloaded releases the WebClient through Dispose.
        /// </summary>
        private void Window_Unloaded(object sender, RoutedEventArgs e)
        {
            try
            {
                Dispose();
            }
            catch (Exception ex)
            {
                CLog.writeException("unhandled exception", TilesLogInfo.methodName(), ex, 0, null, null);
            }
        }
        public void Dispose()
        {
            try
            {
                Dispose(true);
                GC.SuppressFinalize(this);
            }
            catch (Exception ex)
            {
                CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), ex, 0, null, null);
            }
        }
        private bool m_bDisposed;
        /// <summary>
        /// m_bDisposed makes later calls do nothing; this class only ever calls it with true.
        /// </summary>
        private void Dispose(bool bDisposing)
        {
            try
            {
                if (!m_bDisposed)
                {
                    if (bDisposing && m_client != null)
                    {
                        m_client.Dispose();
                    }
                    m_bDisposed = true;
                }
            }
            catch (Exception ex)
            {
                CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), ex, 0, null, null);
            }
        }

        public bool Canceled { get; private set; }
        public bool SuccessfullyDownloadUpdate { get; private set; }

        /// <summary>
        /// Covers a window closed while the download is still running; after a normal completion
        /// IsBusy is false, so nothing happens here.
        /// </summary>
        private void Window_Closed(object sender, EventArgs e)
        {
            if (m_client != null && m_client.IsBusy)
            {
                m_client.CancelAsync();
                Canceled = true;
            }
        }
    }
}
