// Example host for GalviLor: does the host's part and no more. It composes GalviLor through MEF,
// starts its listeners, prints what they receive, sends each typed line to the device and stops
// them all on an empty line or the end of input.
using GalviLor;
using GalviLor.Utils;
using Newtonsoft.Json;
using System;
using System.ComponentModel.Composition.Hosting;
using System.Linq;

namespace ScanWeightHost
{
    class Program
    {
        static void Main()
        {
            var container = new CompositionContainer(new AssemblyCatalog(typeof(ScanWeight).Assembly));
            Global.ScanWeightData = container.GetExportedValues<ScanWeight>().ToList();
            foreach (var scanWeight in Global.ScanWeightData)
            {
                scanWeight.Start(data => Console.WriteLine(scanWeight.Name + ": " + JsonConvert.SerializeObject(data)));
            }
            SizeCountingHelper.DataReceived = data => Console.WriteLine("SizeCountingHelper: " + JsonConvert.SerializeObject(data));
            SizeCountingHelper.Start();

            string line;
            while (!string.IsNullOrEmpty(line = Console.ReadLine()))
            {
                foreach (var scanWeight in Global.ScanWeightData)
                {
                    scanWeight.Send(line);
                }
            }

            foreach (var scanWeight in Global.ScanWeightData)
            {
                scanWeight.Stop();
            }
            SizeCountingHelper.Stop();
        }
    }
}
