/*
 * Configuration callback that receives the builder on which bindings are declared.
 */
namespace NInjectionSugar
{
    public delegate void InjectionConfig(InjectionConfigBuilder builder);
}
