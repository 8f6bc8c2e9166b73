/*
 * Sends error messages to a platform logger looked up through the Xamarin.Forms DependencyService.
 * It also keeps the three newest messages in a list persisted by MonkeyCache's Barrel under
 * "error_log". The list is loaded once, cached in a static field, and the whole list is written
 * back on each save. LogDebug does nothing.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using MonkeyCache;
using MonkeyCache.FileStore;

namespace Infra.Common.Services
{
    public static class DeviceLog
    {
        static List<LogData> logdata;
        static public IMyLogger logger = null;
        static public void LogDebug(string msg, string tag="")
        {
        }

        static public void LogError(string msg, string tag = "")
        {
            // Looked up on first use and cached. If nothing is registered, it stays null, the
            // platform write is skipped, and the lookup repeats on the next call.
            if (logger == null)
                logger = DependencyService.Get<IMyLogger>();
            logger?.WriteErrorLog("TLS-" + tag, msg);
            SaveErrorLog(msg);
        }

        public static List<LogData> GetLogData()
        {
            if (logdata == null)
            {
                try
                {
                    logdata  = Barrel.Current.Get<List<LogData>>(key: "error_log");
                }
                catch (Exception ex)
                {
                    Console.WriteLine("Read error log file in device error: "+ex.ToString());
                }
                // A failed read or a missing entry starts an empty list, so later saves begin a
                // fresh log.
                if (logdata == null)
                    logdata = new List<LogData>();
            }
            return logdata;

        }

        public static void SaveErrorLog(string msg)
        {
            GetLogData();
            logdata.Insert(0, new LogData { LogTime = DateTime.Now, LogMsg = msg });

            // Newest entries sit at index 0; a fourth insert makes four, and the oldest, at the
            // end, is removed, leaving three.
            if (logdata.Count > 3)
            {
                logdata.RemoveAt(logdata.Count - 1);             
            }

            try
            {
                Barrel.Current.Add(key: "error_log", data: logdata, expireIn: TimeSpan.FromHours(100000));

            }
            catch (Exception ex)
            {
                Console.WriteLine("Save log data to error log file on device error: " + ex.ToString());
            }
        }

    }




    public class LogData
    {
        public DateTime LogTime { get; set; }
        public string LogMsg { get; set; }
    }
}
