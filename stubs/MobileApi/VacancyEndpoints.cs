// Stands in for the backend's vacancy endpoints (vacancy/*): search, facets, cities, detail,
// personalized sections, apply options, direct apply, applications, saved and viewed vacancies.
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using static MobileApi.Json;

namespace MobileApi
{
    public static class VacancyEndpoints
    {
        private static JsonArray Vacancies(Call c) => List(c.Store.Root, "vacancies");

        private static JsonObject Vacancy(Call c, string id) => Find(Vacancies(c), "id", id);

        private static List<string> Ids(Call c, string list) => c.User == null ? new List<string>() : c.UserList(list).Select(Str).ToList();

        /// <summary>A copy of the vacancy as the user sees it (saved flag set).</summary>
        private static JsonNode View(Call c, JsonObject v)
        {
            var copy = v.DeepClone().AsObject();
            copy["saved"] = Ids(c, "savedVacancies").Contains(Str(v["id"]));
            // The detail blocks are made from the flat fields when the seed leaves them out.
            if (copy["metadataItems"] == null)
                copy["metadataItems"] = new JsonArray(new[] { ("LOCATION", Str(v["location"])), ("COMPANY", Str(v["companyName"])), ("EDUCATION", Str(v["education"])),
                        ("TIME", $"{Str(v["minHours"])} - {Str(v["maxHours"])} uur"), ("SALARY", v["minSalary"] == null ? null : $"€ {Str(v["minSalary"])} - {Str(v["maxSalary"])} {Str(v["salaryType"])}") }
                    .Where(m => !string.IsNullOrEmpty(m.Item2)).Select(m => (JsonNode)new JsonObject { ["type"] = m.Item1, ["description"] = m.Item2 }).ToArray());
            if (copy["contentBlocks"] == null)
                copy["contentBlocks"] = new JsonArray(new JsonObject { ["title"] = "Wat ga je doen?", ["description"] = Str(v["description"]), ["containsHtml"] = false, ["contentItems"] = new JsonArray() });
            if (copy["contactContent"] == null && v["contactPerson"] != null)
                copy["contactContent"] = new JsonObject { ["title"] = "Vragen?", ["description"] = "Neem contact op.", ["contactPerson"] = Copy(v["contactPerson"]) };
            copy["applicationContent"] ??= new JsonObject { ["title"] = "Solliciteren", ["description"] = "Reageer direct via de app." };
            return copy;
        }

        private static JsonArray Views(Call c, IEnumerable<JsonObject> vs) => new JsonArray(vs.Select(v => View(c, v)).ToArray());

        private static bool InFacets(JsonObject v, JsonArray facetValues)
        {
            foreach (var f in (facetValues ?? new JsonArray()).OfType<JsonObject>())
            {
                var wanted = List(f, "valueCodes").Select(Str).ToList();
                if (wanted.Count == 0) continue;
                var has = List(v, "facetValues").OfType<JsonObject>().Where(x => Str(x["facetCode"]) == Str(f["facetCode"])).SelectMany(x => List(x, "valueCodes")).Select(Str);
                if (!has.Intersect(wanted).Any()) return false;
            }
            return true;
        }

        private static List<JsonObject> Search(Call c)
        {
            var text = (c.S("text") ?? "").Trim().ToLowerInvariant();
            var city = (c.S("city") ?? "").Trim().ToLowerInvariant();
            int min = c.I("minHours"), max = c.I("maxHours");
            return Vacancies(c).OfType<JsonObject>().Where(v =>
                    !Bool(v["expired"]) &&
                    (text == "" || $"{Str(v["title"])} {Str(v["description"])} {Str(v["companyName"])}".ToLowerInvariant().Contains(text)) &&
                    (city == "" || (Str(v["location"]) ?? "").ToLowerInvariant().Contains(city)) &&
                    (min == 0 || Int(v["maxHours"]) >= min) && (max == 0 || Int(v["minHours"]) <= max) &&
                    InFacets(v, c.Body["facetValues"] as JsonArray))
                .OrderByDescending(v => Str(v["date"])).ToList();
        }

