// Starts the stand-ins for the Pavo payment terminal and the Raspberry Pi relay server at the
// addresses that src/App.config names. Arguments: [serial number] [fingerprint] [sequence].
using System.Configuration;
using System.Threading;

namespace Devices
{
	public static class Program
	{
		public static void Main(string[] args)
		{
			new PavoTerminal(args.Length > 0 ? args[0] : "PAV0000001", args.Length > 1 ? args[1] : "FP-0001", args.Length > 2 ? int.Parse(args[2]) : 1).Start(ConfigurationManager.AppSettings["PavoUrl"]);
			new RelayServer().Start(ConfigurationManager.AppSettings["RaspberryUrl"]);
			Thread.Sleep(Timeout.Infinite);
		}
	}
}
