/*
 * Contract for types that AssemblyLoader finds and asks to register dependencies.
 */
namespace DaltaVex.DI
{
    public interface IAssembler
    {
        void RegisterDependencies();
    }
}
