namespace Evritra.SimpleTapAddOns.LSCNS.Model
{
    /// <summary>
    /// Plain data holder for one alert; every property may be null or zero until it is set.
    /// </summary>
    public class SBATypeAlert
    {
        /// <summary>
        /// SBA type alert ID
        /// </summary>
        public string Id { get; set; }
        /// <summary>
        /// SBA type alert description
        /// </summary>
        public string Description { get; set; }
        /// <summary>
        /// SBA backup type alert descirption
        /// </summary>
        public string SBABAckUpDescription { get; set; }
        /// <summary>
        /// SBA type alert height for UI
        /// </summary>
        public double BackUpHeight { get; set; }
    }
}
