/*
 * Reads a millisecond interval from the first line of settings.conf, beeps once, then starts a
 * repeating timer whose handler logs and beeps each tick until Enter is pressed, after which the
 * shared timer is stopped and disposed.
 */
using System;
using System.Timers;
using System.Threading;
using System.IO;

namespace AudioInjector
{
    class Program
    {
        private static System.Timers.Timer aTimer;

        static void Main(string[] args)
        {
            StreamReader reader = new StreamReader("./settings.conf");

            String setting = reader.ReadLine();
            reader.Close();
            String[] timerSettingParts = setting.Split('=');

            // Takes the text after the first '=', so "interval=500" gives 500; a line without '='
            // or with a non-numeric value throws here.
            int timeMilliSeconds = Convert.ToInt32(timerSettingParts[1]);
            Console.WriteLine("Starting program with interval: " + timeMilliSeconds + " milliseconds!");
            Console.Beep(37, 1);
            SetTimer(timeMilliSeconds);
            
            Console.WriteLine("\nPress the Enter key to exit the application...\n");
            Console.WriteLine("Start @{0:HH:mm:ss.fff}", DateTime.Now);
            Console.ReadLine();
            aTimer.Stop();
            aTimer.Dispose();
            Console.WriteLine("Terminating...");
        }

        private static void SetTimer(int timerInterval)
        {
            // Create a timer with the configured interval.
            aTimer = new System.Timers.Timer(timerInterval);
            // Hook up the Elapsed event for the timer. 
            aTimer.Elapsed += OnTimedEvent;
            // Keeps the timer firing every interval instead of only once.
            aTimer.AutoReset = true;
            aTimer.Enabled = true;
        }

        /// <summary>
        /// Raised on a thread-pool thread, so it runs while Main waits on ReadLine.
        /// </summary>
        private static void OnTimedEvent(Object source, ElapsedEventArgs e)
        {
            Console.WriteLine("Beep @{0:HH:mm:ss.fff}",
                              e.SignalTime);
            Console.Beep(37, 1);

        }
    }
}
