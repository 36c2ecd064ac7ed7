using System;
using System.Diagnostics;
using System.Globalization;
using System.Threading;

namespace Cardio
{
    class Program
    {
        // Reads the sensor for about 4 s; the first argument, when given, is set as the code.
        static void Main(string[] args)
        {
            CardioSensor sensor = new CardioSensor();
            Thread.Sleep(100);
            if (args.Length > 0) sensor.c = args[0];
            Stopwatch watch = Stopwatch.StartNew();
            while (watch.ElapsedMilliseconds < 4000)
            {
                Console.WriteLine(watch.ElapsedMilliseconds + " " + sensor.U.ToString("F3", CultureInfo.InvariantCulture));
                Thread.Sleep(20);
            }
            sensor.c = 1;
        }
    }
}
