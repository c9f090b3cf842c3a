/*
 * Shapes for aborting a payment: the request holds only a transaction handle, and the response
 * adds error flags, a message and an abort string.
 */
namespace Manager.PavoHandlers
{
	public class AbortCurrentPaymentRequest
	{
		public TransactionHandle TransactionHandle { get; set; }
	}

	public class AbortCurrentPaymentResponse
	{
		public bool HasAbondon { get; set; }
		public bool HasError { get; set; }
		public string Message { get; set; }
		public TransactionHandle TransactionHandle { get; set; }
		public AbortData Data { get; set; }
	}

	public class AbortData
	{
		public string abort { get; set; }
	}
}
