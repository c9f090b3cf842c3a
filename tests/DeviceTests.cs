using Devices;
using Manager.RaspberryHandlers;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using System.Threading.Tasks;
using Xunit;

namespace Manager.Tests
{
	public class DeviceTests
	{
		[Fact]
		public void SendSetsThePinsInOrderAndFailsWithNothingListening()
		{
			RelayServer relay = new RelayServer();
			relay.Start(ConfigurationManager.AppSettings["RaspberryUrl"]);
			RaspberryResult sent = RaspberryHandler.Send(new List<Tuple<int, int>> { Tuple.Create(17, 1), Tuple.Create(27, 0) });
			relay.Stop();

			Assert.True(sent.Success);
			Assert.Equal(new[] { "pin 17 = 1", "pin 27 = 0" }, relay.Lines);
			RaspberryResult failed = RaspberryHandler.Send(new List<Tuple<int, int>> { Tuple.Create(17, 0) });
			Assert.False(failed.Success);
			Assert.StartsWith("Hata: ", failed.Message);
		}

		[Fact]
		public async Task PavoPairsWithTheDeviceIdentityAndSendsTheNextSequence()
		{
			PavoTerminal terminal = new PavoTerminal("PAV0000042", "FP-42", 40);
			terminal.Start(ConfigurationManager.AppSettings["PavoUrl"]);
			try
			{
				// Any request would add a printed line, so an empty list means an end-of-day call
				// made before pairing sends nothing.
				await PavoHandlers.PavoHandlers.EndOfDay();
				Assert.Empty(terminal.Lines);

				await PavoHandlers.PavoHandlers.GetDeviceInfo();
				await PavoHandlers.PavoHandlers.PairDevice();
				await PavoHandlers.PavoHandlers.EndOfDay();
				await PavoHandlers.PavoHandlers.EndOfDay();
			}
			finally
			{
				terminal.Stop();
			}

			// Lines alternate request and reply, so the even indices are the requests, and
			// requests[2] and requests[3] are the two end-of-day calls.
			string[] requests = terminal.Lines.Where((line, i) => i % 2 == 0).ToArray();
			Assert.StartsWith("POST /GetDeviceInfo ", requests[0]);
			Assert.StartsWith("POST /Pairing ", requests[1]);
			Assert.Contains("\"SerialNumber\":\"PAV0000042\"", requests[1]);
			Assert.Contains("\"Fingerprint\":\"FP-42\"", requests[1]);
			// The terminal starts at 40, the info reply takes 40 and the pairing reply, Lines[3],
			// takes 41. So the first end-of-day must send 42, and after its reply takes 42 the
			// second must send 43.
			Assert.Contains("\"TransactionSequence\":41,", terminal.Lines[3]);
			Assert.Contains("\"TransactionSequence\":42,", requests[2]);
			Assert.Contains("\"TransactionSequence\":43,", requests[3]);
			Assert.DoesNotContain(terminal.Lines, line => line.Contains("\"HasError\":true"));
		}
	}
}
