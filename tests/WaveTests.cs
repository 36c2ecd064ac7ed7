/*
 * Checks Signal and Noise directly, without a running sensor: the fixed standard wave must hit set
 * values at set samples, two free draws must differ, and noise must stay small yet varied.
 */
using System.Linq;
using Xunit;

namespace Cardio
{
    public class WaveTests
    {
        [Fact]
        public void FixedSignalFallsOnItsLandmarks()
        {
            double[] wave = CardioSensorTests.Standard();
            // The leading flat stretch is compared exactly; the later landmarks allow an error
            // below 1e-9.
            for (int i = 0; i <= 125; i++) Assert.Equal(0.0, wave[i]);
            Assert.Equal(0.2, wave[250], 9);
            Assert.Equal(-0.2, wave[420], 9);
            Assert.Equal(1.0, wave[500], 9);
            Assert.Equal(-0.35, wave[580], 9);
            Assert.Equal(0.0, wave[620], 9);
            Assert.Equal(0.3, wave[750], 9);
            for (int i = 900; i < 1000; i++) Assert.Equal(0.0, wave[i], 9);
        }

        [Fact]
        public void FreeSignalVariesFromOneBeatToTheNext()
        {
            Signal signal = new Signal(1000);
            signal.create();
            double[] first = (double[])signal.U.Clone();
            signal.create();
            Assert.NotEqual(first, signal.U);
        }

        [Fact]
        public void NoiseStaysWithinATenth()
        {
            Noise noise = new Noise(1000);
            noise.create();
            Assert.All(noise.U, u => Assert.True(u >= -0.1 && u < 0.1));
            // More than 100 distinct values among 1000 samples rules out constant or coarsely
            // stepped noise.
            Assert.True(noise.U.Distinct().Count() > 100);
        }
    }
}
