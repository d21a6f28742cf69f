/*
 * Returns the object given at construction on every call and ignores the context.
 */
namespace NInjectionSugar.Factories
{
    public class InstanceInjectionFactory : InjectionFactory
    {
        private readonly object instance;

        public InstanceInjectionFactory(object instance)
        {
            this.instance = instance;
        }

        public object CreateInstance(InjectionContext context)
        {
            return instance;
        }
    }
}
