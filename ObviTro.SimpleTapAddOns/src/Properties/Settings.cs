/*
 * Adds an empty constructor and two empty handlers for setting-changing and settings-saving events
 * to the Settings class.
 */
namespace ObviTro.SimpleTapAddOns.Properties {
    
    internal sealed partial class Settings {
        
        public Settings() {
        }
        
        private void SettingChangingEventHandler(object sender, global::System.Configuration.SettingChangingEventArgs e) {
        }
        
        private void SettingsSavingEventHandler(object sender, global::System.ComponentModel.CancelEventArgs e) {
        }
    }
}
