// Stands in for the backend's onboarding endpoints (onboarding/*): process info, process selection,
// identity documents and uploads, preboarding banks and contact, the admin flow (personal
// information, LBV, VUD, signing) and its submits.
using System.Numerics;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using static MobileApi.Json;

namespace MobileApi
{
    public static class OnboardingEndpoints
    {
        private static readonly string[] IdSteps = { "UPLOAD_IDENTITY_DOCUMENT", "UPLOAD_SELFIE", "VERIFY_IDENTITY" };
        private static readonly string[] AdminSteps = { "PERSONAL_INFORMATION", "LBV", "VUD", "SIGN", "VERIFY_INFORMATION" };

        private static JsonObject Ob(Call c) => c.User["onboarding"] as JsonObject ?? throw new ApiError("No onboarding process");
        private static JsonObject Done(Call c) => Obj(Ob(c), "doneSteps");
        private static JsonObject Admin(Call c, string part) => Obj(Obj(Ob(c), "admin"), part);

        /// <summary>The step list of a flow: done steps SUCCESS, the first open one active and IN_PROGRESS when started.</summary>
        private static JsonArray Steps(Call c, string[] steps, string key, string errorKey)
        {
            var done = Done(c);
            var firstOpen = steps.FirstOrDefault(s => !Bool(done[s]));
            return new JsonArray(steps.Select(s => (JsonNode)new JsonObject
            {
                [key] = s,
                ["flowStepStatus"] = Bool(done[s]) ? "SUCCESS" : s == firstOpen && done.Count > 0 ? "IN_PROGRESS" : "NOT_STARTED",
                ["active"] = s == firstOpen, ["interactable"] = Bool(done[s]) || s == firstOpen,
                [errorKey] = null
            }).ToArray());
        }

        private static string FlowStatus(Call c, string[] steps) =>
            steps.All(s => Bool(Done(c)[s])) ? "SUCCESS" : steps.Any(s => Bool(Done(c)[s])) ? "IN_PROGRESS" : "NOT_STARTED";

        private static JsonObject ProcessInfo(Call c)
        {
            var ob = Ob(c);
            var admin = new JsonObject
            {
                ["adminFlowStatus"] = FlowStatus(c, AdminSteps),
                ["steps"] = Steps(c, AdminSteps, "adminFlowStep", "adminFlowStepError"),
                ["selectedSignMethod"] = Str(ob["signMethod"]),
                ["allowedSignMethods"] = new JsonArray("IDIN", "OTP")
            };
            var all = IdSteps.Concat(AdminSteps).ToArray();
            return new JsonObject
            {
                ["onboardingStatus"] = Str(ob["status"]) ?? "IN_PROGRESS",
                ["onboardingStep"] = Str(ob["step"]) ?? "FLOW_SELECTION",
                ["onlineProcessInfo"] = Str(ob["step"]) is "ONLINE" or "FINISHED" ? new JsonObject
                {
                    ["onlineProcessInfoStatus"] = FlowStatus(c, all),
                    ["identificationFlowInfo"] = new JsonObject
                    {
                        ["identificationFlowStatus"] = FlowStatus(c, IdSteps),
                        ["steps"] = Steps(c, IdSteps, "identificationFlowStep", "identificationFlowError"),
                        ["selectedIdentityDocumentType"] = Str(ob["identityDocumentType"])
                    },
                    ["adminFlowInfo"] = admin.DeepClone(),
                    ["selectedBank"] = Copy(ob["selectedBank"])
                } : null,
                ["adminFlowInfo"] = admin.DeepClone(),
                ["dueDateTime"] = Str(ob["dueDate"]),
                ["selectedBank"] = Copy(ob["selectedBank"]),
                ["selectedIDCountry"] = Copy(Find(List(c.Store.Root, "idCountries"), "code", Str(ob["idCountry"])))
            };
        }

        /// <summary>Marks a step done; when every step is done the process is finished.</summary>
        private static void Complete(Call c, string step)
        {
            Done(c)[step] = true;
            if (IdSteps.Concat(AdminSteps).All(s => Bool(Done(c)[s])))
            {
                Ob(c)["status"] = "FINISHED";
                Ob(c)["step"] = "FINISHED";
            }
        }

