using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Ports;
using System.Reflection;
using System.Threading;

namespace PodVuSerial
{
    /// <summary>
    /// Subscribes a handler to a SerialPort's DataReceived. Mono never raises that event, so under
    /// Mono a background thread also raises the handler while bytes wait and the port is open,
    /// until Remove. Under .NET only the event is used.
    /// </summary>
    public static class MonoDataReceived
    {
        static readonly bool UnderMono = Type.GetType("Mono.Runtime") != null;
        static readonly List<Tuple<SerialPort, SerialDataReceivedEventHandler>> Polled = new List<Tuple<SerialPort, SerialDataReceivedEventHandler>>();

        public static void Add(SerialPort port, SerialDataReceivedEventHandler handler)
        {
            port.DataReceived += handler;
            if (!UnderMono) return;
            Tuple<SerialPort, SerialDataReceivedEventHandler> subscription = Tuple.Create(port, handler);
            lock (Polled) Polled.Add(subscription);
            // The event arguments' constructor is internal; the handler gets the ones .NET passes.
            SerialDataReceivedEventArgs chars = (SerialDataReceivedEventArgs)Activator.CreateInstance(typeof(SerialDataReceivedEventArgs),
                BindingFlags.Instance | BindingFlags.NonPublic, null, new object[] { SerialData.Chars }, null);
            new Thread(() => Poll(subscription, chars)) { IsBackground = true, Name = "DataReceived " + port.PortName }.Start();
        }

        public static void Remove(SerialPort port, SerialDataReceivedEventHandler handler)
        {
            port.DataReceived -= handler;
            lock (Polled) Polled.Remove(Tuple.Create(port, handler));
        }

        static void Poll(Tuple<SerialPort, SerialDataReceivedEventHandler> subscription, SerialDataReceivedEventArgs chars)
        {
            SerialPort port = subscription.Item1;
            while (true)
            {
                int waiting;
                lock (Polled)
                    if (!Polled.Contains(subscription)) return;
                try
                {
                    waiting = port.IsOpen ? port.BytesToRead : -1;
                }
                catch (Exception e) when (e is InvalidOperationException || e is IOException)
                {
                    waiting = -1;    // closed or gone meanwhile
                }
                if (waiting < 0)
                {
                    lock (Polled) Polled.Remove(subscription);
                    return;
                }
                if (waiting > 0)
                    subscription.Item2(port, chars);
                else
                    Thread.Sleep(10);
            }
        }
    }
}
