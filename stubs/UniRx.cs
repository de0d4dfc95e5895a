// Thin stand-in for UniRx over System.Reactive: timers run on a virtual clock (a
// HistoricalScheduler) that follows the engine's scaled time, advanced by Time.deltaTime on
// Engine.Updated; EveryUpdate ticks once a frame after that. Engine.Resetting drops every pending
// timer and subscription (a new clock and frame source).
using System;
using System.Collections.Generic;
using System.Reactive.Concurrency;
using System.Reactive.Subjects;
using UnityEngine;
using Rx = System.Reactive.Linq.Observable;

namespace UniRx
{
    public static class Observable
    {
        static HistoricalScheduler clock = new HistoricalScheduler();
        static Subject<long> frames = new Subject<long>();
        static long frameCount;

        static Observable()
        {
            Engine.Updated += () =>
            {
                clock.AdvanceBy(TimeSpan.FromSeconds(Time.deltaTime));
                frames.OnNext(frameCount++);
            };
            Engine.Resetting += () => { clock = new HistoricalScheduler(); frames = new Subject<long>(); frameCount = 0; };
        }

        public static IObservable<long> Timer(TimeSpan dueTime) => Rx.Timer(dueTime, clock);
        public static IObservable<long> Interval(TimeSpan period) => Rx.Interval(period, clock);
        public static IObservable<long> EveryUpdate() => frames;

        public static IObservable<T> Where<T>(this IObservable<T> source, Func<T, bool> predicate) => Rx.Where(source, predicate);
        public static IObservable<T> TakeUntilDisable<T>(this IObservable<T> source, Component target)
        {
            ObservableTrigger trigger = ObservableTrigger.Of(target);
            return Rx.TakeUntil(source, Rx.FromEvent(h => trigger.Disabled += h, h => trigger.Disabled -= h));
        }
        public static IObservable<IList<T>> Buffer<T>(this IObservable<T> source, TimeSpan timeSpan) => Rx.Buffer(source, timeSpan, clock);
        // As in Unity, an exception in a handler is logged and play goes on; an error in the chain
        // (a throwing Where) ends that subscription.
        public static IDisposable Subscribe<T>(this IObservable<T> source, Action<T> onNext) =>
            System.ObservableExtensions.Subscribe(source, x => { try { onNext(x); } catch (Exception e) { Debug.LogException(e); } }, Debug.LogException);
    }

    public static class DisposableExtensions
    {
        public static IDisposable AddTo(this IDisposable disposable, Component target)
        {
            ObservableTrigger.Of(target).Destroyed += disposable.Dispose;
            return disposable;
        }
    }

    class ObservableTrigger : MonoBehaviour
    {
        internal event Action Disabled, Destroyed;
        void OnDisable() => Disabled?.Invoke();
        void OnDestroy() => Destroyed?.Invoke();
        internal static ObservableTrigger Of(Component target) =>
            target.GetComponent<ObservableTrigger>() ?? target.gameObject.AddComponent<ObservableTrigger>();
    }
}
