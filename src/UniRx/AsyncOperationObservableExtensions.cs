/*
 * Turns a Unity AsyncOperation into an observable of its progress, reported each frame by a
 * coroutine.
 */
using System;
using System.Collections;
using System.Threading;
using UnityEngine;

namespace UniRx
{
    public static class AsyncOperationObservableExtensions
    {
        public static IObservable<float> ToObservable(this AsyncOperation asyncOperation)
        {
            if (asyncOperation == null)
            {
                // The null check runs when ToObservable is called, before anything subscribes.
                throw new ArgumentNullException("asyncOperation");
            }
            // Each subscription starts its own coroutine, polling the same operation.
            return Observable.FromCoroutine<float>((observer, cancellationToken) => RunAsyncOperation(asyncOperation, observer, cancellationToken));
        }

        private static IEnumerator RunAsyncOperation(AsyncOperation asyncOperation, IObserver<float> observer, CancellationToken cancellationToken)
        {
            while (asyncOperation.isDone == false && !cancellationToken.IsCancellationRequested)
            {
                observer.OnNext(asyncOperation.progress);
                yield return null;
            }
            if (cancellationToken.IsCancellationRequested)
            {
                // On cancellation the coroutine stops without a final value and without
                // OnCompleted.
                yield break;
            }
            // The loop exits as soon as isDone is true without reporting that frame, so the final
            // progress is sent here before completing.
            observer.OnNext(asyncOperation.progress);
            observer.OnCompleted();
        }
    }
}
