/*
 * Pairing exchange: the request is only a transaction handle, and the response adds error flags, a
 * message and an error list.
 */
namespace Manager.PavoHandlers
{
	public class PairingRequest
	{
		public TransactionHandle TransactionHandle { get; set; }
	}

	public class PairingResponse
	{
		public bool HasAbondon { get; set; }
		public bool HasError { get; set; }
		public string Message { get; set; }
		public TransactionHandle TransactionHandle { get; set; }
		public string[] Errors { get; set; }
	}
}
