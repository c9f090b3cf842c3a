/*
 * Sends a series of pin commands over HTTP as one GET per tuple to RaspberryUrl/Item1/Item2. For
 * example, (17, 1) becomes a request to that setting followed by /17/1. Requests run one after
 * another on a single client with a three-second limit each. The first failure stops the loop, and
 * requests sent before it are not undone.
 */
using Manager.LogHandlers;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Net.Http;

namespace Manager.RaspberryHandlers
{
	public class RaspberryResult
	{
		public bool Success { get; set; }
		public string Message { get; set; }
	}

	public static class RaspberryHandler
	{
		[LogAspect]
		public static RaspberryResult Send(List<Tuple<int, int>> pins)
		{
			try
			{
				using (HttpClient client = new HttpClient())
				{
					client.Timeout = TimeSpan.FromSeconds(3); // 3 saniye içinde bağlantı kurulmalı
					foreach (Tuple<int, int> pin in pins)
					{
						// An HTTP error status, a network failure or a timeout produces a failure
						// result.
						client.GetAsync(new Uri(string.Format("{0}/{1}/{2}", ConfigurationManager.AppSettings["RaspberryUrl"], pin.Item1, pin.Item2))).GetAwaiter().GetResult().EnsureSuccessStatusCode();
					}
				}
				// Reached only after every request succeeded; an empty list returns success
				// without sending anything.
				return new RaspberryResult() { Success = true, Message = "" };
			}
			catch (OperationCanceledException)
			{
				// HttpClient reports its timeout as a TaskCanceledException, which derives from
				// OperationCanceledException and so lands here.
				return new RaspberryResult() { Success = false, Message = "Raspberry Pi ile bağlantı 3 saniye içerisinde sağlanamadı." };
			}
			catch (Exception ex)
			{
				return new RaspberryResult { Success = false, Message = "Hata: " + ex.Message };
			}
		}
	}
}
