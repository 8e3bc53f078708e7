// Stand-in for Android's main thread (its Looper, Handler and Choreographer): a queue of actions,
// timers and animation frames, all on one clock. The launcher runs the clock in real time; tests
// advance it at will, so a 900 ms timer runs at once and nobody sleeps.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;

namespace Xamarin.Forms.Platform.Android
{
    public static class MainThread
    {
        /// <summary>Length of one animation frame (60 frames a second).</summary>
        internal static readonly TimeSpan Frame = TimeSpan.FromMilliseconds(16);

        static readonly object cerrojo = new object();
        static readonly Queue<Action> cola = new Queue<Action>();
        static readonly List<Temporizador> temporizadores = new List<Temporizador>();
        static long secuencia;
        static int hilo = -1;

        /// <summary>The clock of the main thread: time run since the process started it.</summary>
        public static TimeSpan Now { get; private set; }

        /// <summary>Continuations of awaits made on the main thread come back through this queue.</summary>
        public static SynchronizationContext Context { get; } = new Contexto();

        public static bool IsMainThread => Environment.CurrentManagedThreadId == hilo;

        /// <summary>Makes the calling thread the main thread, as the thread that runs an activity is.</summary>
        public static void Bind()
        {
            hilo = Environment.CurrentManagedThreadId;
            SynchronizationContext.SetSynchronizationContext(Context);
        }

        /// <summary>Device.BeginInvokeOnMainThread: the action runs when the loop next runs.</summary>
        public static void Post(Action accion)
        {
            lock (cerrojo)
            {
                cola.Enqueue(accion);
                Monitor.PulseAll(cerrojo);
            }
        }

        /// <summary>Device.StartTimer: runs after the interval, and again while it returns true.</summary>
        public static void StartTimer(TimeSpan intervalo, Func<bool> accion)
        {
            lock (cerrojo)
            {
                temporizadores.Add(new Temporizador { Vence = Now + intervalo, Intervalo = intervalo, Accion = accion, Orden = ++secuencia });
                Monitor.PulseAll(cerrojo);
            }
        }

        /// <summary>Runs the queue, then every timer and frame due within the span, moving the clock
        /// forward by the span at once.</summary>
        public static void RunFor(TimeSpan lapso)
        {
            Bind();
            Avanzar(Now + lapso);
        }

        /// <summary>Runs until nothing is queued and no timer is left, moving the clock to each
        /// timer in turn; gives up (false) once the clock has moved by the limit (default 1 min).</summary>
        public static bool RunUntilIdle(TimeSpan? limite = null)
        {
            Bind();
            var fin = Now + (limite ?? TimeSpan.FromMinutes(1));
            while (true)
            {
                Vaciar();
                TimeSpan siguiente;
                lock (cerrojo)
                {
                    if (temporizadores.Count == 0)
                        return true;
                    siguiente = temporizadores.Min(t => t.Vence);
                }
                if (siguiente > fin)
                {
                    Now = fin;
                    return false;
                }
                Avanzar(siguiente);
            }
        }

        /// <summary>The launcher's loop: runs work as it falls due in real time, until cancelled.</summary>
        public static void Loop(CancellationToken cancelar)
        {
            Bind();
            var inicio = Now;
            var reloj = Stopwatch.StartNew();
            using (cancelar.Register(() => { lock (cerrojo) Monitor.PulseAll(cerrojo); }))
                while (!cancelar.IsCancellationRequested)
                {
                    Avanzar(inicio + reloj.Elapsed);
                    lock (cerrojo)
                    {
                        if (cola.Count > 0 || cancelar.IsCancellationRequested)
                            continue;
                        var espera = temporizadores.Count == 0 ? Timeout.InfiniteTimeSpan
                            : temporizadores.Min(t => t.Vence) - (inicio + reloj.Elapsed);
                        if (espera != Timeout.InfiniteTimeSpan && espera < TimeSpan.Zero)
                            continue;
                        Monitor.Wait(cerrojo, espera);
                    }
                }
        }

        static void Avanzar(TimeSpan hasta)
        {
            while (true)
            {
                Vaciar();
                Temporizador t;
                lock (cerrojo)
                {
                    t = temporizadores.Where(x => x.Vence <= hasta).OrderBy(x => x.Vence).ThenBy(x => x.Orden).FirstOrDefault();
                    if (t == null)
                        break;
                    temporizadores.Remove(t);
                    if (t.Vence > Now)
                        Now = t.Vence;
                }
                if (t.Accion())
                    lock (cerrojo)
                    {
                        t.Vence = Now + t.Intervalo;
                        t.Orden = ++secuencia;
                        temporizadores.Add(t);
                    }
            }
            if (hasta > Now)
                Now = hasta;
        }

        static void Vaciar()
        {
            while (true)
            {
                Action accion;
                lock (cerrojo)
                {
                    if (cola.Count == 0)
                        return;
                    accion = cola.Dequeue();
                }
                accion();
            }
        }

        class Temporizador
        {
            public TimeSpan Vence;
            public TimeSpan Intervalo;
            public Func<bool> Accion;
            public long Orden;
        }

        class Contexto : SynchronizationContext
        {
            public override void Post(SendOrPostCallback d, object state) => MainThread.Post(() => d(state));

            public override void Send(SendOrPostCallback d, object state)
            {
                if (!IsMainThread)
                    throw new InvalidOperationException("Send from another thread would block the main thread");
                d(state);
            }

            public override SynchronizationContext CreateCopy() => this;
        }
    }
}
