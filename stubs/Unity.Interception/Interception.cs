// Stand-in for Microsoft.Practices.Unity.InterceptionExtension (the Unity.Interception package,
// which the package registry does not serve for Unity 5). It holds only what the engine uses:
// interface interception of a registered type with a chain of IInterceptionBehavior, built on
// Unity 5.11's extension points and System.Reflection.DispatchProxy.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using Unity.Builder;
using Unity.Extension;
using Unity.Injection;
using Unity.Policy;
using Unity.Strategies;

namespace Microsoft.Practices.Unity.InterceptionExtension
{
    public delegate IMethodReturn InvokeInterceptionBehaviorDelegate(IMethodInvocation input, GetNextInterceptionBehaviorDelegate getNext);

    public delegate InvokeInterceptionBehaviorDelegate GetNextInterceptionBehaviorDelegate();

    public interface IInterceptionBehavior
    {
        IMethodReturn Invoke(IMethodInvocation input, GetNextInterceptionBehaviorDelegate getNext);

        IEnumerable<Type> GetRequiredInterfaces();

        bool WillExecute { get; }
    }

    /// <summary>
    /// Unlike Unity's IMethodInvocation, this one has no Inputs, Arguments, Target or
    /// InvocationContext, so behaviours see only the method.
    /// </summary>
    public interface IMethodInvocation
    {
        MethodBase MethodBase { get; }

        IMethodReturn CreateMethodReturn(object returnValue, params object[] outputs);

        IMethodReturn CreateExceptionMethodReturn(Exception ex);
    }

    public interface IMethodReturn
    {
        object ReturnValue { get; }

        Exception Exception { get; }

        IParameterCollection Outputs { get; }
    }

    public interface IParameterCollection : IReadOnlyList<object>
    {
    }

    /// <summary>
    /// Container extension that wraps the instances of registrations that carry an
    /// <see cref="Interceptor{TInterceptor}"/> in an interface proxy.
    /// </summary>
    public class Interception : UnityContainerExtension
    {
        protected override void Initialize()
        {
            Context.Strategies.Add(new InterceptionStrategy(), UnityBuildStage.PostInitialization);
        }
    }

    /// <summary>
    /// Marks interception through the registered interface.
    /// </summary>
    public class InterfaceInterceptor
    {
    }

    public class Interceptor<TInterceptor> : InjectionMember where TInterceptor : InterfaceInterceptor
    {
        public override void AddPolicies<TContext, TPolicySet>(Type registeredType, Type mappedToType, string name, ref TPolicySet policies)
        {
            InterceptionPolicy.Of(ref policies).InterfaceType = registeredType;
        }
    }

    public class InterceptionBehavior<TBehavior> : InjectionMember where TBehavior : IInterceptionBehavior
    {
        public override void AddPolicies<TContext, TPolicySet>(Type registeredType, Type mappedToType, string name, ref TPolicySet policies)
        {
            InterceptionPolicy.Of(ref policies).BehaviorTypes.Add(typeof(TBehavior));
        }
    }

    internal class InterceptionPolicy
    {
        public Type InterfaceType;

        public readonly List<Type> BehaviorTypes = new List<Type>();

        public static InterceptionPolicy Of<TPolicySet>(ref TPolicySet policies) where TPolicySet : IPolicySet
        {
            if (!(policies.Get(typeof(InterceptionPolicy)) is InterceptionPolicy policy))
            {
                policy = new InterceptionPolicy();
                policies.Set(typeof(InterceptionPolicy), policy);
            }

            return policy;
        }
    }

    internal class InterceptionStrategy : BuilderStrategy
    {
        public override void PostBuildUp(ref BuilderContext context)
        {
            if (context.Existing == null || !(context.Registration?.Get(typeof(InterceptionPolicy)) is InterceptionPolicy policy) || policy.InterfaceType == null)
                return;

            var behaviors = new List<IInterceptionBehavior>();
            foreach (var behaviorType in policy.BehaviorTypes)
                behaviors.Add((IInterceptionBehavior)context.Resolve(behaviorType, null));

            // Interfaces from GetRequiredInterfaces are ignored here: the proxy implements only
            // the registered interface, whereas Unity adds those interfaces to it.
            var proxy = typeof(DispatchProxy).GetMethod(nameof(DispatchProxy.Create))
                .MakeGenericMethod(policy.InterfaceType, typeof(InterceptingProxy))
                .Invoke(null, null);
            ((InterceptingProxy)proxy).Setup(context.Existing, behaviors.Where(x => x.WillExecute).ToList());
            context.Existing = proxy;
        }
    }

    /// <summary>
    /// Runs each interface call through the behaviours, in registration order, then the target.
    /// </summary>
    public class InterceptingProxy : DispatchProxy
    {
        private object _target;
        private IList<IInterceptionBehavior> _behaviors;

        internal void Setup(object target, IList<IInterceptionBehavior> behaviors)
        {
            _target = target;
            _behaviors = behaviors;
        }

        protected override object Invoke(MethodInfo targetMethod, object[] args)
        {
            var input = new MethodInvocation(targetMethod);
            var index = 0;
            GetNextInterceptionBehaviorDelegate getNext = null;
            getNext = () => index < _behaviors.Count
                ? _behaviors[index++].Invoke
                : (InvokeInterceptionBehaviorDelegate)((i, next) => InvokeTarget(i, targetMethod, args));

            var result = getNext()(input, getNext);
            if (result.Exception != null)
                ExceptionDispatchInfo.Capture(result.Exception).Throw();

            return result.ReturnValue;
        }

        private IMethodReturn InvokeTarget(IMethodInvocation input, MethodInfo targetMethod, object[] args)
        {
            try
            {
                return input.CreateMethodReturn(targetMethod.Invoke(_target, args), args);
            }
            catch (TargetInvocationException exception)
            {
                return input.CreateExceptionMethodReturn(exception.InnerException);
            }
        }
    }

    internal class MethodInvocation : IMethodInvocation
    {
        public MethodBase MethodBase { get; }

        public MethodInvocation(MethodBase methodBase)
        {
            MethodBase = methodBase;
        }

        public IMethodReturn CreateMethodReturn(object returnValue, params object[] outputs)
        {
            return new MethodReturn(returnValue, null, outputs);
        }

        public IMethodReturn CreateExceptionMethodReturn(Exception ex)
        {
            return new MethodReturn(null, ex, new object[0]);
        }
    }

    internal class MethodReturn : IMethodReturn
    {
        public object ReturnValue { get; }

        public Exception Exception { get; }

        public IParameterCollection Outputs { get; }

        public MethodReturn(object returnValue, Exception exception, object[] outputs)
        {
            ReturnValue = returnValue;
            Exception = exception;
            // Outputs holds every argument passed, whereas Unity keeps only the ref and out ones.
            Outputs = new ParameterCollection(outputs);
        }
    }

    internal class ParameterCollection : List<object>, IParameterCollection
    {
        public ParameterCollection(IEnumerable<object> values) : base(values)
        {
        }
    }
}
