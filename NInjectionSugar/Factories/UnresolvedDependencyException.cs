/*
 * Thrown when a constructor or delegate parameter resolves to null.
 */
using System;

namespace NInjectionSugar.Factories
{
    public class UnresolvedDependencyException : Exception
    {
        public UnresolvedDependencyException(string message)
            : base(message)
        {
        }
    }
}
