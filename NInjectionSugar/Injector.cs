/*
 * Resolves instances by requested type or by the key a binding was registered under.
 */
using System;

namespace NInjectionSugar
{
    public interface Injector
    {
        T GetInstance<T>();
        T GetInstanceByKey<T>(object key);
        object GetInstance(Type type);
    }
}
