// Stands in for the backend's data: everything lives in memory, seeded from seed.json (users, their
// profile, shifts, pay documents, messages, vacancies, ...). Reads return it, writes change it.
using System.Globalization;
using System.Text;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;

namespace MobileApi
{
    public sealed class Store
    {
        public readonly object Lock = new object();
        /// <summary>The whole data set: "users" (one object per account, holding its own data) and shared lists.</summary>
        public JsonObject Root { get; }
        /// <summary>token → username of the signed-in account.</summary>
        public Dictionary<string, string> Sessions { get; } = new Dictionary<string, string>();
        /// <summary>deviceUUID → language, for devices without a signed-in user.</summary>
        public Dictionary<string, string> DeviceLanguages { get; } = new Dictionary<string, string>();
        /// <summary>Registered push devices: deviceUUID → the register request.</summary>
        public Dictionary<string, JsonObject> Devices { get; } = new Dictionary<string, JsonObject>();
        private int nextId = 5000;

        public Store(string seedFile = null)
        {
            string text;
            var local = Path.Combine(AppContext.BaseDirectory, "seed.json");
            if (seedFile != null) text = File.ReadAllText(seedFile);
            else if (File.Exists(local)) text = File.ReadAllText(local);
            else
            {
                using var s = typeof(Store).Assembly.GetManifestResourceStream("MobileApi.seed.json");
                text = new StreamReader(s).ReadToEnd();
            }
            Root = JsonNode.Parse(ExpandDates(text), null, new System.Text.Json.JsonDocumentOptions { CommentHandling = System.Text.Json.JsonCommentHandling.Skip }).AsObject();
        }

        public JsonArray Users => Json.List(Root, "users");

        /// <summary>The account with this username or e-mail address (case-insensitive), or null.</summary>
        public JsonObject FindUser(string name) =>
            string.IsNullOrEmpty(name) ? null : Users.OfType<JsonObject>().FirstOrDefault(u =>
                string.Equals(Json.Str(u["username"]), name, StringComparison.OrdinalIgnoreCase) ||
                string.Equals(Json.Str(u["email"]), name, StringComparison.OrdinalIgnoreCase));

        public JsonObject UserByToken(string token) =>
            token != null && Sessions.TryGetValue(token, out var name) ? FindUser(name) : null;

        public string NewToken(JsonObject user)
        {
            var token = Guid.NewGuid().ToString("N");
            Sessions[token] = Json.Str(user["username"]);
            return token;
        }

        public int NextId() => Interlocked.Increment(ref nextId);

        /// <summary>Seed macros, resolved against today: "@d+3" a date, "@t+3 08:00" a date-time, "#w+1"/"#y+1" the ISO week/year n weeks on.</summary>
        public static string ExpandDates(string text)
        {
            var today = DateTime.Today;
            text = Regex.Replace(text, @"@t([+-]\d+) (\d\d:\d\d)", m => today.AddDays(int.Parse(m.Groups[1].Value)).ToString("yyyy-MM-dd") + "T" + m.Groups[2].Value + ":00");
            text = Regex.Replace(text, @"@d([+-]\d+)", m => today.AddDays(int.Parse(m.Groups[1].Value)).ToString("yyyy-MM-dd"));
            text = Regex.Replace(text, "\"#([wy])([+-]\\d+)\"", m =>
            {
                var d = today.AddDays(7 * int.Parse(m.Groups[2].Value));
                return (m.Groups[1].Value == "w" ? ISOWeek.GetWeekOfYear(d) : ISOWeek.GetYear(d)).ToString();
            });
            return text;
        }
    }

