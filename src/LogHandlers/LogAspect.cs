using AspectInjector.Broker;
using Newtonsoft.Json;
using System;
using System.IO;

namespace Manager.LogHandlers
{
	/// <summary>
	/// Every call of a marked method appends one line to log.txt in the program's folder: the
	/// time, Class.Method, the arguments and the value returned or the exception, which is thrown
	/// on unchanged.
	/// </summary>
	[Aspect(Scope.Global)]
	[Injection(typeof(LogAspect))]
	[AttributeUsage(AttributeTargets.Method)]
	public class LogAspect : Attribute
	{
		public static string LogFile { get; } = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "log.txt");
		private static readonly object fileLock = new object();

		[Advice(Kind.Around, Targets = Target.Method)]
		public object Log([Argument(Source.Type)] Type type, [Argument(Source.Name)] string name, [Argument(Source.Arguments)] object[] arguments, [Argument(Source.Target)] Func<object[], object> target)
		{
			string json = JsonConvert.SerializeObject(arguments);
			string call = string.Format("{0:yyyy-MM-dd HH:mm:ss.fff} {1}.{2}({3})", DateTime.Now, type.Name, name, json.Substring(1, json.Length - 2));
			try
			{
				object result = target(arguments);
				Write(call + " => " + JsonConvert.SerializeObject(result));
				return result;
			}
			catch (Exception ex)
			{
				Write(call + " !! " + ex.GetType().Name + ": " + ex.Message);
				throw;
			}
		}

		private static void Write(string line)
		{
			lock (fileLock)
			{
				File.AppendAllText(LogFile, line + Environment.NewLine);
			}
		}
	}
}
