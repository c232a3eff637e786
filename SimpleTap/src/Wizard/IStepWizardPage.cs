/*
 * Wizard page hooks for activation, next and back, each given data and returning bool.
 */
namespace Evritra.SimpleTap.Wizard
{
    internal interface IStepWizardPage
    {
        bool OnActivate(object data);
        bool OnNext(object data);
        bool OnBack(object data);
    }
}
