// Stand-in for the web interface of the command station (a device that can't be had here). It
// listens on this machine and answers the requests ControlGui sends: /cgi-bin/screen (a bitmap it
// draws, sent as image/bmp: the screen window shows no other type), /cgi-bin/stconfig (the
// configuration it holds), /cgi-bin/rsconfig (a multipart upload that replaces that configuration),
// /cgi-bin/reset and /cgi-bin/upload (firmware; the upload is checked for arriving whole).
// Start: mono CommandStationWeb.exe [port] (default 80, address 127.0.0.1).
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Net;
using System.Text;

namespace CommandStationWeb
{
	public class CommandStationWebServer : IDisposable
	{
		private readonly HttpListener m_Listener = new HttpListener();
		private byte[] m_Configuration = Encoding.ASCII.GetBytes("[Zentrale]\r\nName=Stand-in\r\n");

		public CommandStationWebServer(int port)
		{
			m_Listener.Prefixes.Add(string.Format("http://127.0.0.1:{0}/", port));
		}

		/// <summary>The configuration that a backup returns and a restore replaces.</summary>
		public byte[] Configuration
		{
			get { lock (this) return m_Configuration; }
		}

		/// <summary>Number of firmware uploads that arrived whole.</summary>
		public int FirmwareUploads { get; private set; }

		/// <summary>Number of resets received.</summary>
		public int Resets { get; private set; }

		public void Start()
		{
			m_Listener.Start();
			m_Listener.BeginGetContext(OnContext, null);
		}

		public void Dispose()
		{
			m_Listener.Close();
		}

		private void OnContext(IAsyncResult result)
		{
			HttpListenerContext context;
			try
			{
				context = m_Listener.EndGetContext(result);
				m_Listener.BeginGetContext(OnContext, null);
			}
			catch (Exception)
			{
				return; // listener closed
			}
			try
			{
				Handle(context);
			}
			catch (Exception ex)
			{
				Reply(context, 500, "text/plain", Encoding.ASCII.GetBytes(ex.Message));
			}
		}

		private void Handle(HttpListenerContext context)
		{
			string path = context.Request.Url.AbsolutePath;
			Console.WriteLine("{0} {1}", context.Request.HttpMethod, context.Request.Url.PathAndQuery);
			switch (path)
			{
				case "/cgi-bin/screen":
					Reply(context, 200, "image/bmp", DrawScreen());
					break;
				case "/cgi-bin/stconfig":
					Reply(context, 200, "application/octet-stream", Configuration);
					break;
				case "/cgi-bin/reset":
					Resets++;
					Reply(context, 200, "text/plain", Encoding.ASCII.GetBytes("OK"));
					break;
				case "/cgi-bin/rsconfig":
				case "/cgi-bin/upload":
					byte[] file = ReadUploadedFile(context.Request);
					if (file == null)
					{
						Reply(context, 400, "text/plain", Encoding.ASCII.GetBytes("incomplete upload"));
						break;
					}
					if (path == "/cgi-bin/rsconfig")
					{
						lock (this) m_Configuration = file;
					}
					else
					{
						FirmwareUploads++;
					}
					Console.WriteLine("{0}: {1} bytes received whole", path, file.Length);
					Reply(context, 200, "text/plain", Encoding.ASCII.GetBytes(file.Length + " bytes received"));
					break;
				default:
					Reply(context, 404, "text/plain", Encoding.ASCII.GetBytes("not found"));
					break;
			}
		}

		/// <summary>
		/// Reads a multipart/form-data body and returns the bytes of its file part; null when the
		/// body is shorter than its Content-Length or the closing boundary is missing.
		/// </summary>
		private static byte[] ReadUploadedFile(HttpListenerRequest request)
		{
			string contentType = request.ContentType ?? string.Empty;
			int b = contentType.IndexOf("boundary=", StringComparison.OrdinalIgnoreCase);
			if (b < 0)
				return null;
			string boundary = "--" + contentType.Substring(b + "boundary=".Length).Trim('"');
			MemoryStream body = new MemoryStream();
			request.InputStream.CopyTo(body);
			byte[] data = body.ToArray();
			if (request.ContentLength64 >= 0 && data.Length != request.ContentLength64)
				return null;
			// Header and closing boundary are ASCII; Latin-1 maps each byte to one char.
			string text = Encoding.GetEncoding(28591).GetString(data);
			int start = text.IndexOf(boundary, StringComparison.Ordinal);
			int headerEnd = start < 0 ? -1 : text.IndexOf("\r\n\r\n", start, StringComparison.Ordinal);
			int end = text.LastIndexOf("\r\n" + boundary + "--", StringComparison.Ordinal);
			if (headerEnd < 0 || end < headerEnd)
				return null;
			byte[] file = new byte[end - headerEnd - 4];
			Buffer.BlockCopy(data, headerEnd + 4, file, 0, file.Length);
			return file;
		}

		private static byte[] DrawScreen()
		{
			using (Bitmap bitmap = new Bitmap(320, 240))
			using (Graphics g = Graphics.FromImage(bitmap))
			using (Font font = new Font(FontFamily.GenericSansSerif, 12))
			{
				g.Clear(Color.DarkSlateGray);
				g.DrawRectangle(Pens.White, 4, 4, 311, 231);
				g.DrawString("Command station (stand-in)", font, Brushes.White, 12, 12);
				g.DrawString(DateTime.Now.ToString("HH:mm:ss"), font, Brushes.Yellow, 12, 40);
				MemoryStream ms = new MemoryStream();
				bitmap.Save(ms, ImageFormat.Bmp);
				return ms.ToArray();
			}
		}

		private static void Reply(HttpListenerContext context, int status, string contentType, byte[] content)
		{
			context.Response.StatusCode = status;
			context.Response.ContentType = contentType;
			context.Response.ContentLength64 = content.Length;
			context.Response.OutputStream.Write(content, 0, content.Length);
			context.Response.Close();
		}

		public static void Main(string[] args)
		{
			int port = args.Length > 0 ? int.Parse(args[0]) : 80;
			using (CommandStationWebServer server = new CommandStationWebServer(port))
			{
				server.Start();
				Console.WriteLine("Command station web stand-in listening on http://127.0.0.1:{0}/", port);
				System.Threading.Thread.Sleep(System.Threading.Timeout.Infinite);
			}
		}
	}
}
