namespace Evritra.SimpleTap.AddonInfo
{
    /// <summary>
    /// The page a contained-browser tile opens and how it is shown: DefaultMode first, and
    /// AlternateMode when the user switches.
    /// </summary>
    public class ContainedBrowserSettings
    {
        public ContainedBrowserSettings(string url)
        {
            Url = url;
            DefaultMode = new ContainedBrowserMode(ContainedBrowserType.Inline);
            AlternateMode = new ContainedBrowserMode(ContainedBrowserType.FullScreen);
        }

        public string Url { get; set; }

        public ContainedBrowserMode DefaultMode { get; set; }

        public ContainedBrowserMode AlternateMode { get; set; }
    }

    public class ContainedBrowserMode
    {
        public ContainedBrowserMode(ContainedBrowserType value)
        {
            Value = value;
        }

        public ContainedBrowserType Value { get; set; }
    }
}
