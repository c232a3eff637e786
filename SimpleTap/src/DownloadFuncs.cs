using System;
using System.Drawing;
using System.IO;
using System.Net;
using Evritra.SimpleTap.Wizard;
using Evritra.SimpleTapResources;
using Evritra.TELREVEX.Core.Logging;

namespace Evritra.SimpleTap
{
    /// <summary>
    /// Fetches a web site's icon (favicon.ico at the root of its host) in the background and hands
    /// it to the callback, on the thread that started the download when that thread has a
    /// dispatcher. The callback gets null when the icon can't be had.
    /// </summary>
    public class DownloadFuncs : IDisposable
    {
        private readonly Action<Bitmap> m_iconDownloaded;
        private readonly Action<FileInformation, Bitmap> m_fileIconDownloaded;
        private readonly FileInformation m_fileInformation;
        private WebClient m_webClient;

        public DownloadFuncs(Action<Bitmap> iconDownloaded)
        {
            m_iconDownloaded = iconDownloaded;
        }

        public DownloadFuncs(Action<FileInformation, Bitmap> iconDownloaded, FileInformation fileInformation)
        {
            m_fileIconDownloaded = iconDownloaded;
            m_fileInformation = fileInformation;
        }

        /// <summary>
        /// Starts the download; false when the address is no absolute web address or the download
        /// could not start.
        /// </summary>
        public bool downloadFavIcon(string url)
        {
            bool bStarted = false;
            try
            {
                Uri address;
                if (Uri.TryCreate(url, UriKind.Absolute, out address) &&
                    (address.Scheme == Uri.UriSchemeHttp || address.Scheme == Uri.UriSchemeHttps))
                {
                    Uri favIcon = new Uri(new Uri(address.GetLeftPart(UriPartial.Authority)), FileFuncs.strFavIcon);
                    m_webClient = new WebClient();
                    m_webClient.Headers.Add(FileFuncs.strHttpUserAgent, SelfUpdate.UserAgent);
                    m_webClient.DownloadDataCompleted += DownloadDataCompleted;
                    m_webClient.DownloadDataAsync(favIcon);
                    bStarted = true;
                }
                else
                {
                    CLog.writeError("Not a web address: " + url, TilesLogInfo.methodName());
                }
            }
            catch (Exception ex)
            {
                CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), ex);
            }
            return bStarted;
        }

        private void DownloadDataCompleted(object sender, DownloadDataCompletedEventArgs e)
        {
            if (e.Cancelled)
            {
                return;
            }

            Bitmap icon = null;
            if (e.Error == null && e.Result != null && e.Result.Length > 0)
            {
                try
                {
                    using (MemoryStream stream = new MemoryStream(e.Result))
                    using (Icon ico = new Icon(stream))
                    {
                        icon = ico.ToBitmap();
                    }
                }
                catch (Exception ex)
                {
                    CLog.writeException("Not an icon", TilesLogInfo.methodName(), ex);
                }
            }
            else if (e.Error != null)
            {
                CLog.writeException("Favicon download failed", TilesLogInfo.methodName(), e.Error);
            }

            if (m_iconDownloaded != null)
            {
                m_iconDownloaded(icon);
            }
            if (m_fileIconDownloaded != null)
            {
                m_fileIconDownloaded(m_fileInformation, icon);
            }
        }

        public void Dispose()
        {
            if (m_webClient != null)
            {
                m_webClient.DownloadDataCompleted -= DownloadDataCompleted;
                m_webClient.CancelAsync();
                m_webClient.Dispose();
                m_webClient = null;
            }
        }
    }
}
