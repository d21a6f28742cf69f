/*
 * Holds the bindings declared through a configuration callback and resolves instances from them.
 * The constructor runs a default config that registers SingletonScope as the provider for the
 * Singleton scope, then runs the caller's config. Only after both does it turn the recorded
 * bindings into factories, because As, InScope and With change a binding after Bind has returned.
 * Configure fills three maps: keys, implementation types and scope attribute types. Every creation
 * starts from one root context, InjectorContextImpl, which sends parameter keys back into this
 * injector so that dependencies resolve recursively.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NInjectionSugar.Contexts;
using NInjectionSugar.Factories;
using NInjectionSugar.Scopes;

namespace NInjectionSugar.Injectors
{
    public class DefaultInjector : Injector
	{
		/// <summary>
		/// Lets InScope&lt;Singleton&gt;() work without any setup in the caller's config. This
		/// binding has no key and lives only in the scope map.
		/// </summary>
		private static readonly InjectionConfig defaultConfig = builder => builder.Bind(new SingletonScope()).AsScope<Singleton>();
	    private readonly InjectionContext injectionContext;
		
		/// <summary>
		/// Filled from As keys. The same factory object is also stored in implToFactories, so a
		/// scoped instance is the same whether it is reached by key or by type.
		/// </summary>
		private readonly Dictionary<object, InjectionFactory> keysToFactories = new Dictionary<object, InjectionFactory>();
		/// <summary>
		/// Holds one entry per implementation type; a later binding of the same type replaces the
		/// earlier one.
		/// </summary>
		private readonly Dictionary<Type, InjectionFactory> implToFactories = new Dictionary<Type, InjectionFactory>();
	    /// <summary>
	    /// Maps a scope attribute type to a factory that yields the Scope object applied to
	    /// bindings in that scope.
	    /// </summary>
	    private readonly Dictionary<Type, InjectionFactory> scopeAttrTypeToScopeImpl = new Dictionary<Type, InjectionFactory>();

        public DefaultInjector(InjectionConfig config)
		{
		    // Created before any config runs, because Configure builds scope objects through this
		    // root context.
		    injectionContext = new InjectorContextImpl(this, null);
			var injectorBuilder = new ConfigBuilder(this);
			// The caller's config runs second, so its own AsScope<Singleton>() binding is applied
			// later in Configure and overwrites the default.
			defaultConfig(injectorBuilder);
			config(injectorBuilder);
			injectorBuilder.Configure(this);
		}

        /// <summary>
        /// Creates a factory for a type that has no binding. ImplicitBindingInjector calls it, and
        /// subclasses can override it to change how unbound types are built.
        /// </summary>
        protected virtual InjectionFactory CreateInstantiatingFactory(Type factoryOfType)
        {
            return new ConstructorInjectionFactory(factoryOfType);
        }

		public T GetInstance<T>()
		{
			return (T)GetInstance(typeof(T));
		}

		/// <summary>
		/// Bindings whose Type key can take the requested type are tried first, then an exact match
		/// on implementation type. Returns null when neither exists.
		/// </summary>
		public virtual object GetInstance(Type instanceType)
		{
			var instance = GetInstanceByKeyAbstractType(instanceType);
			if (instance != null)
			{
				return instance;
			}

			// Dictionary keys are unique, so this finds at most one entry.
			var impl = implToFactories.Keys.SingleOrDefault(type => type.Equals(instanceType));
		    if (impl == null)
		    {
		        return null;
		    }
		    return implToFactories[impl].CreateInstance(injectionContext);
		}

        public T GetInstanceByKey<T>(object key)
        {
            return (T) GetInstanceByKey(key);
        }

        public object GetInstanceByKeyAbstractType(Type key)
        {
            // Matches every Type key that the requested type is assignable from. With keys IFoo
            // and IBar, a request for IFoo matches one key, while a request for object matches
            // both and throws.
            var matches = keysToFactories.Where(pair => pair.Key is Type && key.IsAssignableFrom((Type) pair.Key)).ToList();
            if (matches.Count == 0)
            {
                return null;
            }
            if (matches.Count != 1)
            {
                throw new InjectionSugarException("Ambigous key resolution: matched: " + matches.Aggregate("", (s, pair) => s + pair.Key));
            }
            return matches[0].Value.CreateInstance(injectionContext);
        }

        public object GetInstanceByKey(object key)
        {
            // Matches the key by equality. Single throws InvalidOperationException when no binding
            // has this key, rather than returning null.
            return keysToFactories.Single(pair => Equals(pair.Key, key)).Value.CreateInstance(injectionContext);
        }

	    protected InjectionContext InjectionContext {
	        get { return injectionContext; }
	    }

	    /// <summary>
	    /// Root of every context chain; it turns keys into calls on the owning injector.
	    /// </summary>
	    public class InjectorContextImpl : InjectionContextImpl, InjectorContext
	    {
	        private readonly DefaultInjector injector;

	        public InjectorContextImpl(DefaultInjector injector, InjectionContext next) : base(next)
	        {
	            this.injector = injector;
	        }

	        public object CreateInstance(object key)
	        {
	            // Returns the injector itself, so constructors and delegates can take an Injector
	            // parameter.
	            if (key == typeof(Injector))
	            {
	                return injector;
	            }
	            if (!(key is Type))
	            {
	                return injector.GetInstanceByKey(key);
	            }
	            // Goes through the virtual GetInstance, so ImplicitBindingInjector's fallback also
	            // applies to dependencies.
	            return injector.GetInstance((Type)key);
	        }
	    }

	    /// <summary>
	    /// Records bindings while the config runs and builds all factories in Configure once the
	    /// config callbacks have finished.
	    /// </summary>
	    private class ConfigBuilder : InjectionConfigBuilder
		{
			private readonly List<BindBuilderImpl> bindings = new List<BindBuilderImpl>();
			private readonly DefaultInjector injector;

			public ConfigBuilder(DefaultInjector injector)
			{
				this.injector = injector;
			}

			public BindBuilder Bind<Implementation>()
			{
				return AddAndReturn(new BindBuilderImpl(typeof(Implementation), injector));
			}

			public BindBuilder Bind(object instance)
			{
				return AddAndReturn(new InstanceBindBuilder(instance, injector));
			}

		    public BindBuilder Bind(Delegate genericFactory)
		    {
		        // The delegate's return type becomes the implementation type under which the
		        // binding is stored.
		        return AddAndReturn(new ClosureBindBuilder(genericFactory.Method.ReturnType, injector, genericFactory));
		    }


		    public BindBuilder Bind<TResult>(Func<TResult> genericFactory)
		    {
		        // Without the cast, overload resolution would pick this same generic overload
		        // again and recurse.
		        return Bind((Delegate)genericFactory);
		    }

		    private BindBuilder AddAndReturn(BindBuilderImpl bind)
		    {
		        bindings.Add(bind);
		        return bind;
		    }


		    /// <summary>
		    /// Runs two passes, with scope providers first, so that every scope is registered
		    /// before any binding refers to it, whatever the order of declaration.
		    /// </summary>
		    public void Configure(DefaultInjector injector)
			{
			    foreach (var scopeBinding in bindings.Where(impl => impl.asScope != null))
			    {
			        // Scope providers are stored only by attribute type, so they can never be
			        // resolved by type or by key.
			        injector.scopeAttrTypeToScopeImpl[scopeBinding.asScope] = scopeBinding.CreateFactory();
			    }
                foreach (var bind in bindings.Where(impl => impl.asScope == null))
				{
					var factory = bind.CreateFactory();
					// Scopes wrap the factory in InScope order, each one outside the With
					// wrappers. For every binding that uses a scope, a scope object is built from
					// its provider with the root context.
					foreach (var scope in bind.scopes)
					{
					    if (!injector.scopeAttrTypeToScopeImpl.ContainsKey(scope))
					    {
					        throw new InjectionSugarException("Scope factory is not bound for " + scope);
					    }
					    var scopeImpl = (Scope) injector.scopeAttrTypeToScopeImpl[scope].CreateInstance(injector.injectionContext);
						// SingletonScope wraps the factory in a cache, so the first instance
						// created is returned from then on.
						factory = scopeImpl.Scope(factory);
					}
					// Later bindings for the same implementation or key overwrite earlier ones.
					injector.implToFactories[bind.implementation] = factory;
					if (bind.key != null)
					{
						injector.keysToFactories[bind.key] = factory;
					}
				}
			}

			/// <summary>
			/// Mutable record of one binding; Configure reads its public fields.
			/// </summary>
			private class BindBuilderImpl : BindBuilder
			{
				public readonly Type implementation;

				public readonly List<Type> scopes = new List<Type>();
                internal readonly List<InjectionContextFactory> withFactories = new List<InjectionContextFactory>();
			    /// <summary>
			    /// Set by As; a second As call replaces the first key.
			    /// </summary>
			    public object key;
			    /// <summary>
			    /// When not null, marks the binding as the scope provider for this attribute type.
			    /// </summary>
			    public Type asScope;
				private readonly DefaultInjector injector;

				public BindBuilderImpl(Type implementation, DefaultInjector injector)
				{
					this.implementation = implementation;
					this.injector = injector;
				}

				public ScopeBuilder As<InterfaceType>()
				{
					key = typeof(InterfaceType);
					return this;
				}

				public ScopeBuilder As(object key)
				{
					this.key = key;
					return this;
				}

				public WithBuilder InScope<ScopeAttributeType>() where ScopeAttributeType : Attribute
				{
				    // A binding already registered as a scope provider cannot be placed in a scope
				    // itself.
				    if (asScope != null)
				    {
				        throw new NotImplementedException("Scoped scope not supported");
				    }
					scopes.Add(typeof(ScopeAttributeType));
					return this;
				}


			    public WithBuilder With(InjectionContextFactory factory)
			    {
			        withFactories.Add(factory);
			        return this;
			    }

			    public ScopeBuilder AsScope<ScopeAttributeType>() where ScopeAttributeType : Attribute
                {
                    asScope = typeof(ScopeAttributeType);
                    return this;
                }

                protected virtual InjectionFactory CreateFactoryImpl()
			    {
			        return new ConstructorInjectionFactory(implementation);
			    }

				/// <summary>
				/// Each With wraps the previous result, so adding f1 then f2 gives With(f2,
				/// With(f1, inner)). f2 builds its context first and f1 wraps it, which leaves f1's
				/// layer nearest to the inner factory, so it is consulted first.
				/// </summary>
				private InjectionFactory WrapWithWithInjectionFactories(InjectionFactory factory)
				{
					foreach (var f in withFactories)
					{
						factory = new WithInjectionFactory(f, factory);
					}
					return factory;
				}
			
                public InjectionFactory CreateFactory()
                {
                    return WrapWithWithInjectionFactories(CreateFactoryImpl());
                }
			}


            /// <summary>
            /// Binds a ready-made object. Its runtime type is the implementation type, and every
            /// resolution returns that same object.
            /// </summary>
            private class InstanceBindBuilder : BindBuilderImpl
            {
                private readonly object instance;
                public InstanceBindBuilder(object instance, DefaultInjector injector) : base(instance.GetType(), injector)
                {
                    this.instance = instance;
                }

                protected override InjectionFactory CreateFactoryImpl()
                {
                    return new InstanceInjectionFactory(instance);
                }
            }

            /// <summary>
            /// Binds a factory delegate whose parameters are injected when it is called.
            /// </summary>
            private class ClosureBindBuilder : BindBuilderImpl
            {
                private readonly Delegate genericFactory;

                public ClosureBindBuilder(Type implementation, DefaultInjector injector, Delegate genericFactory)
                    : base(implementation, injector)
                {
                    this.genericFactory = genericFactory;
                }

                protected override InjectionFactory CreateFactoryImpl()
                {
                    return new ClosureInjectionFactory(genericFactory);
                }
            }
		}
    }
}
