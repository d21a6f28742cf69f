/*
 * Wraps another factory so that each creation runs in a context built by the injection context
 * factory on top of the incoming one.
 */
using NInjectionSugar.Contexts;

namespace NInjectionSugar.Factories
{
    public class WithInjectionFactory : InjectionFactory
    {
        private readonly InjectionContextFactory injectionContextFactory;
        private readonly InjectionFactory delegateFactory;

        public WithInjectionFactory(InjectionContextFactory injectionContextFactory, InjectionFactory delegateFactory)
        {
            this.injectionContextFactory = injectionContextFactory;
            this.delegateFactory = delegateFactory;
        }

        public object CreateInstance(InjectionContext context)
        {
            // The context is rebuilt on every call, so context layers are never shared between
            // creations.
            return delegateFactory.CreateInstance(injectionContextFactory(context));
        }
    }
}
