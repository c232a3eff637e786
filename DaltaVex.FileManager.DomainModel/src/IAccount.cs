/*
 * Starts account signup; Account opens a configured signup URL.
 */
namespace DaltaVex.FileManager.DomainModel
{
    public interface IAccount
    {
        void Signup();
    }
}
