/*
 * Third check: when the target app is not running, this state starts it and reports the app as not
 * yet ready.
 */
using DaltaVex.FileManager.DomainModel.Responses;

namespace DaltaVex.FileManager.DomainModel.StateMachine
{
    public class TargetAppNotRunningState : IState
    {
        private readonly ITargetApplication targetApplication;
        private readonly IStateFactory stateFactory;

        public TargetAppNotRunningState(ITargetApplication targetApplication, IStateFactory stateFactory)
        {
            this.targetApplication = targetApplication;
            this.stateFactory = stateFactory;
        }

        public StateID ID
        {
            get { return StateID.NotRunning; }
        }

        public StateStatus Process()
        {
            if (!targetApplication.IsRunning())
            {
                // The method returns right after Launch without checking IsRunning again, so only
                // a later pass through the chain can go on to the Initializing check.
                targetApplication.Launch();
                return StateStatus.NotReadyForOperation;
            }

            return stateFactory.GetNextStateFor(ID).Process();
        }
    }
}
