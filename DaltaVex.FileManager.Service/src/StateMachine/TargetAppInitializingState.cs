/*
 * Last check in the startup chain, reached once the target application is installed and running.
 * If the application reports it is not ready, the chain stops with NotReadyForOperation and
 * nothing is done to hurry it; otherwise the factory hands back the Ready state, whose result is
 * returned.
 */
using DaltaVex.FileManager.DomainModel;
using DaltaVex.FileManager.Service.Responses;

namespace DaltaVex.FileManager.Service.StateMachine
{
    public class TargetAppInitializingState : IState
    {
        public TargetAppInitializingState(ITargetApplication targetApplication, IStateFactory stateFactory)
        {
            this.targetApplication = targetApplication;
            this.stateFactory = stateFactory;
        }

        public StateID ID
        {
            get { return StateID.Initializing; }
        }

        public ServiceStatus Process()
        {
            if(!targetApplication.IsReady())
            {
                return ServiceStatus.NotReadyForOperation;
            }

            return stateFactory.GetNextStateFor(ID).Process();
        }

        private readonly ITargetApplication targetApplication;
        private readonly IStateFactory      stateFactory;
    }
}
