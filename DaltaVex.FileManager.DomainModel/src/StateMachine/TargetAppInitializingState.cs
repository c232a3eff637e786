/*
 * Fourth check in the chain, reached once the target app is running; it waits for the app to
 * report ready.
 */
using DaltaVex.FileManager.DomainModel.Responses;

namespace DaltaVex.FileManager.DomainModel.StateMachine
{
    public class TargetAppInitializingState : IState
    {
        private readonly ITargetApplication targetApplication;
        private readonly IStateFactory stateFactory;

        public TargetAppInitializingState(ITargetApplication targetApplication, IStateFactory stateFactory)
        {
            this.targetApplication = targetApplication;
            this.stateFactory = stateFactory;
        }

        public StateID ID
        {
            get { return StateID.Initializing; }
        }

        public StateStatus Process()
        {
            // Returning here ends the pass, so the Ready state is reached only on a later call
            // where IsReady holds.
            if (!targetApplication.IsReady())
            {
                return StateStatus.NotReadyForOperation;
            }

            // The successor of Initializing is the Ready state, whose Process yields
            // ReadyForOperation.
            return stateFactory.GetNextStateFor(ID).Process();
        }
    }
}
