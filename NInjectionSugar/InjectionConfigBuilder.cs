/*
 * Declares bindings by implementation type, fixed instance or factory delegate. Each returns a
 * builder for keys, scopes and contexts.
 */
using System;

namespace NInjectionSugar
{
    public interface InjectionConfigBuilder
    {
        BindBuilder Bind<Implementation>();
        BindBuilder Bind(object instance);
        BindBuilder Bind(Delegate genericFactory);
        BindBuilder Bind<TResult>(Func<TResult> genericFactory);
    }
}
