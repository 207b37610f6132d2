// Stand-in for Updater.exe, which LoginWindow's update check runs from the program's folder with three
// base64 arguments: the update server, the program folder and the program path. The real one updates
// the program and prints the line "Update" to have it closed; this one finds no update and never does.
using System;
using System.Linq;
using System.Text;

namespace Updater
{
    class Program
    {
        static void Main(string[] args)
        {
            // An empty update server comes as an empty argument, which the command line drops: the path is last.
            string[] decoded = args.Select(a => Encoding.UTF8.GetString(Convert.FromBase64String(a))).ToArray();
            Console.WriteLine("No update found for " + decoded[decoded.Length - 1]);
        }
    }
}
