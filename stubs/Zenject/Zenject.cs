// Stand-in for Zenject: a small container with Bind/To/FromInstance/AsSingle/FromComponentsInHierarchy/
// WithId, [Inject] constructors, methods (any visibility), fields and parameters with Id, MonoInstaller,
// and a SceneContext that runs its installers and injects its scene's MonoBehaviours before their Awake.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace Zenject
{
    [AttributeUsage(AttributeTargets.Constructor | AttributeTargets.Method | AttributeTargets.Field | AttributeTargets.Property | AttributeTargets.Parameter)]
    public class InjectAttribute : Attribute
    {
        public object Id { get; set; }
        public bool Optional { get; set; }
    }

    public class Binder<TContract>
    {
        internal readonly DiContainer.Binding binding;
        internal Binder(DiContainer.Binding binding) { this.binding = binding; }
        public Binder<TContract> WithId(object id) { binding.id = id; return this; }
        public Binder<TContract> To<TConcrete>() where TConcrete : TContract { binding.concrete = typeof(TConcrete); return this; }
        public Binder<TContract> FromInstance(TContract instance) { binding.instance = instance; binding.hasInstance = true; return this; }
        public Binder<TContract> FromComponentsInHierarchy() { binding.fromHierarchy = true; return this; }
        public Binder<TContract> AsSingle() { binding.single = true; return this; }
    }

    public class DiContainer
    {
        internal class Binding
        {
            public Type contract, concrete;
            public object id, instance;
            public bool hasInstance, single, fromHierarchy;
        }

        private readonly List<Binding> _bindings = new List<Binding>();
        private readonly IList<GameObject> _hierarchy;
        private const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        public DiContainer(IList<GameObject> hierarchy = null) { _hierarchy = hierarchy ?? new List<GameObject>(); }

        public Binder<T> Bind<T>()
        {
            var b = new Binding { contract = typeof(T) };
            _bindings.Add(b);
            return new Binder<T>(b);
        }

        public T Resolve<T>() => (T)Resolve(typeof(T), null);

        public object Resolve(Type type, object id, bool optional = false)
        {
            if (type == typeof(DiContainer)) return this;
            // The first binding whose contract and Id match is used, whereas Zenject throws when
            // more than one binding matches a single resolve.
            var b = _bindings.FirstOrDefault(x => x.contract == type && Equals(x.id, id));
            if (b == null)
            {
                if (optional) return null;
                throw new InvalidOperationException($"Unable to resolve '{type.Name}'{(id != null ? $" with ID '{id}'" : "")}.");
            }
            if (b.hasInstance) return b.instance;
            object result;
            if (b.fromHierarchy)
                result = _hierarchy.Where(g => !g.destroyed).Select(g => g.GetComponent(b.concrete ?? type)).FirstOrDefault(c => c != null);
            else
                result = Instantiate(b.concrete ?? type);
            if (b.single) { b.instance = result; b.hasInstance = true; }
            return result;
        }

        public object Instantiate(Type type)
        {
            var ctors = type.GetConstructors(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            var ctor = ctors.FirstOrDefault(c => c.GetCustomAttribute<InjectAttribute>() != null)
                       ?? ctors.Where(c => c.IsPublic).OrderByDescending(c => c.GetParameters().Length).First();
            var obj = ctor.Invoke(Arguments(ctor));
            Inject(obj);
            return obj;
        }

        private object[] Arguments(MethodBase m) => m.GetParameters().Select(p =>
        {
            var a = p.GetCustomAttribute<InjectAttribute>();
            return Resolve(p.ParameterType, a?.Id, a?.Optional ?? false);
        }).ToArray();

        /// <summary>Fills [Inject] fields and properties and calls [Inject] methods, base classes first.</summary>
        public void Inject(object obj)
        {
            var types = new List<Type>();
            for (var t = obj.GetType(); t != null && t != typeof(object); t = t.BaseType) types.Insert(0, t);
            foreach (var t in types)
            {
                foreach (var f in t.GetFields(Members))
                    if (f.GetCustomAttribute<InjectAttribute>() is InjectAttribute fa) f.SetValue(obj, Resolve(f.FieldType, fa.Id, fa.Optional));
                foreach (var p in t.GetProperties(Members))
                    if (p.GetCustomAttribute<InjectAttribute>() is InjectAttribute pa) p.SetValue(obj, Resolve(p.PropertyType, pa.Id, pa.Optional));
                foreach (var m in t.GetMethods(Members))
                    if (m.GetCustomAttribute<InjectAttribute>() != null)
                    {
                        try { m.Invoke(obj, Arguments(m)); }
                        catch (TargetInvocationException e) { throw e.InnerException; }
                    }
            }
        }
    }

    public abstract class MonoInstaller : MonoBehaviour
    {
        public DiContainer Container { get; internal set; }
        public virtual void InstallBindings() { }
    }

    public class SceneContext : MonoBehaviour
    {
        public List<MonoInstaller> Installers = new List<MonoInstaller>();
        public DiContainer Container { get; private set; }

        /// <summary>Called by the engine stand-in when its scene has been built, before any Awake.</summary>
        internal void Run(List<GameObject> sceneObjects)
        {
            Container = new DiContainer(sceneObjects);
            foreach (var installer in Installers)
            {
                installer.Container = Container;
                installer.InstallBindings();
            }
            foreach (var go in sceneObjects)
                foreach (var mb in go.GetComponents<MonoBehaviour>())
                {
                    // A failed injection is only logged and the next MonoBehaviour is still
                    // injected, whereas Zenject throws when a dependency cannot be resolved.
                    try { Container.Inject(mb); }
                    catch (Exception e) { Debug.LogException(e); }
                }
        }
    }
}
