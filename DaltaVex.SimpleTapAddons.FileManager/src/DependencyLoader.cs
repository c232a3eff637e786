/*
 * Fills the shared dependency container by running each layer's assembler in turn: domain model,
 * service, UI, file-manager utilities, common utilities, and finally this add-on's own logger
 * registration. It has to run before anything is resolved from the container, and FileManagerTile
 * calls it from its lazy configuration step.
 */
using DaltaVex.DI;

namespace DaltaVex.SimpleTapAddons.FileManager
{
    public static class DependencyLoader
    {
        public static void Load()
        {
            var domainModelAssembler = new DaltaVex.FileManager.DomainModel.Assembler();
            domainModelAssembler.RegisterDependencies();

            var serviceAssembler = new DaltaVex.FileManager.Service.Assembler();
            serviceAssembler.RegisterDependencies();

            var uiAssembler = new DaltaVex.FileManager.UI.Assembler();
            uiAssembler.RegisterDependencies();
            
            var utilAssembler = new DaltaVex.FileManager.Util.Assembler();
            utilAssembler.RegisterDependencies();

            var commonUtilAssembler = new DaltaVex.Util.Assembler();
            commonUtilAssembler.RegisterDependencies();

            var assembler = new Assembler();
            assembler.RegisterDependencies();
        }
    }
}
