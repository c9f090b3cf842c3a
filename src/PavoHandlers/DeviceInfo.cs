/*
 * Request body for device-info queries: three flags choose whether serial number, fingerprint and
 * terminal list are asked for, beside a transaction handle.
 */
namespace Manager.PavoHandlers
{
	public class GetDeviceInfoRequest
	{
		public DeviceInfo DeviceInfo { get; set; }
		public TransactionHandle TransactionHandle { get; set; }
	}

	public class DeviceInfo
	{
		public DeviceInfoAdditionalInfo AdditionalInfo { get; set; }
	}

	public class DeviceInfoAdditionalInfo
	{
		public bool serialNumber { get; set; }
		public bool fingerPrint { get; set; }
		public bool listTerminals { get; set; }
	}
}
