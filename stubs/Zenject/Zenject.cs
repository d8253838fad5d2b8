// Stand-in for Zenject: [Inject], IInitializable, MonoInstaller and the DiContainer binding calls
// the game's installer makes. Own code written from those callers. As with Zenject's project
// context, one container serves the whole run: the first scene batch holding an installer makes it.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine;

namespace Zenject
{
    /// <summary>
    /// This [Inject] marks fields only; Zenject's own attribute also marks properties, methods and
    /// constructor parameters.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class InjectAttribute : Attribute
    {
    }

    public interface IInitializable
    {
        void Initialize();
    }

    public class MonoInstaller : MonoBehaviour
    {
        internal DiContainer container;

        protected DiContainer Container => container;

        public virtual void InstallBindings()
        {
        }
    }

    public class DiContainer
    {
        readonly List<Binding> bindings = new List<Binding>();

        /// <summary>
        /// The constructor is internal here, so only ProjectContext makes a container; Zenject's
        /// DiContainer can be made with new by any code.
        /// </summary>
        internal DiContainer()
        {
        }

        public NonLazyBinder BindInstance<T>(T instance)
        {
            var binding = new Binding(typeof(T), new[] { typeof(T) }) { single = true, made = true, instance = instance };
            bindings.Add(binding);
            return new NonLazyBinder(binding);
        }

        public ScopeBinder Bind<T>()
        {
            return Add(typeof(T), new[] { typeof(T) });
        }

        public ScopeBinder BindInterfacesAndSelfTo<T>()
        {
            return Add(typeof(T), new[] { typeof(T) }.Concat(typeof(T).GetInterfaces()).ToArray());
        }

        ScopeBinder Add(Type concrete, Type[] contracts)
        {
            var binding = new Binding(concrete, contracts);
            bindings.Add(binding);
            return new ScopeBinder(binding);
        }

        /// <summary>Makes the NonLazy bindings in binding order.</summary>
        internal void MakeNonLazy()
        {
            foreach (Binding binding in bindings.Where(b => b.nonLazy).ToList())
            {
                Host.Guard(() => Get(binding));
            }
        }

        /// <summary>Initialize on each singleton bound as IInitializable, in binding order.</summary>
        internal void InitializeAll()
        {
            foreach (Binding binding in bindings.Where(b => b.single && b.contracts.Contains(typeof(IInitializable))).ToList())
            {
                Host.Guard(() => ((IInitializable)Get(binding)).Initialize());
            }
        }

        internal object Resolve(Type contract)
        {
            // With several bindings for one contract this stub takes the first, where Zenject
            // throws for multiple matches. An unbound contract throws InvalidOperationException
            // here, not Zenject's ZenjectException.
            Binding binding = bindings.FirstOrDefault(b => b.contracts.Contains(contract));
            if (binding == null)
            {
                throw new InvalidOperationException("Zenject: unable to resolve " + contract.FullName + ": it is not bound.");
            }
            return Get(binding);
        }

        /// <summary>Fills the [Inject] fields, private ones too, of the object's type and its bases.</summary>
        internal void Inject(object target)
        {
            const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (Type t = target.GetType(); t != null; t = t.BaseType)
            {
                foreach (FieldInfo field in t.GetFields(Flags).Where(f => f.IsDefined(typeof(InjectAttribute), true)))
                {
                    Host.Guard(() => field.SetValue(target, Resolve(field.FieldType)));
                }
            }
        }

        object Get(Binding binding)
        {
            if (binding.made)
            {
                return binding.instance;
            }
            if (binding.making)
            {
                throw new InvalidOperationException("Zenject: circular dependency on " + binding.concrete.FullName + ".");
            }
            binding.making = true;
            object made;
            try
            {
                made = Make(binding.concrete);
            }
            finally
            {
                binding.making = false;
            }
            if (binding.single)
            {
                binding.instance = made;
                binding.made = true;
            }
            return made;
        }

        object Make(Type type)
        {
            ConstructorInfo ctor = type.GetConstructors().OrderByDescending(c => c.GetParameters().Length).FirstOrDefault();
            if (ctor == null)
            {
                throw new InvalidOperationException("Zenject: " + type.FullName + " has no public constructor.");
            }
            object[] args = ctor.GetParameters().Select(p => Resolve(p.ParameterType)).ToArray();
            // A constructor's exception comes wrapped; Host.Guard unwraps it when it logs.
            object made = ctor.Invoke(args);
            Inject(made);
            return made;
        }

        internal sealed class Binding
        {
            internal readonly Type concrete;
            internal readonly Type[] contracts;
            internal bool single, nonLazy, made, making;
            internal object instance;

            internal Binding(Type concrete, Type[] contracts)
            {
                this.concrete = concrete;
                this.contracts = contracts;
            }
        }
    }

    public class ScopeBinder
    {
        readonly DiContainer.Binding binding;

        internal ScopeBinder(DiContainer.Binding binding)
        {
            this.binding = binding;
        }

        public NonLazyBinder AsSingle()
        {
            binding.single = true;
            return new NonLazyBinder(binding);
        }
    }

    public class NonLazyBinder
    {
        readonly DiContainer.Binding binding;

        internal NonLazyBinder(DiContainer.Binding binding)
        {
            this.binding = binding;
        }

        public void NonLazy()
        {
            binding.nonLazy = true;
        }
    }

    internal static class ProjectContext
    {
        static DiContainer container;

        // Registers before the first scene loads; the engine stand-in leaves this hook to Zenject.
#pragma warning disable CA2255
        [ModuleInitializer]
#pragma warning restore CA2255
        internal static void Register()
        {
            Host.Awakening += OnAwakening;
            Host.Resetting += () => container = null;
        }

        /// <summary>Before the batch's Awakes: the first batch with an installer installs; every batch is injected.</summary>
        static void OnAwakening(List<Behaviour> waking)
        {
            if (container == null)
            {
                List<MonoInstaller> installers = waking.OfType<MonoInstaller>().ToList();
                if (installers.Count == 0)
                {
                    return;
                }
                container = new DiContainer();
                foreach (MonoInstaller installer in installers)
                {
                    installer.container = container;
                    Host.Guard(installer.InstallBindings);
                }
                container.MakeNonLazy();
                InjectAll(waking);
                container.InitializeAll();
                return;
            }
            InjectAll(waking);
        }

        static void InjectAll(List<Behaviour> waking)
        {
            foreach (Behaviour behaviour in waking)
            {
                container.Inject(behaviour);
            }
        }
    }
}
