// Stands in for the backend's inbox (inbox/*), network (network/*), support chat (chat/*) and
// my-agreements documents (documents/*) endpoints.
using System.Text.Json.Nodes;
using static MobileApi.Json;

namespace MobileApi
{
    public static class OtherEndpoints
    {
        private static readonly string[] PlanningPrefixes = { "AVAILABILITY_", "SCHEDULE_", "PLANNING_", "NEW_SCHEDULE", "EXTRA_SHIFTS", "CALLUP_", "SHIFT_", "REMINDER_" };

        public static void Map(WebApplication app)
        {
            MapInbox(app);
            MapNetwork(app);
            MapSupport(app);
            MapDocuments(app);
        }

        /// <summary>GENERAL or PLANNING: the inbox tab a message type belongs to.</summary>
        public static string Group(JsonNode message) =>
            PlanningPrefixes.Any(p => (Str(message["messageType"]) ?? "").StartsWith(p)) ? "PLANNING" : "GENERAL";

        private static IEnumerable<JsonObject> Inbox(Call c, string group) =>
            c.UserList("inbox").OfType<JsonObject>()
                .Where(m => string.IsNullOrEmpty(group) || group == "ALL" || Group(m) == group)
                .OrderByDescending(m => Str(m["date"]));

        private static JsonObject Mark(Call c, Action<JsonArray, JsonObject> change)
        {
            var ids = (c.Body["messageIdentifiers"] as JsonArray ?? new JsonArray()).Select(Str).ToHashSet();
            var inbox = c.UserList("inbox");
            foreach (var m in inbox.OfType<JsonObject>().Where(m => ids.Contains(Str(m["messageId"]))).ToList()) change(inbox, m);
            return null;
        }

        private static void MapInbox(WebApplication app)
        {
            app.Post("inbox/messages/search", c =>
            {
                var all = Inbox(c, c.S("messageType")).ToList();
                var from = c.S("fromMessageIdentifier");
                var start = string.IsNullOrEmpty(from) ? 0 : all.FindIndex(m => Str(m["messageId"]) == from) + 1;
                var max = c.I("maxResult", 20);
                return new JsonObject
                {
                    ["messages"] = Arr(all.Skip(start).Take(max)),
                    ["hasMore"] = all.Count > start + max
                };
            });

            app.Post("inbox/messages/unreadCount", c => new JsonObject { ["messagesCount"] = Inbox(c, c.S("messageType")).Count(m => !Bool(m["isRead"])) });
            app.Post("inbox/messages/read", c => Mark(c, (_, m) => m["isRead"] = true));
            app.Post("inbox/messages/unread", c => Mark(c, (_, m) => m["isRead"] = false));
            app.Post("inbox/messages/received", c => Mark(c, (_, m) => m["isNew"] = false));
            app.Post("inbox/messages/delete", c => Mark(c, (inbox, m) => inbox.Remove(m)));

            app.Post("inbox/message/send", c =>
            {
                var to = c.Store.Users.OfType<JsonObject>().FirstOrDefault(u => Str(u["accountIdentifier"]) == c.S("accountIdentifier"))
                    ?? throw new ApiError("Unknown contact");
                List(to, "inbox").Add(new JsonObject
                {
                    ["messageId"] = "M-" + c.Store.NextId(), ["messageType"] = "FREE_MESSAGE",
                    ["messageTitle"] = Str(c.User["profile"]?["name"]) ?? Str(c.User["username"]), ["bodyText"] = c.S("message"),
                    ["isNew"] = true, ["isRead"] = false, ["isAuditable"] = false, ["date"] = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"),
                    ["parameters"] = new JsonArray()
                });
                return null;
            });
        }

        private static JsonObject Network(Call c) => Obj(c.User, "network");

