/*
 * Tests the validator handler against the simulated driver, which finds a device only on the port
 * named by VALIDATOR_PORT. The constructor runs before each test: it resets the handler, puts the
 * device on COM3 and deletes the log file. Parallel runs are disabled because the tests share this
 * static state, the environment variable and the log file.
 */
using Manager.LogHandlers;
using Manager.ValidatorHandlers;
using System;
using System.IO;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Manager.Tests
{
	public class ValidatorTests
	{
		public ValidatorTests()
		{
			ValidatorHandler.Init();
			ValidatorHandler.ValidatorPort = string.Empty;
			Environment.SetEnvironmentVariable("VALIDATOR_PORT", "COM3");
			File.Delete(LogAspect.LogFile);
		}

		[Fact]
		public void ConnectBeforeSearchFails()
		{
			ValidatorResult result = ValidatorHandler.Connect();

			Assert.False(result.Success);
			Assert.Equal("Para sayma cihazına bağlanılamadı", result.Message);
		}

		[Fact]
		public void SearchFindsTheDevicePortOrNone()
		{
			// With the device on COM3 the search is expected to report that port. Unsetting the
			// variable leaves the driver with no device at all.
			Assert.Equal("COM3", ValidatorHandler.Search().Port);

			Environment.SetEnvironmentVariable("VALIDATOR_PORT", null);
			ValidatorResult result = ValidatorHandler.Search();

			Assert.False(result.Success);
			Assert.Equal("Validator bağlanamadı", result.Message);
			Assert.Equal("None", result.Port);
		}

		[Fact]
		public void ConnectDisconnectAndResetAfterSearch()
		{
			ValidatorHandler.Search();

			Assert.True(ValidatorHandler.Connect().Success);
			Assert.True(ValidatorHandler.Validator.Enabled);
			// The simulated device accepts protocol versions up to 8. The log line shows the
			// returned value after "=>".
			Assert.Contains("ValidatorHandler.FindMaxProtocolVersion() => 8", File.ReadAllText(LogAspect.LogFile));
			Assert.True(ValidatorHandler.Disconnect().Success);
			Assert.False(ValidatorHandler.Validator.Enabled);
			Assert.True(ValidatorHandler.Reset().Success);
			// A reset in the driver closes the port, so afterwards the port reads as closed.
			Assert.False(ValidatorHandler.Validator.SSPComms.IsOpen);
		}

		[Fact]
		public void LogAspectLogsEachCallAndThrowsOnTheException()
		{
			// With a null driver, the test expects SetupValidator to throw a
			// NullReferenceException, which the aspect logs and rethrows. Search then returns a
			// "Validator Hata: " result, and the log holds exactly these two lines.
			ValidatorHandler.Validator = null;

			ValidatorResult result = ValidatorHandler.Search();

			Assert.StartsWith("Validator Hata: ", result.Message);
			string[] lines = File.ReadAllLines(LogAspect.LogFile);
			Assert.Equal(2, lines.Length);
			Assert.Contains("ValidatorHandler.SetupValidator(\"COM1\") !! NullReferenceException", lines[0]);
			Assert.Contains("ValidatorHandler.Search() => {\"Success\":false,\"Message\":\"Validator Hata: ", lines[1]);
		}
	}
}
