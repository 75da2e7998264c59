// Stand-in for the publisher's web API, on 127.0.0.1 and used as the HTTP proxy of the game's
// requests: coupons it generated are accepted once ("OK"), others refused ("NOK"), and both are kept
// in a file across runs; it lists the coupon apps, names the promo image and link, counts promo
// clicks and serves blank images.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Web;

public class PublisherServer : IDisposable
{
	readonly TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
	readonly string couponsFile;
	/// <summary>Each coupon generated, and whether it was used.</summary>
	readonly Dictionary<string, bool> coupons = new Dictionary<string, bool>();
	readonly System.Random random = new System.Random();
	public int promoClicks;

	/// <param name="couponsFile">The file that keeps the coupons, a line each: the code, then " used" once used.</param>
	public PublisherServer(string couponsFile)
	{
		this.couponsFile = couponsFile;
		if (File.Exists(couponsFile))
			foreach (var line in File.ReadAllLines(couponsFile))
				coupons[line.Split(' ')[0]] = line.EndsWith(" used");
		listener.Start();
		new Thread(Serve) { IsBackground = true }.Start();
	}

	/// <summary>The proxy address the game's requests are sent through.</summary>
	public string Url { get { return "http://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port + "/"; } }

	void Serve()
	{
		while (true)
		{
			TcpClient client;
			try { client = listener.AcceptTcpClient(); } catch (Exception) { return; }
			ThreadPool.QueueUserWorkItem(_ => Handle(client));
		}
	}

	void Handle(TcpClient client)
	{
		using (client)
		using (var stream = client.GetStream())
		{
			var reader = new StreamReader(stream, Encoding.ASCII);
			var requestLine = reader.ReadLine() ?? "";
			string line, host = "localhost";
			while (!string.IsNullOrEmpty(line = reader.ReadLine()))
				if (line.StartsWith("Host:", StringComparison.OrdinalIgnoreCase)) host = line.Substring(5).Trim();
			var target = requestLine.Split(' ').Length > 1 ? requestLine.Split(' ')[1] : "/";
			var uri = target.StartsWith("http") ? new Uri(target) : new Uri("http://" + host + target);
			byte[] body;
			string type = "text/plain";
			lock (coupons) body = Answer(uri, ref type);
			var head = Encoding.ASCII.GetBytes("HTTP/1.1 " + (body == null ? "404 Not Found" : "200 OK") + "\r\nContent-Type: " + type
				+ "\r\nContent-Length: " + (body?.Length ?? 0) + "\r\nConnection: close\r\n\r\n");
			stream.Write(head, 0, head.Length);
			if (body != null) stream.Write(body, 0, body.Length);
		}
	}

	byte[] Answer(Uri uri, ref string type)
	{
		var query = HttpUtility.ParseQueryString(uri.Query);
		string origin = uri.Scheme + "://" + uri.Host;
		switch (uri.AbsolutePath)
		{
			case "/promoCoupons/generateCoupon.php":
				if (string.IsNullOrEmpty(query["appId"])) return Text("INVALID");
				string code;
				do code = "FD" + random.Next(100000, 999999); while (coupons.ContainsKey(code));
				coupons[code] = false;
				SaveCoupons();
				return Text(code);
			case "/promoCoupons/useCoupon.php":
				string coupon = query["coupon"] ?? "";
				if (!coupons.TryGetValue(coupon, out bool used) || used) return Text("NOK");
				coupons[coupon] = true;
				SaveCoupons();
				return Text("OK");
			case "/promoCoupons/getCouponApps.php":
				return Text("Street Drift;" + origin + "/images/app1.png;http://www.publisher.example/app/1;Drift!|Night Rally;"
					+ origin + "/images/app2.png;http://www.publisher.example/app/2;Rally!");
			case "/promoGame/getPromo.php":
				if (string.IsNullOrEmpty(query["platform"])) return Text("NOK");
				return Text(origin + "/images/promo.png;http://www.publisher.example/promo?platform=" + query["platform"] + "&from=" + query["appId"]);
			case "/promoGame/trackPromo.php":
				promoClicks++;
				return Text("OK");
		}
		if (uri.AbsolutePath.StartsWith("/images/")) { type = "image/png"; return new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }; }
		return null;
	}

	void SaveCoupons() { File.WriteAllLines(couponsFile, coupons.Select(c => c.Key + (c.Value ? " used" : ""))); }

	static byte[] Text(string s) { return Encoding.UTF8.GetBytes(s); }

	public void Dispose() { listener.Stop(); }
}
