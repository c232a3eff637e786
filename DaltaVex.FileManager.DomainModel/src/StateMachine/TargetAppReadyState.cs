/*
 * End of the chain: needs no dependencies and always reports ReadyForOperation without any further
 * check.
 */
using DaltaVex.FileManager.DomainModel.Responses;

namespace DaltaVex.FileManager.DomainModel.StateMachine
{
    public class TargetAppReadyState : IState
    {
        public StateID ID
        {
            get { return StateID.Ready; }
        }

        public StateStatus Process()
        {
            return StateStatus.ReadyForOperation;
        }
    }
}
