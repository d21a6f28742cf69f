/*
 * Builder step that places a binding in a scope named by an attribute type.
 */
using System;
using NInjectionSugar.Contexts;

namespace NInjectionSugar
{
    public interface ScopeBuilder : WithBuilder
    {
        WithBuilder InScope<ScopeAttributeType>() where ScopeAttributeType : Attribute;
    }
}
