/*
 * Gathers bindings from modules, checks that the types they require are bound, and hands the
 * bindings to a subclass exactly once. LoadModule appends each module's single bindings to one
 * flat list and merges its multiple bindings per type. Bind then compares the required types of
 * all loaded modules against the From types of the single bindings and calls the abstract
 * TransformBindings. After a successful Bind, both LoadModule and Bind throw.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Framework.Common.Assertion;
using Framework.Common.DependencyInjection.Contract.RequiredTypes;

namespace Framework.Common.DependencyInjection.Contract
{
    public abstract class BinderBase : IBinder
    {
        private readonly List<IModule> _loadedModules = new List<IModule>();
        private readonly List<IBinding> _bindings = new List<IBinding>();
        /// <summary>
        /// Multiple bindings of all loaded modules, keyed by From type; each list keeps module load
        /// order, then declaration order.
        /// </summary>
        private readonly IDictionary<Type, IList<IBinding>> _multipleBindings = new Dictionary<Type, IList<IBinding>>();

        /// <summary>
        /// Set only after TransformBindings returns, so a Bind that throws leaves the binder open
        /// for more modules and a retry.
        /// </summary>
        private bool _bound;

        public abstract IDependencyResolver DependencyResolver { get; }

        public abstract void TransformBindings(IEnumerable<IBinding> singleBindings,
            IDictionary<Type, IList<IBinding>> multipleBindings);

        public IEnumerable<IModule> LoadedModules()
        {
            return _loadedModules;
        }

        public bool HasLoadedModule(IModule module)
        {
            Assert.NotNull("module", module);

            return _loadedModules.Contains(module);
        }

        public void LoadModule(IModule module)
        {
            Assert.NotNull("module", module);
            if (_bound)
            {
                throw new InvalidOperationException("Setup has already been completed for this binder. Loading modules is not possible anymore.");
            }

            // Single bindings from different modules are appended with no duplicate check on From.
            _bindings.AddRange(module.GetBindings());
            AddMultipleBindings(module.GetMultipleBindings());

            _loadedModules.Add(module);
        }

        private void AddMultipleBindings(IDictionary<Type, IList<IBinding>> dictionaryToAdd)
        {
            foreach (var bindingType in dictionaryToAdd)
            {
                // A known key gets the new bindings appended to its stored list. A new key stores
                // a copy of the module's list, so later merges never add to the module's own list.
                if (_multipleBindings.ContainsKey(bindingType.Key))
                {
                    var bindingList = _multipleBindings[bindingType.Key];

                    foreach (var binding in bindingType.Value)
                    {
                        bindingList.Add(binding);
                    }
                }
                else
                {
                    _multipleBindings[bindingType.Key] = new List<IBinding>(bindingType.Value);
                }
            }
        }

        public void Bind()
        {
            if (_bound)
            {
                throw new InvalidOperationException("Bind can't be executed twice.");
            }
            // Checked before required-type validation, so a binder without a resolver fails here
            // even if types are missing.
            if (DependencyResolver == null)
            {
                throw new InvalidOperationException("No implementation of IDependencyResolver was provided. Validation and initialization of modules is not possible.");
            }

            // Example: modules require IFoo and IBar, but only IFoo is a single binding. Missing
            // then yields IBar, and its line reads "IBar - " followed by its ErrorMessage, which
            // is null when none was given.
            var requiredTypesEnsurement = EnsureRequiredTypes();
            if (requiredTypesEnsurement.Missing.Any())
            {
                var missingTypeInfoMessage =
                    "The following types were not found in binding. Please ensure that their modules are loaded. List of missing types:";
                var missingTypes = string.Join(Environment.NewLine, requiredTypesEnsurement.Missing.Select(x => $"{x.Type} - {x.ErrorMessage}"));

                throw new MissingRequiredTypeException(string.Format("{0}{1}{2}", missingTypeInfoMessage, Environment.NewLine, missingTypes), requiredTypesEnsurement.Missing);
            }

            // Receives the binder's own live collections, not snapshots.
            TransformBindings(_bindings, _multipleBindings);

            _bound = true;
        }

        private RequiredTypesEnsurement EnsureRequiredTypes()
        {
            // Only single bindings count as bound, so a required type bound only through multiple
            // bindings is reported missing.
            var requiredTypes = _loadedModules.SelectMany(x => x.GetRequiredTypes());
            var boundTypes = _bindings.Select(x => x.From);

            return new RequiredTypesEnsurement(requiredTypes, boundTypes);
        }
    }
}
