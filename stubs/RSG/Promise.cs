// Stand-in for RSG C#-Promise: a synchronous promise (resolve, reject, Then, Catch, Done, All)
using System;
using System.Collections.Generic;
using System.Linq;

namespace RSG
{
    public enum PromiseState { Pending, Rejected, Resolved }

    /// <summary>
    /// Far smaller than the library's interface: there is no Then taking a rejection handler and no
    /// Finally.
    /// </summary>
    public interface IPromise
    {
        IPromise Then(Action onResolved);
        IPromise Then(Func<IPromise> onResolved);
        IPromise Catch(Action<Exception> onRejected);
        void Done(Action onResolved);
    }

    /// <summary>
    /// Handlers run synchronously when the promise settles, or at once if it already has.
    /// </summary>
    public class Promise : IPromise
    {
        /// <summary>
        /// There is no constructor taking a resolver callback, as the library has; settle the
        /// promise by calling Resolve or Reject.
        /// </summary>
        private readonly List<Action> _resolveHandlers = new List<Action>();
        private readonly List<Action<Exception>> _rejectHandlers = new List<Action<Exception>>();
        private Exception _rejection;

        public PromiseState CurState { get; private set; }

        public void Resolve()
        {
            // The library throws its own PromiseStateException here and in Reject; this stub
            // throws InvalidOperationException.
            if (CurState != PromiseState.Pending)
                throw new InvalidOperationException("Attempt to resolve a promise that is already " + CurState);
            CurState = PromiseState.Resolved;
            var handlers = _resolveHandlers.ToArray();
            ClearHandlers();
            foreach (var h in handlers) h();
        }

        public void Reject(Exception ex)
        {
            if (CurState != PromiseState.Pending)
                throw new InvalidOperationException("Attempt to reject a promise that is already " + CurState);
            _rejection = ex ?? new ArgumentNullException(nameof(ex));
            CurState = PromiseState.Rejected;
            var handlers = _rejectHandlers.ToArray();
            ClearHandlers();
            foreach (var h in handlers) h(_rejection);
        }

        private void ClearHandlers() { _resolveHandlers.Clear(); _rejectHandlers.Clear(); }

        private void OnSettled(Action onResolved, Action<Exception> onRejected)
        {
            if (CurState == PromiseState.Resolved) onResolved();
            else if (CurState == PromiseState.Rejected) onRejected(_rejection);
            else { _resolveHandlers.Add(onResolved); _rejectHandlers.Add(onRejected); }
        }

        public IPromise Then(Action onResolved)
        {
            var result = new Promise();
            OnSettled(() =>
            {
                try { onResolved?.Invoke(); }
                catch (Exception ex) { result.Reject(ex); return; }
                result.Resolve();
            }, result.Reject);
            return result;
        }

        public IPromise Then(Func<IPromise> onResolved)
        {
            var result = new Promise();
            OnSettled(() =>
            {
                IPromise next;
                try { next = onResolved(); }
                catch (Exception ex) { result.Reject(ex); return; }
                if (next == null) { result.Reject(new InvalidOperationException("Then handler returned no promise")); return; }
                next.Then(result.Resolve).Catch(result.Reject);
            }, result.Reject);
            return result;
        }

        public IPromise Catch(Action<Exception> onRejected)
        {
            var result = new Promise();
            OnSettled(result.Resolve, ex =>
            {
                try { onRejected?.Invoke(ex); }
                catch (Exception inner) { result.Reject(inner); return; }
                result.Resolve();
            });
            return result;
        }

        /// <summary>
        /// Ends a chain: a rejection nobody caught is logged as an unhandled exception.
        /// </summary>
        public void Done(Action onResolved)
        {
            // The library raises its static UnhandledException event here instead of writing to
            // Unity's log.
            Then(onResolved).Catch(ex => UnityEngine.Debug.LogException(ex));
        }

        public static IPromise Resolved()
        {
            var p = new Promise();
            p.Resolve();
            return p;
        }

        public static IPromise Rejected(Exception ex)
        {
            var p = new Promise();
            p.Reject(ex);
            return p;
        }

        /// <summary>
        /// Resolves when every promise has resolved (at once for none); rejects with the first
        /// rejection.
        /// </summary>
        public static IPromise All(IEnumerable<IPromise> promises)
        {
            // Only this IEnumerable overload exists; the library also has one taking a params
            // array.
            var list = promises.ToList();
            var result = new Promise();
            if (list.Count == 0) { result.Resolve(); return result; }
            int remaining = list.Count;
            foreach (var p in list)
            {
                p.Then(() => { if (--remaining == 0 && result.CurState == PromiseState.Pending) result.Resolve(); })
                 .Catch(ex => { if (result.CurState == PromiseState.Pending) result.Reject(ex); });
            }
            return result;
        }
    }
}
