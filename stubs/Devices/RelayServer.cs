// Stand-in for the relay server on the Raspberry Pi, which cannot be had here: GET /{pin}/{value}
// sets that pin and keeps every pin's state; any other path answers 404.
using System.Collections.Generic;

namespace Devices
{
	public class RelayServer : StandIn
	{
		public Dictionary<int, int> Pins { get; } = new Dictionary<int, int>();

		protected override string Answer(string request, string body)
		{
			string[] parts = request.Split('/');
			int pin, value;
			if (parts.Length != 3 || parts[0] != "GET " || !int.TryParse(parts[1], out pin) || !int.TryParse(parts[2], out value))
				return null;
			Pins[pin] = value;
			Print(string.Format("pin {0} = {1}", pin, value));
			return "OK";
		}
	}
}
