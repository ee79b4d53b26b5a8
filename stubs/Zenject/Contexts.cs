// Stand-in for Zenject: ProjectContext, SceneContext, ZenjectBinding, ZenAutoInjecter, installers
// and IInitializable
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Zenject
{
    public interface IInitializable
    {
        void Initialize();
    }

    public abstract class InstallerBase
    {
        public DiContainer Container { get; set; }
        public abstract void InstallBindings();
    }

    public abstract class Installer<TDerived> : InstallerBase where TDerived : Installer<TDerived>
    {
        public static void Install(DiContainer container) => container.Install<TDerived>();
    }

    public abstract class MonoInstaller : MonoBehaviour
    {
        public DiContainer Container { get; set; }
        public abstract void InstallBindings();
        public void Install<TInstaller>() where TInstaller : InstallerBase => Container.Install<TInstaller>();
    }

    public abstract class MonoInstaller<TDerived> : MonoInstaller { }

    public abstract class ScriptableObjectInstaller : ScriptableObject
    {
        public DiContainer Container { get; set; }
        public abstract void InstallBindings();
    }

    public abstract class ScriptableObjectInstaller<TDerived> : ScriptableObjectInstaller { }

    /// <summary>
    /// Scene content: binds each listed component by its own type in the scene's container, with
    /// Identifier (if not empty) as id.
    /// </summary>
    public class ZenjectBinding : MonoBehaviour
    {
        public Component[] Components = new Component[0];
        public string Identifier = "";
    }

    /// <summary>Prefab content: a prefab made with a plain Instantiate gets its GameObject injected
    /// when it wakes, from the container of its scene's SceneContext, else the ProjectContext's. An
    /// object already injected by a context is left as it is. Put it first on the prefab's root, so
    /// the other components are injected before their own Awake.</summary>
    public class ZenAutoInjecter : MonoBehaviour
    {
        bool _injected;

        [Inject]
        void Construct() => _injected = true;

        void Awake()
        {
            if (_injected) return;
            var scene = gameObject.scene;
            var context = scene.IsValid() ? scene.GetRootGameObjects().Select(r => r.GetComponent<SceneContext>()).FirstOrDefault(c => c != null && c.Container != null) : null;
            (context != null ? context.Container : ProjectContext.Instance?.Container)?.InjectGameObject(gameObject);
        }
    }

    /// <summary>Runs installers, injects its objects, resolves NonLazy bindings, calls
    /// IInitializable.Initialize; on destroy calls Dispose of the IDisposable bindings it made. A
    /// failing step is logged and the others go on.</summary>
    public abstract class Context : MonoBehaviour
    {
        public List<MonoInstaller> Installers = new List<MonoInstaller>();
        public List<ScriptableObjectInstaller> ScriptableObjectInstallers = new List<ScriptableObjectInstaller>();
        [NonSerialized] DiContainer _container;

        public DiContainer Container => _container;

        internal abstract void Adopt(GameObject created);

        protected void Run(DiContainer parent, List<MonoBehaviour> content)
        {
            var container = _container = new DiContainer(parent, this);
            var injected = new HashSet<object> { this };
            foreach (var installer in Installers.Where(i => i != null))
            {
                injected.Add(installer);
                Try(() => { installer.Container = container; container.Inject(installer); installer.InstallBindings(); });
            }
            foreach (var installer in ScriptableObjectInstallers.Where(i => i != null))
                Try(() => { installer.Container = container; container.Inject(installer); installer.InstallBindings(); });
            foreach (var binding in content.OfType<ZenjectBinding>())
                foreach (var component in binding.Components.Where(c => c != null))
                    container.Add(new Binding(container, new[] { component.GetType() }, component.GetType())
                        { Kind = From.Instance, Instance = component, Id = string.IsNullOrEmpty(binding.Identifier) ? null : binding.Identifier });
            foreach (var behaviour in content.Where(b => b != null && injected.Add(b)))
                Try(() => container.Inject(behaviour));
            var context = new InjectContext { Container = container };
            foreach (var binding in container.Bindings.Where(b => b.NonLazy).ToList())
                foreach (var contract in binding.Concrete == null ? binding.Contracts : binding.Contracts.Take(1))
                    Try(() => binding.Get(contract, context));
            var initializables = new List<IInitializable>();
            foreach (var binding in container.Bindings.Where(b => b.Matches(typeof(IInitializable), b.Id, context)).ToList())
                Try(() => initializables.Add((IInitializable)binding.Get(typeof(IInitializable), context)));
            foreach (var initializable in initializables.Distinct()) Try(initializable.Initialize);
        }

        protected void DisposeAll()
        {
            if (_container == null) return;
            var disposables = _container.Bindings.Where(b => b.Contracts.Contains(typeof(IDisposable)))
                .SelectMany(b => b.Kind == From.Instance ? new[] { b.Instance } : b.Singles.Values.ToArray()).OfType<IDisposable>().Distinct().Reverse();
            foreach (var disposable in disposables.ToList()) Try(disposable.Dispose);
        }

        static void Try(Action step)
        {
            try { step(); }
            catch (Exception e) { Debug.LogException(e); }
        }
    }

    /// <summary>
    /// The project-wide container. The host gives its prefab (Prefab: this and the installers, the
    /// lists filled); the first ask for Instance, which a waking SceneContext makes, instantiates
    /// it, so a scene without a SceneContext makes none. Objects it creates
    /// (FromNewComponentOnNewGameObject) are parented under it and survive scene loads.
    /// </summary>
    public class ProjectContext : Context
    {
        static ProjectContext _instance;

        /// <summary>
        /// The prefab Zenject loads from Resources/ProjectContext when the project context is first
        /// needed.
        /// </summary>
        public static GameObject Prefab { get; set; }

        public static ProjectContext Instance
        {
            get
            {
                if (_instance == null && Prefab != null) Instantiate(Prefab);
                return _instance != null ? _instance : null;
            }
        }

        void Awake()
        {
            if (_instance != null && _instance != this)
                throw new ZenjectException("A second ProjectContext was created while one is alive.");
            _instance = this;
            DontDestroyOnLoad(gameObject);
            Run(null, GetComponentsInChildren<MonoBehaviour>(true).ToList());
        }

        void OnDestroy()
        {
            DisposeAll();
            if (_instance == this) _instance = null;
        }

        internal override void Adopt(GameObject created) => created.transform.SetParent(transform, false);
    }

    /// <summary>A scene's container, child of the project container. Its Awake (which the engine
    /// runs before the other Awakes of the scene) runs the installers, then injects every
    /// MonoBehaviour of its scene (inactive ones too), then resolves NonLazy bindings and calls
    /// Initialize. Objects it creates go to its scene.</summary>
    public class SceneContext : Context
    {
        void Awake() => Run(ProjectContext.Instance?.Container,
            gameObject.scene.GetRootGameObjects().SelectMany(r => r.GetComponentsInChildren<MonoBehaviour>(true)).ToList());

        void OnDestroy() => DisposeAll();

        internal override void Adopt(GameObject created) => UnityEngine.SceneManagement.SceneManager.MoveGameObjectToScene(created, gameObject.scene);
    }
}

// Namespaces that project files import (GameObjectInjector.cs, Match3ResultTracker.cs) though they
// use no type from them.
namespace Zenject.ListenerExtensions { internal static class NamespaceMarker { } }
namespace Assets.Zenject.Source.Core { internal static class NamespaceMarker { } }
