// Stand-in for the maker's Android receipt-verification server (the page Config posts each paid
// Google Play receipt to). A plain HTTP server on 127.0.0.1 that answers in the form Config
// parses: the posted product id followed by "++++" when the receipt is verified, "----" when
// not. It cannot check a Google signature, so it verifies nothing, unless a test's own call
// sets ReceiptServer.nextReceiptVerified: then the next receipt is verified (and it resets).
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using UnityEngine;

public static class ReceiptServer
{
	/// the host name in Config's verification URL
	public const string HostName = "receipts.example";

	// Test hook: when set, the next receipt posted is verified (then it resets to false).
	public static bool nextReceiptVerified
	{
		get { return Volatile.Read(ref s_verifyNext) != 0; }
		set { Volatile.Write(ref s_verifyNext, value ? 1 : 0); }
	}
	static int s_verifyNext;
	static HttpListener s_listener;
	static string s_url;

	/// Start the server once per process and point Config's host name at it (the host's
	/// Program.Start calls this for every run).
	public static void Start()
	{
		nextReceiptVerified = false;
		if (s_listener == null)
		{
			var probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			int port = ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();
			s_url = "http://127.0.0.1:" + port + "/";
			s_listener = new HttpListener();
			s_listener.Prefixes.Add(s_url);
			s_listener.Start();
			new Thread(Serve) { IsBackground = true, Name = "ReceiptServer" }.Start();
		}
		StandIn.HostMap[HostName] = s_url;
	}

	static void Serve()
	{
		while (true)
		{
			HttpListenerContext c = s_listener.GetContext();
			try { Answer(c); }
			catch (Exception) { }	// a client that went away; the next one is served
		}
	}

	static void Answer(HttpListenerContext c)
	{
		string product = null;
		if (c.Request.HttpMethod == "POST")
			using (var r = new StreamReader(c.Request.InputStream, Encoding.UTF8))
				foreach (string pair in r.ReadToEnd().Split('&'))
					if (pair.StartsWith("product=")) product = WebUtility.UrlDecode(pair.Substring(8));
		string text = "no receipt";
		if (product == null) c.Response.StatusCode = 400;
		else text = product + (Interlocked.Exchange(ref s_verifyNext, 0) != 0 ? "++++" : "----");
		byte[] body = Encoding.UTF8.GetBytes(text);
		c.Response.ContentType = "text/plain";
		c.Response.OutputStream.Write(body, 0, body.Length);
		c.Response.Close();
	}
}