        private static JsonObject Requirement(string type) => new JsonObject
        {
            ["identificationFileType"] = type, ["allowedMimeTypes"] = new JsonArray("image/jpeg", "image/png"), ["minSize"] = 1, ["maxSize"] = 10 * 1024 * 1024
        };

        private static JsonObject Validation(List<(string field, string code)> errors) =>
            new JsonObject { ["validationResults"] = new JsonArray(errors.Select(e => (JsonNode)new JsonObject { ["fieldName"] = e.field, ["errorCode"] = e.code }).ToArray()) };

        /// <summary>The Dutch BSN "elfproef".</summary>
        private static bool ValidSsn(string s) =>
            s != null && Regex.IsMatch(s, @"^\d{9}$") && Enumerable.Range(0, 9).Sum(i => (s[i] - '0') * (i == 8 ? -1 : 9 - i)) % 11 == 0;

        /// <summary>IBAN check digits (ISO 13616, mod 97).</summary>
        private static bool ValidIban(string iban)
        {
            iban = (iban ?? "").Replace(" ", "").ToUpperInvariant();
            if (!Regex.IsMatch(iban, @"^[A-Z]{2}\d{2}[A-Z0-9]{10,30}$")) return false;
            var digits = string.Concat((iban[4..] + iban[..4]).Select(ch => char.IsLetter(ch) ? (ch - 'A' + 10).ToString() : ch.ToString()));
            return BigInteger.Parse(digits) % 97 == 1;
        }

