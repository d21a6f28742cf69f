/*
 * Extends DefaultInjector so that a class type with no binding is still built through its
 * constructor. Interfaces and value types with no binding give null.
 */
using System;

namespace NInjectionSugar.Injectors
{
    public class ImplicitBindingInjector : DefaultInjector
    {
        public ImplicitBindingInjector(InjectionConfig config) : base(config)
        {
        }

        public override object GetInstance(Type instanceType)
        {
            var instance = base.GetInstance(instanceType);
            if (instance != null)
            {
                return instance;
            }
            if (!instanceType.IsClass)
            {
                return null;
            }
            // A new factory is made on each call, so implicitly built instances are never cached
            // and get no scope.
            return CreateInstantiatingFactory(instanceType).CreateInstance(InjectionContext);
        }
    }
}
