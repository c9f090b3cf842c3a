/*
 * Turns an order id into a PNG QR code returned as a data URI string. The id is appended to a
 * fixed payment address, encoded with QRCoder at error-correction level Q, drawn to a bitmap and
 * saved as PNG into memory, then Base64-encoded. Any exception becomes a result with Success
 * false, a null QR and the exception text in Message.
 */
using QRCoder;
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

namespace Manager.PaparaVPosHandlers
{
	public class PaparaVPosHandler
	{
		public static PaparaVPosResult GenerateQR(string orderId)
		{
			try
			{
				string text = "https://payment.kioskpay.example/?order_id=" + orderId;
				using (QRCodeGenerator qrGenerator = new QRCodeGenerator())
				{
					using (QRCodeData data = qrGenerator.CreateQrCode(text, QRCodeGenerator.ECCLevel.Q))
					{
						using (QRCode qrCode = new QRCode(data))
						{
							using (Bitmap qrBitmap = qrCode.GetGraphic(20))
							{
								using (MemoryStream ms = new MemoryStream())
								{
									qrBitmap.Save(ms, ImageFormat.Png);
									// ToArray copies the whole stream no matter where Save left
									// its position, so no rewind is needed.
									string base64String = Convert.ToBase64String(ms.ToArray());
									return new PaparaVPosResult
									{
										Success = true,
										QR = "data:image/png;base64," + base64String,
										Message = "QR code generated successfully"
									};
								}
							}
						}
					}
				}
			}
			catch (Exception ex)
			{
				return new PaparaVPosResult
				{
					Success = false,
					QR = null,
					Message = "Error generating QR: " + ex.Message,
				};
			}
		}
	}

	public class PaparaVPosResult
	{
		public bool Success { get; set; }
		public string QR { get; set; }
		public string Message { get; set; }
	}
}
