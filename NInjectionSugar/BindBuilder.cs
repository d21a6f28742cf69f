/*
 * Builder steps after Bind: give the binding a key with As, or register the bound object as a
 * scope provider with AsScope.
 */
using System;
using NInjectionSugar.Contexts;

namespace NInjectionSugar
{
    public interface BindBuilder : ScopeBuilder
    {
        ScopeBuilder As<InterfaceType>();
        ScopeBuilder As(object key);
        ScopeBuilder AsScope<ScopeAttributeType>() where ScopeAttributeType : Attribute;
    }
}
