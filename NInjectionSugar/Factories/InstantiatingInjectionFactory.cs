/*
 * Shared parameter resolution for factories that call constructors or delegates. Subclasses supply
 * the call itself and a name for error messages.
 */
using System;
using System.Collections.Generic;
using NInjectionSugar.Contexts;

namespace NInjectionSugar.Factories
{
    public abstract class InstantiatingInjectionFactory : InjectionFactory
    {
        public abstract object CreateInstance(InjectionContext context);
        protected abstract string InjectionTargetName { get; }

        /// <summary>
        /// Asks the nearest InjectorContext in the chain for each type, using the Type itself as
        /// the key, and keeps the results in input order. The first null result stops resolution
        /// with an UnresolvedDependencyException that names the target and the missing type.
        /// </summary>
        protected List<object> ResolveParameters(InjectionContext context, IEnumerable<Type> parameterTypes)
        {
            var injectorContext = context.ContextByType<InjectorContext>();
            var resolvedParameters = new List<object>();
            foreach (var parameterType in parameterTypes)
            {
                var instance = injectorContext.CreateInstance(parameterType);
                if (instance == null)
                {
                    throw new UnresolvedDependencyException("Unresolved dependency while instantiating '" + InjectionTargetName + "': '" + parameterType.Name + "'");
                }
                resolvedParameters.Add(instance);
            }
            return resolvedParameters;
        }
    }
}
