namespace DaltaVex.Util
{
    /// <summary>
    /// Named settings of a module; an unknown key gives null.
    /// </summary>
    public interface IConfigurationProvider
    {
        string this[string key] { get; }

        string TargetFilePath { get; }
    }
}
