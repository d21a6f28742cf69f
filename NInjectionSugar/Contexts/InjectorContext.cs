/*
 * A context layer that turns a key, whether a Type or another object, into an instance.
 */
namespace NInjectionSugar.Contexts
{
    public interface InjectorContext
    {
        object CreateInstance(object key);
    }
}
