using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using Xunit;

namespace Cardio
{
    public class CardioSensorTests
    {
        // The standard wave, as Signal draws it with timing and amplitudes fixed.
        internal static double[] Standard()
        {
            Signal signal = new Signal(1000);
            signal.blockU = signal.blockT = true;
            signal.create();
            return signal.U;
        }

        // Whether d is a value that Noise draws: k / 10000, within a tenth.
        static bool IsNoise(double d)
        {
            double k = d * 10000;
            return Math.Abs(d) <= 0.1 && Math.Abs(k - Math.Round(k)) < 1e-6;
        }

        // Readings of U taken every 5 ms for the given time.
        static List<double> Read(CardioSensor sensor, int milliseconds)
        {
            List<double> readings = new List<double>();
            Stopwatch watch = Stopwatch.StartNew();
            while (watch.ElapsedMilliseconds < milliseconds)
            {
                readings.Add(sensor.U);
                Thread.Sleep(5);
            }
            return readings;
        }

        // Sets the code after 100 ms, lets the beat in progress end, then reads what follows.
        static List<double> ReadAfter(object code, int milliseconds)
        {
            CardioSensor sensor = new CardioSensor();
            try
            {
                Thread.Sleep(100);
                sensor.c = code;
                Thread.Sleep(1400);
                return Read(sensor, milliseconds);
            }
            finally
            {
                sensor.c = 1;
            }
        }

        // The clean wave is exactly 0 for a fifth of each beat and more; with noise U is almost never 0.
        static int Zeros(List<double> readings)
        {
            return readings.Count(u => u == 0.0);
        }

        // A running sensor with noise and a varied wave: U keeps changing, peaks, and leaves the standard wave.
        static void AssertRuns(List<double> readings)
        {
            double[] wave = Standard();
            Assert.True(readings.Distinct().Count() > readings.Count / 4);
            Assert.True(readings.Max() > 0.3);
            Assert.True(Zeros(readings) < readings.Count / 20);
            Assert.Contains(readings, u => !wave.Any(t => IsNoise(u - t)));
        }

        [Fact]
        public void RunningSensorWritesNoisyVariedBeats()
        {
            CardioSensor sensor = new CardioSensor();
            try
            {
                AssertRuns(Read(sensor, 1300));
            }
            finally
            {
                sensor.c = 1;
            }
        }

        [Fact]
        public void Code1956TurnsNoiseOffAndKeepsVariation()
        {
            List<double> readings = ReadAfter("1956", 1300);
            double[] wave = Standard();
            Assert.True(Zeros(readings) > readings.Count / 10);
            Assert.Contains(readings, u => !wave.Contains(u));
        }

        [Fact]
        public void Code1960FixesTheWaveAndKeepsNoise()
        {
            List<double> readings = ReadAfter("1960", 1300);
            double[] wave = Standard();
            Assert.True(Zeros(readings) < readings.Count / 20);
            Assert.All(readings, u => Assert.Contains(wave, t => IsNoise(u - t)));
        }

        [Fact]
        public void Code1961GivesTheCleanStandardWave()
        {
            List<double> readings = ReadAfter("1961", 1300);
            double[] wave = Standard();
            Assert.True(readings.Max() > 0.3);
            Assert.All(readings, u => Assert.Contains(u, wave));
        }

        [Fact]
        public void BoxedOneStopsTheThread()
        {
            List<double> readings = ReadAfter(1, 300);
            Assert.Single(readings.Distinct());
        }

        [Fact]
        public void OtherValueChangesNothing()
        {
            AssertRuns(ReadAfter("abc", 1300));
        }
    }
}
