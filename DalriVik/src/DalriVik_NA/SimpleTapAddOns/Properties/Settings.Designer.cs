namespace DalriVik_NA.SimpleTapAddOns.Properties
{
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "10.0.0.0")]
#pragma warning disable CA1001 // Types that own disposable fields should be disposable
    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase
#pragma warning restore CA1001 // Types that own disposable fields should be disposable
    {
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));

        /// <summary>
        /// Gets the value of the defaultInstance is the Settings
        /// </summary>
        public static Settings Default
        {
            get
            {
                return defaultInstance;
            }
        }
    }
}