        public static void Map(WebApplication app)
        {
            app.Get("onboarding/hasActiveOnboardingProcess", c => new JsonObject
            {
                ["hasActiveOnboardingProcess"] = c.User["onboarding"] is JsonObject o && Str(o["status"]) != "FINISHED"
            });

            app.Get("onboarding/onboardingProcessInfo", c => c.User["onboarding"] is JsonObject
                ? ProcessInfo(c) : new JsonObject { ["onboardingStatus"] = "NO_PROCESS", ["onboardingStep"] = null });

            app.Post("onboarding/processSelection", c =>
            {
                var type = c.S("processType");
                if (type is not ("ONLINE" or "OFFLINE")) return new JsonObject { ["selectProcessTypeResult"] = "ERROR" };
                Ob(c)["step"] = type;
                return new JsonObject { ["selectProcessTypeResult"] = "SUCCESS" };
            });

            app.Post("onboarding/identitydocument/search", c => new JsonObject { ["supportedCountries"] = Copy(List(c.Store.Root, "idCountries")) });

            app.Post("onboarding/identitydocument/select", c =>
            {
                if (Find(List(c.Store.Root, "idCountries"), "code", c.S("countryCode")) == null) return new JsonObject { ["selectIdentityDocumentResult"] = "INVALID_COUNTRY_CODE" };
                Ob(c)["idCountry"] = c.S("countryCode");
                return new JsonObject { ["selectIdentityDocumentResult"] = "SUCCESS" };
            });

            app.Get("onboarding/identification/identityDocumentTypes", c => new JsonObject { ["identityDocumentTypes"] = new JsonArray("PASSPORT", "IDENTITY_CARD") });

            app.Post("onboarding/identification/selectIdentityDocumentType", c =>
            {
                var type = c.S("identityDocumentType");
                if (type is not ("PASSPORT" or "IDENTITY_CARD")) return new JsonObject { ["selectIdentityDocumentTypeResult"] = "ERROR" };
                Ob(c)["identityDocumentType"] = type;
                var reqs = new JsonArray(Requirement("FRONT"));
                if (type == "IDENTITY_CARD") reqs.Add(Requirement("BACK"));
                return new JsonObject { ["selectIdentityDocumentTypeResult"] = "SUCCESS", ["fileRequirements"] = reqs };
            });

            app.Get("onboarding/identification/selfieRequirements", c => new JsonObject { ["fileRequirement"] = Requirement("SELFIE") });

            foreach (var side in new[] { "front", "back", "selfie" })
            {
                app.Post("onboarding/identification/" + side, c =>
                {
                    var file = c.Http.Request.HasFormContentType ? c.Http.Request.Form.Files["file"] : null;
                    if (file == null) return new JsonObject { ["uploadIdentificationFileResult"] = "ERROR" };
                    if (file.ContentType is not ("image/jpeg" or "image/png")) return new JsonObject { ["uploadIdentificationFileResult"] = "INVALID_MIME_TYPE" };
                    if (file.Length < 1) return new JsonObject { ["uploadIdentificationFileResult"] = "FILE_TOO_SMALL" };
                    if (file.Length > 10 * 1024 * 1024) return new JsonObject { ["uploadIdentificationFileResult"] = "FILE_TOO_LARGE" };
                    using var ms = new MemoryStream();
                    file.CopyTo(ms);
                    Obj(Ob(c), "files")[side.ToUpperInvariant()] = Convert.ToBase64String(ms.ToArray());
                    return new JsonObject { ["uploadIdentificationFileResult"] = "SUCCESS" };
                });
            }
            app.Get("onboarding/identification/front", c => new JsonObject { ["data"] = Str(Obj(Ob(c), "files")["FRONT"]) ?? throw new ApiError("No file") });

            app.Post("onboarding/identification/submit", c =>
            {
                var files = Obj(Ob(c), "files");
                var step = c.S("onlineFlowStep");
                var needed = step == "UPLOAD_SELFIE" ? new[] { "SELFIE" }
                    : Str(Ob(c)["identityDocumentType"]) == "IDENTITY_CARD" ? new[] { "FRONT", "BACK" } : new[] { "FRONT" };
                var missing = needed.Where(f => files[f] == null).ToList();
                if (step is not ("UPLOAD_IDENTITY_DOCUMENT" or "UPLOAD_SELFIE")) return new JsonObject { ["identificationSubmitResult"] = "ERROR" };
                if (missing.Count > 0)
                    return new JsonObject { ["identificationSubmitResult"] = "FILES_MISSING", ["missingFileTypes"] = new JsonArray(missing.Select(m => (JsonNode)m).ToArray()) };
                Complete(c, step);
                if (Bool(Done(c)["UPLOAD_IDENTITY_DOCUMENT"]) && Bool(Done(c)["UPLOAD_SELFIE"])) Complete(c, "VERIFY_IDENTITY");
                return new JsonObject { ["identificationSubmitResult"] = "SUCCESS", ["missingFileTypes"] = new JsonArray() };
            });

            app.Post("onboarding/identification/restart", c =>
            {
                Ob(c).Remove("files");
                Ob(c).Remove("identityDocumentType");
                foreach (var s in IdSteps) Done(c).Remove(s);
                return new JsonObject { ["identificationRestartResult"] = "SUCCESS" };
            });

            app.Get("onboarding/preboarding/banks", c => new JsonObject { ["banks"] = Copy(List(c.Store.Root, "signingBanks")) });

            app.Post("onboarding/preboarding/bank/select", c =>
            {
                Ob(c)["selectedBank"] = Bool(c.Body["noSigningBank"]) ? null : Copy(Find(List(c.Store.Root, "signingBanks"), "code", c.S("bankCode")) ?? throw new ApiError("Unknown bank"));
                return null;
            });

            app.Get("onboarding/preboarding/contact", c => new JsonObject { ["contact"] = Copy(Obj(c.Store.Root, "onboardingConsultant")) });

            // Personal information of the admin flow: get returns it, update validates and keeps it.
            app.Post("onboarding/admin/personalinformation/profile/get", c => new JsonObject
            {
                ["profile"] = Copy(Admin(c, "profile")), ["editableFields"] = new JsonArray("FIRST_NAME", "SOCIAL_SECURITY_NUMBER")
            });
            app.Post("onboarding/admin/personalinformation/address/get", c => new JsonObject
            {
                ["address"] = Copy(Admin(c, "address")), ["allowedCountrys"] = Arr(List(c.Store.Root, "idCountries").Select(x => (JsonNode)new JsonObject { ["code"] = Str(x["code"]), ["name"] = Str(x["name"]) }))
            });
            app.Post("onboarding/admin/personalinformation/contact/get", c => new JsonObject { ["contact"] = Copy(Admin(c, "contact")) });
            app.Post("onboarding/admin/personalinformation/bank/get", c => new JsonObject { ["bank"] = Copy(Admin(c, "bank")) });
            app.Post("onboarding/admin/personalinformation/sroi/get", c => new JsonObject { ["sroi"] = Copy(Admin(c, "sroi")) });

            app.Post("onboarding/admin/personalinformation/profile/update", c =>
            {
                var p = c.Body["profile"] as JsonObject ?? new JsonObject();
                var errors = new List<(string, string)>();
                if (string.IsNullOrWhiteSpace(Str(p["firstName"]))) errors.Add(("FIRST_NAME", "FIELD_MISSING"));
                if (string.IsNullOrWhiteSpace(Str(p["socialSecurityNumber"]))) errors.Add(("SOCIAL_SECURITY_NUMBER", "FIELD_MISSING"));
                else if (!ValidSsn(Str(p["socialSecurityNumber"]))) errors.Add(("SOCIAL_SECURITY_NUMBER", "INVALID_SOCIAL_SECURITY_NUMBER"));
                if (errors.Count == 0) { Admin(c, "profile")["firstName"] = Str(p["firstName"]); Admin(c, "profile")["socialSecurityNumber"] = Str(p["socialSecurityNumber"]); }
                return Validation(errors);
            });

            app.Post("onboarding/admin/personalinformation/address/update", c =>
            {
                var a = c.Body["address"] as JsonObject ?? new JsonObject();
                var errors = new List<(string, string)>();
                var country = Str(a["country"]?["code"]) ?? "NL";
                foreach (var (key, field) in new[] { ("postalCode", "POSTAL_CODE"), ("houseNumber", "HOUSE_NUMBER"), ("street", "STREET"), ("city", "CITY") })
                    if (string.IsNullOrWhiteSpace(Str(a[key]))) errors.Add((field, "FIELD_MISSING"));
                if (Find(List(c.Store.Root, "idCountries"), "code", country) == null) errors.Add(("COUNTRY_CODE", "INVALID_COUNTRY_CODE"));
                else if (country == "NL" && Str(a["postalCode"]) != null && !Regex.IsMatch(Str(a["postalCode"]).Replace(" ", ""), @"^\d{4}[A-Za-z]{2}$")) errors.Add(("POSTAL_CODE", "INVALID_POSTAL_CODE"));
                if (errors.Count == 0) Obj(Ob(c), "admin")["address"] = a.DeepClone();
                return Validation(errors);
            });

            app.Post("onboarding/admin/personalinformation/contact/update", c =>
            {
                var x = c.Body["contact"] as JsonObject ?? new JsonObject();
                var errors = new List<(string, string)>();
                if (string.IsNullOrWhiteSpace(Str(x["email"]))) errors.Add(("EMAIL", "FIELD_MISSING"));
                else if (!Regex.IsMatch(Str(x["email"]), @"^[^@\s]+@[^@\s]+\.[^@\s]+$")) errors.Add(("EMAIL", "INVALID_EMAIL"));
                if (string.IsNullOrWhiteSpace(Str(x["phoneNumber"]))) errors.Add(("PHONE_NUMBER", "FIELD_MISSING"));
                else if (!Regex.IsMatch(Str(x["phoneNumber"]), @"^\+?[0-9 \-]{10,15}$")) errors.Add(("PHONE_NUMBER", "INVALID_PHONE_NUMBER"));
                if (errors.Count == 0) Obj(Ob(c), "admin")["contact"] = x.DeepClone();
                return Validation(errors);
            });

            app.Post("onboarding/admin/personalinformation/bank/update", c =>
            {
                var number = Str(c.Body["bank"]?["bankAccountNumber"]);
                var errors = new List<(string, string)>();
                if (string.IsNullOrWhiteSpace(number)) errors.Add(("BANK_ACCOUNT_NUMBER", "FIELD_MISSING"));
                else if (!ValidIban(number)) errors.Add(("BANK_ACCOUNT_NUMBER", "INVALID_BANK_ACCOUNT_NUMBER"));
                if (errors.Count == 0) Admin(c, "bank")["bankAccountNumber"] = number.Replace(" ", "").ToUpperInvariant();
                return Validation(errors);
            });

            app.Post("onboarding/admin/personalinformation/sroi/update", c =>
            {
                var position = Str(c.Body["sroi"]?["incomePosition"]);
                if (position is not ("WW" or "WWB" or "OTHER_BENEFIT" or "NO_BENEFIT")) throw new ApiError("Invalid income position");
                Admin(c, "sroi")["incomePosition"] = position;
                return null;
            });

            app.Post("onboarding/admin/lbv", c =>
            {
                Obj(Ob(c), "admin")["lbv"] = new JsonObject { ["taxReduction"] = Bool(c.Body["taxReduction"]), ["taxReductionStartDate"] = c.S("taxReductionStartDate") };
                return null;
            });

            app.Post("onboarding/admin/lbv/preview", c => new JsonObject
            {
                ["data"] = Pdf.Base64($"Loonbelastingverklaring - loonheffingskorting: {(Bool(Admin(c, "lbv")["taxReduction"]) ? "ja" : "nee")}")
            });

            // The app submits no VUD step: the flow's one call, reading the chapters it shows, records the step.
            app.Get("onboarding/admin/vud/chapters", c =>
            {
                if (c.User["onboarding"] is JsonObject) Complete(c, "VUD");
                return new JsonObject { ["chapters"] = Copy(List(c.Store.Root, "vudChapters")) };
            });
            app.Post("onboarding/admin/vud/preview", c => new JsonObject { ["data"] = Pdf.Base64("Voorlichting uitzendovereenkomst - " + Str(c.User["profile"]?["name"])) });

            app.Get("onboarding/admin/sign", c => new JsonObject { ["url"] = $"https://example.org/sign/{Str(c.User["accountIdentifier"])}?method={Str(Ob(c)["signMethod"]) ?? "IDIN"}" });

            app.Post("onboarding/admin/sign/select", c =>
            {
                var method = c.S("signMethod");
                if (method is not ("IDIN" or "OTP")) return new JsonObject { ["result"] = "SIGNMETHOD_NOT_ALLOWED" };
                if (method == "IDIN" && List(c.Store.Root, "signingBanks").Count == 0) return new JsonObject { ["result"] = "BANKS_NOT_AVAILABLE" };
                Ob(c)["signMethod"] = method;
                return new JsonObject { ["result"] = "SUCCESS" };
            });

            app.Post("onboarding/admin/sign/otp/get", c => new JsonObject
            {
                ["contactPhoneNumber"] = Str(Admin(c, "contact")["phoneNumber"]), ["otpPhoneNumber"] = Str(Ob(c)["otpPhoneNumber"]) ?? Str(Admin(c, "contact")["phoneNumber"])
            });

            app.Post("onboarding/admin/sign/otp/update", c =>
            {
                var phone = c.S("phoneNumber");
                if (string.IsNullOrWhiteSpace(phone)) return new JsonObject { ["result"] = "FIELD_MISSING" };
                if (!Regex.IsMatch(phone, @"^\+?[0-9 \-]{10,15}$")) return new JsonObject { ["result"] = "INVALID_PHONENUMBER" };
                Ob(c)["otpPhoneNumber"] = phone;
                return new JsonObject { ["result"] = "SUCCESS" };
            });

            app.Post("onboarding/admin/submit", c =>
            {
                var step = c.S("adminFlowStep");
                if (!AdminSteps.Contains(step)) return new JsonObject { ["adminSubmitResult"] = "ERROR" };
                if (step == "PERSONAL_INFORMATION" && (Str(Admin(c, "profile")["socialSecurityNumber"]) == null || Str(Admin(c, "bank")["bankAccountNumber"]) == null))
                    return new JsonObject { ["adminSubmitResult"] = "ERROR" };
                if (step == "LBV" && Obj(Ob(c), "admin")["lbv"] == null) return new JsonObject { ["adminSubmitResult"] = "ERROR" };
                if (step == "SIGN" && Str(Ob(c)["signMethod"]) == null) return new JsonObject { ["adminSubmitResult"] = "ERROR" };
                Complete(c, step);
                if (AdminSteps.SkipLast(1).All(s => Bool(Done(c)[s]))) Complete(c, "VERIFY_INFORMATION");
                return new JsonObject { ["adminSubmitResult"] = "SUCCESS" };
            });
        }
    }
}
