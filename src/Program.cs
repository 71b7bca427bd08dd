/*
 * Runs the PushWorkorder job in a QuartzWorker from the console, stopping the worker once Enter is
 * pressed.
 */
using System;

namespace NorleZa.QuartzWorker
{
    class Program
    {
        static void Main()
        {
            QuartzWorker worker = new QuartzWorker();
            worker.AddWork(new PushWorkorder());
            worker.Start();
            Console.WriteLine("QuartzWorker is running; press Enter to stop.");
            Console.ReadLine();
            worker.Stop();
        }
    }
}
