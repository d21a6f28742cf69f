/*
 * Shorthand for With that adds a WithKeyedParameterContext over the previous context, then returns
 * the same builder so calls can be chained.
 */
namespace NInjectionSugar.Contexts
{
    public static class WithKeyedParameterContextSugar
    {
        public static WithBuilder WithKeyedParameter<TParameter>(this WithBuilder withBuilder, object key)
        {
            withBuilder.With(previous => new WithKeyedParameterContext(previous, typeof(TParameter), key));
            return withBuilder;
        }
    }
}
