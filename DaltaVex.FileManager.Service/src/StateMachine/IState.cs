/*
 * One step of the startup chain; Process may continue to later steps.
 */
using DaltaVex.FileManager.Service.Responses;

namespace DaltaVex.FileManager.Service.StateMachine
{
    public interface IState
    {
        StateID ID { get; }

        ServiceStatus Process();
    }
}
