using DaltaVex.DI;

namespace DaltaVex.FileManager.UI
{
    public class Assembler : IAssembler
    {
        public void RegisterDependencies()
        {
            Container.Instance.RegisterType<IControlFactory, ControlFactory>(true);
        }
    }
}
