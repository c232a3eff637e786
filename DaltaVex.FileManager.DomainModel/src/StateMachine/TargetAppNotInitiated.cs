/*
 * Second check in the chain: it stops with SetupNotInitiated while the target app's setup is not
 * initiated.
 */
using DaltaVex.FileManager.DomainModel.Responses;

namespace DaltaVex.FileManager.DomainModel.StateMachine
{
    public class TargetAppNotInitiated : IState
    {
        private readonly ITargetApplication targetApplication;
        private readonly IStateFactory stateFactory;

        public TargetAppNotInitiated(ITargetApplication targetApplication, IStateFactory stateFactory)
        {
            this.targetApplication = targetApplication;
            this.stateFactory = stateFactory;
        }

        public StateID ID
        {
            get { return StateID.NotInitiated; }
        }

        public StateStatus Process()
        {
            if (!targetApplication.IsInitiated())
            {
                return StateStatus.SetupNotInitiated;
            }

            // The ID NotInitiated maps to the not-running check, so control passes further down
            // the chain within this same call, and its result comes back unchanged.
            return stateFactory.GetNextStateFor(ID).Process();
        }
    }
}
