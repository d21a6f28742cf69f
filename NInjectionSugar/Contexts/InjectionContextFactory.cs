/*
 * Builds the next context layer around the context passed in as previous.
 */
namespace NInjectionSugar.Contexts
{
    public delegate InjectionContext InjectionContextFactory(InjectionContext previous);
}
