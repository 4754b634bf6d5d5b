// Stand-in for the maker's tools that UPDATEFW embeds and runs (RemindRegister.exe, clearit.exe,
// OmApSvcBroker.exe), which can't be had here. It changes nothing: it prints its own file name and
// its arguments, and exits 0.
using System;
using System.IO;
using System.Reflection;

namespace EmbeddedTool
{
    static class Program
    {
        static int Main(string[] args)
        {
            Console.WriteLine(Path.GetFileName(Assembly.GetEntryAssembly().Location) + " " + string.Join(" ", args));
            return 0;
        }
    }
}
