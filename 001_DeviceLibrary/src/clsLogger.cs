/*
 * Appends one semicolon-separated line per call to log.txt in logFolder, creating the folder
 * first; nothing is written while logFolder is null or empty.
 */
using System;

namespace DeviceLibrary
{
    public class clsLogger
    {
        public static string logFolder;

        private static string ExToMessage(Exception ex)
        {
            return ex.Message;
        }


        public static void Log(LogArea area, LogType type, String Message, string description)
        {
            if (!String.IsNullOrEmpty(logFolder))
            {
                try
                {
                    if (!System.IO.Directory.Exists(logFolder))
                        System.IO.Directory.CreateDirectory(logFolder);
                    // The separator is added to logFolder itself, so later calls find it already
                    // there.
                    if (!logFolder.EndsWith("" + System.IO.Path.DirectorySeparatorChar))
                        logFolder += System.IO.Path.DirectorySeparatorChar;
                    string logFileName = logFolder + "log.txt";
                    // Produces e.g. time;Disk;Exception;message;description ended by \n;
                    // semicolons inside the texts are not escaped.
                    System.IO.File.AppendAllText(logFileName, String.Format("{0};{1};{2};{3};{4}\n", DateTime.Now, area, type, Message, description));
                }
                catch (Exception ex)
                {
                    // Failures go to the console and are never thrown to the caller.
                    Console.WriteLine(ex.Message);
                }


            }
        }
        public static void Log(LogArea area, LogType type, Exception ex, string description)
        {
            Log(area, type, ExToMessage(ex), description);
        }

    }
}
