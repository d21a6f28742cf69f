/*
 * Attribute type that names the singleton scope; InScope<Singleton>() refers to it.
 */
using System;

namespace NInjectionSugar.Scopes
{
    [AttributeUsage(AttributeTargets.Class)]
    public class Singleton : Attribute
    {
    }
}
