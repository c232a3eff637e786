/*
 * Maps a state's ID to the state that should run after it.
 */
namespace DaltaVex.FileManager.Service.StateMachine
{
    public interface IStateFactory
    {
        IState GetNextStateFor(StateID currentStateID);
    }
}
