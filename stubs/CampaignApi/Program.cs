// Stand-in for the bank's campaign API: checks the game's HMAC, "sends" the SMS code by printing it and confirms it.
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Web;

string port = Env("CAMPAIGN_API_PORT", "8765");
string key = Env("CAMPAIGN_API_KEY", "local-campaign-key");
string signUpUrl = Env("CAMPAIGN_API_SIGNUP_URL", "https://bank.example/signup");
var clients = Env("CAMPAIGN_API_CLIENTS", "+79000000001")
    .Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries).Select(Digits).ToHashSet();
var pending = new Dictionary<string, (string phone, string code)>();

var listener = new HttpListener();
listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
listener.Start();
Console.WriteLine("Campaign API stand-in on http://127.0.0.1:" + port + "/");
while (true)
{
    HttpListenerContext context = listener.GetContext();
    string body;
    using (var reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
    {
        body = reader.ReadToEnd();
    }
    var form = HttpUtility.ParseQueryString(body);
    (int status, string json) = context.Request.Url.AbsolutePath.TrimEnd('/') switch
    {
        "/api/marketing/game_orders/campaign" => Campaign(form["phone"], form["hmac"]),
        "/api/marketing/game_orders/campaign/confirm" => Confirm(form["sms_verification"], form["code"]),
        _ => (404, Error("Not found"))
    };
    Console.WriteLine(context.Request.HttpMethod + " " + context.Request.Url.AbsolutePath + " -> " + status + " " + json);
    byte[] bytes = Encoding.UTF8.GetBytes(json);
    context.Response.StatusCode = status;
    context.Response.ContentType = "application/json; charset=utf-8";
    context.Response.ContentLength64 = bytes.Length;
    context.Response.OutputStream.Write(bytes);
    context.Response.Close();
}

(int, string) Campaign(string phone, string hmac)
{
    if (string.IsNullOrEmpty(phone) || string.IsNullOrEmpty(hmac))
    {
        return (400, Error("phone and hmac are required"));
    }
    // hmac is coins_salt_hex, hex = HMAC-SHA256(key, coins + salt) in lower case.
    int last = hmac.LastIndexOf('_');
    int first = last > 0 ? hmac.LastIndexOf('_', last - 1) : -1;
    if (first < 0)
    {
        return (400, Error("Malformed hmac"));
    }
    string coins = hmac.Substring(0, first);
    string salt = hmac.Substring(first + 1, last - first - 1);
    byte[] expected = HMACSHA256.HashData(Encoding.ASCII.GetBytes(key), Encoding.ASCII.GetBytes(coins + salt));
    if (!Convert.ToHexString(expected).Equals(hmac.Substring(last + 1), StringComparison.OrdinalIgnoreCase))
    {
        return (403, Error("Invalid signature"));
    }
    string id = Guid.NewGuid().ToString("N");
    string code = RandomNumberGenerator.GetInt32(10000).ToString("D4");
    pending[id] = (phone, code);
    Console.WriteLine("SMS to " + phone + ": your code is " + code + " (" + coins + " coins)");
    return (200, "{\"sms_verification\":\"" + id + "\"}");
}

(int, string) Confirm(string id, string code)
{
    if (id == null || !pending.TryGetValue(id, out var entry))
    {
        return (404, Error("Unknown verification"));
    }
    if (code != entry.code)
    {
        return (400, Error("Wrong code"));
    }
    pending.Remove(id);
    return clients.Contains(Digits(entry.phone))
        ? (200, "{\"status\":\"ok\"}")
        : (200, "{\"status\":\"not_client\",\"url\":\"" + signUpUrl + "\"}");
}

static string Error(string message) => "{\"error\":\"" + message + "\"}";

static string Digits(string phone) => new string(phone.Where(char.IsDigit).ToArray());

static string Env(string name, string fallback) => Environment.GetEnvironmentVariable(name) is { Length: > 0 } v ? v : fallback;
