// Part of the stand-ins for the devices that cannot be had here: a plain HTTP listener on this
// machine that hands each request to the device it stands for and prints what passes.
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;

namespace Devices
{
	public abstract class StandIn
	{
		private readonly HttpListener listener = new HttpListener();
		public List<string> Lines { get; } = new List<string>();

		public void Start(string url)
		{
			listener.Prefixes.Add(url + "/");
			listener.Start();
			new Thread(Serve) { IsBackground = true }.Start();
		}

		public void Stop()
		{
			listener.Close();
		}

		/// <summary>
		/// The answer's body to a request such as "POST /Pairing", or null for 404.
		/// </summary>
		protected abstract string Answer(string request, string body);

		protected void Print(string line)
		{
			lock (Lines)
				Lines.Add(line);
			System.Console.WriteLine(line);
		}

		private void Serve()
		{
			while (listener.IsListening)
			{
				HttpListenerContext context;
				try
				{
					context = listener.GetContext();
				}
				catch (HttpListenerException)
				{
					return;
				}
				string body = new StreamReader(context.Request.InputStream).ReadToEnd();
				string answer = Answer(context.Request.HttpMethod + " " + context.Request.Url.AbsolutePath, body);
				context.Response.StatusCode = answer == null ? 404 : 200;
				byte[] bytes = Encoding.UTF8.GetBytes(answer ?? "");
				context.Response.OutputStream.Write(bytes, 0, bytes.Length);
				context.Response.Close();
			}
		}
	}
}
