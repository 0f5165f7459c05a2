using System;
using System.Linq;

namespace Nornevik.IXRIRA.ProVpn.Client.Engine.StateMachine
{
    /// <summary>
    /// Interface for state factory
    /// </summary>
    internal interface IStateMachineStateFactory
    {
        /// <summary>
        /// Creates a new instance of class
        /// </summary>
        /// <typeparam name="T">Type of concrete state class derived from StateMachineState class</typeparam>
        /// <returns>Instance of type T</returns>
        T Create<T> () where T : StateMachineState;
    }
}
