/*
 * Base class for linked injection contexts. A lookup starts at this layer and walks outward
 * through next until it finds a layer of the wanted type.
 */
namespace NInjectionSugar.Contexts
{
    public class InjectionContextImpl : InjectionContext
    {
        private readonly InjectionContext next;

        public InjectionContextImpl(InjectionContext next)
        {
            this.next = next;
        }

        /// <summary>
        /// Returns the nearest layer that implements T, checking this one first, or default(T) when
        /// the chain ends without a match.
        /// </summary>
        public T ContextByType<T>()
        {
            if (this is T)
            {
                return (T) (object) this;
            }

            if (next == null)
            {
                return default(T);
            }

            return next.ContextByType<T>();
        }

        protected InjectionContext Next {
            get { return next;  }
        }
    }
}
