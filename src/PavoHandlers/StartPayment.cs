/*
 * Shapes for starting a card payment. The request pairs a transaction handle with a Payment
 * holding amount, installment count, puan, currency code, selected slots, a card-read timeout and
 * whether the card read may be dismissed. Its AdditionalInfo carries receipt options like
 * end-of-day plus a header, a footer and a list of name/value pairs. The response holds error
 * flags, a handle and outcome data: a success flag, card number, card type, brand and domain
 * texts, authorization code, cevapAciklama and receipt images.
 */
using System.Collections.Generic;

namespace Manager.PavoHandlers
{
	public class StartPaymentRequest
	{
		public TransactionHandle TransactionHandle { get; set; }
		public Payment Payment { get; set; }
	}

	public class Payment
	{
		/// <summary>
		/// Decimal keeps the amount exact through JSON, with no binary floating-point rounding.
		/// </summary>
		public decimal Amount { get; set; }
		public int installmentCount { get; set; }
		public decimal puan { get; set; }
		public string CurrencyCode { get; set; }
		public string[] SelectedSlots { get; set; }
		public int CardReadTimeout { get; set; }
		public bool AllowDismissCardRead { get; set; }
		public PaymentAdditionalInfo AdditionalInfo { get; set; }
	}

	public class PaymentAdditionalInfo
	{
		public bool print { get; set; }
		public bool receiptImage { get; set; }
		public bool customerReceiptImageEnabled { get; set; }
		public bool merchantReceiptImageEnabled { get; set; }
		public string receiptWidth { get; set; }
		public int headUnmaskLength { get; set; }
		public int tailUnmaskLength { get; set; }
		public string header { get; set; }
		public string footer { get; set; }
		public List<SlipExtraInfo> list { get; set; }
	}

	public class SlipExtraInfo
	{
		public string name { get; set; }
		public string value { get; set; }
	}

	public class StartPaymentResponse
	{
		public bool HasAbondon { get; set; }
		public bool HasError { get; set; }
		public string Message { get; set; }
		public TransactionHandle TransactionHandle { get; set; }
		public StartPaymentData Data { get; set; }
	}

	public class StartPaymentData
	{
		public int id { get; set; }
		public int transactionNo { get; set; }
		public string operationTypeText { get; set; }
		public bool isSuccessful { get; set; }
		public string cardNo { get; set; }
		public string cardTypeText { get; set; }
		public string cardBrandText { get; set; }
		public string cardDomainText { get; set; }
		public string cevapAciklama { get; set; }
		public string authorizationCode { get; set; }
		public string cardApplicationLabel { get; set; }
		public string customerReceiptImage { get; set; }
		public string merchantReceiptImage { get; set; }
	}
}
