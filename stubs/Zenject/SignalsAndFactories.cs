// Stand-in for Zenject: legacy signals as the project declares them (Signal<TDerived, TParam…>) and
// factories (Factory<…>)
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Zenject
{
    /// <summary>
    /// Listeners of a signal; Fire calls a snapshot, so Listen/Unlisten inside a handler is safe.
    /// </summary>
    public abstract class SignalBase<TDerived, TListener> where TDerived : SignalBase<TDerived, TListener> where TListener : Delegate
    {
        readonly List<TListener> _listeners = new List<TListener>();

        public void Listen(TListener listener) => _listeners.Add(listener);

        public void Unlisten(TListener listener) => _listeners.Remove(listener);

        protected TListener[] Listeners => _listeners.ToArray();

        public static TDerived operator +(SignalBase<TDerived, TListener> signal, TListener listener)
        {
            signal.Listen(listener);
            return (TDerived)signal;
        }

        public static TDerived operator -(SignalBase<TDerived, TListener> signal, TListener listener)
        {
            signal.Unlisten(listener);
            return (TDerived)signal;
        }
    }

    public class Signal<TDerived> : SignalBase<TDerived, Action> where TDerived : Signal<TDerived>
    {
        public void Fire()
        {
            foreach (var listener in Listeners) listener();
        }
    }

    public class Signal<TDerived, TParam1> : SignalBase<TDerived, Action<TParam1>> where TDerived : Signal<TDerived, TParam1>
    {
        public void Fire(TParam1 p1)
        {
            foreach (var listener in Listeners) listener(p1);
        }
    }

    public class Signal<TDerived, TParam1, TParam2> : SignalBase<TDerived, Action<TParam1, TParam2>> where TDerived : Signal<TDerived, TParam1, TParam2>
    {
        public void Fire(TParam1 p1, TParam2 p2)
        {
            foreach (var listener in Listeners) listener(p1, p2);
        }
    }

    /// <summary>A factory bound by BindFactory: makes its value type (or the To&lt;T&gt; type)
    /// through the container that bound it, the Create arguments matched by type to constructor
    /// parameters and injected members.</summary>
    public abstract class FactoryBase<TValue> : IFactoryBinding
    {
        DiContainer _container;
        Type _valueType;

        void IFactoryBinding.Bind(DiContainer container, Type valueType)
        {
            _container = container;
            _valueType = valueType;
        }

        protected TValue Make(params object[] args)
        {
            if (_container == null) throw new ZenjectException($"Factory '{GetType()}' was not made by a BindFactory binding.");
            return (TValue)(typeof(Component).IsAssignableFrom(_valueType)
                ? _container.NewComponent(_valueType, args, null)
                : _container.Instantiate(_valueType, args, null));
        }
    }

    public class Factory<TValue> : FactoryBase<TValue>
    {
    }

    public class Factory<TParam1, TValue> : FactoryBase<TValue>
    {
        public virtual TValue Create(TParam1 p1) => Make(p1);
    }

    public class Factory<TParam1, TParam2, TValue> : FactoryBase<TValue>
    {
    }
}
