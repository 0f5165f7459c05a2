/*
 * Creates state machine states by resolving each requested type from the given Unity container,
 * which supplies their constructor dependencies.
 */
using Unity;
using System;
using Nornevik.IXRIRA.ProVpn.Client.Engine.StateMachine;

namespace Nornevik.IXRIRA.ProVpn.Client.Engine
{
    internal class StateMachineStateFactory : IStateMachineStateFactory
    {
        private readonly IUnityContainer _unityContainer;

        public StateMachineStateFactory(IUnityContainer unityContainer)
        {
            // A null container fails here, at construction, rather than on the first Create call.
            if (unityContainer == null)
                throw new ArgumentNullException(nameof(unityContainer));
            _unityContainer = unityContainer;
        }

        T IStateMachineStateFactory.Create<T>()
        {
            return _unityContainer.Resolve<T>();
        }
    }
}
