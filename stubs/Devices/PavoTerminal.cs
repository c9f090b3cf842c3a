// Stand-in for the Pavo payment terminal, which cannot be had here: it answers POST
// /GetDeviceInfo, /Pairing and /PerformEOD with the JSON of the program's own response classes.
using Manager.PavoHandlers;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace Devices
{
	public class PavoTerminal : StandIn
	{
		private readonly string serialNumber;
		private readonly string fingerprint;
		private int sequence;

		public PavoTerminal(string serialNumber, string fingerprint, int sequence)
		{
			this.serialNumber = serialNumber;
			this.fingerprint = fingerprint;
			this.sequence = sequence;
		}

		protected override string Answer(string request, string body)
		{
			switch (request)
			{
				case "POST /GetDeviceInfo":
					DeviceInfoAdditionalInfo asked = Read<GetDeviceInfoRequest>(request, body).DeviceInfo.AdditionalInfo;
					return Reply(new GetDeviceInfoResponse
					{
						TransactionHandle = Next(),
						Data = new GetDeviceInfoData
						{
							serialNumber = asked.serialNumber ? serialNumber : null,
							fingerPrint = asked.fingerPrint ? fingerprint : null,
							listTerminals = asked.listTerminals ? new List<DeviceTerminal>() : null
						}
					});
				case "POST /Pairing":
					string pairingError = Check(Read<PairingRequest>(request, body).TransactionHandle, false);
					return Reply(pairingError == null ? new PairingResponse { TransactionHandle = Next() } : new PairingResponse { HasError = true, Message = pairingError });
				case "POST /PerformEOD":
					string eodError = Check(Read<PerformEODRequest>(request, body).TransactionHandle, true);
					return Reply(eodError == null ? new PerformEODResponse { TransactionHandle = Next(), Data = new PerformEODData { gunSonu = "Gün sonu alındı" } } : new PerformEODResponse { HasError = true, Message = eodError });
				default:
					return null;
			}
		}

		private string Check(TransactionHandle handle, bool checkSequence)
		{
			if (handle == null || handle.SerialNumber != serialNumber || handle.Fingerprint != fingerprint)
				return "Seri numarası veya parmak izi bu cihaza ait değil";
			if (checkSequence && handle.TransactionSequence != sequence)
				return "İşlem sırası " + sequence + " olmalı";
			return null;
		}

		private TransactionHandle Next()
		{
			return new TransactionHandle
			{
				SerialNumber = serialNumber,
				Fingerprint = fingerprint,
				TransactionDate = DateTime.Now.ToString("yyyy-MM-ddTHH:mm:ss.ffffff"),
				TransactionSequence = sequence++
			};
		}

		private T Read<T>(string request, string body)
		{
			T value = JsonConvert.DeserializeObject<T>(body);
			Print(request + " " + JsonConvert.SerializeObject(value));
			return value;
		}

		private string Reply(object answer)
		{
			string json = JsonConvert.SerializeObject(answer);
			Print("=> " + json);
			return json;
		}
	}
}
