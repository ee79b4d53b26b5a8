// Stand-in for Zenject: the fluent binders (From…, To, As…, WithArguments, WhenInjectedInto,
// NonLazy, convention and factory binders)
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Zenject
{
    public class NonLazyBinder
    {
        internal readonly Binding Binding;
        internal NonLazyBinder(Binding binding) { Binding = binding; }

        /// <summary>
        /// The binding is resolved when its context starts, after all installers ran.
        /// </summary>
        public void NonLazy() => Binding.NonLazy = true;
    }

    public class CopyNonLazyBinder : NonLazyBinder
    {
        internal CopyNonLazyBinder(Binding binding) : base(binding) { }
    }

    public class ConditionCopyNonLazyBinder : CopyNonLazyBinder
    {
        internal ConditionCopyNonLazyBinder(Binding binding) : base(binding) { }

        /// <summary>
        /// The binding only serves objects of type T (or derived from it).
        /// </summary>
        public CopyNonLazyBinder WhenInjectedInto<T>()
        {
            Binding.Condition = context => context.ObjectType != null && typeof(T).IsAssignableFrom(context.ObjectType);
            return this;
        }
    }

    public class ArgConditionCopyNonLazyBinder : ConditionCopyNonLazyBinder
    {
        internal ArgConditionCopyNonLazyBinder(Binding binding) : base(binding) { }

        /// <summary>
        /// Values handed, matched by type and each used once, to constructor parameters and
        /// injected members.
        /// </summary>
        public ConditionCopyNonLazyBinder WithArguments(params object[] args)
        {
            Binding.Args = args;
            return this;
        }
    }

    public class ScopeArgConditionCopyNonLazyBinder : ArgConditionCopyNonLazyBinder
    {
        internal ScopeArgConditionCopyNonLazyBinder(Binding binding) : base(binding) { }

        /// <summary>
        /// One instance for the binding, shared by all its contracts.
        /// </summary>
        public ArgConditionCopyNonLazyBinder AsSingle()
        {
            Binding.Single = true;
            return this;
        }

        /// <summary>
        /// A new instance for every request (also the default when no scope is given).
        /// </summary>
        public ArgConditionCopyNonLazyBinder AsTransient()
        {
            Binding.Single = false;
            return this;
        }
    }

    public class IdScopeConditionCopyNonLazyBinder : ScopeArgConditionCopyNonLazyBinder
    {
        internal IdScopeConditionCopyNonLazyBinder(Binding binding) : base(binding) { }
    }

    public class FromBinder : ScopeArgConditionCopyNonLazyBinder
    {
        internal FromBinder(Binding binding) : base(binding) { }

        /// <summary>
        /// Constructed by the container (the default).
        /// </summary>
        public ScopeArgConditionCopyNonLazyBinder FromNew() => Use(From.New);

        public ScopeArgConditionCopyNonLazyBinder FromNewComponentOnNewGameObject() => Use(From.NewComponent);

        internal ScopeArgConditionCopyNonLazyBinder Use(From kind)
        {
            Binding.Kind = kind;
            return this;
        }
    }

    public class FromBinderNonGeneric : FromBinder
    {
        internal FromBinderNonGeneric(Binding binding) : base(binding) { }
    }

    public class FromBinderGeneric<TContract> : FromBinder
    {
        internal FromBinderGeneric(Binding binding) : base(binding) { }

        public ScopeArgConditionCopyNonLazyBinder FromInstance(TContract instance)
        {
            Binding.Instance = instance;
            return Use(From.Instance);
        }

        public ScopeArgConditionCopyNonLazyBinder FromMethod(Func<InjectContext, TContract> method)
        {
            Binding.Method = context => method(context);
            return Use(From.Method);
        }

        /// <summary>
        /// The first component of the type (passing the predicate) in the context's scene, looked
        /// up on each resolve unless AsSingle.
        /// </summary>
        public ScopeArgConditionCopyNonLazyBinder FromComponentInHierarchy(Func<TContract, bool> predicate = null, bool includeInactive = false)
        {
            Binding.Filter = predicate == null ? null : component => predicate((TContract)component);
            Binding.IncludeInactive = includeInactive;
            return Use(From.Hierarchy);
        }
    }

    public class ConcreteBinderGeneric<TContract> : FromBinderGeneric<TContract>
    {
        internal ConcreteBinderGeneric(Binding binding) : base(binding) { }

        public FromBinderGeneric<TConcrete> To<TConcrete>() where TConcrete : TContract
        {
            Binding.Concrete = typeof(TConcrete);
            return new FromBinderGeneric<TConcrete>(Binding);
        }
    }

    public class ConcreteIdBinderGeneric<TContract> : ConcreteBinderGeneric<TContract>
    {
        internal ConcreteIdBinderGeneric(Binding binding) : base(binding) { }
    }

    public class ConventionSelectTypesBinder
    {
        internal readonly ConventionFilterTypesBinder Filter = new ConventionFilterTypesBinder();

        public ConventionFilterTypesBinder AllTypes() => Filter;
    }

    public class ConventionFilterTypesBinder
    {
        readonly List<Func<Type, bool>> _filters = new List<Func<Type, bool>>();

        /// <summary>
        /// Every non-abstract class deriving from T (T itself excluded).
        /// </summary>
        public ConventionFilterTypesBinder DerivingFrom<T>()
        {
            _filters.Add(t => t != typeof(T) && typeof(T).IsAssignableFrom(t));
            return this;
        }

        internal IEnumerable<Type> Types() =>
            AppDomain.CurrentDomain.GetAssemblies().SelectMany(Loadable)
                .Where(t => t.IsClass && !t.IsAbstract && !t.ContainsGenericParameters && _filters.All(f => f(t)));

        static IEnumerable<Type> Loadable(Assembly assembly)
        {
            try { return assembly.GetTypes(); }
            catch (ReflectionTypeLoadException e) { return e.Types.Where(t => t != null); }
        }
    }

    public class FactoryFromBinder<TContract> : ConditionCopyNonLazyBinder
    {
        internal FactoryFromBinder(Binding binding) : base(binding) { }

        internal FactoryFromBinder<TConcrete> Value<TConcrete>()
        {
            Binding.FactoryValue = typeof(TConcrete);
            return new FactoryFromBinder<TConcrete>(Binding);
        }
    }

    public class FactoryToChoiceIdBinder<TContract> : FactoryFromBinder<TContract>
    {
        internal FactoryToChoiceIdBinder(Binding binding) : base(binding) { }
    }

    public class FactoryToChoiceIdBinder<TParam1, TContract> : FactoryFromBinder<TContract>
    {
        internal FactoryToChoiceIdBinder(Binding binding) : base(binding) { }

        public FactoryFromBinder<TConcrete> To<TConcrete>() where TConcrete : TContract => Value<TConcrete>();
    }

    public class FactoryToChoiceIdBinder<TParam1, TParam2, TContract> : FactoryFromBinder<TContract>
    {
        internal FactoryToChoiceIdBinder(Binding binding) : base(binding) { }
    }
}
