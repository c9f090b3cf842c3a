// Stand-in for the banknote validator's driver (CValidator, Global) and for the device on the
// serial port, neither of which can be had here. It simulates one validator on the port that the
// environment variable VALIDATOR_PORT names; with it unset there is no device at all.
using System;
using System.Threading;

public static class Global
{
	public static string ComPort { get; set; }
	public static byte SSPAddress { get; set; }
}

public class SSPComms
{
	public bool IsOpen { get; set; }

	public void CloseComPort()
	{
		IsOpen = false;
	}
}

public class CommandStructure
{
	public string ComPort { get; set; }
	public byte SSPAddress { get; set; }
	public uint Timeout { get; set; }
	public bool EncryptionStatus { get; set; }
	public byte[] ResponseData { get; } = new byte[255];
}

public class CValidator
{
	private const byte Ok = 240;
	private const byte ParameterOutOfRange = 248;
	// The highest protocol version that the simulated device accepts.
	private const byte MaxProtocolVersion = 8;

	public SSPComms SSPComms { get; } = new SSPComms();
	public CommandStructure CommandStructure { get; } = new CommandStructure();
	public char UnitType { get; private set; } = char.MaxValue;
	public bool Enabled { get; private set; }
	private int busy;

	public bool OpenComPort()
	{
		string port = Environment.GetEnvironmentVariable("VALIDATOR_PORT");
		SSPComms.IsOpen = !string.IsNullOrEmpty(port) && port == CommandStructure.ComPort;
		return SSPComms.IsOpen;
	}

	public bool NegotiateKeys()
	{
		return Command(Ok);
	}

	public bool SetProtocolVersion(byte version)
	{
		return Command(version <= MaxProtocolVersion ? Ok : ParameterOutOfRange);
	}

	public bool ValidatorSetupRequest()
	{
		if (!Command(Ok)) return false;
		UnitType = '\0';
		return true;
	}

	public bool GetSerialNumber()
	{
		return Command(Ok);
	}

	public bool SetInhibits()
	{
		return Command(Ok);
	}

	public bool EnableValidator()
	{
		return Enabled = Command(Ok);
	}

	public bool DisableValidator()
	{
		if (!Command(Ok)) return false;
		Enabled = false;
		return true;
	}

	public bool Reset()
	{
		if (!Command(Ok)) return false;
		// The device restarts, so it drops the connection and comes back disabled.
		Enabled = false;
		SSPComms.CloseComPort();
		return true;
	}

	public bool DoPoll()
	{
		return Command(Ok);
	}

	// A command reaches the device only through an open port and takes a while on the line; one
	// sent while another is still on the line is garbled and gets no answer. The device answers
	// with its code.
	private bool Command(byte answer)
	{
		if (!SSPComms.IsOpen || Interlocked.Exchange(ref busy, 1) == 1) return false;
		Thread.Sleep(20);
		CommandStructure.ResponseData[0] = answer;
		Volatile.Write(ref busy, 0);
		return answer == Ok;
	}
}
