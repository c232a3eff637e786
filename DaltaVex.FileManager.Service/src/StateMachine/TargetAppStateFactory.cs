/*
 * Defines the order of the startup chain by mapping each state's ID to a new instance of the state
 * that follows it: not installed, not running, initializing, then ready. It passes itself to each
 * state so that state can continue the chain, and hands every state the same target application
 * and account it was given.
 */
using DaltaVex.FileManager.DomainModel;

namespace DaltaVex.FileManager.Service.StateMachine
{
    public class TargetAppStateFactory : IStateFactory
    {
        public TargetAppStateFactory(ITargetApplication targetApplication, IAccount account)
        {
            this.targetApplication = targetApplication;
            this.account = account;
        }

        public IState GetNextStateFor(StateID currentStateID)
        {
            switch(currentStateID)
            {
                case StateID.Unknown:
                    return new TargetAppNotInstalledState(targetApplication, account, this);

                case StateID.NotInstalled:
                    return new TargetAppNotRunningState(targetApplication, this);

                case StateID.NotRunning:
                    return new TargetAppInitializingState(targetApplication, this);

                case StateID.Initializing:
                    return new TargetAppReadyState();

                // Ready and any other ID restart at the not-installed check, like Unknown.
                default:
                    return new TargetAppNotInstalledState(targetApplication, account, this);
            }
        }

        private readonly ITargetApplication targetApplication;
        private readonly IAccount           account;
    }
}
