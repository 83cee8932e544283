/*
 * Checks the bind step of BinderBase through a minimal module and binder. The module records
 * bindings and required types; LoadModule hands them to the binder, and Bind passes the single
 * bindings, in the order they were registered, to TransformBindings, which the test binder only
 * stores. After Bind, the binder refuses both a second Bind and a further module. A required type
 * that no binding covers makes Bind throw before TransformBindings is reached.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Framework.Common.DependencyInjection.Contract;
using Framework.Common.DependencyInjection.Contract.RequiredTypes;

namespace Framework.Common.DependencyInjection.Contract.Tests
{
    public class BinderTests
    {
        private interface IService { }
        private class Service : IService { }
        private interface IRequired { }
        private class Other { }

        /// <summary>
        /// The constructor runs the setup on itself, so each test declares its bindings inline.
        /// </summary>
        private class TestModule : ModuleBase
        {
            public TestModule(Action<TestModule> setup) => setup(this);
        }

        /// <summary>
        /// TestBinder keeps only the single bindings and drops the multiple ones.
        /// </summary>
        private class TestBinder : BinderBase
        {
            public IList<IBinding> Single;
            public override IDependencyResolver DependencyResolver { get; } = new NoResolver();

            public override void TransformBindings(IEnumerable<IBinding> singleBindings, IDictionary<Type, IList<IBinding>> multipleBindings)
                => Single = singleBindings.ToList();
        }

        /// <summary>
        /// NoResolver never resolves anything; these tests only check the bindings handed to
        /// TransformBindings.
        /// </summary>
        private class NoResolver : IDependencyResolver
        {
            public bool CanResolve<T>() where T : class => false;
            public bool CanResolve(Type type) => false;
            public T GetInstance<T>() where T : class => null;
            public object GetInstance(Type type) => null;
            public T GetInstances<T>() where T : class, IEnumerable => null;
        }

        [Fact]
        public void Bind_HandsOnEachBindingWithItsScope_AndRefusesSecondBindAndDuplicates()
        {
            var instance = new Other();
            var module = new TestModule(m =>
            {
                m.BindTransient<IService, Service>();
                m.BindSingleton<Service, Service>();
                m.BindInstance(instance);
                m.BindScoped<IRequired, IRequired>(LifeTimeScopes.Request);
                m.BindScoped<object, object>(LifeTimeScopes.LifetimeScope);
            });
            // IService already has a transient binding, so a second binding for it is refused even
            // with another scope.
            Assert.Throws<ArgumentException>(() => module.BindSingleton<IService, Service>());
            var binder = new TestBinder();
            binder.LoadModule(module);

            binder.Bind();

            // The scopes come back in registration order; the last two come from the
            // LifeTimeScopes argument of BindScoped.
            Assert.Equal(
                new[] { BindingScope.Transient, BindingScope.Singleton, BindingScope.Instance, BindingScope.Request, BindingScope.LifetimeScope },
                binder.Single.Select(b => b.BindingScope));
            // Index 2 is the BindInstance binding, which must carry the same object, not a copy.
            Assert.Same(instance, ((IFromToInstanceBinding)binder.Single[2]).Instance);
            // Once bound, the binder is closed to a second Bind and to loading more modules.
            Assert.Throws<InvalidOperationException>(() => binder.Bind());
            Assert.Throws<InvalidOperationException>(() => binder.LoadModule(new TestModule(m => { })));
        }

        [Fact]
        public void Bind_WithRequiredTypeUnbound_ThrowsListingIt()
        {
            var binder = new TestBinder();
            binder.LoadModule(new TestModule(m =>
            {
                m.BindTransient<IService, Service>();
                // IService is bound, so only IRequired ends up missing.
                m.AddRequiredType(RequiredType.Create<IService>());
                m.AddRequiredType(RequiredType.Create<IRequired>("register the IRequired module"));
            }));

            var exception = Assert.Throws<MissingRequiredTypeException>(() => binder.Bind());

            var missing = Assert.Single(exception.MissingTypes);
            Assert.Equal(typeof(IRequired), missing.Type);
            // The hint given to RequiredType.Create is carried into the exception message.
            Assert.Contains("register the IRequired module", exception.Message);
            // Single is still null, which shows TransformBindings never ran.
            Assert.Null(binder.Single);
        }
    }
}
