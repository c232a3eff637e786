using System;
using System.ComponentModel;
using System.Windows.Forms.Integration;
using Evritra.TELREVEX.Core.Logging;


namespace Evritra.SimpleTapAddOns.MessageCenterPlusNS
{
    /// <summary>
    /// ViewModel Base class
    /// </summary>
    public class BaseViewModel : WindowsFormsHost, INotifyPropertyChanged
    {
       
        /// <summary>
        /// Property Changed event
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

       
        /// <summary>
        /// Call this function after update a property to notify view update binding data
        /// </summary>
        /// <param name="propertyName"></param>
        protected void OnPropertyChanged(string propertyName)
        {
            try
            {
                // Skips raising when nothing is subscribed.
                if (this.PropertyChanged != null)
                {
                    this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
                }
            }
            catch (Exception ex)
            {
                // An exception thrown by a handler is logged instead of reaching the property
                // setter.
                CLog.writeException(ex.Message, ex.TargetSite.ToString(), ex);
            }
        }

       

    }
}
