// Stands in for the backend's account, session, general and home endpoints (login, logout, profile,
// account/*, notification/register, appdevice/languagePreference, general/*, navigate/createUrl,
// home/messages, promotion/get).
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using static MobileApi.Json;

namespace MobileApi
{
    public static class AccountEndpoints
    {
        public static void Map(WebApplication app)
        {
            app.Post("login", c =>
            {
                var user = c.Store.FindUser(c.S("username"));
                if (user == null || Str(user["password"]) != c.S("password")) return Api.Status(Codes.WrongCredentials, "Wrong username or password");
                if (Bool(user["locked"])) return Api.Status(Codes.AccountLocked, "Account locked");
                if (user["active"] != null && !Bool(user["active"])) return Api.Status(Codes.NotActivated, "Account not activated");
                if (!string.IsNullOrEmpty(c.S("lang"))) user["language"] = c.S("lang");
                var r = Roles(user);
                r["token"] = c.Store.NewToken(user);
                r["accountIdentifier"] = Str(user["accountIdentifier"]);
                return r;
            }, open: true);

            app.Post("logout", c =>
            {
                c.Store.Sessions.Remove(c.Header("token"));
                return null;
            });

            app.Get("account/rights", c => Roles(c.User));

            app.Get("profile", c => new JsonObject { ["profile"] = Profile(c.User) });

            app.Post("account/verifyUser", c =>
            {
                var user = c.Store.FindUser(c.S("key"));
                if (user == null || Str(user["password"]) != c.S("password") ||
                    (c.S("accountIdentifier") != null && c.S("accountIdentifier") != Str(user["accountIdentifier"])))
                    return Api.Status(Codes.WrongCredentials, "Wrong username or password");
                if (user["active"] != null && !Bool(user["active"])) return Api.Status(Codes.NotActivated);
                return new JsonObject { ["token"] = c.Store.NewToken(user) };
            }, open: true);

            app.Post("account/resetPassword", c =>
            {
                var user = c.Store.FindUser(c.S("username"));
                var result = user == null ? "NO_ACCOUNT" : string.IsNullOrEmpty(Str(user["email"])) ? "NO_EMAIL" : "SEND";
                if (user != null) user["passwordResetRequested"] = true;
                return new JsonObject { ["resetPasswordResult"] = result };
            }, open: true);

            app.Post("account/requestUsername", c =>
                new JsonObject { ["requestUsernameResult"] = c.Store.FindUser(c.S("email")) == null ? "NO_ACCOUNT" : "SEND" }, open: true);

            app.Post("account/passwordRequirements", c =>
                new JsonObject { ["requirements"] = Requirements(c.Store, c.S("languageType")) }, open: true);

            app.Post("account/create", c =>
            {
                var email = c.S("email");
                if (string.IsNullOrWhiteSpace(email) || c.Store.FindUser(email) != null)
                    return new JsonObject { ["createAccountResult"] = "USERNAME_INUSE" };
                var password = c.S("password") ?? "";
                var invalid = Requirements(c.Store, c.S("languageType")).OfType<JsonObject>()
                    .FirstOrDefault(r => !Regex.IsMatch(password, Str(r["regex"])));
                if (invalid != null)
                    return new JsonObject { ["createAccountResult"] = "PASSWORD_INVALID", ["createAccountErrorMessage"] = Str(invalid["label"]) };
                var id = c.Store.NextId();
                var go = c.S("accountType") == "DALDAREN_GO";
                c.Store.Users.Add(new JsonObject
                {
                    ["username"] = email, ["email"] = email, ["password"] = password, ["active"] = false,
                    ["activationKey"] = "ACT-" + id, ["accountIdentifier"] = "ACC-" + id, ["talentIdentifier"] = "T-" + id,
                    ["isContact"] = !go, ["isStudent"] = go, ["isEmployee"] = false, ["roles"] = new JsonArray(),
                    ["userTypes"] = new JsonArray(new JsonObject { ["name"] = "ACCOUNT_TYPE", ["value"] = go ? "DALDAREN_GO" : "GENERAL" }),
                    ["language"] = c.S("languageType"),
                    ["profile"] = new JsonObject { ["profileType"] = go ? "STUDENT" : "CONTACT", ["email"] = email, ["name"] = email, ["firstName"] = email.Split('@')[0] }
                });
                return new JsonObject { ["accountId"] = "ACC-" + id, ["createAccountResult"] = "CREATED" };
            }, open: true);

            app.Post("account/activate", c =>
            {
                var user = c.Store.Users.OfType<JsonObject>().FirstOrDefault(u => Str(u["activationKey"]) == c.S("activationKey") && c.S("activationKey") != null);
                if (user == null) return new JsonObject { ["activateAccountResult"] = "ACTIVATIONKEY_INVALID" };
                user["active"] = true;
                return new JsonObject { ["activateAccountResult"] = "SUCCESS" };
            }, open: true);

            app.Post("account/activate/resend", c =>
            {
                var user = c.Store.FindUser(c.S("email"));
                if (user == null) return new JsonObject { ["resendActivationResult"] = "NO_ACCOUNT" };
                user["activationResent"] = c.S("activationType") ?? "EMAIL";
                return new JsonObject { ["resendActivationResult"] = "RESEND" };
            }, open: true);

            app.Post("account/mayDelete", c => new JsonObject
            {
                ["mayDelete"] = c.User["mayDelete"] == null || Bool(c.User["mayDelete"]),
                ["bodyText"] = Str(c.User["mayDeleteText"]) ?? "Your account and its data will be removed."
            });

            app.Post("account/delete", c =>
            {
                if (c.User["mayDelete"] != null && !Bool(c.User["mayDelete"])) return new JsonObject { ["deleteAccountResult"] = "NOT_ALLOWED" };
                if (Str(c.User["password"]) != c.S("password")) return new JsonObject { ["deleteAccountResult"] = "INVALID_PASSWORD" };
                var name = Str(c.User["username"]);
                c.Store.Users.Remove(c.User);
                foreach (var t in c.Store.Sessions.Where(s => s.Value == name).Select(s => s.Key).ToList()) c.Store.Sessions.Remove(t);
                return new JsonObject { ["deleteAccountResult"] = "DELETED" };
            });

            app.Get("account/privacyStatement/changed", c => new JsonObject { ["changed"] = Bool(c.User["privacyStatementChanged"]) });

            app.Post("account/privacyStatement/accept", c =>
            {
                c.User["privacyStatementChanged"] = false;
                return null;
            });

            // General
            app.Post("notification/register", c =>
            {
                var device = c.Header("deviceUUID") ?? "unknown";
                var registration = c.Body.DeepClone().AsObject();
                registration["user"] = Str(c.User?["username"]);
                c.Store.Devices[device] = registration;
                return null;
            }, open: true);

            app.Post("appdevice/languagePreference", c =>
            {
                var language = c.S("language");
                if (string.IsNullOrEmpty(language)) throw new ApiError("language missing");
                if (c.User != null) c.User["language"] = language;
                c.Store.DeviceLanguages[c.Header("deviceUUID") ?? "unknown"] = language;
                return null;
            }, open: true);

            app.Get("general/newVersionAvailable", c =>
            {
                var general = Obj(c.Store.Root, "general");
                return new JsonObject { ["available"] = Bool(general["newVersionAvailable"]) || Api.Older(c.Header("version"), Str(general["latestVersion"])) };
            }, open: true);

            app.Get("general/address/search", c =>
            {
                string Norm(string s) => (s ?? "").Replace(" ", "").ToUpperInvariant();
                var address = List(c.Store.Root, "addresses").OfType<JsonObject>().FirstOrDefault(a =>
                    Norm(Str(a["postalCode"])) == Norm(c.Q("postalCode")) &&
                    (c.Q("countryCode") == null || Norm(Str(a["country"])) == Norm(c.Q("countryCode"))));
                return new JsonObject { ["address"] = Copy(address) };
            }, open: true);

            app.Post("navigate/createUrl", c =>
            {
                var type = c.S("navigationType") ?? "";
                var url = Str(Obj(c.Store.Root, "navigateUrls")[type]) ?? "https://example.org/portal/" + type.ToLowerInvariant();
                return new JsonObject { ["url"] = url + (url.Contains('?') ? "&" : "?") + "account=" + Str(c.User["accountIdentifier"]) };
            });

            // Home
            app.Get("home/messages", c => new JsonObject { ["messages"] = Copy(c.User == null ? new JsonArray() : c.UserList("homeMessages")) }, open: true);

            app.Post("promotion/get", c =>
                new JsonObject { ["promotions"] = Arr(List(c.Store.Root, "promotions").Where(p =>
                    Str(p["forRole"]) == null || (c.User != null && Bool(c.User[Str(p["forRole"])])))
                    .Select(p => (JsonNode)Without(p.AsObject(), "forRole"))) }, open: true);
        }

