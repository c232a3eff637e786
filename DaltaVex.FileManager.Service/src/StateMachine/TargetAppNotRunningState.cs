/*
 * Second check in the startup chain. A stopped target application is launched and the chain stops
 * with NotReadyForOperation at once, without waiting for it to start, so a later Initialize must
 * walk the chain again to see it running. A running application moves on to the initializing
 * check.
 */
using DaltaVex.FileManager.DomainModel;
using DaltaVex.FileManager.Service.Responses;

namespace DaltaVex.FileManager.Service.StateMachine
{
    public class TargetAppNotRunningState : IState
    {
        public TargetAppNotRunningState(ITargetApplication targetApplication, IStateFactory stateFactory)
        {
            this.targetApplication = targetApplication;
            this.stateFactory = stateFactory;
        }

        public StateID ID
        {
            get { return StateID.NotRunning; }
        }

        public ServiceStatus Process()
        {
            if(!targetApplication.IsRunning())
            {
                targetApplication.Launch();
                return ServiceStatus.NotReadyForOperation;
            }

            return stateFactory.GetNextStateFor(ID).Process();
        }

        private readonly ITargetApplication targetApplication;
        private readonly IStateFactory      stateFactory;
    }
}
