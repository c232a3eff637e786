/*
 * First check in the startup chain. When the target application is not installed, it starts
 * account signup and stops the chain with NotReadyForOperation. When it is installed, it asks the
 * factory for the next state, the running check, and returns that state's result, so one Process
 * call can run every later step.
 */
using DaltaVex.FileManager.DomainModel;
using DaltaVex.FileManager.Service.Responses;

namespace DaltaVex.FileManager.Service.StateMachine
{
    public class TargetAppNotInstalledState : IState
    {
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

        public ServiceStatus Process()
        {
            if(!targetApplication.IsInstalled())
            {
                account.Signup();
                return ServiceStatus.NotReadyForOperation;
            }

            return stateFactory.GetNextStateFor(ID).Process();
        }

        private readonly ITargetApplication targetApplication;
        private readonly IStateFactory      stateFactory;
        private readonly IAccount           account;
    }
}
