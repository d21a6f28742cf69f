/*
 * A link in a context chain that can be searched by the type of a layer.
 */
namespace NInjectionSugar
{
    public interface InjectionContext
    {
        T ContextByType<T>();
    }
}
