// Stand-in for the bundled updater program (resource TsdUpdater): writes the arguments it was
// started with to Updater.log beside itself, then exits.
using System;
using System.IO;
using System.Reflection;

static class Program
{
    static void Main(string[] args)
    {
        string log = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "Updater.log");
        File.AppendAllText(log, DateTime.Now.ToString("s") + Environment.NewLine + string.Join(Environment.NewLine, args) + Environment.NewLine);
    }
}
