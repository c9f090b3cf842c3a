/*
 * Runs a console loop that sends each typed command to a device handler and prints its outcome.
 * Main reads a line and splits it into words, and Run matches the words to a handler. Print writes
 * a handler's result as JSON, and Wait blocks on an asynchronous terminal call. When Run returns
 * false, Main prints the usage text instead.
 */
using Manager.PaparaVPosHandlers;
using Manager.RaspberryHandlers;
using Manager.ValidatorHandlers;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Manager
{
	/// <summary>
	/// Reads one command a line until "exit" or the end of the input, calls its handler and prints
	/// the handler's result as one line of JSON.
	/// </summary>
	public static class Program
	{
		private const string Usage = "Kullanım: qr SİPARİŞ_NO | pins PIN:DEĞER [PIN:DEĞER ...] | validator init|search|connect|disconnect|reset | pavo info|pair|eod | exit";

		public static void Main()
		{
			string line;
			while ((line = Console.ReadLine()) != null && line.Trim() != "exit")
			{
				// RemoveEmptyEntries makes a run of spaces act as one separator, so "qr   7" gives
				// the two words "qr" and "7".
				if (!Run(line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries)))
					Console.WriteLine(Usage);
			}
		}

		private static bool Run(string[] words)
		{
			// "pins 17" enters this branch and fails at the pair check because "17" has no colon.
			// A bare "pins" skips the branch and fails the two-word check.
			if (words.Length > 1 && words[0] == "pins")
			{
				List<Tuple<int, int>> pins = new List<Tuple<int, int>>();
				foreach (string[] pair in words.Skip(1).Select(word => word.Split(':')))
				{
					int pin, value;
					// One bad pair rejects the whole command before anything is sent: in "pins
					// 17:1 27", the word "27" splits into one part, so no pin is set.
					if (pair.Length != 2 || !int.TryParse(pair[0], out pin) || !int.TryParse(pair[1], out value))
						return false;
					pins.Add(Tuple.Create(pin, value));
				}
				return Print(RaspberryHandler.Send(pins));
			}
			if (words.Length != 2)
				return false;
			// Only qr takes a free second word, the order number. Every other command is matched
			// as its two words joined by one space, so an unknown verb reaches default.
			switch (words[0] == "qr" ? "qr" : words[0] + " " + words[1])
			{
				case "qr": return Print(PaparaVPosHandler.GenerateQR(words[1]));
				// Init's result is not printed, so "validator init" produces no output line.
				case "validator init": ValidatorHandler.Init(); return true;
				case "validator search": return Print(ValidatorHandler.Search());
				case "validator connect": return Print(ValidatorHandler.Connect());
				case "validator disconnect": return Print(ValidatorHandler.Disconnect());
				case "validator reset": return Print(ValidatorHandler.Reset());
				case "pavo info": return Wait(PavoHandlers.PavoHandlers.GetDeviceInfo());
				case "pavo pair": return Wait(PavoHandlers.PavoHandlers.PairDevice());
				case "pavo eod": return Wait(PavoHandlers.PavoHandlers.EndOfDay());
				default: return false;
			}
		}

		/// <summary>
		/// Waits for a terminal call; it prints nothing unless the call fails.
		/// </summary>
		private static bool Wait(Task call)
		{
			try
			{
				call.Wait();
			}
			catch (AggregateException ex)
			{
				// Task.Wait wraps the failure in an AggregateException, and only the message of
				// its first inner exception is shown.
				Console.WriteLine("Hata: " + ex.InnerException.Message);
			}
			// A failed call still returns true, so Main never adds the usage text after an error.
			return true;
		}

		private static bool Print(object result)
		{
			Console.WriteLine(JsonConvert.SerializeObject(result));
			return true;
		}
	}
}
