// A small replacement for Zenject written for this project: the container, its bindings and the fluent
// binder that the installers chain (To, FromInstance, AsSingle, NonLazy, WhenInjectedInto).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace Zenject
{
    internal sealed class Binding
    {
        public Type[] Contracts;
        public Type Concrete;
        public object Instance;
        public bool HasInstance;
        public bool Single;
        public bool NonLazy;
        public Type[] InjectedInto;

        /// <summary>
        /// A binding is matched only by contract and injection target here, unlike Zenject, which
        /// also matches binding identifiers given with WithId and [Inject(Id = ...)].
        /// </summary>
        public bool Fits(Type contract, Type target) =>
            Contracts.Contains(contract) &&
            (InjectedInto == null || target != null && InjectedInto.Any(x => x.IsAssignableFrom(target)));
    }

    /// <summary>
    /// Returned by the Bind methods; every call sets one part of the binding and returns the binder.
    /// </summary>
    public sealed class Binder
    {
        private readonly Binding binding;

        internal Binder(Binding binding)
        {
            this.binding = binding;
        }

        public Binder To<TConcrete>() => To(typeof(TConcrete));

        public Binder To(Type concrete)
        {
            foreach (var contract in binding.Contracts.Where(x => !x.IsAssignableFrom(concrete)))
                throw new ZenjectException($"{concrete.Name} cannot be bound to {contract.Name}: it does not derive from it.");
            binding.Concrete = concrete;
            return this;
        }

        public Binder FromInstance(object instance)
        {
            if (instance != null)
                To(instance.GetType());
            binding.Instance = instance;
            binding.HasInstance = true;
            return this;
        }

        public Binder AsSingle()
        {
            binding.Single = true;
            return this;
        }

        public Binder NonLazy()
        {
            binding.NonLazy = true;
            return this;
        }

        public Binder WhenInjectedInto<T>() => WhenInjectedInto(typeof(T));

        public Binder WhenInjectedInto<T1, T2>() => WhenInjectedInto(typeof(T1), typeof(T2));

        public Binder WhenInjectedInto(params Type[] targets)
        {
            binding.InjectedInto = targets;
            return this;
        }
    }

    public class DiContainer
    {
        private readonly List<Binding> bindings = new List<Binding>();
        private readonly Dictionary<Type, object> singles = new Dictionary<Type, object>();
        private readonly List<Type> buildPath = new List<Type>();

        public Binder Bind<T>() => Bind(typeof(T));

        public Binder Bind<T1, T2>() => Bind(typeof(T1), typeof(T2));

        public Binder Bind<T1, T2, T3>() => Bind(typeof(T1), typeof(T2), typeof(T3));

        /// <summary>
        /// Binds the contracts; without To or FromInstance the first contract is the concrete type.
        /// </summary>
        public Binder Bind(params Type[] contracts)
        {
            if (contracts == null || contracts.Length == 0)
                throw new ZenjectException("Bind needs at least one contract type.");
            var binding = new Binding { Contracts = contracts.Distinct().ToArray(), Concrete = contracts[0] };
            bindings.Add(binding);
            return new Binder(binding);
        }

        public Binder BindInstance<T>(T instance) => Bind(typeof(T)).FromInstance(instance);

        /// <summary>
        /// Binds every interface of T and T itself to T.
        /// </summary>
        public Binder BindInterfacesAndSelfTo<T>() => Bind(typeof(T).GetInterfaces().Append(typeof(T)).ToArray()).To<T>();

        public T Resolve<T>() => (T)Resolve(typeof(T));

        public object Resolve(Type type) => Resolve(type, null, false, "a Resolve call");

        /// <summary>
        /// Fills the [Inject] fields, properties and methods of an existing object, base classes included.
        /// </summary>
        public void Inject(object target)
        {
            if (target == null)
                throw new ZenjectException("Cannot inject into null.");
            var type = target.GetType();
            var hierarchy = new List<Type>();
            for (var current = type; current != null && current != typeof(object); current = current.BaseType)
                hierarchy.Insert(0, current);
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            var methods = new List<MethodInfo>();
            foreach (var current in hierarchy)
            {
                foreach (var field in current.GetFields(flags).Where(IsInjected))
                    field.SetValue(target, Resolve(field.FieldType, type, IsOptional(field), $"field '{field.Name}' of {type.Name}"));
                foreach (var property in current.GetProperties(flags).Where(IsInjected))
                {
                    if (!property.CanWrite)
                        throw new ZenjectException($"[Inject] property '{property.Name}' of {type.Name} has no setter.");
                    property.SetValue(target, Resolve(property.PropertyType, type, IsOptional(property), $"property '{property.Name}' of {type.Name}"));
                }
                methods.AddRange(current.GetMethods(flags).Where(IsInjected));
            }
            foreach (var method in methods)
                Call(() => method.Invoke(target, ResolveParameters(method, type)));
        }

        /// <summary>
        /// Creates the instance of every NonLazy binding (conditions aside).
        /// </summary>
        internal void ResolveNonLazy()
        {
            foreach (var binding in bindings.Where(x => x.NonLazy).ToList())
                GetInstance(binding);
        }

        /// <summary>
        /// The distinct instances of every unconditioned binding of the contract, in binding order.
        /// </summary>
        internal List<T> ResolveDistinct<T>()
        {
            var result = new List<T>();
            foreach (var item in (IList)Resolve(typeof(List<T>)))
            {
                if (item != null && !result.Any(x => ReferenceEquals(x, item)))
                    result.Add((T)item);
            }
            return result;
        }

        private static bool IsInjected(MemberInfo member) =>
            member.IsDefined(typeof(InjectAttribute), false) || member.IsDefined(typeof(InjectOptionalAttribute), false);

        private static bool IsOptional(MemberInfo member) => member.IsDefined(typeof(InjectOptionalAttribute), false);

        private object Resolve(Type type, Type target, bool optional, string where)
        {
            if (type == typeof(DiContainer))
                return this;
            var found = bindings.Where(x => x.Fits(type, target)).ToList();
            if (found.Count == 1)
                return GetInstance(found[0]);
            if (found.Count > 1)
                throw new ZenjectException($"Found {found.Count} bindings for {type.Name} while resolving {where}; expected one.{PathText()}");
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var element = type.GetGenericArguments()[0];
                var list = (IList)Activator.CreateInstance(type);
                foreach (var binding in bindings.Where(x => x.Fits(element, target)).ToList())
                    list.Add(GetInstance(binding));
                return list;
            }
            if (optional)
                return type.IsValueType ? Activator.CreateInstance(type) : null;
            throw new ZenjectException($"Unable to resolve {type.Name} for {where}: no binding fits.{PathText()}");
        }

        private object GetInstance(Binding binding)
        {
            if (binding.HasInstance)
                return binding.Instance;
            if (!binding.Single)
                return Create(binding.Concrete);
            if (!singles.TryGetValue(binding.Concrete, out var instance))
            {
                instance = Create(binding.Concrete);
                singles[binding.Concrete] = instance;
            }
            return instance;
        }

        private object Create(Type concrete)
        {
            if (concrete.IsAbstract || concrete.IsInterface)
                throw new ZenjectException($"Cannot create {concrete.Name}: it is abstract or an interface; bind it with To<> or FromInstance.{PathText()}");
            if (typeof(UnityEngine.Object).IsAssignableFrom(concrete))
                throw new ZenjectException($"Cannot create {concrete.Name} with new: it is a Unity object; bind it with FromInstance.");
            if (buildPath.Contains(concrete))
                throw new ZenjectException($"Circular dependency: {string.Join(" -> ", buildPath.Select(x => x.Name))} -> {concrete.Name}.");
            buildPath.Add(concrete);
            try
            {
                var constructor = ChooseConstructor(concrete);
                object instance = null;
                var arguments = ResolveParameters(constructor, concrete);
                Call(() => instance = constructor.Invoke(arguments));
                Inject(instance);
                return instance;
            }
            finally
            {
                buildPath.RemoveAt(buildPath.Count - 1);
            }
        }

        private static ConstructorInfo ChooseConstructor(Type concrete)
        {
            var all = concrete.GetConstructors(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            var chosen = all.FirstOrDefault(x => x.IsDefined(typeof(InjectAttribute), false)) ??
                         all.Where(x => x.IsPublic).OrderByDescending(x => x.GetParameters().Length).FirstOrDefault();
            return chosen ?? throw new ZenjectException($"{concrete.Name} has no public constructor.");
        }

        private object[] ResolveParameters(MethodBase method, Type target)
        {
            return method.GetParameters()
                .Select(p => p.HasDefaultValue && !Has(p)
                    ? p.DefaultValue
                    : Resolve(p.ParameterType, target, p.IsDefined(typeof(InjectOptionalAttribute), false),
                        $"parameter '{p.Name}' of {target.Name}.{(method.IsConstructor ? "ctor" : method.Name)}"))
                .ToArray();

            bool Has(ParameterInfo p) => bindings.Any(x => x.Fits(p.ParameterType, target));
        }

        private static void Call(Action action)
        {
            try
            {
                action();
            }
            catch (TargetInvocationException exception) when (exception.InnerException != null)
            {
                ExceptionDispatchInfo.Capture(exception.InnerException).Throw();
            }
        }

        private string PathText() => buildPath.Count == 0 ? "" : $" Building: {string.Join(" -> ", buildPath.Select(x => x.Name))}.";
    }
}
