// The start program's stand-in for the game's own web hosts: the maintenance check (a 2xx answer means
// online) and the shop list download ("sku;promo;sku;promo..."). A small HTTP server on the loopback
// address; Host.Boot starts it once per process and points the settings MAINTENANCE_URL and SHOP_ITEMS_URL
// at it unless they are set already. While INTERNET_REACHABLE is "0" it answers 503, as when no connection
// reaches those hosts.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

public static class LocalServer
{
	/// <summary>The shop list names the products of IAP_Manager.buyableItems in their order, none on promotion.</summary>
	static readonly Dictionary<string, string> files = new Dictionary<string, string>
	{
		["/maintenance.txt"] = "ok",
		["/shopitems.txt"] = "product_doublecoins;0;product_removeads;0;product_coins_1;0;product_coins_2;0;product_coins_3;0;product_coins_4;0;product_coins_5;0",
	};
	static HttpListener listener;

	public static void Start()
	{
		if (listener != null)
			return;
		TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		string root = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port + "/";
		probe.Stop();
		listener = new HttpListener();
		listener.Prefixes.Add(root);
		listener.Start();
		new Thread(Serve) { IsBackground = true }.Start();
		foreach (var (name, file) in new[] { ("MAINTENANCE_URL", "maintenance.txt"), ("SHOP_ITEMS_URL", "shopitems.txt") })
			if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable(name)))
				Environment.SetEnvironmentVariable(name, root + file);
	}

	static void Serve()
	{
		while (true)
		{
			HttpListenerContext context = listener.GetContext();
			string body;
			if (Environment.GetEnvironmentVariable("INTERNET_REACHABLE") == "0")
				context.Response.StatusCode = 503;
			else if (!files.TryGetValue(context.Request.Url.AbsolutePath, out body))
				context.Response.StatusCode = 404;
			else
			{
				byte[] bytes = Encoding.UTF8.GetBytes(body);
				context.Response.OutputStream.Write(bytes, 0, bytes.Length);
			}
			context.Response.Close();
		}
	}
}
