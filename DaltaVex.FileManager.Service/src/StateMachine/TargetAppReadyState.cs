/*
 * End of the startup chain: it needs no dependencies, does no checks and always reports
 * ReadyForOperation.
 */
using DaltaVex.FileManager.Service.Responses;

namespace DaltaVex.FileManager.Service.StateMachine
{
    public class TargetAppReadyState : IState
                                                 {
        public StateID ID
        {
            get { return StateID.Ready; }
        }

        public ServiceStatus Process()
        {
            return ServiceStatus.ReadyForOperation;
        }
    }
}
