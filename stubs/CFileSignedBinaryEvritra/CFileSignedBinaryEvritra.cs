// Stand-in for CFileSignedBinaryEvritra, the check that a downloaded update installer carries the
// maker's signature. The signing certificate and the check are not available here, so the
// stand-in can only refuse: no file is verified and no update is started.
public class CFileSignedBinaryEvritra
{
    private readonly string m_path;

    public CFileSignedBinaryEvritra(string path)
    {
        m_path = path;
    }

    /// <summary>
    /// True only for a file signed by the maker; no signature can be checked here.
    /// </summary>
    public bool verify()
    {
        return false;
    }
}
