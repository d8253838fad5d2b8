// Stand-in for UniRx: the members src/Ads calls (MessageBroker, ReactiveCollection, Observable's
// factories and operators, Subscribe, AddTo, ObservableWWW). Own code written from those callers;
// the operators System.Reactive already has are handed on to it, with time on the frame loop.
// No public signature shows a System.Reactive type: the game does not see that assembly.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Reactive.Disposables;
using System.Reactive.Subjects;
using System.Threading;
using System.Threading.Tasks;
using Host = UnityEngine.Host;
using Rx = System.Reactive.Linq.Observable;

namespace UniRx
{
    public struct Unit
    {
    }

    public static class Observable
    {
        public static IObservable<long> Timer(TimeSpan dueTime)
        {
            return Rx.Timer(dueTime, FrameScheduler.Instance);
        }

        /// <summary>The frame count from 0, once per frame, starting with the next frame.</summary>
        public static IObservable<long> EveryUpdate()
        {
            return Rx.Create<long>(observer =>
            {
                long count = 0;
                return FrameLoop.Poll(() => observer.OnNext(count++));
            });
        }

        /// <summary>The current value at once, then each change seen by polling once per frame.</summary>
        public static IObservable<TProperty> ObserveEveryValueChanged<TSource, TProperty>(this TSource source, Func<TSource, TProperty> selector)
            where TSource : class
        {
            return Rx.Create<TProperty>(observer =>
            {
                TProperty last = selector(source);
                observer.OnNext(last);
                return FrameLoop.Poll(() =>
                {
                    if (source is UnityEngine.Object o && o == null)
                    {
                        observer.OnCompleted();
                        return;
                    }
                    TProperty value = selector(source);
                    if (!EqualityComparer<TProperty>.Default.Equals(value, last))
                    {
                        last = value;
                        observer.OnNext(value);
                    }
                });
            });
        }

        /// <summary>Each notification is delivered in the next frame's work, in order.</summary>
        public static IObservable<T> ObserveOnMainThread<T>(this IObservable<T> source)
        {
            return Rx.ObserveOn(source, FrameScheduler.Instance);
        }

        /// <summary>The first value passes; later ones are dropped until dueTime of game time has passed.</summary>
        public static IObservable<T> ThrottleFirst<T>(this IObservable<T> source, TimeSpan dueTime)
        {
            return Rx.Defer(() =>
            {
                double open = double.NegativeInfinity;
                return Rx.Where(source, _ =>
                {
                    if (!FrameLoop.IsDue(open))
                    {
                        return false;
                    }
                    open = FrameLoop.Now + dueTime.TotalSeconds;
                    return true;
                });
            });
        }

        /// <summary>Drops the values that come within duration of game time from subscribing.</summary>
        public static IObservable<T> Skip<T>(this IObservable<T> source, TimeSpan duration)
        {
            return Rx.Skip(source, duration, FrameScheduler.Instance);
        }

        public static IObservable<T> Skip<T>(this IObservable<T> source, int count)
        {
            return Rx.Skip(source, count);
        }

        public static IObservable<T> Take<T>(this IObservable<T> source, int count)
        {
            return Rx.Take(source, count);
        }

        public static IObservable<T> Where<T>(this IObservable<T> source, Func<T, bool> predicate)
        {
            return Rx.Where(source, predicate);
        }

        public static IObservable<TResult> Select<T, TResult>(this IObservable<T> source, Func<T, TResult> selector)
        {
            return Rx.Select(source, selector);
        }

        public static IObservable<T> Do<T>(this IObservable<T> source, Action<T> onNext)
        {
            return Rx.Do(source, onNext);
        }

        public static IObservable<T> DoOnError<T>(this IObservable<T> source, Action<Exception> onError)
        {
            return Rx.Do(source, _ => { }, onError);
        }

