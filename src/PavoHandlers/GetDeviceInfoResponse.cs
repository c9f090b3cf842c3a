/*
 * Shape of the device-info reply: error flags, message and transaction handle, plus data holding a
 * serial number, a fingerprint and a terminal list whose entries give acquirer, terminal and
 * merchant identifiers.
 */
using System.Collections.Generic;

namespace Manager.PavoHandlers
{
	public class GetDeviceInfoResponse
	{
		public bool HasAbondon { get; set; }
		public bool HasError { get; set; }
		public string Message { get; set; }
		public TransactionHandle TransactionHandle { get; set; }
		public GetDeviceInfoData Data { get; set; }
	}

	public class GetDeviceInfoData
	{
		public string serialNumber { get; set; }
		public string fingerPrint { get; set; }
		public List<DeviceTerminal> listTerminals { get; set; }
	}

	public class DeviceTerminal
	{
		public int acquirerId { get; set; }
		public string acquirerName { get; set; }
		public string terminalLabel { get; set; }
		public string terminalId { get; set; }
		public string merchantId { get; set; }
		public int loyaltyIndex { get; set; }
	}
}
