/*
 * Builds an instance by calling a delegate. Each of the delegate's parameters is filled with a
 * dependency resolved from the injection context.
 */
using System;
using System.Linq;
using NInjectionSugar.Contexts;

namespace NInjectionSugar.Factories
{
    public class ClosureInjectionFactory : InstantiatingInjectionFactory
    {
        private readonly Delegate closureFactory;
        public ClosureInjectionFactory(Delegate closureFactory)
        {
            this.closureFactory = closureFactory;
        }

        public override object CreateInstance(InjectionContext context)
        {
            // Parameter types come from the delegate's method in declaration order, so a
            // parameterless Func gives an empty argument array.
            var parameters = ResolveParameters(context, closureFactory.Method.GetParameters().Select(info => info.ParameterType));
            return closureFactory.DynamicInvoke(parameters.ToArray());
        }

        protected override string InjectionTargetName {
            // Appears in the unresolved-dependency message.
            get { return closureFactory.ToString(); }
        }
    }
}
