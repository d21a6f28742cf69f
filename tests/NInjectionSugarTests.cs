/*
 * Tests the injector library that the program builds its window with. It covers binding to an
 * interface, to an instance, to a closure and under a key, as well as the singleton scope and a
 * scope bound to a marker type. It also covers the difference between the implicit and explicit
 * injectors, and the errors the library raises. Car's Engine field shows which binding was
 * injected.
 */
using System;
using NInjectionSugar;
using NInjectionSugar.Contexts;
using NInjectionSugar.Factories;
using NInjectionSugar.Scopes;
using Xunit;

namespace OpticalDiskExpAnalyzer.Tests
{
    public class NInjectionSugarTests
    {
        public interface Engine
        {
        }

        public class FastEngine : Engine
        {
        }

        public class SlowEngine : Engine
        {
        }

        public class Car
        {
            public readonly Engine Engine;

            public Car(Engine engine)
            {
                Engine = engine;
            }
        }

        [Fact]
        public void InjectsAConstructorThroughTheInterfaceItIsBoundAs()
        {
            var injector = Sugar.CreateInjector(builder =>
            {
                // FastEngine is registered as Engine, while Car, bound without As, is found by its
                // own type.
                builder.Bind<FastEngine>().As<Engine>();
                builder.Bind<Car>();
            });

            var car = injector.GetInstance<Car>();

            Assert.IsType<FastEngine>(car.Engine);
            Assert.NotSame(car, injector.GetInstance<Car>());
        }

        [Fact]
        public void BindsAnInstanceAndAClosure()
        {
            var engine = new SlowEngine();
            var injector = Sugar.CreateInjector(builder =>
            {
                builder.Bind(engine).As<Engine>();
                // The closure's parameter is resolved from the bindings, here to the bound
                // instance.
                builder.Bind(new Func<Engine, Car>(e => new Car(e)));
            });

            Assert.Same(engine, injector.GetInstance<Engine>());
            Assert.Same(engine, injector.GetInstance<Car>().Engine);
        }

        [Fact]
        public void KeepsOneInstanceInTheSingletonScope()
        {
            var injector = Sugar.CreateInjector(builder =>
            {
                builder.Bind<FastEngine>().As<Engine>();
                builder.Bind<Car>().InScope<Singleton>();
            });

            Assert.Same(injector.GetInstance<Car>(), injector.GetInstance<Car>());
        }

        [Fact]
        public void AScopeBoundByTypeScopesItsBindings()
        {
            var injector = Sugar.CreateInjector(builder =>
            {
                // ObsoleteAttribute serves only as the key of the scope here; binding
                // SingletonScope to it makes bindings in that scope keep one instance.
                builder.Bind<SingletonScope>().AsScope<ObsoleteAttribute>();
                builder.Bind<FastEngine>().As<Engine>();
                builder.Bind<Car>().InScope<ObsoleteAttribute>();
            });

            Assert.Same(injector.GetInstance<Car>(), injector.GetInstance<Car>());
        }

        [Fact]
        public void HandsAKeyedBindingToAParameter()
        {
            var injector = Sugar.CreateInjector(builder =>
            {
                builder.Bind<FastEngine>().As("fast");
                builder.Bind<SlowEngine>().As<Engine>();
                // The keyed binding is used for Car's parameter even though SlowEngine is the
                // unkeyed Engine.
                builder.Bind<Car>().WithKeyedParameter<Engine>("fast");
            });

            Assert.IsType<FastEngine>(injector.GetInstance<Car>().Engine);
            Assert.IsType<FastEngine>(injector.GetInstanceByKey<Engine>("fast"));
            // A key built at run time is a different string object, so keys are matched by value.
            Assert.IsType<FastEngine>(injector.GetInstanceByKey<Engine>(string.Concat("fa", "st")));
            Assert.IsType<SlowEngine>(injector.GetInstance<Engine>());
        }

        [Fact]
        public void TheImplicitInjectorCreatesUnboundClasses()
        {
            InjectionConfig config = builder => builder.Bind<SlowEngine>().As<Engine>();

            Assert.IsType<SlowEngine>(Sugar.CreateImplicitInjector(config).GetInstance<Car>().Engine);
            // The explicit injector gives null for a class that was never bound.
            Assert.Null(Sugar.CreateInjector(config).GetInstance<Car>());
        }

        [Fact]
        public void ReportsUnresolvedDependenciesUnboundScopesAndAmbiguousKeys()
        {
            // The implicit injector can create Car but not the interface Engine, which has no
            // binding.
            Assert.Throws<UnresolvedDependencyException>(() => Sugar.CreateImplicitInjector(builder => { }).GetInstance<Car>());
            // A scope type that was never bound fails when the injector is created, not when an
            // instance is asked for.
            Assert.Throws<InjectionSugarException>(() => Sugar.CreateInjector(builder => builder.Bind<Car>().InScope<ObsoleteAttribute>()));
            var ambiguous = Sugar.CreateInjector(builder =>
            {
                builder.Bind<FastEngine>().As<FastEngine>();
                builder.Bind<SlowEngine>().As<SlowEngine>();
            });
            // Two bound classes implement Engine and neither is bound as Engine, so asking for
            // Engine throws.
            Assert.Throws<InjectionSugarException>(() => ambiguous.GetInstance<Engine>());
        }
    }
}