        private static JsonObject NetworkProfile(Call c, JsonObject user, bool self)
        {
            var profile = Obj(Obj(user, "network"), "profile").DeepClone().AsObject();
            profile["identifier"] ??= Str(user["accountIdentifier"]);
            profile["isSelf"] = self;
            foreach (var (codes, lookup) in new[] { ("disciplineCodes", "disciplines"), ("offerToNetworkCodes", "offerToNetwork"), ("expectFromNetworkCodes", "expectFromNetwork") })
            {
                var chosen = (profile[codes] as JsonArray ?? new JsonArray()).Select(Str).ToHashSet();
                profile[lookup] = Arr(List(Obj(c.Store.Root, "networkLookups"), lookup).Where(l => chosen.Contains(Str(l["code"]))));
                profile.Remove(codes);
            }
            return profile;
        }

        private static IEnumerable<JsonObject> Contacts(Call c) =>
            c.Store.Users.OfType<JsonObject>().Where(u => u != c.User && Bool(Obj(u, "network")["signedIn"]));

        private static JsonObject Contact(JsonObject user)
        {
            var p = Obj(Obj(user, "network"), "profile");
            return new JsonObject
            {
                ["identifier"] = Str(user["accountIdentifier"]), ["name"] = Str(p["name"]) ?? Str(user["profile"]?["firstName"]),
                ["insertion"] = Str(p["insertion"]), ["surname"] = Str(p["surname"]), ["function"] = Str(p["function"]), ["isSelf"] = false
            };
        }

        private static void MapNetwork(WebApplication app)
        {
            app.Post("network/signin", c => { Network(c)["signedIn"] = true; return null; });
            app.Post("network/signout", c => { Network(c)["signedIn"] = false; return null; });
            app.Get("network/isSignedIn", c => new JsonObject { ["isSignedIn"] = Bool(Network(c)["signedIn"]) });

            app.Get("network/get", c => new JsonObject
            {
                ["isSignedIn"] = Bool(Network(c)["signedIn"]),
                ["locations"] = Copy(List(c.Store.Root, "networkLocations"))
            });

            app.Get("network/contact/find", c =>
            {
                var term = (c.Q("searchName") ?? "").ToLowerInvariant();
                return new JsonObject { ["contacts"] = Arr(Contacts(c).Select(Contact).Where(x => (Str(x["name"]) + " " + Str(x["surname"])).ToLowerInvariant().Contains(term))) };
            });

            app.Get("network/company/get", c =>
            {
                var company = List(c.Store.Root, "networkLocations").SelectMany(l => List(l.AsObject(), "companies"))
                    .OfType<JsonObject>().FirstOrDefault(x => Str(x["companyIdentifier"]) == c.Q("identifier")) ?? throw new ApiError("Unknown company");
                var workers = Contacts(c).Where(u => Str(Obj(u, "network")["companyIdentifier"]) == c.Q("identifier")).Select(Contact);
                return new JsonObject { ["name"] = Str(company["name"]), ["currentWorkingContacts"] = Arr(workers), ["pastWorkingContacts"] = new JsonArray() };
            });

            app.Post("network/profile/get", c =>
            {
                var id = c.S("identifier");
                var user = string.IsNullOrEmpty(id) || id == Str(c.User["accountIdentifier"]) ? c.User
                    : Contacts(c).FirstOrDefault(u => Str(u["accountIdentifier"]) == id) ?? throw new ApiError("Unknown contact");
                var lookups = Obj(c.Store.Root, "networkLookups");
                return new JsonObject
                {
                    ["profile"] = NetworkProfile(c, user, user == c.User),
                    ["disciplines"] = Copy(List(lookups, "disciplines")), ["offerToNetwork"] = Copy(List(lookups, "offerToNetwork")),
                    ["expectFromNetwork"] = Copy(List(lookups, "expectFromNetwork"))
                };
            });

            app.Post("network/profile/save", c =>
            {
                var profile = Obj(Network(c), "profile");
                foreach (var key in new[] { "function", "mobile", "linkedIn", "email", "description", "disciplineCodes", "offerToNetworkCodes", "expectFromNetworkCodes" })
                    if (c.Body.ContainsKey(key)) profile[key] = Copy(c.Body[key]);
                return null;
            });
        }

