// Stand-in for the Ninject package (not served here): a kernel that builds a bound type
// through its binding, an unbound concrete class through its public constructor with the
// parameters resolved the same way, and nothing (null) for an unbound interface or abstract type.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Ninject
{
    public interface IKernel : IServiceProvider, IDisposable
    {
        BindingToSyntax<T> Bind<T>();
    }

    public class BindingToSyntax<T>
    {
        private readonly IKernel kernel;
        private readonly Action<Func<object>> bind;

        public BindingToSyntax(IKernel kernel, Action<Func<object>> bind)
        {
            this.kernel = kernel;
            this.bind = bind;
        }

        public void To<TImplementation>() where TImplementation : T
        {
            bind(() => kernel.GetService(typeof(TImplementation)));
        }

        public void ToMethod(Func<IKernel, T> method)
        {
            bind(() => method(kernel));
        }
    }

    public class StandardKernel : IKernel
    {
        private readonly Dictionary<Type, Func<object>> bindings = new Dictionary<Type, Func<object>>();

        public BindingToSyntax<T> Bind<T>()
        {
            // A second binding of a type replaces the first here, whereas Ninject keeps both and
            // then fails to resolve the type as ambiguous.
            return new BindingToSyntax<T>(this, method => bindings[typeof(T)] = method);
        }

        public object GetService(Type type)
        {
            Func<object> method;
            if (bindings.TryGetValue(type, out method))
            {
                return method();
            }
            var constructor = type.GetConstructors().OrderByDescending(c => c.GetParameters().Length).FirstOrDefault();
            if (type.IsAbstract || constructor == null)
            {
                return null;
            }
            return constructor.Invoke(constructor.GetParameters().Select(p => GetService(p.ParameterType)).ToArray());
        }

        public void Dispose()
        {
            bindings.Clear();
        }
    }
}