        /// <summary>The role fields shared by login and account/rights.</summary>
        public static JsonObject Roles(JsonObject user) => new JsonObject
        {
            ["iplanAccountType"] = Str(user["iplanAccountType"]),
            ["isEmployee"] = Bool(user["isEmployee"]),
            ["isContact"] = Bool(user["isContact"]),
            ["isStudent"] = Bool(user["isStudent"]),
            ["userRoles"] = new JsonObject { ["roles"] = Copy(List(user, "roles")) },
            ["userTypes"] = Copy(List(user, "userTypes")),
            ["talentIdentifier"] = Str(user["talentIdentifier"])
        };

        public static JsonObject Profile(JsonObject user)
        {
            var p = Obj(user, "profile").DeepClone().AsObject();
            p["username"] = Str(user["username"]);
            p["accountIdentifier"] = Str(user["accountIdentifier"]);
            p["email"] ??= Str(user["email"]);
            return p;
        }

        private static JsonArray Requirements(Store store, string languageType) =>
            Arr(List(store.Root, "passwordRequirements").Select(r => (JsonNode)new JsonObject
            {
                ["label"] = Str(r[languageType == "ENGLISH" ? "labelEN" : languageType == "POLISH" ? "labelPL" : "labelNL"]) ?? Str(r["labelEN"]),
                ["regex"] = Str(r["regex"])
            }));
    }
}
