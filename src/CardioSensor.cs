/*
 * Simulates a heart-monitor voltage on a worker thread that the constructor starts. Each beat,
 * Signal rebuilds a piecewise-linear P-Q-R-S-T waveform of Ncnt samples and Noise rebuilds a
 * matching array of random jitter. heart() then steps through these samples in real time and
 * publishes each one in U, followed by a short random pause. Other code reads U and steers the
 * loop by assigning c.
 */
using System;
using System.Threading;

namespace Cardio
{
    public class CardioSensor
    {
  
        /// <summary>
        /// Latest sample, written by the worker thread every 10 ms and read by other code.
        /// </summary>
        public double U;       
        int Period;
        Signal signal;
        Noise noise;
        Random rnd;

        /// <summary>
        /// Control input written by other code: a string code switches off variation, and a boxed
        /// int 1 ends the worker loop.
        /// </summary>
        public object c=0;
        Thread thread;
        int Period0 = 1000;
        int Ncnt = 1000;
        public CardioSensor()
        {
            rnd = new Random();
            // The loop starts as soon as the object is built, so U begins changing right after
            // construction.
            thread = new Thread(heart);
            thread.Start();
        
        }
        public void heart()
        {
            bool blockNoise=false;
            bool stop = false;
            // Next's upper bound is exclusive, so k is 0.60 to 1.09 and the beat length is 600 to
            // 1090 ms. It is chosen once per thread, not per beat.
            double k = rnd.Next(60, 110) / 100.0;
            int Period = (int)(Period0 * k);
            int ThreadSleep = 10;
            signal = new Signal(Ncnt);
            noise = new Noise(Ncnt);
            // Snapshot of c's starting boxed 0, so only a later assignment makes the loop read
            // codes.
            object initialC = c;
            while (!stop)
            {
                // The control object is compared by reference, so assigning c any new value, even
                // an equal one, is seen as a change; initialC is never updated, so once c changes
                // the codes are re-read on every beat.
                if (initialC != c)
                {
                    int code = 0;
                    try
                    {
                        // A string code is parsed for the switch below, while a boxed int 1 stops
                        // the loop; any other type leaves code at 0 and changes nothing.
                        code = int.Parse((string)c);
                    }
                    catch { };
                    try
                    {
                        if ((int)c == 1) stop = true;
                    }
                    catch { };
                    // These flags are only ever set, never cleared, so a code stays in effect for
                    // the rest of the thread's life.
                    switch (code)
                    {
                        case 1956:
                            blockNoise = true;
                            break;
                        case 1960:
                            signal.blockU = signal.blockT = true;
                            break;
                        case 1961:
                            blockNoise = signal.blockU = signal.blockT = true;
                            break;

                    }
                }
                // Both arrays are regenerated every beat, so timing and amplitude vary from beat
                // to beat unless the block flags are set.
                signal.create();                
                noise.create();




                for (int i = 0; i < Period; )
                {
                    if (stop) break;
                    // Maps elapsed milliseconds onto a sample index. With Period 850 and i=425, j
                    // = 1000*425/850 = 500, which is RTime, the R peak. Because i < Period, j
                    // stays below Ncnt.
                    int j = (int)(signal.Ncnt * i / (double)Period);
                    U = signal.U[j];
                    if (!blockNoise) U += noise.U[j];


                    Thread.Sleep(ThreadSleep);
                    i += ThreadSleep;
                }
                // Adds a random pause of up to a tenth of the period between beats: Period 850
                // gives maxPause in 0..84.
                int maxPause = (int)(Period * rnd.Next(0, 50) / 500.0);
                Thread.Sleep(rnd.Next(maxPause));


            }
        }

    }
    class Noise
    {
        Random rnd;
        public int Ncnt;
        public double[] U;
        double K = 10000;
        public Noise(int Ncnt)
        {
            rnd = new Random();
            this.Ncnt = Ncnt;
            U = new double[Ncnt];
        }
        public void create()
        {
            for (int i = 0; i < Ncnt; i++)
            {
                // Each noise sample lies from -0.1 up to 0.0999.
                U[i] = (rnd.Next(-1000, 1000) / K);
            }
        }



        
    }
    class Signal
    {
        Random rnd;
        public int Ncnt;
        public double[] U;

