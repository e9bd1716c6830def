// Stands in for the backend's finance and health endpoints: finance/* (payments, payslips, annual
// statements with their PDF documents, holiday balance) and health/report*.
using System.Globalization;
using System.Text.Json.Nodes;
using static MobileApi.Json;

namespace MobileApi
{
    public static class MoneyEndpoints
    {
        public static void Map(WebApplication app)
        {
            app.Post("finance/payments/search", c => Page(c, "payments", "paymentDate"));
            app.Post("finance/payslips/search", c => Page(c, "payslips", "creationDate"));

            app.Post("finance/payslipDocument", c =>
            {
                var payslip = Find(c.UserList("payslips"), "documentId", c.S("documentId")) ?? throw new ApiError("Unknown document");
                return new JsonObject { ["payslipDocument"] = new JsonObject { ["data"] = Document(c, payslip, $"Loonstrook {Str(payslip["periodType"])}{Str(payslip["period"])} {Str(payslip["fiscalYear"])}") } };
            });

            app.Post("finance/annualStatements", c => new JsonObject
            {
                ["annualStatements"] = Arr(c.UserList("annualStatements").OrderByDescending(a => Int(a["fiscalYear"])).Select(a => (JsonNode)a))
            });

            app.Post("finance/annualStatementDocument", c =>
            {
                var statement = Find(c.UserList("annualStatements"), "documentId", c.S("documentId")) ?? throw new ApiError("Unknown document");
                return new JsonObject { ["annualStatementDocument"] = new JsonObject { ["data"] = Document(c, statement, $"Jaaropgave {Str(statement["fiscalYear"])}") } };
            });

            app.Post("finance/holiday/balance", c => new JsonObject { ["balances"] = Copy(c.UserList("holidayBalances")) });

            // The older generation of the app asks for weeks of payments and payslips.
            app.Post("finance/payments", c => new JsonObject
            {
                ["weeks"] = Arr(ByWeek(c.UserList("payments"), "paymentDate", c.I("maxResult", 10), "payments"))
            });

            app.Post("finance/payslips", c =>
            {
                var year = c.I("year");
                var week = c.I("week");
                var until = year > 0 && week > 0 ? ISOWeek.ToDateTime(year, week, DayOfWeek.Sunday) : DateTime.MaxValue;
                var items = new JsonArray(c.UserList("payslips").Where(p => Date(p["creationDate"]) <= until).Select(p => p.DeepClone()).ToArray());
                return new JsonObject { ["weeks"] = Arr(ByWeek(items, "creationDate", c.I("maxResult", 10), "payslips")) };
            });

            app.Post("health/report", c => new JsonObject { ["entries"] = Copy(c.UserList("health")) });

            app.Post("health/report/sick", c =>
            {
                var entries = c.UserList("health");
                if (entries.Any(e => string.IsNullOrEmpty(Str(e["recoveryDate"])))) return Result("OVERLAP_WITH_OTHER_SICKNESS");
                var first = Date(c.Body["firstSicknessDay"]);
                if (first == DateTime.MinValue) return Result("ERROR");
                if (first > DateTime.Today.AddDays(1)) return Result("FIRSTDAY_OF_SICKNESS_TOOFAR_INFUTURE");
                if (first < DateTime.Today.AddDays(-7)) return Result("FIRSTDAY_OF_SICKNESS_TOOFAR_INPAST");
                var expected = c.Body["expectedRecoveryDate"] == null ? (DateTime?)null : Date(c.Body["expectedRecoveryDate"]);
                if (expected != null && expected < first) return Result("EXPECTED_RECOVERYDATE_BEFORE_STARTSICKNESS");
                entries.Add(new JsonObject
                {
                    ["firstSicknessDate"] = $"{Day(first)} {c.S("firstSicknessTime") ?? "08:00"}",
                    ["creationDate"] = DateTime.Now.ToString("yyyy-MM-dd HH:mm"),
                    ["recoveryDate"] = null,
                    ["expectedRecoveryDate"] = expected == null ? null : Day(expected.Value),
                    ["phoneNumber"] = c.S("phoneNumber"),
                    ["sicknessType"] = c.S("sicknessType") ?? "SICKNESS"
                });
                return Result("SUCCESS");
            });

            app.Post("health/report/better", c =>
            {
                var open = c.UserList("health").OfType<JsonObject>().LastOrDefault(e => string.IsNullOrEmpty(Str(e["recoveryDate"])));
                if (open == null) return Result("ALREADY_CLOSED");
                var day = Date(c.Body["betterDay"]);
                if (day == DateTime.MinValue) return Result("ERROR");
                if (day > DateTime.Today.AddDays(1)) return Result("RECOVERYDATE_TOOFAR_INFUTURE");
                if (day < Date(Str(open["firstSicknessDate"])?.Split(' ')[0])) return Result("RECOVERYDATE_BEFORE_STARTSICKNESS");
                open["recoveryDate"] = $"{Day(day)} {c.S("betterTime") ?? "08:00"}";
                return Result("SUCCESS");
            });
        }

        private static JsonObject Result(string result) => new JsonObject { ["result"] = result };

        /// <summary>One page (from, size) of a list, newest first, with the total.</summary>
        private static JsonObject Page(Call c, string list, string dateKey)
        {
            var all = c.UserList(list).OrderByDescending(x => Date(x[dateKey])).ToList();
            var size = c.I("size", 20);
            return new JsonObject
            {
                ["total"] = all.Count,
                ["items"] = Arr(all.Skip(c.I("from")).Take(size <= 0 ? 20 : size))
            };
        }

        private static IEnumerable<JsonNode> ByWeek(JsonArray items, string dateKey, int max, string name) =>
            items.OfType<JsonObject>().GroupBy(i => WorkEndpoints.Monday(Date(i[dateKey]))).OrderByDescending(g => g.Key).Take(max).Select(g => (JsonNode)new JsonObject
            {
                ["year"] = ISOWeek.GetYear(g.Key), ["weekNumber"] = ISOWeek.GetWeekOfYear(g.Key),
                ["startDate"] = Day(g.Key), ["endDate"] = Day(g.Key.AddDays(6)),
                [name] = Arr(g)
            });

        /// <summary>The document's PDF in base64: a stored one, or one made from its title and the user's name.</summary>
        private static string Document(Call c, JsonObject item, string title) =>
            Str(item["data"]) ?? Pdf.Base64($"{title} - {Str(c.User["profile"]?["name"]) ?? Str(c.User["username"])}");
    }
}