        private static void MapSupport(WebApplication app)
        {
            app.Post("chat/questions", c =>
            {
                var flows = List(c.Store.Root, "supportFlows");
                var shortcut = c.S("shortcutName");
                var id = c.I("replyFlowId");
                if (id == 0 && !string.IsNullOrEmpty(shortcut)) id = Int(Obj(c.Store.Root, "supportShortcuts")[shortcut], 1);
                if (id == 0) id = 1;
                // A finished action (replyType POSITIVE, NEGATIVE, ...) gets the flow's entry for that result.
                var replyType = c.S("replyType") ?? "NORMAL";
                var question = flows.OfType<JsonObject>().FirstOrDefault(f => Int(f["flowId"]) == id && (Str(f["replyType"]) ?? "NORMAL") == replyType)
                    ?? (replyType == "NORMAL" ? Find(flows, "flowId", id.ToString()) : null) ?? Find(flows, "flowId", "1");
                return new JsonObject { ["questions"] = new JsonArray(Copy(question)) };
            }, open: true);

            app.Post("chat/contact/get", c =>
            {
                var info = Obj(c.Store.Root, "supportContact").DeepClone().AsObject();
                if (c.User == null || !Bool(c.User["isStudent"])) info.Remove("goSupport");
                if (c.User != null && Bool(c.User["isEmployee"]))
                    info["placements"] = Arr(c.UserList("placements").Select(p => (JsonNode)new JsonObject
                    {
                        ["labelCode"] = "L1", ["unitCode"] = "U" + Str(p["placementNumber"]), ["branchName"] = Str(p["companyInfo"]?["name"]),
                        ["subjects"] = new JsonArray("Rooster", "Loon", "Overig"), ["contactForm"] = true, ["phoneNumber"] = "0301112233"
                    }));
                return info;
            }, open: true);

            app.Post("chat/contact/form", c => Keep(c, "contactForms"), open: true);
            app.Post("chat/feedback", c => Keep(c, "feedback"), open: true);
        }

        /// <summary>Keeps a submitted form in the store (Root[list]) with the sender.</summary>
        private static JsonObject Keep(Call c, string list)
        {
            var form = c.Body.DeepClone().AsObject();
            form["user"] = Str(c.User?["username"]);
            form["received"] = Json.Stamp(DateTime.Now);
            List(c.Store.Root, list).Add(form);
            return null;
        }

        private static IEnumerable<JsonObject> UserDocuments(Call c) =>
            c.UserList("documentGroups").OfType<JsonObject>().SelectMany(g =>
                List(g, "userDocuments").Concat(List(g, "subGroups").OfType<JsonObject>().SelectMany(s => List(s, "userDocuments")))).OfType<JsonObject>();

        private static void MapDocuments(WebApplication app)
        {
            app.Post("documents/search", c => new JsonObject
            {
                ["documentGroups"] = Copy(c.UserList("documentGroups")),
                ["externalLinks"] = Arr(List(c.Store.Root, "externalLinks").Select(l => (JsonNode)Without(l.AsObject(), "url")))
            });

            app.Post("documents/userDocumentData", c =>
            {
                var doc = UserDocuments(c).FirstOrDefault(d => Str(d["documentId"]) == c.S("documentId")) ?? throw new ApiError("Unknown document");
                return new JsonObject
                {
                    ["documentData"] = new JsonObject
                    {
                        ["data"] = Pdf.Base64($"{Str(doc["documentName"])} - {Str(c.User["profile"]?["name"])}"),
                        ["fileName"] = Str(doc["documentName"]) + ".pdf", ["fileType"] = "application/pdf"
                    }
                };
            });

            app.Post("documents/externalLinkUrl", c => new JsonObject
            {
                ["url"] = Str(Find(List(c.Store.Root, "externalLinks"), "identifier", c.S("externalLinkIdentifier"))?["url"]) ?? throw new ApiError("Unknown link")
            });
        }
    }
}
