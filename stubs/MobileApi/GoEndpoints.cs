// Stands in for the backend's Go (student jobs) endpoints: student/registration/*, student/profile,
// student/{activate,deactivate,quit}User, student/jobs/*, student/job/*, student/onboarding/request.
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using static MobileApi.Json;

namespace MobileApi
{
    public static class GoEndpoints
    {
        private static JsonObject Go(Call c) => Obj(c.User, "go");

        private static string Registration(Call c) => Str(Go(c)["registrationStatus"]) ?? "NO_OPEN_REGISTRATION";

        private static bool Registered(Call c) => Registration(c) is "APPROVED" or "PENDING" or "DEACTIVATED";

        private static JsonArray Requests(Call c) => List(Go(c), "jobRequests");

        private static JsonObject Job(Call c, string requestNumber) => Find(List(c.Store.Root, "goJobs"), "requestNumber", requestNumber);

        /// <summary>The needsOnboarding/onboardingRequest/onboardingType fields of every jobs answer.</summary>
        private static JsonObject WithStatus(Call c, JsonObject o)
        {
            o["needsOnboarding"] = Bool(Go(c)["needsOnboarding"]);
            o["onboardingRequest"] = Str(Go(c)["onboardingRequest"]);
            o["onboardingType"] = Str(Go(c)["onboardingType"]);
            return o;
        }

        /// <summary>The job as this student sees it: the status of their request, if any.</summary>
        private static JsonNode View(Call c, JsonObject job, bool detail)
        {
            var copy = detail ? job.DeepClone().AsObject() : Without(job, "information", "additionalInformation", "phoneNumber", "clusterWeeks");
            copy["status"] = Str(Find(Requests(c), "requestNumber", Str(job["requestNumber"]))?["status"]);
            return copy;
        }

        private static string Apply(Call c, string requestNumber)
        {
            var job = Job(c, requestNumber);
            if (job == null || Date(job["publicationEndDate"]) < DateTime.Now) return "INVALID";
            if (Find(Requests(c), "requestNumber", requestNumber) != null || Bool(job["fulfilled"])) return "ALREADY_FULLFILLED";
            var day = Str(job["date"]);
            if (Requests(c).Any(r => Str(r["status"]) != "REJECTED" && Str(Job(c, Str(r["requestNumber"]))?["date"]) == day)) return "JOB_HASOVERLAP";
            Requests(c).Add(new JsonObject { ["requestNumber"] = requestNumber, ["status"] = "PENDING", ["appliedOn"] = Stamp(DateTime.Now) });
            return "SUCCESS";
        }

