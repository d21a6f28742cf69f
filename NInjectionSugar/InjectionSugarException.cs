/*
 * Raised for configuration and key-resolution errors in the injector.
 */
using System;

namespace NInjectionSugar
{
    public class InjectionSugarException : Exception
    {
        public InjectionSugarException(string message) : base(message)
        {
        }
    }
}
