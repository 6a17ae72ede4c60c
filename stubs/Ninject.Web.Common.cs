// Stand-in for the Ninject.Web.Common and Ninject.MVC5 packages (not served here): the
// bootstrapper keeps the application's one kernel and hands MVC a dependency resolver backed
// by it; NinjectHttpModule starts the module that the kernel binds to IHttpModule.
using System;
using System.Linq;
using System.Web;
using System.Web.Mvc;

namespace Ninject.Web.Common
{
    public class Bootstrapper
    {
        private static IKernel kernel;

        public IKernel Kernel
        {
            get { return kernel; }
        }

        public void Initialize(Func<IKernel> createKernelCallback)
        {
            kernel = createKernelCallback();
            // In this stub, GetServices always gives an empty sequence, unlike Ninject's resolver,
            // which returns every bound instance.
            DependencyResolver.SetResolver(kernel.GetService, type => Enumerable.Empty<object>());
        }

        public void ShutDown()
        {
            kernel.Dispose();
            kernel = null;
        }
    }

    public class NinjectHttpModule : IHttpModule
    {
        public void Init(HttpApplication context)
        {
            ((IHttpModule)new Bootstrapper().Kernel.GetService(typeof(IHttpModule))).Init(context);
        }

        public void Dispose() { }
    }

    // Nothing is bound per request here, so there is nothing to release at a request's end.
    public class OnePerRequestHttpModule : IHttpModule
    {
        public void Init(HttpApplication context) { }

        public void Dispose() { }
    }

    // Nothing in this application takes the HttpApplication from the kernel.
    public class HttpApplicationInitializationHttpModule : IHttpModule
    {
        public void Init(HttpApplication context) { }

        public void Dispose() { }
    }
}