        /// <summary>A TimeoutException when no value comes within dueTime of game time.</summary>
        public static IObservable<T> Timeout<T>(this IObservable<T> source, TimeSpan dueTime)
        {
            return Rx.Timeout(source, dueTime, FrameScheduler.Instance);
        }

        public static IObservable<Unit> AsUnitObservable<T>(this IObservable<T> source)
        {
            return Rx.Select(source, _ => default(Unit));
        }

        /// <summary>An error that reaches this subscriber is thrown, as UniRx does.</summary>
        public static IDisposable Subscribe<T>(this IObservable<T> source)
        {
            return System.ObservableExtensions.Subscribe(source);
        }

        /// <summary>An error that reaches this subscriber is thrown, as UniRx does.</summary>
        public static IDisposable Subscribe<T>(this IObservable<T> source, Action<T> onNext)
        {
            return System.ObservableExtensions.Subscribe(source, onNext);
        }
    }

    public static class DisposableExtensions
    {
        /// <summary>Disposes when the component's GameObject is destroyed; at once if it already is.</summary>
        public static IDisposable AddTo(this IDisposable disposable, UnityEngine.Component component)
        {
            if (component == null)
            {
                disposable.Dispose();
                return disposable;
            }
            component.gameObject.Destroyed += () => Host.Guard(disposable.Dispose);
            return disposable;
        }
    }

    /// <summary>In-process publish and subscribe, keyed by the message type.</summary>
    public class MessageBroker
    {
        public static readonly MessageBroker Default = new MessageBroker();

        readonly Dictionary<Type, object> subjects = new Dictionary<Type, object>();

        static MessageBroker()
        {
            Host.Resetting += () => Default.subjects.Clear();
        }

        public void Publish<T>(T message)
        {
            if (subjects.TryGetValue(typeof(T), out object subject))
            {
                ((Subject<T>)subject).OnNext(message);
            }
        }

        public IObservable<T> Receive<T>()
        {
            if (!subjects.TryGetValue(typeof(T), out object subject))
            {
                subject = new Subject<T>();
                subjects[typeof(T)] = subject;
            }
            return Rx.AsObservable((Subject<T>)subject);
        }
    }

    public class ReactiveCollection<T>
    {
        readonly List<T> items = new List<T>();
        Subject<int> countChanged;

        public int Count => items.Count;

        public void Add(T item)
        {
            items.Add(item);
            countChanged?.OnNext(items.Count);
        }

        public bool Remove(T item)
        {
            if (!items.Remove(item))
            {
                return false;
            }
            countChanged?.OnNext(items.Count);
            return true;
        }

        public bool Contains(T item)
        {
            return items.Contains(item);
        }

        /// <summary>The count after each add or remove (not the current count on subscribe).</summary>
        public IObservable<int> ObserveCountChanged()
        {
            countChanged ??= new Subject<int>();
            return Rx.AsObservable(countChanged);
        }
    }

    public static class ObservableWWW
    {
        static HttpClient client;

        /// <summary>
        /// A real GET; the text (or the error) is delivered on the frame loop once the request ends.
        /// </summary>
        public static IObservable<string> Get(string url)
        {
            return Rx.Create<string>(observer =>
            {
                client ??= new HttpClient();
                var cancel = new CancellationTokenSource();
                Task<string> request = client.GetStringAsync(url, cancel.Token);
                // The request finishes on a pool thread; polling its task keeps delivery on the frame loop.
                IDisposable poll = null;
                poll = FrameLoop.Poll(() =>
                {
                    if (!request.IsCompleted)
                    {
                        return;
                    }
                    poll.Dispose();
                    if (request.IsCompletedSuccessfully)
                    {
                        observer.OnNext(request.Result);
                        observer.OnCompleted();
                    }
                    else
                    {
                        observer.OnError(request.Exception?.GetBaseException() ?? new OperationCanceledException());
                    }
                });
                return Disposable.Create(() =>
                {
                    poll.Dispose();
                    cancel.Cancel();
                });
            });
        }
    }
}
