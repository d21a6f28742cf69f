/*
 * Scope that wraps a factory so it keeps the first instance it creates and returns that instance
 * on later calls.
 */
using NInjectionSugar.Contexts;

namespace NInjectionSugar.Scopes
{
    public class SingletonScope : Scope
    {
        class SingletonFactory : InjectionFactory
        {
            private readonly InjectionFactory factory;
            private object instance;

            public SingletonFactory(InjectionFactory factory)
            {
                this.factory = factory;
            }

            public object CreateInstance(InjectionContext context)
            {
                // A null result is not cached, so the inner factory is called again next time.
                // Once an instance exists, the context passed to later calls is ignored.
                instance = instance ?? factory.CreateInstance(context);
                return instance;
            }
        }

        public InjectionFactory Scope(InjectionFactory factory)
        {
            return new SingletonFactory(factory);
        }

    }
}
