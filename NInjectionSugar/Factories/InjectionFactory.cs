/*
 * Produces the object for a binding, given the current context chain.
 */
namespace NInjectionSugar
{
    public interface InjectionFactory
    {
        object CreateInstance(InjectionContext context);
    }
}
