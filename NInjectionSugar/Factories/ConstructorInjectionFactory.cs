/*
 * Builds an instance of a type through its single public constructor, resolving each constructor
 * parameter from the injection context.
 */
using System;
using System.Linq;
using System.Reflection;
using NInjectionSugar.Contexts;

namespace NInjectionSugar.Factories
{
    public class ConstructorInjectionFactory : InstantiatingInjectionFactory
    {
        private readonly Type type;
        public ConstructorInjectionFactory(Type type)
        {
            this.type = type;
        }

        public override object CreateInstance(InjectionContext context)
        {
            // GetConstructors lists only public instance constructors, so a type with one public
            // and one private constructor still passes. Zero or several public constructors throw,
            // and the message gives the count.
            var constructors = type.GetConstructors();
            if (constructors.Length != 1)
            {
                throw new Exception("Expected 1 constructor, found: " + constructors.Length + ", for type: " + type);
            }
            var constructor = constructors[0];
            // Arguments are resolved in parameter order so they line up with the constructor's
            // signature.
            var parameters = constructor.GetParameters().Select(info => info.ParameterType);
            return constructor.Invoke(ResolveParameters(context, parameters).ToArray());
        }

        protected override string InjectionTargetName {
            get { return type.Name; }
        }
    }
}
