using System;
using System.Threading;
using System.Windows;
using Evritra.SimpleTapResources.StringTables;
using Evritra.TELREVEX.Core.Logging;

namespace Evritra.SimpleTap
{
    /// <summary>
    /// "Please wait" while a piece of work runs on its own thread. ShowModeless returns when the
    /// work has finished or the user cancelled the wait; the work itself is not stopped.
    /// </summary>
    public partial class WaitDialog : Window
    {
        private bool m_bWorkDone = false;

        public bool Cancelled { get; private set; }

        public WaitDialog()
        {
            InitializeComponent();
            Title = StringTable.evritraSimpletap;
            textPleaseWait.Text = StringTable.pleaseWait;
            btnCancel.Content = StringTable.cancel;
        }

        public void ShowModeless(ThreadStart work, ApartmentState apartment)
        {
            Thread thread = new Thread(() =>
            {
                try
                {
                    work();
                }
                catch (Exception ex)
                {
                    CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), ex);
                }
                Dispatcher.BeginInvoke(new Action(WorkDone));
            });
            thread.IsBackground = true;
            thread.SetApartmentState(apartment);
            thread.Start();
            ShowDialog();
        }

        private void WorkDone()
        {
            m_bWorkDone = true;
            if (IsVisible)
            {
                Close();
            }
        }

        protected override void OnContentRendered(EventArgs e)
        {
            base.OnContentRendered(e);
            // The work may end before the dialog is up.
            if (m_bWorkDone)
            {
                Close();
            }
        }

        protected override void OnClosed(EventArgs e)
        {
            Cancelled = !m_bWorkDone;
            base.OnClosed(e);
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