        public static void Map(WebApplication app)
        {
            app.Post("vacancy/searchV2", c =>
            {
                var found = Search(c);
                var size = c.I("size", 20);
                return new JsonObject { ["total"] = found.Count, ["items"] = Views(c, found.Skip(c.I("from")).Take(size <= 0 ? 20 : size)) };
            }, open: true);

            app.Post("vacancy/facets/get", c => new JsonObject { ["facets"] = Copy(List(c.Store.Root, "vacancyFacets")) }, open: true);

            app.Get("vacancy/cities/find", c =>
            {
                var term = (c.Q("searchValue") ?? "").Trim();
                var cities = Vacancies(c).Select(v => Str(v["location"])).Concat(List(c.Store.Root, "addresses").Select(a => Str(a["city"])))
                    .Where(x => x != null).Distinct().OrderBy(x => x).ToList();
                return new JsonObject
                {
                    ["cities"] = new JsonArray(cities.Where(x => term != "" && x.StartsWith(term, StringComparison.OrdinalIgnoreCase)).Select(x => (JsonNode)x).ToArray()),
                    ["isValidCityOrPostalCode"] = cities.Any(x => string.Equals(x, term, StringComparison.OrdinalIgnoreCase)) || Regex.IsMatch(term, @"^\d{4}\s?[A-Za-z]{2}$")
                };
            }, open: true);

            app.Get("vacancy/getV2", c => new JsonObject { ["vacancy"] = Vacancy(c, c.Q("vacancyId")) is JsonObject v ? View(c, v) : null }, open: true);

            app.Post("vacancy/personalizedV2", c =>
            {
                var order = c.S("screenType") switch
                {
                    "VACANCYDETAIL" or "EXPIREDVACANCYDETAIL" => new[] { "RELATED" },
                    "THANKYOUPAGE" => new[] { "RELATED", "RECOMMENDED" },
                    _ => new[] { "SAVED", "VIEWED", "RECOMMENDED", "LATEST" }
                };
                var sections = order.Select(type => (type, items: Section(c, type))).Where(s => s.items.Count > 0).ToList();
                var current = c.S("currentPersonalizedVacancyType");
                var index = current == null ? 0 : sections.FindIndex(s => s.type == current) + 1;
                if (index >= sections.Count || sections.Count == 0)
                    return new JsonObject { ["personalizedVacancyType"] = null, ["hasMore"] = false, ["label"] = null, ["items"] = new JsonArray() };
                var (t, items) = sections[index];
                return new JsonObject
                {
                    ["personalizedVacancyType"] = t, ["hasMore"] = index + 1 < sections.Count,
                    ["label"] = t switch { "SAVED" => "Bewaarde vacatures", "VIEWED" => "Recent bekeken", "RELATED" => "Vergelijkbare vacatures", "RECOMMENDED" => "Aanbevolen voor jou", _ => "Nieuwste vacatures" },
                    ["items"] = Views(c, items)
                };
            }, open: true);

            app.Get("vacancy/canApplyV2", c =>
            {
                var id = c.Q("vacancyId");
                if (c.User == null || Vacancy(c, id) is not JsonObject v || Bool(v["expired"])) return new JsonObject { ["canApplyResult"] = "CAN_NOT_APPLY" };
                var applications = c.UserList("applications").OfType<JsonObject>().ToList();
                // One direct application a day: another vacancy applied to today blocks a second one.
                var result = applications.Any(a => Str(a["vacancyId"]) == id) ? "ALREADY_APPLIED"
                    : applications.Any(a => Str(a["appliedOn"]) == Day(DateTime.Today)) ? "ALREADY_APPLIED_OTHER_VACANCY" : "CAN_APPLY";
                return new JsonObject
                {
                    ["canApplyResult"] = result, ["email"] = Str(c.User["email"]), ["firstname"] = Str(c.User["profile"]?["firstName"]),
                    ["phoneNumber"] = Str(c.User["profile"]?["telephone"]), ["previousMotivations"] = Arr(applications.Select(a => Application(c, a)))
                };
            }, open: true);

            app.Get("vacancy/applyOptions", c =>
            {
                var id = c.Q("vacancyId");
                var applied = c.User == null ? null : c.UserList("applications").OfType<JsonObject>().FirstOrDefault(a => Str(a["vacancyId"]) == id);
                return new JsonObject
                {
                    ["canApplyDirectly"] = Vacancy(c, id) is JsonObject v && Bool(v["directApply"]),
                    ["hasApplied"] = applied != null, ["appliedOn"] = Str(applied?["appliedOn"])
                };
            }, open: true);

            app.Post("vacancy/createApplyUrl", c =>
            {
                var id = c.S("vacancyId");
                var tags = string.Join("&", (c.Body["tags"] as JsonArray ?? new JsonArray()).OfType<JsonObject>()
                    .Select(t => Uri.EscapeDataString(Str(t["tagName"]) ?? "") + "=" + Uri.EscapeDataString(Str(t["tagValue"]) ?? "")));
                return new JsonObject
                {
                    ["applyUrl"] = $"https://example.org/vacatures/{id}/solliciteren" + (tags == "" ? "" : "?" + tags),
                    ["returnDetailUrls"] = new JsonArray($"https://example.org/vacatures/{id}"),
                    ["returnOverviewUrls"] = new JsonArray("https://example.org/vacatures"),
                    ["openOtherVacancyDetailUrlPattern"] = @"^https://example\.org/vacatures/[^/?]+$"
                };
            }, open: true);

            app.Post("vacancy/directApply", c =>
            {
                var id = c.S("vacancyId");
                if (Vacancy(c, id) == null) return new JsonObject { ["directApplyResult"] = "ERROR" };
                if (string.IsNullOrWhiteSpace(c.S("email"))) return new JsonObject { ["directApplyResult"] = "MISSING_REQUIREDDATA" };
                if (!Regex.IsMatch(c.S("phoneNumber") ?? "", @"^\+?[0-9 \-]{10,15}$")) return new JsonObject { ["directApplyResult"] = "INVALID_PHONENUMBER" };
                var applications = c.User == null ? List(c.Store.Root, "anonymousApplications") : c.UserList("applications");
                if (c.User != null && applications.Any(a => Str(a["vacancyId"]) == id)) return new JsonObject { ["directApplyResult"] = "ALREADY_APPLIED" };
                applications.Add(new JsonObject { ["vacancyId"] = id, ["appliedOn"] = Day(DateTime.Today), ["motivation"] = c.S("motivation"), ["email"] = c.S("email"), ["phoneNumber"] = c.S("phoneNumber") });
                return new JsonObject { ["directApplyResult"] = "SUCCESS" };
            }, open: true);

            app.Get("vacancy/applicationsV2", c => new JsonObject { ["applications"] = Arr(c.UserList("applications").OfType<JsonObject>().Select(a => Application(c, a))) });

            app.Get("vacancy/savedV2", c => new JsonObject
            {
                ["items"] = Views(c, Ids(c, "savedVacancies").Select(id => Vacancy(c, id)).Where(v => v != null))
            });

            app.Post("vacancy/saved/add", c => Mark(c, "savedVacancies", true));
            app.Post("vacancy/saved/delete", c => Mark(c, "savedVacancies", false));
            app.Post("vacancy/viewed/add", c => c.User == null ? null : Mark(c, "viewedVacancies", true), open: true);

            app.Post("vacancy/convertQueryUrl", c =>
            {
                var query = c.S("queryString") ?? "";
                query = query.Contains('?') ? query[(query.IndexOf('?') + 1)..] : query;
                var pairs = query.Split('&', StringSplitOptions.RemoveEmptyEntries).Select(p => p.Split('=', 2))
                    .Select(p => (key: Uri.UnescapeDataString(p[0]), value: p.Length > 1 ? Uri.UnescapeDataString(p[1].Replace('+', ' ')) : "")).ToList();
                string Get(string key) => pairs.FirstOrDefault(p => p.key.Equals(key, StringComparison.OrdinalIgnoreCase)).value;
                var facetCodes = List(c.Store.Root, "vacancyFacets").Select(f => Str(f["code"])).ToHashSet(StringComparer.OrdinalIgnoreCase);
                return new JsonObject
                {
                    ["text"] = Get("text") ?? Get("q"), ["city"] = Get("city") ?? Get("location"),
                    ["radius"] = int.TryParse(Get("radius"), out var r) ? r : 0,
                    ["minHours"] = int.TryParse(Get("minHours"), out var mi) ? mi : 0,
                    ["maxHours"] = int.TryParse(Get("maxHours"), out var ma) ? ma : 0,
                    ["facetValues"] = Arr(pairs.Where(p => facetCodes.Contains(p.key)).GroupBy(p => facetCodes.TryGetValue(p.key, out var code) ? code : p.key).Select(g => (JsonNode)new JsonObject
                    {
                        ["facetCode"] = g.Key, ["valueCodes"] = new JsonArray(g.SelectMany(p => p.value.Split(',')).Select(v => (JsonNode)v).ToArray())
                    }))
                };
            }, open: true);
        }

