/*
 * First check in the chain: the factory returns this state for Unknown, for Ready and for any ID
 * without a case of its own.
 */
using DaltaVex.FileManager.DomainModel.Responses;

namespace DaltaVex.FileManager.DomainModel.StateMachine
{
    public class TargetAppNotInstalledState : IState
    {
        private readonly ITargetApplication targetApplication;
        private readonly IStateFactory stateFactory;
        private readonly IAccount account;

        public TargetAppNotInstalledState(ITargetApplication targetApplication, IAccount account, IStateFactory stateFactory)
        {
            this.targetApplication = targetApplication;
            this.account = account;
            this.stateFactory = stateFactory;
        }

        public StateID ID
        {
            get { return StateID.NotInstalled; }
        }

        public StateStatus Process()
        {
            if (!targetApplication.IsInstalled())
            {
                // Stopping here means none of the later checks run on this pass.
                return StateStatus.NotInstalled;
            }

            // Because each state calls its successor's Process, one call here evaluates the checks
            // in order until one fails or the Ready state is reached.
            return stateFactory.GetNextStateFor(ID).Process();
        }
    }
}
