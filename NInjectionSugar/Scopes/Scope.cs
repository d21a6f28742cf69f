/*
 * Wraps a binding's factory to apply a scope's lifetime rule.
 */
namespace NInjectionSugar.Scopes
{
    public interface Scope
    {
        InjectionFactory Scope(InjectionFactory factory);
    }
}
