// The host program: the phone's part and no more.
// It starts the app as the phone's launcher does (with the link it was opened with, if any):
//   dotnet run --project stubs/AndroidHost -- [ncpparkpass://reset/<id>]
// and then reads commands from standard input, one a line, until EOF or `quit`:
//   show                       the current page, popups and alerts as text
//   type <entry> <text>        types into an entry (by x:Name, AutomationId or placeholder) and presses the action key
//   tap <button or label>      taps a button, an alert button, a tappable label/image/span, a toolbar item
//   pick <list> <row>          taps row <row> of a list (a picker: chooses item <row>; '-' is the first list)
//   toggle <switch>            flips a switch or checkbox
//   back                       the phone's back button
//   web <data>                 what the hosted card page sends through the app's JavaScript bridge
//   wait <ms>                  lets the phone run for that long
//   quit                       sends the app to sleep and stops
// Standard output carries only the commands' results (and the stand-ins' own [...] lines).
using System;

namespace NORROVIO.Host
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            AndroidHost host;
            try
            {
                host = AndroidHost.Start(args.Length > 0 && args[0].Length > 0 ? args[0] : null);
            }
            catch (Exception e)
            {
                Console.Out.WriteLine("error: " + e.Message);
                Console.Out.Flush();
                return 1;
            }
            if (host.StartOutput.Length > 0)
                Console.Out.WriteLine(host.StartOutput);

            string line;
            while ((line = Console.In.ReadLine()) != null)
            {
                var output = host.Run(line);
                if (output.Length > 0)
                    Console.Out.WriteLine(output);
                Console.Out.Flush();
                if (host.HasQuit)
                    break;
            }
            Console.Out.Flush();
            // The app's own threads (timers, network) must not keep the process alive.
            Environment.Exit(0);
            return 0;
        }
    }
}
