/*
 * Maps a state's ID to the state that follows it.
 */
namespace DaltaVex.FileManager.DomainModel.StateMachine
{
    public interface IStateFactory
    {
        IState GetNextStateFor(StateID currentStateID);
    }
}