        public static void Map(WebApplication app)
        {
            app.Get("student/registration/status", c => new JsonObject
            {
                ["status"] = new JsonObject { ["registrationStatus"] = Registration(c), ["registrationDate"] = Str(Go(c)["registrationDate"]) }
            });

            app.Post("student/registration/metadata", c =>
            {
                var metadata = Obj(c.Store.Root, "goMetadata").DeepClone().AsObject();
                var p = Obj(c.User, "profile");
                var names = (Str(p["name"]) ?? "").Split(' ', 2);
                metadata["employee"] = new JsonObject
                {
                    ["person"] = new JsonObject { ["firstName"] = Str(p["firstName"]) ?? names[0], ["surname"] = names.Length > 1 ? names[1] : null, ["phone"] = Str(p["telephone"]) },
                    ["address"] = Copy(Go(c)["address"])
                };
                return new JsonObject { ["metadata"] = metadata };
            });

            app.Post("student/registration/validateAvailability", c =>
            {
                var postalCode = (c.S("postalCode") ?? "").Replace(" ", "");
                if (c.S("postalCode") != null && !Regex.IsMatch(postalCode, @"^\d{4}[A-Za-z]{2}$"))
                    return new JsonObject { ["status"] = "INVALID_POSTALCODE", ["jobOptionAvailabilities"] = new JsonArray() };
                var regions = List(Obj(c.Store.Root, "goMetadata"), "availableRegions").Select(Str).ToList();
                var available = postalCode.Length < 2 || regions.Count == 0 || regions.Any(r => postalCode.StartsWith(r));
                var options = c.Body["jobOptions"] as JsonArray ?? List(Obj(c.Store.Root, "goMetadata"), "jobOptions");
                return new JsonObject
                {
                    ["status"] = "SUCCESS",
                    ["jobOptionAvailabilities"] = Arr(options.Select(o => (JsonNode)new JsonObject
                    {
                        ["availabilityStatus"] = available ? "AVAILABLE" : "NOT_AVAILABLE", ["jobOption"] = Copy(o)
                    }))
                };
            });

            app.Post("student/registration/mailList", c =>
            {
                var entry = c.Body.DeepClone().AsObject();
                entry["user"] = Str(c.User["username"]);
                List(c.Store.Root, "goMailList").Add(entry);
                return null;
            });

            Func<Call, object> register = c =>
            {
                var type = c.S("processingType") ?? "FINAL";
                if (Registered(c)) return RegisterResult("ALREADY_REGISTERED");
                var person = c.Body["person"] as JsonObject;
                var address = c.Body["address"] as JsonObject;
                var phone = Str(c.Body["contact"]?["phone"]) ?? Str(person?["phone"]);
                var missing = new List<string>();
                if (type is "VALIDATE_PERSON" or "FINAL")
                {
                    if (string.IsNullOrWhiteSpace(Str(person?["firstName"]))) missing.Add("FIRSTNAME");
                    if (string.IsNullOrWhiteSpace(Str(person?["surname"]))) missing.Add("SURNAME");
                    if (string.IsNullOrWhiteSpace(Str(person?["dateOfBirth"]))) missing.Add("DATEOFBIRTH");
                }
                if (type is "VALIDATE_ADDRESS" or "FINAL")
                {
                    if (string.IsNullOrWhiteSpace(Str(address?["postalCode"]))) missing.Add("POSTALCODE");
                    if (string.IsNullOrWhiteSpace(Str(address?["houseNumber"]))) missing.Add("HOUSENUMBER");
                }
                if (type is "VALIDATE_CONTACT" or "FINAL" && string.IsNullOrWhiteSpace(phone)) missing.Add("PHONENUMBER");
                if (missing.Count > 0) return RegisterResult("MISSINGDATA", missing);
                if (type is "VALIDATE_CONTACT" or "FINAL" && !Regex.IsMatch(phone, @"^\+?[0-9 \-]{10,15}$")) return RegisterResult("INVALID_PHONENUMBER");
                if (type is "VALIDATE_ADDRESS" or "FINAL" && !Regex.IsMatch((Str(address["postalCode"]) ?? "").Replace(" ", ""), @"^\d{4}[A-Za-z]{2}$") && Str(address["countryCode"]) is null or "NL")
                    return RegisterResult("INVALID_POSTALCODE");
                if (type is "VALIDATE_PERSON" or "FINAL")
                {
                    var born = Date(person["dateOfBirth"]);
                    if (born == DateTime.MinValue || born.AddYears(Int(Obj(c.Store.Root, "goMetadata")["minimalAge"], 16)) > DateTime.Today) return RegisterResult("INVALID_AGE");
                }
                if (type == "FINAL")
                {
                    var go = Go(c);
                    go["registrationStatus"] = "PENDING";
                    go["registrationDate"] = Day(DateTime.Today);
                    go["active"] = true;
                    go["registration"] = c.Body.DeepClone();
                    go["address"] = Copy(address);
                    c.User["isStudent"] = true;
                }
                return RegisterResult("SUCCESS");
            };
            app.Post("student/registration/registerV2", register);
            app.Post("student/registration/register", register);

            app.Get("student/profile", c =>
            {
                var profile = Obj(Go(c), "profile").DeepClone().AsObject();
                profile["active"] = Registration(c) == "APPROVED" && Bool(Go(c)["active"]);
                foreach (var key in new[] { "locations", "jobProfiles", "skills", "others" }) profile[key] ??= new JsonArray();
                return profile;
            });

            app.Post("student/activateUser", c => Toggle(c, "activateUserResult", true));
            app.Post("student/deactivateUser", c => Toggle(c, "deactivateUserResult", false));

            app.Post("student/quitUser", c =>
            {
                if (!Registered(c)) return new JsonObject { ["quitUserResult"] = "NO_OPEN_REGISTRATION" };
                Go(c)["registrationStatus"] = "NO_OPEN_REGISTRATION";
                Go(c)["quitReason"] = c.S("reason");
                c.User["isStudent"] = false;
                return new JsonObject { ["quitUserResult"] = "SUCCESS" };
            });

            app.Post("student/registration/callback", c =>
            {
                List(Go(c), "callbackRequests").Add(new JsonObject { ["comment"] = c.S("comment"), ["date"] = Stamp(DateTime.Now) });
                return null;
            });

            app.Post("student/onboarding/request", c =>
            {
                var go = Go(c);
                if (!Bool(go["needsOnboarding"])) return new JsonObject { ["onboardingRequestResult"] = "DOES_NOT_NEED_ONBOARDING" };
                if (Str(go["onboardingRequest"]) != null) return new JsonObject { ["onboardingRequestResult"] = "ALREADY_REQUESTED" };
                go["onboardingRequest"] = "REQUESTED";
                go["onboardingJob"] = c.S("jobIdentifier");
                return new JsonObject { ["onboardingRequestResult"] = "SUCCESS" };
            });

            app.Post("student/jobs/find", c => WithStatus(c, new JsonObject
            {
                ["jobs"] = new JsonArray(List(c.Store.Root, "goJobs").OfType<JsonObject>()
                    .Where(j => Date(j["publicationEndDate"]) >= DateTime.Now && Find(Requests(c), "requestNumber", Str(j["requestNumber"])) == null)
                    .OrderBy(j => Str(j["date"])).Select(j => View(c, j, false)).ToArray())
            }));

            app.Post("student/jobs/get", c => WithStatus(c, new JsonObject
            {
                ["jobs"] = new JsonArray(Requests(c).Select(r => Job(c, Str(r["requestNumber"]))).Where(j => j != null)
                    .OrderBy(j => Str(j["date"])).Select(j => View(c, j, false)).ToArray())
            }));

            app.Get("student/job/get", c => WithStatus(c, new JsonObject
            {
                ["job"] = Job(c, c.Q("requestNumber")) is JsonObject j ? View(c, j, true) : throw new ApiError("Unknown job")
            }));

            app.Post("student/job/apply", c => new JsonObject { ["jobApplyResult"] = Apply(c, c.S("requestNumber")) });

            app.Post("student/job/applyToJobsOfCluster", c =>
            {
                var numbers = (c.Body["requestNumbers"] as JsonArray ?? new JsonArray()).Select(Str).ToList();
                if (numbers.Count == 0) return new JsonObject { ["jobApplyResult"] = "ERROR", ["jobErrors"] = new JsonArray() };
                var cluster = List(c.Store.Root, "goJobs").OfType<JsonObject>().FirstOrDefault(j => List(j, "clusterWeeks")
                    .SelectMany(w => List(w.AsObject(), "clusterDays")).SelectMany(d => List(d.AsObject(), "clusterJobs"))
                    .Any(x => Str(x["requestNumber"]) == numbers[0]));
                if (cluster != null && Str(cluster["clusterType"]) == "ALL_ITEMS_MANDATORY")
                {
                    var all = List(cluster, "clusterWeeks").SelectMany(w => List(w.AsObject(), "clusterDays"))
                        .SelectMany(d => List(d.AsObject(), "clusterJobs")).Select(x => Str(x["requestNumber"]));
                    if (all.Except(numbers).Any()) return new JsonObject { ["jobApplyResult"] = "NOT_ALL_MANDATORY_JOBS_PROVIDED", ["jobErrors"] = new JsonArray() };
                }
                var errors = new JsonArray();
                foreach (var n in numbers)
                {
                    if (Find(Requests(c), "requestNumber", n) != null) { errors.Add(new JsonObject { ["identifier"] = n, ["errorResult"] = "ALREADY_FULLFILLED" }); continue; }
                    Requests(c).Add(new JsonObject { ["requestNumber"] = n, ["status"] = "PENDING", ["appliedOn"] = Stamp(DateTime.Now) });
                }
                return new JsonObject { ["jobApplyResult"] = errors.Count == 0 ? "SUCCESS" : "ERROR", ["jobErrors"] = errors };
            });
        }

        private static JsonObject RegisterResult(string status, List<string> missing = null) => new JsonObject
        {
            ["result"] = new JsonObject
            {
                ["status"] = status,
                ["fieldNames"] = new JsonArray((missing ?? new List<string>()).Select(f => (JsonNode)new JsonObject { ["fieldName"] = f }).ToArray())
            }
        };

        private static JsonObject Toggle(Call c, string field, bool active)
        {
            if (Registration(c) is not ("APPROVED" or "DEACTIVATED")) return new JsonObject { [field] = "NO_OPEN_REGISTRATION" };
            Go(c)["active"] = active;
            Go(c)["registrationStatus"] = active ? "APPROVED" : "DEACTIVATED";
            return new JsonObject { [field] = "SUCCESS" };
        }
    }
}
