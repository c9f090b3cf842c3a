/*
 * Drives a validator device on a serial port through a shared static CValidator. Search probes
 * COM1 to COM20 and records the first port where the device opens and negotiates keys; Connect,
 * Disconnect and Reset all refuse to work without that port. Connect starts the device and
 * launches a background task that polls it while IsRunning is set. Disconnect clears the flag,
 * waits for that task, then disables the device and closes the port. Every open is preceded by
 * SetupValidator, which points the command structure at the port.
 */
using Manager.LogHandlers;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Manager.ValidatorHandlers
{
	public class ValidatorResult
	{
		public bool Success { get; set; }
		public string Message { get; set; }
		public string Port { get; set; }
	}

	public static class ValidatorHandler
	{
		public static string ValidatorPort { get; set; } = string.Empty;
		public static CValidator Validator { get; set; } = new CValidator();
		private static bool IsRunning { get; set; } = false;
		/// <summary>
		/// Starts as a completed task, so Disconnect can wait on it even if Connect never launched
		/// a poll loop.
		/// </summary>
		private static Task PollTask { get; set; } = Task.CompletedTask;

		[LogAspect]
		public static void Init()
		{
			Validator = new CValidator();
		}

		[LogAspect]
		public static ValidatorResult Search()
		{
			try
			{
				List<string> comPorts = new List<string>();
				for (int i = 1; i <= 20; i++)
					comPorts.Add(string.Format("COM{0}", i));

				foreach (string comPort in comPorts)
				{
					try
					{
						SetupValidator(comPort);
						// Two attempts per port, 100 ms apart, so a full scan makes at most 40
						// open attempts.
						for (int i = 1; i <= 2; i++)
						{
							if (TryOpenValidator())
							{
								Validator.SSPComms.CloseComPort();
								ValidatorPort = comPort;
								return new ValidatorResult { Success = true, Message = "", Port = comPort };
							}
							Thread.Sleep(100);
						}
					}
					catch (Exception ex)
					{
						// An exception on any port ends the scan at once rather than moving on to
						// the next port.
						return new ValidatorResult { Success = false, Message = "Validator Hata: " + ex.Message, Port = "None" };
					}
				}
				return new ValidatorResult { Success = false, Message = "Validator bağlanamadı", Port = "None" };
			}
			catch (Exception ex)
			{
				return new ValidatorResult { Success = false, Message = "Validator Hata: " + ex.Message, Port = "None" };
			}
		}

		[LogAspect]
		public static ValidatorResult Connect()
		{
			if (string.IsNullOrEmpty(ValidatorPort))
				return new ValidatorResult { Success = false, Message = "Para sayma cihazına bağlanılamadı" };

			try
			{
				SetupValidator(ValidatorPort);
				// Raises the timeout from the 250 that SetupValidator set for probing to 3000 for
				// the running device.
				Validator.CommandStructure.Timeout = 3000u;
				for (int i = 1; i <= 5; i++)
				{
					if (TryStartValidator())
					{
						IsRunning = true;

						// The loop checks IsRunning only between polls, so stopping can take up to
						// one poll plus 100 ms.
						PollTask = Task.Run(() =>
						{
							while (IsRunning)
							{
								Validator.DoPoll();
								Thread.Sleep(100);
							}
						});

						return new ValidatorResult { Success = true, Message = "" };
					}
					Thread.Sleep(1000);
				}
				return new ValidatorResult { Success = false, Message = "Para sayma cihazına bağlanılamadı" };
			}
			catch (Exception ex)
			{
				return new ValidatorResult { Success = false, Message = "Para sayma cihazı hatası: " + ex.Message };
			}
		}

		[LogAspect]
		public static ValidatorResult Disconnect()
		{
			if (string.IsNullOrEmpty(ValidatorPort))
				return new ValidatorResult { Success = false, Message = "Para sayma cihazı bağlı değilken disconnect edilemez" };

			try
			{
				// The flag is cleared and the poll loop waited out before the port is used here, so
				// the two never talk to the device at once.
				IsRunning = false;
				Task.WaitAny(PollTask);
				Validator.DisableValidator();
				Validator.SSPComms.CloseComPort();
				return new ValidatorResult { Success = true, Message = "" };
			}
			catch (Exception ex)
			{
				return new ValidatorResult { Success = false, Message = "Para sayma cihazı hatası: " + ex.Message };
			}
		}

		[LogAspect]
		public static ValidatorResult Reset()
		{
			if (string.IsNullOrEmpty(ValidatorPort))
				return new ValidatorResult { Success = false, Message = "Para sayma cihazı bağlı değilken reset edilemez" };

			try
			{
				// Disconnect's result is ignored. IsRunning stays false afterwards, so the
				// restarted device is not polled until Connect runs again.
				Disconnect();
				try
				{
					SetupValidator(ValidatorPort);
					Validator.CommandStructure.Timeout = 3000u;
					for (int i = 1; i <= 5; i++)
					{
						if (TryStartValidator())
						{
							Validator.Reset();
							return new ValidatorResult { Success = true, Message = "" };
						}
						Task.Delay(1000).Wait();
					}
					return new ValidatorResult { Success = false, Message = "Para sayma cihazına reset atılamadı" };
				}
				catch (Exception ex)
				{
					return new ValidatorResult { Success = false, Message = "Para sayma cihazı hatası: " + ex.Message };
				}
			}
			catch (Exception ex)
			{
				return new ValidatorResult { Success = false, Message = "Para sayma cihazı hatası: " + ex.Message };
			}
		}

		[LogAspect]
		private static void SetupValidator(string comPort)
		{
			Global.ComPort = comPort;
			Global.SSPAddress = 0;
			Validator.CommandStructure.ComPort = Global.ComPort;
			Validator.CommandStructure.SSPAddress = Global.SSPAddress;
			Validator.CommandStructure.Timeout = 250u;
		}

		[LogAspect]
		private static bool TryOpenValidator()
		{
			Validator.SSPComms.CloseComPort();
			Validator.CommandStructure.EncryptionStatus = false;
			if (Validator.OpenComPort() && Validator.NegotiateKeys())
				return true;
			return false;
		}

		[LogAspect]
		private static bool TryStartValidator()
		{
			Validator.SSPComms.CloseComPort();
			Validator.CommandStructure.EncryptionStatus = false;
			if (Validator.OpenComPort() && Validator.NegotiateKeys())
			{
				Validator.CommandStructure.EncryptionStatus = true;
				byte version = FindMaxProtocolVersion();
				// For example, if 8 is the first version rejected, the probe returns 7 and it is
				// set. A result of 5 or 6 is not sent again.
				if (version > 6) Validator.SetProtocolVersion(version);
				Validator.ValidatorSetupRequest();
				Validator.GetSerialNumber();
				if (IsUnitTypeSupported(Validator.UnitType))
				{
					Validator.SetInhibits();
					Validator.EnableValidator();
					return true;
				}

			}
			return false;
		}

		[LogAspect]
		private static bool IsUnitTypeSupported(char type)
		{
			// Only the zero character is accepted; any other UnitType makes TryStartValidator fail
			// without enabling the device.
			return type == '\0';
		}

		[LogAspect]
		private static byte FindMaxProtocolVersion()
		{
			// Tries versions upward from 6 and returns the one before the first reply whose first
			// byte is 248. If 6 and 7 pass and 8 gets 248, the result is 7; if 6 itself gets 248,
			// the result is 5. If no version through 20 gets 248, the counter reaches 21 and 6 is
			// returned.
			byte version = 6;
			while (true)
			{
				Validator.SetProtocolVersion(version);
				if (Validator.CommandStructure.ResponseData[0] == 248) return --version;
				version++;
				if (version > 20) return 6;
			}
		}
	}
}
