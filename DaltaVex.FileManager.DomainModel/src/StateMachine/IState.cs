/*
 * A step in the check chain: an identity and a Process call that may hand on to later steps.
 */
using DaltaVex.FileManager.DomainModel.Responses;

namespace DaltaVex.FileManager.DomainModel.StateMachine
{
    public interface IState
    {
        StateID ID { get; }
        StateStatus Process();
    }
}
