/*
 * A context layer that sends requests for one parameter type to a fixed key and passes all other
 * requests to the next injector context.
 */
using System;

namespace NInjectionSugar.Contexts
{
    public class WithKeyedParameterContext : InjectionContextImpl, InjectorContext
    {
        private readonly Type parameterType;
        private readonly object parameterKey;

        public WithKeyedParameterContext(InjectionContext next, Type parameterType, object parameterKey) : base(next)
        {
            this.parameterType = parameterType;
            this.parameterKey = parameterKey;
        }

        public object CreateInstance(object key)
        {
            var keyType = key as Type;
            // The lookup starts at Next because this layer is itself an InjectorContext and would
            // otherwise find itself.
            var injectionContextDelegate = Next.ContextByType<InjectorContext>();
            // Any requested type that parameterType is assignable to counts as a match. With
            // parameterType IFoo, a request for IFoo or for object is sent to parameterKey.
            if (keyType != null && keyType.IsAssignableFrom(parameterType))
            {
                return injectionContextDelegate.CreateInstance(parameterKey);
            }
            return injectionContextDelegate.CreateInstance(key);
        }
    }
}
