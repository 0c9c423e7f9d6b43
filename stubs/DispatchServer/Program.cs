// Stand-in for the dispatch server, which commands the terminals: it answers the SOAP 1.1 calls of
// BasicHttpBinding_IDataExchange (src/DriversWorkSpace/Exchange/LEOWebService.cs) at http://127.0.0.1:PORT/DriversWorkSpace/.
// Start: mono DispatchServer.exe [PORT [FOLDER]] (4444 and ./Messages by default).
// It prints one line a call with the values it got and answers Failed = false. GetServerMessages answers with the
// server messages in FOLDER, one *.xml file a ServerMessage with its xsi:type; ConfirmServerMessages removes the files
// whose Id it names. While FOLDER holds a file Failed.txt, every call answers Failed = true with that file's text as
// Exception, as the server does when it cannot serve the terminal.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Text;
using System.Xml.Linq;

namespace DispatchServer
{
	internal static class Program
	{
		private static readonly XNamespace Soap = "http://schemas.xmlsoap.org/soap/envelope/";
		private static readonly XNamespace Service = "http://dispatch.example";
		private static readonly XNamespace Contract = "http://schemas.datacontract.org/2004/07/ZALTANO.Monitoring.DriversWorkSpace";
		private static readonly XNamespace Xsi = "http://www.w3.org/2001/XMLSchema-instance";

		private static void Main(string[] args)
		{
			int port = args.Length > 0 ? int.Parse(args[0]) : 4444;
			string folder = Path.GetFullPath(args.Length > 1 ? args[1] : "Messages");
			Directory.CreateDirectory(folder);

			var listener = new HttpListener();
			listener.Prefixes.Add("http://127.0.0.1:" + port + "/DriversWorkSpace/");
			listener.Start();
			Console.WriteLine("DispatchServer: http://127.0.0.1:{0}/DriversWorkSpace/, messages in {1}", port, folder);

			while (true)
			{
				HttpListenerContext context = listener.GetContext();
				try
				{
					Answer(context, folder);
				}
				catch (Exception ex)
				{
					Console.WriteLine("Error: " + ex.Message);
					context.Response.StatusCode = 500;
				}
				context.Response.Close();
			}
		}

		private static void Answer(HttpListenerContext context, string folder)
		{
			XElement call = XDocument.Load(context.Request.InputStream).Root.Element(Soap + "Body").Elements().First();
			string operation = call.Name.LocalName;
			Console.WriteLine(operation + " " + string.Join(", ", call.Elements().Select(e => e.Name.LocalName + "=" + Describe(e))));

			string failFile = Path.Combine(folder, "Failed.txt");
			string failure = File.Exists(failFile) ? File.ReadAllText(failFile).Trim() : null;

			var result = new XElement(Service + (operation + "Result"),
				new XAttribute(XNamespace.Xmlns + "a", Contract), new XAttribute(XNamespace.Xmlns + "i", Xsi));
			if (operation == "GetServerMessages")
			{
				result.Add(failure != null ? Nil(Contract + "Data") : new XElement(Contract + "Data", ReadMessages(folder).Select(m => m.Value)));
			}
			else if (operation == "ConfirmServerMessages" && failure == null)
			{
				var ids = new HashSet<string>(call.Elements().Last().Elements().Select(e => e.Value));
				foreach (var message in ReadMessages(folder).Where(m => ids.Contains(MessageId(m.Value))))
				{
					File.Delete(message.Key);
					Console.WriteLine("  removed " + Path.GetFileName(message.Key));
				}
			}
			result.Add(failure != null ? new XElement(Contract + "Exception", failure) : Nil(Contract + "Exception"));
			result.Add(new XElement(Contract + "Failed", failure != null ? "true" : "false"));

			var envelope = new XElement(Soap + "Envelope", new XAttribute(XNamespace.Xmlns + "s", Soap),
				new XElement(Soap + "Body", new XElement(Service + (operation + "Response"), result)));
			byte[] body = new UTF8Encoding(false).GetBytes(envelope.ToString(SaveOptions.DisableFormatting));
			context.Response.ContentType = "text/xml; charset=utf-8";
			context.Response.ContentLength64 = body.Length;
			context.Response.OutputStream.Write(body, 0, body.Length);
		}

		/// <summary>
		/// The message files of the folder by path, each file's root element as it stands; a file that is no XML is skipped.
		/// </summary>
		private static List<KeyValuePair<string, XElement>> ReadMessages(string folder)
		{
			var messages = new List<KeyValuePair<string, XElement>>();
			foreach (string file in Directory.GetFiles(folder, "*.xml").OrderBy(f => f, StringComparer.Ordinal))
			{
				try
				{
					messages.Add(new KeyValuePair<string, XElement>(file, XDocument.Load(file).Root));
				}
				catch (Exception ex)
				{
					Console.WriteLine("  skipped " + Path.GetFileName(file) + ": " + ex.Message);
				}
			}
			return messages;
		}

		private static string MessageId(XElement message)
		{
			XElement id = message.Elements().FirstOrDefault(e => e.Name.LocalName == "Id");
			return id == null ? null : id.Value;
		}

		private static XElement Nil(XName name)
		{
			return new XElement(name, new XAttribute(Xsi + "nil", "true"));
		}

		/// <summary>
		/// One value of a call as text: nested elements in braces, after their xsi:type if they have one;
		/// the monitoring data of SendRawData decoded from Base64 and gzip.
		/// </summary>
		private static string Describe(XElement value)
		{
			if ((string)value.Attribute(Xsi + "nil") == "true")
				return "null";
			if (value.Name.LocalName == "monitoringRawDataBase64")
			{
				using (var zip = new GZipStream(new MemoryStream(Convert.FromBase64String(value.Value)), CompressionMode.Decompress))
					return Describe(XDocument.Load(zip).Root);
			}
			if (!value.HasElements)
				return value.Value;
			string type = (string)value.Attribute(Xsi + "type");
			return (type == null ? "" : type.Substring(type.IndexOf(':') + 1)) + "{" + string.Join(", ", value.Elements().Select(e => e.Name.LocalName + "=" + Describe(e))) + "}";
		}
	}
}