        /// <summary>
        /// When set, create keeps the nominal amplitudes P, Q, R, S and T instead of adding random
        /// offsets.
        /// </summary>
        public bool blockU;
        /// <summary>
        /// When set, create keeps the nominal landmark positions instead of shifting them.
        /// </summary>
        public bool blockT;
        


        public Signal(int Ncnt)
        {
            rnd = new Random();
            this.Ncnt = Ncnt;
            U= new double[Ncnt];
        }

        public void create()
        {
            // With Ncnt 1000, the landmarks fall at samples 250, 420, 500, 580, 620, 750 and 900.
            int PTime = (int)(0.25*Ncnt);
            int QTime = (int)(0.42 * Ncnt);
            int RTime = (int)(0.5 * Ncnt);
            int STime = (int)(0.58 * Ncnt);
            int UTime = (int)(0.62 * Ncnt);
            int TTime = (int)(0.75 * Ncnt);
            int TIDTime = (int)(0.9 * Ncnt);
            double P=0.2;
            double Q=-0.2;
            double R=1;
            double S=-0.35;
            double T=0.3;
            double K5 = 0.05;
            // Each shift is Next(-1000,1000)*0.05, which moves a landmark by -50 to 49 samples.
            // UTime and TIDTime are never shifted.
            int k1 =(int)( rnd.Next(-1000,1000)*K5);
            int k2 = (int)(rnd.Next(-1000, 1000) * K5);
            int k3 = (int)(rnd.Next(-1000, 1000) * K5);
            int k4 = (int)(rnd.Next(-1000, 1000) * K5);
            int k5 = (int)(rnd.Next(-1000, 1000) * K5);
            double K = 6000;
            // These amplitude offsets are about -0.083 to +0.166 for k11, k33 and k55, -0.083 to
            // +0.083 for k22, and -0.167 to +0.083 for k44.
            double k11 = rnd.Next(-500,1000) / K;
            double k22 = rnd.Next(-500, 500) / K;
            double k33 = rnd.Next(-500, 1000) / K;
            double k44 = rnd.Next(-1000, 500) / K;
            double k55 = rnd.Next(-500, 1000) / K;              


            if (!blockT)
            {
                PTime += k1;
                QTime += k2;
                RTime += k3;
                STime += k4;
                TTime += k5;
            }
            if (!blockU)
            {
                P += k11;
                Q += k22;
                R += k33;
                S += k44;
                T += k55;
            }
            for (int i = 0; i < Ncnt; i++) {
                // Builds straight ramps between successive landmark levels: flat zero, then up to
                // P, then down to Q, up to R, down to S, back to zero, up to T, and down to zero.
                // PTime/2 uses integer division.
                if (i <= PTime/2)
                    U[i]= 0;
                else if(i<=PTime)
                    U[i] = P * (i - (PTime/2))/(PTime/2);
                else if (i <= QTime)
                    U[i] =  P+(Q-P) * (i - PTime)/(QTime-PTime);
                else if (i <= RTime)
                    U[i] = Q + (R - Q) * (i - QTime) / (RTime-QTime);
                else if (i <= STime)
                    U[i] = R + (S - R) * (i - RTime) / (STime-RTime);
                else if (i <= UTime)
                    U[i] = S + (0-S) * (i - STime) / (UTime - STime);
                else if (i <= TTime)
                    U[i] = 0 + (T - 0) * (i - UTime) / (TTime - UTime);
                else if (i <= TIDTime)
                    U[i] = T + (0 - T) * (i - TTime) / (TIDTime- TTime);
                else
                    U[i] = 0;

            }
        }



    }


}