        private static JsonObject Mark(Call c, string list, bool add)
        {
            var id = c.Q("vacancyId") ?? throw new ApiError("vacancyId missing");
            var ids = c.UserList(list);
            foreach (var old in ids.Where(x => Str(x) == id).ToList()) ids.Remove(old);
            if (add) ids.Insert(0, id);
            return null;
        }

        private static JsonNode Application(Call c, JsonObject a)
        {
            var v = Vacancy(c, Str(a["vacancyId"]));
            return new JsonObject
            {
                ["title"] = Str(v?["title"]), ["appliedOn"] = Str(a["appliedOn"]), ["motivation"] = Str(a["motivation"]),
                ["vacancyItem"] = v == null ? null : View(c, v)
            };
        }

        private static List<JsonObject> Related(Call c, string id)
        {
            var v = Vacancy(c, id);
            if (v == null) return new List<JsonObject>();
            return Vacancies(c).OfType<JsonObject>().Where(x => x != v && !Bool(x["expired"]) &&
                (Str(x["location"]) == Str(v["location"]) || Str(x["companyName"]) == Str(v["companyName"]))).Take(5).ToList();
        }

        private static List<JsonObject> Section(Call c, string type)
        {
            var open = Vacancies(c).OfType<JsonObject>().Where(v => !Bool(v["expired"]));
            return type switch
            {
                "SAVED" => Ids(c, "savedVacancies").Select(id => Vacancy(c, id)).Where(v => v != null).ToList(),
                "VIEWED" => Ids(c, "viewedVacancies").Select(id => Vacancy(c, id)).Where(v => v != null).Take(5).ToList(),
                "RELATED" => Related(c, c.S("currentVacancyId")),
                "RECOMMENDED" => open.Where(v => !Ids(c, "savedVacancies").Contains(Str(v["id"]))).Take(5).ToList(),
                _ => open.OrderByDescending(v => Str(v["date"])).Take(5).ToList()
            };
        }
    }
}
