/*
 * Calls the QR handler directly and drives Main through redirected console input and output. The
 * QR test decodes each data URL to check that it holds a PNG image.
 */
using Manager.PaparaVPosHandlers;
using Manager.ValidatorHandlers;
using System;
using System.IO;
using Xunit;

namespace Manager.Tests
{
	public class ProgramTests
	{
		[Fact]
		public void GenerateQRGivesAPngForEachOrder()
		{
			PaparaVPosResult first = PaparaVPosHandler.GenerateQR("1001");
			PaparaVPosResult second = PaparaVPosHandler.GenerateQR("1002");

			Assert.True(first.Success);
			Assert.NotEqual(first.QR, second.QR);
			foreach (PaparaVPosResult result in new[] { first, second })
			{
				Assert.StartsWith("data:image/png;base64,", result.QR);
				byte[] png = Convert.FromBase64String(result.QR.Substring("data:image/png;base64,".Length));
				// Every PNG file starts with the byte 0x89 followed by the letters "PNG".
				Assert.Equal(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G' }, new[] { png[0], png[1], png[2], png[3] });
			}
		}

		[Fact]
		public void MainAnswersEachLineUntilExit()
		{
			ValidatorHandler.ValidatorPort = string.Empty;
			StringWriter output = new StringWriter();
			// Seven input lines give five output lines. "hello" has one word and "pins 17" has no
			// colon, so each prints usage. "exit" ends the loop, so "qr 8" is never read.
			Console.SetIn(new StringReader("qr 7\nvalidator connect\npavo info\nhello\npins 17\nexit\nqr 8\n"));
			Console.SetOut(output);
			try
			{
				Program.Main();
			}
			finally
			{
				// Console.SetOut changes the writer for the whole process, so it is set back to
				// real standard output even if Main throws.
				Console.SetOut(new StreamWriter(Console.OpenStandardOutput()) { AutoFlush = true });
			}

			string[] lines = output.ToString().Split(new[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries);
			Assert.Equal(5, lines.Length);
			Assert.StartsWith("{\"Success\":true,\"QR\":\"data:image/png;base64,", lines[0]);
			Assert.Equal("{\"Success\":false,\"Message\":\"Para sayma cihazına bağlanılamadı\",\"Port\":null}", lines[1]);
			Assert.StartsWith("Hata: ", lines[2]);
			Assert.StartsWith("Kullanım: ", lines[3]);
			Assert.StartsWith("Kullanım: ", lines[4]);
		}
	}
}
