/*
 * Collects context factories that add extra context layers around a binding's resolutions.
 */
namespace NInjectionSugar.Contexts
{
    public interface WithBuilder
    {
        WithBuilder With(InjectionContextFactory factory);
    }
}
