/*
 * Builds the chain's states in a fixed order: not-installed, not-initiated, not-running,
 * initializing, then ready. Each call creates a new state and passes this factory in, so that
 * state can ask for its own successor.
 */
namespace DaltaVex.FileManager.DomainModel.StateMachine
{
    public class TargetAppStateFactory : IStateFactory
    {
        private readonly ITargetApplication targetApplication;
        private readonly IAccount account;

        public TargetAppStateFactory(ITargetApplication targetApplication, IAccount account)
        {
            this.targetApplication = targetApplication;
            this.account = account;
        }

        public IState GetNextStateFor(StateID currentStateID)
        {
            switch (currentStateID)
            {
                case StateID.Unknown:
                    // Unknown is the entry ID, so asking for its successor yields the first check.
                    return new TargetAppNotInstalledState(targetApplication, account, this);
                case StateID.NotInstalled:
                    return new TargetAppNotInitiated(targetApplication, this);
                case StateID.NotInitiated:
                    return new TargetAppNotRunningState(targetApplication, this);
                case StateID.NotRunning:
                    return new TargetAppInitializingState(targetApplication, this);
                case StateID.Initializing:
                    return new TargetAppReadyState();
            }

            // Ready and any ID without a case fall through to here and restart the chain at the
            // installation check.
            return new TargetAppNotInstalledState(targetApplication, account, this);
        }
    }
}
