/*
 * Identifies one device exchange: serial, fingerprint, sequence number and a timestamp string.
 */
namespace Manager.PavoHandlers
{
	public class TransactionHandle
	{
		public string SerialNumber { get; set; }
		public string TransactionDate { get; set; }
		public int TransactionSequence { get; set; }
		public string Fingerprint { get; set; }
	}
}
