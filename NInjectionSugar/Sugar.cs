/*
 * Entry points for creating an injector; the implicit one also builds unbound classes through
 * their constructors.
 */
using NInjectionSugar.Injectors;

namespace NInjectionSugar
{
    public static class Sugar
    {
        public static Injector CreateInjector(InjectionConfig config)
        {
            return new DefaultInjector(config);
        }
        public static Injector CreateImplicitInjector(InjectionConfig config)
        {
            return new ImplicitBindingInjector(config);
        }
    }    
}
