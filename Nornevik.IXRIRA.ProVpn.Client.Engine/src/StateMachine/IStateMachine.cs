using System.Threading.Tasks;

namespace Nornevik.IXRIRA.ProVpn.Client.Engine.StateMachine
{
    /// <summary>
    /// Starts the state machine
    /// </summary>
    internal interface IStateMachine
    {
        /// <summary>
        /// Starts the state machine
        /// </summary>
        /// <returns>Task</returns>
        Task StartAsync();

        /// <summary>
        /// Call to schedule the event to be processed on the state machine thread synchronously
        /// </summary>
        /// <param name="event">StateMachineEvent</param>
        void EventHandleAsync(StateMachineEvent @event);
    }
}
