// Stand-in for Zenject: the container (bindings, resolution, injection), InjectAttribute,
// InjectContext, TypeAnalyzer, ZenjectException
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace Zenject
{
    /// <summary>
    /// Imitates Zenject's container. Bind calls add bindings to the container in the order they are
    /// made. Resolve searches this container and then each parent in turn, and stops at the first
    /// level with a match; it throws unless that level has exactly one match. A List&lt;T&gt;
    /// request instead gathers the matches from every level. A value comes from a bound instance, a
    /// method, a new object or component, or a scene search. Single-scoped values are cached per
    /// concrete type and published before member injection, so cycles through fields resolve.
    /// TypeAnalyzer caches, for each type, the constructor, members and methods it injects. The
    /// stub's InjectAttribute carries only Id; Zenject's also has Optional, so here a member with
    /// no binding always throws.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property | AttributeTargets.Method |
                    AttributeTargets.Constructor | AttributeTargets.Parameter)]
    public class InjectAttribute : Attribute
    {
        /// <summary>
        /// Matched against the id a binding was given (bindings without id match only requests
        /// without id).
        /// </summary>
        public object Id { get; set; }
    }

    public class ZenjectException : Exception
    {
        public ZenjectException(string message) : base(message) { }
    }

    /// <summary>
    /// Handed to FromMethod methods and binding conditions.
    /// </summary>
    public class InjectContext
    {
        /// <summary>
        /// The container that holds the binding being resolved.
        /// </summary>
        public DiContainer Container { get; internal set; }
        /// <summary>
        /// The type being injected into; null for Resolve, NonLazy and Initialize.
        /// </summary>
        public Type ObjectType { get; internal set; }
    }

    /// <summary>
    /// What the container injects into a type: constructor, [Inject] fields/properties and methods
    /// (base class first, private too).
    /// </summary>
    public class InjectTypeInfo
    {
        public readonly Type Type;
        public readonly ConstructorInfo Constructor;
        public readonly List<(MemberInfo Member, Type Type, object Id)> Members = new List<(MemberInfo, Type, object)>();
        public readonly List<MethodInfo> Methods = new List<MethodInfo>();

        internal InjectTypeInfo(Type type)
        {
            Type = type;
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            var chain = new List<Type>();
            for (var t = type; t != null && t != typeof(object); t = t.BaseType) chain.Insert(0, t);
            foreach (var t in chain)
            {
                foreach (var f in t.GetFields(flags))
                    if (f.GetCustomAttribute<InjectAttribute>() is InjectAttribute a) Members.Add((f, f.FieldType, a.Id));
                foreach (var p in t.GetProperties(flags))
                    if (p.GetCustomAttribute<InjectAttribute>() is InjectAttribute a && p.GetSetMethod(true) != null) Members.Add((p, p.PropertyType, a.Id));
                foreach (var m in t.GetMethods(flags))
                    if (m.IsDefined(typeof(InjectAttribute)) && !m.ContainsGenericParameters &&
                        !Methods.Any(x => x.GetBaseDefinition() == m.GetBaseDefinition())) Methods.Add(m);
            }
            if (type.IsAbstract || type.IsInterface || type.ContainsGenericParameters) return;
            var ctors = type.GetConstructors(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            var publics = ctors.Where(c => c.IsPublic).ToArray();
            Constructor = ctors.FirstOrDefault(c => c.IsDefined(typeof(InjectAttribute)))
                          ?? (publics.Length > 0 ? publics : ctors).OrderBy(c => c.GetParameters().Length).FirstOrDefault();
        }
    }

    public static class TypeAnalyzer
    {
        static readonly Dictionary<Type, InjectTypeInfo> Infos = new Dictionary<Type, InjectTypeInfo>();

        public static InjectTypeInfo GetInfo(Type type)
        {
            lock (Infos)
            {
                if (!Infos.TryGetValue(type, out var info)) Infos[type] = info = new InjectTypeInfo(type);
                return info;
            }
        }
    }

    internal enum From { New, Instance, Method, NewComponent, Hierarchy }

    /// <summary>
    /// One Bind… statement: its contracts, how the value is made, scope, id, condition and
    /// arguments.
    /// </summary>
    internal class Binding
    {
        /// <summary>
        /// FromMethod singles being made right now; DiContainer.Inject publishes their instance
        /// early (cycles).
        /// </summary>
        internal static readonly List<(Binding Binding, Type Concrete)> MethodsRunning = new List<(Binding, Type)>();

        internal readonly DiContainer Owner;
        internal readonly List<Type> Contracts;
        // null: each contract is its own concrete type (convention binding)
        internal Type Concrete;
        internal From Kind;
        internal object Instance;
        internal Func<InjectContext, object> Method;
        internal Func<object, bool> Filter;
        internal bool IncludeInactive, Single, NonLazy;
        internal object Id;
        internal object[] Args = Array.Empty<object>();
        internal Func<InjectContext, bool> Condition;
        // factory bindings: the type the factory creates
        internal Type FactoryValue;
        internal readonly Dictionary<Type, object> Singles = new Dictionary<Type, object>();
        readonly HashSet<Type> _building = new HashSet<Type>();

        internal Binding(DiContainer owner, IEnumerable<Type> contracts, Type concrete)
        {
            Owner = owner;
            Contracts = contracts.Distinct().ToList();
            Concrete = concrete;
        }

        internal bool Matches(Type contract, object id, InjectContext context) =>
            Contracts.Contains(contract) && Equals(Id, id) && (Condition == null || Condition(context));

        internal object Get(Type contract, InjectContext context)
        {
            var concrete = Concrete ?? contract;
            if (Kind == From.Instance) return Instance;
            if (Single && Singles.TryGetValue(concrete, out var made)) return made;
            if (Single && !_building.Add(concrete))
                throw new ZenjectException($"Circular dependency: '{concrete}' was requested again while it was being made (binding for '{contract}').");
            if (Kind == From.Method) MethodsRunning.Add((this, concrete));
            try
            {
                var value = Kind switch
                {
                    From.Method => Method(context),
                    From.Hierarchy => Owner.FindInHierarchy(concrete, Filter, IncludeInactive),
                    From.NewComponent => Owner.NewComponent(concrete, Args, this),
                    _ => Owner.Instantiate(concrete, Args, this),
                };
                if (FactoryValue != null) ((IFactoryBinding)value).Bind(Owner, FactoryValue);
                if (Single) Singles[concrete] = value;
                return value;
            }
            catch
            {
                Singles.Remove(concrete);
                throw;
            }
            finally
            {
                if (Single) _building.Remove(concrete);
                if (Kind == From.Method) MethodsRunning.RemoveAll(x => x.Binding == this && x.Concrete == concrete);
            }
        }

        /// <summary>
        /// Called right after New/NewComponent made the object, before its members are injected, so
        /// cycles through fields work.
        /// </summary>
        internal void Made(Type concrete, object value)
        {
            if (Single) Singles[concrete] = value;
        }
    }

    internal interface IFactoryBinding
    {
        void Bind(DiContainer container, Type valueType);
    }

    public class DiContainer
    {
        [ThreadStatic] static int _depth;
        readonly List<Binding> _bindings = new List<Binding>();
        internal readonly DiContainer Parent;
        internal readonly Context Context;

        internal DiContainer(DiContainer parent, Context context)
        {
            Parent = parent;
            Context = context;
        }

        internal IReadOnlyList<Binding> Bindings => _bindings;

        internal Binding Add(Binding binding)
        {
            _bindings.Add(binding);
            return binding;
        }

        public ConcreteIdBinderGeneric<TContract> Bind<TContract>() =>
            new ConcreteIdBinderGeneric<TContract>(Add(new Binding(this, new[] { typeof(TContract) }, typeof(TContract))));

        /// <summary>
        /// Convention binding: every selected type is bound to itself.
        /// </summary>
        public FromBinderNonGeneric Bind(Action<ConventionSelectTypesBinder> generator)
        {
            var select = new ConventionSelectTypesBinder();
            generator(select);
            return new FromBinderNonGeneric(Add(new Binding(this, select.Filter.Types(), null)));
        }

        /// <summary>
        /// Binds T and every interface it implements; all of them share the binding's one instance.
        /// </summary>
        public FromBinderNonGeneric BindInterfacesAndSelfTo<T>() =>
            new FromBinderNonGeneric(Add(new Binding(this, new[] { typeof(T) }.Concat(typeof(T).GetInterfaces()), typeof(T))));

        public IdScopeConditionCopyNonLazyBinder BindInstance<TContract>(TContract instance) =>
            new IdScopeConditionCopyNonLazyBinder(Add(new Binding(this, new[] { typeof(TContract) }, typeof(TContract)) { Kind = From.Instance, Instance = instance }));

        /// <summary>
        /// A signal is one instance per container that declares it, made (and injected) when first
        /// asked for.
        /// </summary>
        public ConditionCopyNonLazyBinder DeclareSignal<TSignal>() =>
            new ConditionCopyNonLazyBinder(Add(new Binding(this, new[] { typeof(TSignal) }, typeof(TSignal)) { Single = true }));

        public FactoryToChoiceIdBinder<TContract> BindFactory<TContract, TFactory>() where TFactory : Factory<TContract> =>
            new FactoryToChoiceIdBinder<TContract>(AddFactory(typeof(TFactory), typeof(TContract)));

        public FactoryToChoiceIdBinder<TParam1, TContract> BindFactory<TParam1, TContract, TFactory>() where TFactory : Factory<TParam1, TContract> =>
            new FactoryToChoiceIdBinder<TParam1, TContract>(AddFactory(typeof(TFactory), typeof(TContract)));

        public FactoryToChoiceIdBinder<TParam1, TParam2, TContract> BindFactory<TParam1, TParam2, TContract, TFactory>() where TFactory : Factory<TParam1, TParam2, TContract> =>
            new FactoryToChoiceIdBinder<TParam1, TParam2, TContract>(AddFactory(typeof(TFactory), typeof(TContract)));

        Binding AddFactory(Type factory, Type value) => Add(new Binding(this, new[] { factory }, factory) { Single = true, FactoryValue = value });

        /// <summary>
        /// Makes the installer (injected), hands it this container and runs its InstallBindings.
        /// </summary>
        public void Install<TInstaller>() where TInstaller : InstallerBase
        {
            var installer = (TInstaller)Instantiate(typeof(TInstaller), Array.Empty<object>(), null);
            installer.Container = this;
            installer.InstallBindings();
        }

        public object Resolve(Type contractType) => Resolve(contractType, null, null);

        /// <summary>
        /// Injects the [Inject] fields, properties and methods of an existing object.
        /// </summary>
        public void Inject(object injectable)
        {
            foreach (var (binding, concrete) in Binding.MethodsRunning.ToArray())
                if (concrete.IsInstanceOfType(injectable) && !binding.Singles.ContainsKey(concrete)) binding.Made(concrete, injectable);
            InjectMembers(injectable, new List<object>());
        }

        /// <summary>
        /// Injects every MonoBehaviour on the object and its children, inactive ones too.
        /// </summary>
        public void InjectGameObject(GameObject gameObject)
        {
            foreach (var behaviour in gameObject.GetComponentsInChildren<MonoBehaviour>(true)) Inject(behaviour);
        }

        internal object Resolve(Type type, object id, Type objectType)
        {
            if (type == typeof(DiContainer) && id == null) return this;
            if (++_depth > 100)
            {
                _depth--;
                throw new ZenjectException($"Resolving '{type}' for '{objectType}' nested more than 100 levels deep: circular dependency.");
            }
            try
            {
                var context = new InjectContext { ObjectType = objectType };
                // Only List<T> is collected here; any other collection type is resolved as a
                // single binding of that exact type.
                if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
                {
                    var element = type.GetGenericArguments()[0];
                    var list = (IList)Activator.CreateInstance(type);
                    for (var c = this; c != null; c = c.Parent)
                        foreach (var binding in c._bindings.Where(b => b.Matches(element, id, context)).ToList())
                            list.Add(binding.Get(element, With(context, c)));
                    return list;
                }
                for (var c = this; c != null; c = c.Parent)
                {
                    var found = c._bindings.Where(b => b.Matches(type, id, context)).ToList();
                    if (found.Count > 1)
                        throw new ZenjectException($"Found {found.Count} bindings for '{type}'{IdText(id)}{IntoText(objectType)}; expected one.");
                    if (found.Count == 1) return found[0].Get(type, With(context, c));
                }
                throw new ZenjectException($"Unable to resolve '{type}'{IdText(id)}{IntoText(objectType)}: no binding for it in this container or its parents.");
            }
            finally
            {
                _depth--;
            }
        }

        static InjectContext With(InjectContext context, DiContainer container)
        {
            context.Container = container;
            return context;
        }

        static string IdText(object id) => id == null ? "" : $" with id '{id}'";
        static string IntoText(Type objectType) => objectType == null ? "" : $" while injecting into '{objectType}'";

        /// <summary>
        /// Resolves one value: a WithArguments value of a matching type first (each used once),
        /// else a binding.
        /// </summary>
        object Value(Type type, object id, Type objectType, List<object> args)
        {
            var index = id == null ? args.FindIndex(a => a != null && type.IsInstanceOfType(a)) : -1;
            if (index < 0) return Resolve(type, id, objectType);
            var value = args[index];
            args.RemoveAt(index);
            return value;
        }

        void InjectMembers(object target, List<object> args)
        {
            var type = target.GetType();
            var info = TypeAnalyzer.GetInfo(type);
            foreach (var (member, memberType, id) in info.Members)
            {
                var value = Value(memberType, id, type, args);
                if (member is FieldInfo field) field.SetValue(target, value);
                else ((PropertyInfo)member).SetValue(target, value);
            }
            foreach (var method in info.Methods)
                method.Invoke(target, BindingFlags.DoNotWrapExceptions, null, Parameters(method, type, args), null);
        }

        object[] Parameters(MethodBase method, Type type, List<object> args) =>
            method.GetParameters().Select(p => Value(p.ParameterType, p.GetCustomAttribute<InjectAttribute>()?.Id, type, args)).ToArray();

        /// <summary>
        /// FromNew: constructor injection (the [Inject] constructor, else the public one with
        /// fewest parameters), then members.
        /// </summary>
        internal object Instantiate(Type concrete, object[] args, Binding binding)
        {
            if (typeof(Component).IsAssignableFrom(concrete))
                throw new ZenjectException($"'{concrete}' is a component: bind it FromNewComponentOnNewGameObject, FromMethod or FromComponentInHierarchy, not FromNew.");
            var info = TypeAnalyzer.GetInfo(concrete);
            var rest = new List<object>(args);
            object value;
            if (info.Constructor != null)
                value = info.Constructor.Invoke(BindingFlags.DoNotWrapExceptions, null, Parameters(info.Constructor, concrete, rest), null);
            else if (concrete.IsValueType)
                value = Activator.CreateInstance(concrete);
            else
                throw new ZenjectException($"Cannot make '{concrete}': it is abstract, an interface or has no constructor.");
            binding?.Made(concrete, value);
            InjectMembers(value, rest);
            return value;
        }

        /// <summary>
        /// A new GameObject named after the type, created inactive, the component added and
        /// injected, then activated.
        /// </summary>
        internal object NewComponent(Type concrete, object[] args, Binding binding)
        {
            if (!typeof(Component).IsAssignableFrom(concrete) || concrete.IsAbstract)
                throw new ZenjectException($"FromNewComponentOnNewGameObject needs a concrete component type, '{concrete}' is not.");
            var gameObject = new GameObject(concrete.Name);
            gameObject.SetActive(false);
            Context?.Adopt(gameObject);
            var component = gameObject.AddComponent(concrete);
            binding?.Made(concrete, component);
            InjectMembers(component, new List<object>(args));
            gameObject.SetActive(true);
            return component;
        }

        /// <summary>
        /// FromComponentInHierarchy: the first matching component under the roots of the context's
        /// scene (else the active scene).
        /// </summary>
        internal object FindInHierarchy(Type concrete, Func<object, bool> filter, bool includeInactive)
        {
            var scene = Context != null ? Context.gameObject.scene : UnityEngine.SceneManagement.SceneManager.GetActiveScene();
            foreach (var root in scene.GetRootGameObjects())
                foreach (var component in root.GetComponentsInChildren<Component>(includeInactive))
                    if (concrete.IsInstanceOfType(component) && (filter == null || filter(component))) return component;
            throw new ZenjectException($"FromComponentInHierarchy found no '{concrete}' in scene '{scene.name}'" + (includeInactive ? "." : " (active objects only)."));
        }
    }
}