    public static class Json
    {
        public static string Str(JsonNode n) => n is JsonValue v ? v.ToString() : null;
        public static bool Bool(JsonNode n) => n is JsonValue v && (v.TryGetValue(out bool b) ? b : v.ToString() == "true");
        public static int Int(JsonNode n, int def = 0) => n is JsonValue v && (v.TryGetValue(out int i) || int.TryParse(v.ToString(), out i)) ? i : def;
        public static long Long(JsonNode n, long def = 0) => n is JsonValue v && (v.TryGetValue(out long i) || long.TryParse(v.ToString(), out i)) ? i : def;
        public static double Dbl(JsonNode n) => n is JsonValue v && (v.TryGetValue(out double d) || double.TryParse(v.ToString(), NumberStyles.Any, CultureInfo.InvariantCulture, out d)) ? d : 0;
        public static DateTime Date(JsonNode n) => DateTime.TryParse(Str(n), CultureInfo.InvariantCulture, DateTimeStyles.None, out var d) ? d : DateTime.MinValue;
        public static string Day(DateTime d) => d.ToString("yyyy-MM-dd");
        public static string Stamp(DateTime d) => d.ToString("yyyy-MM-ddTHH:mm:ss");

        /// <summary>The array under <paramref name="name"/>, created empty when missing.</summary>
        public static JsonArray List(JsonObject o, string name)
        {
            if (o[name] is JsonArray a) return a;
            a = new JsonArray();
            o[name] = a;
            return a;
        }

        public static JsonObject Obj(JsonObject o, string name)
        {
            if (o[name] is JsonObject x) return x;
            x = new JsonObject();
            o[name] = x;
            return x;
        }

        public static JsonNode Copy(JsonNode n) => n?.DeepClone();
        public static JsonArray Arr(IEnumerable<JsonNode> items) => new JsonArray(items.Select(i => i?.DeepClone()).ToArray());

        /// <summary>A copy of <paramref name="o"/> without the named members.</summary>
        public static JsonObject Without(JsonObject o, params string[] names)
        {
            var c = o.DeepClone().AsObject();
            foreach (var n in names) c.Remove(n);
            return c;
        }

        public static JsonObject Find(JsonArray list, string key, string value) =>
            list?.OfType<JsonObject>().FirstOrDefault(x => string.Equals(Str(x[key]), value, StringComparison.OrdinalIgnoreCase));
    }

    /// <summary>Builds small, valid one-page PDF documents (payslips, statements, agreements).</summary>
    public static class Pdf
    {
        public static byte[] Make(string text)
        {
            text = text.Replace("\\", "\\\\").Replace("(", "\\(").Replace(")", "\\)");
            var content = $"BT /F1 14 Tf 56 780 Td ({text}) Tj ET";
            var objects = new[]
            {
                "<< /Type /Catalog /Pages 2 0 R >>",
                "<< /Type /Pages /Kids [3 0 R] /Count 1 >>",
                "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 595 842] /Contents 4 0 R /Resources << /Font << /F1 5 0 R >> >> >>",
                $"<< /Length {Encoding.ASCII.GetByteCount(content)} >>\nstream\n{content}\nendstream",
                "<< /Type /Font /Subtype /Type1 /BaseFont /Helvetica >>"
            };
            var sb = new StringBuilder("%PDF-1.4\n");
            var offsets = new List<int>();
            for (var i = 0; i < objects.Length; i++)
            {
                offsets.Add(Encoding.ASCII.GetByteCount(sb.ToString()));
                sb.Append($"{i + 1} 0 obj\n{objects[i]}\nendobj\n");
            }
            var xref = Encoding.ASCII.GetByteCount(sb.ToString());
            sb.Append($"xref\n0 {objects.Length + 1}\n0000000000 65535 f \n");
            foreach (var o in offsets) sb.Append($"{o:D10} 00000 n \n");
            sb.Append($"trailer\n<< /Size {objects.Length + 1} /Root 1 0 R >>\nstartxref\n{xref}\n%%EOF\n");
            return Encoding.ASCII.GetBytes(sb.ToString());
        }

        public static string Base64(string text) => Convert.ToBase64String(Make(text));
    }
}
