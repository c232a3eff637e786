/*
 * Base class for view models that raises PropertyChanged for a named property, logging any
 * exception a subscriber throws instead of letting it propagate.
 */
using System.ComponentModel;
using Evritra.TELREVEX.Core.Logging;
using System;

namespace Evritra.SimpleTapAddOns.LSCNS
{
    public class BaseViewModel : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        protected void OnPropertyChanged(string propertyName)
        {
            try
            {
                // Copying the delegate to a local keeps the null check and the call on the same
                // handler list.
                PropertyChangedEventHandler handler = this.PropertyChanged;
                if (handler != null)
                {
                    handler(this, new PropertyChangedEventArgs(propertyName));
                }
            }
            catch (Exception ex)
            {
                CLog.writeException(ex.Message, ex.TargetSite.ToString(), ex);
            }
        }
    }
}
