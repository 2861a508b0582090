// Plain stand-in for the PlayFab game server (the few Client calls the game makes), not the real
// service. State is kept in memory. Every answer is HTTP 200; the JSON "code" tells the outcome.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Text.Json;

class Program
{
    static readonly Dictionary<string, string> Coupons = new Dictionary<string, string>
    {
        { "GOLD500", "gold_500" },
        { "GOLD1000", "gold_1000" },
        { "GIFT100", "gold_100" }
    };
    static readonly HashSet<string> redeemed = new HashSet<string>();
    static readonly Dictionary<string, string> devices = new Dictionary<string, string>();
    static readonly Dictionary<string, string> tickets = new Dictionary<string, string>();

    static void Main(string[] args)
    {
        string prefix = "http://127.0.0.1:" + (args.Length > 0 ? args[0] : "5055") + "/";
        HttpListener listener = new HttpListener();
        listener.Prefixes.Add(prefix);
        listener.Start();
        Console.WriteLine("PlayFab stand-in listening on " + prefix);
        Console.Out.Flush();
        while (true)
        {
            HttpListenerContext ctx = listener.GetContext();
            string answer;
            try
            {
                string body = new StreamReader(ctx.Request.InputStream, Encoding.UTF8).ReadToEnd();
                answer = Handle(ctx.Request.HttpMethod, ctx.Request.Url.AbsolutePath, ctx.Request.Headers["X-Authentication"], body);
            }
            catch (Exception)
            {
                answer = Error(400, "BadRequest", "InvalidParams", "Invalid input parameters");
            }
            byte[] bytes = Encoding.UTF8.GetBytes(answer);
            ctx.Response.StatusCode = 200;
            ctx.Response.ContentType = "application/json";
            ctx.Response.ContentLength64 = bytes.Length;
            ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
            ctx.Response.Close();
        }
    }

    static string Handle(string method, string path, string ticket, string body)
    {
        if (method != "POST")
            return Error(404, "NotFound", "NotFound", "No such call");
        using JsonDocument doc = JsonDocument.Parse(body.Length > 0 ? body : "{}");
        JsonElement req = doc.RootElement;
        string account;
        bool authed = ticket != null && tickets.TryGetValue(ticket, out account);
        switch (path)
        {
            case "/Client/LoginWithAndroidDeviceID":
                string device = req.GetProperty("AndroidDeviceId").GetString();
                // Any unknown device gets a new account here. The real LoginWithAndroidDeviceID
                // creates one only when the request sets CreateAccount, and otherwise answers
                // AccountNotFound.
                bool created = !devices.TryGetValue(device, out account);
                if (created)
                    devices[device] = account = NewId(16);
                string newTicket = account + "-" + NewId(32);
                tickets[newTicket] = account;
                return Ok(new Dictionary<string, object> { { "SessionTicket", newTicket }, { "PlayFabId", account }, { "NewlyCreated", created } });
            case "/Client/LinkAndroidDeviceID":
                if (!authed)
                    return Unauthorized();
                // A device already tied to another account is moved to this one. The real call
                // refuses with LinkedDeviceAlreadyClaimed unless ForceLink is set.
                devices[req.GetProperty("AndroidDeviceId").GetString()] = tickets[ticket];
                return Ok(new Dictionary<string, object>());
            case "/Client/RedeemCoupon":
                if (!authed)
                    return Unauthorized();
                string code = req.GetProperty("CouponCode").GetString();
                string item;
                if (!Coupons.TryGetValue(code, out item))
                    return Error(400, "BadRequest", "CouponCodeNotFound", "Coupon code not found");
                if (!redeemed.Add(code))
                    return Error(400, "BadRequest", "CouponAlreadyRedeemed", "Coupon already redeemed");
                Dictionary<string, object> granted = new Dictionary<string, object> { { "ItemId", item }, { "ItemInstanceId", NewId(16) }, { "ItemClass", "gold" } };
                return Ok(new Dictionary<string, object> { { "GrantedItems", new object[] { granted } } });
        }
        return Error(404, "NotFound", "NotFound", "No such call");
    }

    static string NewId(int length)
    {
        return Guid.NewGuid().ToString("N").Substring(0, length).ToUpperInvariant();
    }

    static string Ok(Dictionary<string, object> data)
    {
        return JsonSerializer.Serialize(new Dictionary<string, object> { { "code", 200 }, { "status", "OK" }, { "data", data } });
    }

    static string Unauthorized()
    {
        return Error(401, "Unauthorized", "NotAuthenticated", "Missing or unknown X-Authentication ticket");
    }

    /// <summary>
    /// Real PlayFab errors also carry a numeric errorCode, which these answers lack.
    /// </summary>
    static string Error(int code, string status, string error, string message)
    {
        return JsonSerializer.Serialize(new Dictionary<string, object> { { "code", code }, { "status", status }, { "error", error }, { "errorMessage", message } });
    }
}
