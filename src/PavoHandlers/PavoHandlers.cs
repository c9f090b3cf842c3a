/*
 * Talks to a payment device service over HTTP by posting indented JSON to paths under the PavoUrl
 * setting. GetDeviceInfo must succeed first: it stores the serial number and fingerprint from the
 * reply's transaction handle in static state. PairDevice and EndOfDay return without sending
 * anything while either value is empty. Pairing and end-of-day replies move the shared Sequence
 * counter to the returned sequence plus one, and EndOfDay sends that counter. HTTP status codes
 * are not checked; only the parsed body is used.
 */
using Newtonsoft.Json;
using System;
using System.Configuration;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace Manager.PavoHandlers
{
	public static class PavoHandlers
	{
		private static string baseUrl = ConfigurationManager.AppSettings["PavoUrl"];
		private static string DeviceSerialNumber { get; set; }
		private static string DeviceFingerprint { get; set; }
		/// <summary>
		/// Starts at 1 and changes only when a reply has a non-null handle; GetDeviceInfo never
		/// changes it.
		/// </summary>
		private static int Sequence { get; set; } = 1;

		/// <summary>
		/// Callers await the returned task, which carries any network failure to them.
		/// </summary>
		public static async Task GetDeviceInfo()
		{
			string url = baseUrl + "/GetDeviceInfo";
			// Only serial number and fingerprint are requested. SerialNumber and sequence are left
			// unset, so they serialize as null and 0. The date is local time with six
			// fractional-second digits.
			GetDeviceInfoRequest deviceInfoRequest = new GetDeviceInfoRequest
			{
				DeviceInfo = new DeviceInfo
				{
					AdditionalInfo = new DeviceInfoAdditionalInfo
					{
						serialNumber = true,
						fingerPrint = true,
						listTerminals = false
					}
				},
				TransactionHandle = new TransactionHandle
				{
					TransactionDate = DateTime.Now.ToString("yyyy-MM-ddTHH:mm:ss.ffffff"),
				}
			};

			string json = JsonConvert.SerializeObject(deviceInfoRequest, Formatting.Indented);
			var content = new StringContent(json, Encoding.UTF8, "application/json");

			using (HttpClient client = new HttpClient())
			{
				HttpResponseMessage response = await client.PostAsync(url, content);
				string responseContent = await response.Content.ReadAsStringAsync();
				GetDeviceInfoResponse result = JsonConvert.DeserializeObject<GetDeviceInfoResponse>(responseContent);
				if (result != null)
				{
					// The values come from the reply's handle, not from Data; a null reply or
					// handle keeps whatever was stored before.
					if (result.TransactionHandle != null)
					{
						DeviceSerialNumber = result.TransactionHandle.SerialNumber;
						DeviceFingerprint = result.TransactionHandle.Fingerprint;
					}
				}
			}
		}

		public static async Task PairDevice()
		{
			if (string.IsNullOrEmpty(DeviceSerialNumber) || string.IsNullOrEmpty(DeviceFingerprint)) return;
			string url = baseUrl + "/Pairing";
			// Pairing sends no sequence, so its handle serializes TransactionSequence as 0.
			PairingRequest pairingRequest = new PairingRequest
			{
				TransactionHandle = new TransactionHandle
				{
					SerialNumber = DeviceSerialNumber,
					TransactionDate = DateTime.Now.ToString("yyyy-MM-ddTHH:mm:ss.ffffff"),
					Fingerprint = DeviceFingerprint
				}
			};

			string json = JsonConvert.SerializeObject(pairingRequest, Formatting.Indented);
			var content = new StringContent(json, Encoding.UTF8, "application/json");

			using (HttpClient client = new HttpClient())
			{
				HttpResponseMessage response = await client.PostAsync(url, content);
				string responseContent = await response.Content.ReadAsStringAsync();
				PairingResponse result = JsonConvert.DeserializeObject<PairingResponse>(responseContent);
				// For example, a reply sequence of 41 sets Sequence to 42, which the next EndOfDay
				// sends.
				if (result != null && result.TransactionHandle != null) Sequence = result.TransactionHandle.TransactionSequence + 1;
			}
		}

		public static async Task EndOfDay()
		{
			if (string.IsNullOrEmpty(DeviceSerialNumber) || string.IsNullOrEmpty(DeviceFingerprint)) return;
			string url = baseUrl + "/PerformEOD";
			PerformEODRequest performEODRequest = new PerformEODRequest
			{
				PerformEOD = new PerformEOD
				{
					AdditionalInfo = new AdditionalInfo
					{
						print = false,
						receiptImage = true,
						useSummary = true,
						customerReceiptImageEnabled = false,
						merchantReceiptImageEnabled = false,
						receiptWidth = "58mm",
						headUnmaskLength = 4,
						tailUnmaskLength = 4
					}
				},
				TransactionHandle = new TransactionHandle
				{
					SerialNumber = DeviceSerialNumber,
					TransactionDate = DateTime.Now.ToString("yyyy-MM-ddTHH:mm:ss.ffffff"),
					TransactionSequence = Sequence,
					Fingerprint = DeviceFingerprint
				}
			};

			string json = JsonConvert.SerializeObject(performEODRequest, Formatting.Indented);
			var content = new StringContent(json, Encoding.UTF8, "application/json");

			using (HttpClient client = new HttpClient())
			{
				HttpResponseMessage response = await client.PostAsync(url, content);
				string responseContent = await response.Content.ReadAsStringAsync();
				PerformEODResponse result = JsonConvert.DeserializeObject<PerformEODResponse>(responseContent);
				// Advancing again keeps the next end-of-day request one past the last sequence the
				// device reported.
				if (result != null && result.TransactionHandle != null) Sequence = result.TransactionHandle.TransactionSequence + 1;
			}
		}
	}
}
