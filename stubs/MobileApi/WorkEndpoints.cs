// Stands in for the backend's work endpoints: schedule (shifts/*, schedule/extraShifts*),
// availability (availability*, colorCodes), timesheets (timesheet/*) and expenses (expenses/*).
using System.Globalization;
using System.Text.Json.Nodes;
using static MobileApi.Json;

namespace MobileApi
{
    public static class WorkEndpoints
    {
        private static readonly string[] Days = { "Monday", "Tuesday", "Wednesday", "Thursday", "Friday", "Saturday", "Sunday" };
        /// <summary>The calendar tag in the app's texts (this build's texts are their keys): each exported event's description ends in it, by which the app finds the events of an earlier export.</summary>
        private const string CalendarTag = "schedule_calendar_tag";

        public static void Map(WebApplication app)
        {
            MapSchedule(app);
            MapAvailability(app);
            MapTimesheets(app);
            MapExpenses(app);
        }

        public static DateTime Monday(DateTime d) => d.Date.AddDays(-(((int)d.DayOfWeek + 6) % 7));

        private static JsonObject WeekModel(DateTime monday) => new JsonObject
        {
            ["year"] = ISOWeek.GetYear(monday), ["weekNumber"] = ISOWeek.GetWeekOfYear(monday),
            ["startDate"] = Day(monday), ["endDate"] = Day(monday.AddDays(6))
        };

        /// <summary>The Mondays a search covers: |offset| weeks from the week of date on, or before it when negative.</summary>
        private static List<DateTime> Weeks(Call c)
        {
            var date = c.Body["date"] == null ? DateTime.Today : Date(c.Body["date"]);
            var offset = c.I("weekOffset", 1);
            var first = Monday(date);
            if (offset < 0) first = first.AddDays(7 * offset);
            return Enumerable.Range(0, Math.Max(1, Math.Abs(offset))).Select(i => first.AddDays(7 * i)).ToList();
        }

        private static bool Matches(JsonObject shift, JsonArray filters)
        {
            var types = filters?.Select(f => Str(f?["name"])).Where(n => n != null).ToList();
            if (types == null || types.Count == 0) return true;
            return types.Any(t => t switch
            {
                "ACTIONABLE" => List(shift, "allowedActions").Count > 0,
                "NEW" => !Bool(shift["accepted"]) && !Bool(shift["rejected"]) && List(shift, "allowedActions").Any(a => Str(a["name"]) == "ACCEPT_REJECT"),
                "CHANGED" => Bool(shift["hasChanged"]),
                "CANCELLED" => Bool(shift["cancelled"]),
                _ => false
            });
        }

        /// <summary>The user's shifts starting in [from, to), with overlapping also those that start before from and end after it (as a calendar finds its events); a declined call-up with no original is no longer among them.</summary>
        private static IEnumerable<JsonObject> ShiftsIn(Call c, DateTime from, DateTime to, bool overlapping = false) =>
            c.UserList("shifts").OfType<JsonObject>().Where(s => !(Bool(s["rejected"]) && s["original"] == null) && (Date(s["startDate"]) >= from || overlapping && Date(s["endDate"]) > from) && Date(s["startDate"]) < to);

        private static JsonObject ShiftBy(Call c, string key, string value) => Find(c.UserList("shifts"), key, value) ?? throw new ApiError("Unknown shift");

        private static void History(JsonObject shift, string type) =>
            List(shift, "history").Add(new JsonObject { ["historyDate"] = Stamp(DateTime.Now), ["historyType"] = type });

        private static void Allow(JsonObject shift, string action, bool allowed)
        {
            var actions = List(shift, "allowedActions");
            foreach (var a in actions.Where(a => Str(a["name"]) == action).ToList()) actions.Remove(a);
            if (allowed) actions.Add(new JsonObject { ["name"] = action });
        }

        private static JsonObject AnswerCallUp(Call c, bool accept)
        {
            var shift = Find(c.UserList("shifts"), "callUpId", c.S("callUpId"));
            if (shift == null || !List(shift, "allowedActions").Any(a => Str(a["name"]) == "ACCEPT_REJECT"))
                return new JsonObject { ["resultType"] = "ERROR" };
            shift["accepted"] = accept;
            shift["rejected"] = !accept;
            shift["shiftTitleStatus"] = accept ? "ACCEPTED" : "REJECTED";
            Allow(shift, "ACCEPT_REJECT", false);
            History(shift, accept ? "ACCEPTED" : "REJECTED");
            // A declined change gives the shift back as it was (the original's times and state); its history keeps the decline.
            if (!accept && shift["original"] is JsonObject original)
            {
                foreach (var (key, value) in original.Where(p => p.Key != "overlap")) shift[key] = Copy(value);
                // the shift given back is the accepted one it was, whether or not the original carries its state keys
                shift["accepted"] = true;
                shift["rejected"] = false;
                shift["shiftTitleStatus"] = Bool(shift["confirmed"]) ? "CONFIRMED" : "ACCEPTED";
                shift["hasChanged"] = false;
                List(shift, "changes").Clear();
                shift.Remove("original");
            }
            return new JsonObject { ["resultType"] = "SUCCESS" };
        }

        private static void MapSchedule(WebApplication app)
        {
            app.Post("shifts/search", c =>
            {
                var filters = c.Body["filters"] as JsonArray;
                return new JsonObject
                {
                    ["weekShifts"] = Arr(Weeks(c).Select(monday =>
                    {
                        var week = WeekModel(monday);
                        week["shifts"] = Arr(ShiftsIn(c, monday, monday.AddDays(7)).Where(s => Matches(s, filters))
                            .OrderBy(s => Date(s["startDate"])).Select(s => (JsonNode)s));
                        return (JsonNode)week;
                    }))
                };
            });

            app.Post("shifts/summary", c =>
            {
                var weeks = Weeks(c);
                var shifts = ShiftsIn(c, weeks[0], weeks[^1].AddDays(7)).ToList();
                return new JsonObject
                {
                    ["summary"] = new JsonObject
                    {
                        ["totalShifts"] = shifts.Count(s => !Bool(s["rejected"]) && !Bool(s["cancelled"])),
                        ["actionableShifts"] = shifts.Count(s => Matches(s, new JsonArray(new JsonObject { ["name"] = "ACTIONABLE" }))),
                        ["newShifts"] = shifts.Count(s => Matches(s, new JsonArray(new JsonObject { ["name"] = "NEW" }))),
                        ["changedShifts"] = shifts.Count(s => Bool(s["hasChanged"])),
                        ["cancelledShifts"] = shifts.Count(s => Bool(s["cancelled"]))
                    },
                    ["startWeek"] = WeekModel(weeks[0]),
                    ["endWeek"] = WeekModel(weeks[^1])
                };
            });

            app.Get("shifts/detail", c => new JsonObject { ["shiftDetail"] = Copy(ShiftBy(c, "id", c.Q("shiftId"))) });
            app.Post("shifts/accept", c => AnswerCallUp(c, true));
            app.Post("shifts/reject", c => AnswerCallUp(c, false));

            app.Post("shifts/confirm", c =>
            {
                var errors = new JsonArray();
                foreach (var id in (c.Body["identifiers"] as JsonArray ?? new JsonArray()).OfType<JsonObject>())
                {
                    var shift = c.UserList("shifts").OfType<JsonObject>().FirstOrDefault(s =>
                        Long(s["id"]) == Long(id["id"]) && (Long(id["callUpId"]) == 0 || Long(s["callUpId"]) == Long(id["callUpId"])));
                    if (shift == null || !List(shift, "allowedActions").Any(a => Str(a["name"]) == "CONFIRM")) { errors.Add(id.DeepClone()); continue; }
                    shift["confirmed"] = true;
                    shift["hasChanged"] = false;
                    shift["shiftTitleStatus"] = "CONFIRMED";
                    List(shift, "changes").Clear();
                    Allow(shift, "CONFIRM", false);
                    History(shift, "CONFIRMED");
                }
                return new JsonObject { ["resultType"] = errors.Count == 0 ? "SUCCESS" : "NOT_ALL_CONFIRMED", ["errorShiftIdentifiers"] = errors };
            });

            app.Post("shifts/export", c =>
            {
                var from = c.Body["startDate"] == null ? DateTime.Today : Date(c.Body["startDate"]);
                var to = c.Body["endDate"] == null ? from.AddDays(28) : Date(c.Body["endDate"]).AddDays(1);
                return new JsonObject
                {
                    ["events"] = Arr(ShiftsIn(c, from, to, overlapping: true).Where(s => !Bool(s["rejected"]) && !Bool(s["cancelled"])).Select(s => (JsonNode)new JsonObject
                    {
                        ["startDate"] = Str(s["startDate"]), ["endDate"] = Str(s["endDate"]),
                        ["name"] = $"{Str(s["task"])} - {Str(s["company"])}", ["location"] = Str(s["location"]), ["description"] = $"{Str(s["memo"]) ?? Str(s["task"])}\n{CalendarTag}"
                    }))
                };
            });

            app.Get("schedule/extraShifts", c => new JsonObject { ["shifts"] = Arr(c.UserList("extraShifts").Where(s => !Bool(s["accepted"]))) });

            app.Post("schedule/extraShifts/approve", c =>
            {
                var shift = Find(c.UserList("extraShifts"), "id", c.S("shiftId"));
                if (shift == null) return new JsonObject { ["approveResult"] = "ERROR" };
                if (Date(shift["publicationEndDate"]) < DateTime.Now) return new JsonObject { ["approveResult"] = "EXPIRED" };
                if (Bool(shift["accepted"])) return new JsonObject { ["approveResult"] = "SHIFT_PROVISIONED" };
                var start = Date(shift["startTime"]);
                if (c.UserList("shifts").OfType<JsonObject>().Any(s => !Bool(s["rejected"]) && !Bool(s["cancelled"]) && Date(s["startDate"]).Date == start.Date))
                    return new JsonObject { ["approveResult"] = "EMPLOYEE_ALREADY_PLANNED" };
                shift["accepted"] = true;
                var id = c.Store.NextId();
                c.UserList("shifts").Add(new JsonObject
                {
                    ["id"] = id, ["callUpId"] = 0, ["startDate"] = Str(shift["startTime"]), ["endDate"] = Str(shift["endTime"]),
                    ["company"] = Str(shift["customerName"]), ["task"] = Str(shift["taskName"]), ["location"] = Str(shift["location"]),
                    ["confirmed"] = true, ["accepted"] = true, ["rejected"] = false, ["cancelled"] = false, ["hasChanged"] = false,
                    ["changes"] = new JsonArray(), ["allowedActions"] = new JsonArray(), ["shiftTitleStatus"] = "CONFIRMED",
                    ["address"] = Copy(shift["address"]), ["phoneNumber"] = Str(shift["phoneNumber"]),
                    ["history"] = new JsonArray(new JsonObject { ["historyDate"] = Stamp(DateTime.Now), ["historyType"] = "ACCEPTED" })
                });
                return new JsonObject { ["approveResult"] = "SUCCESS" };
            });
        }

        private static void MapAvailability(WebApplication app)
        {
            app.Post("availability/week", c =>
            {
                var year = c.I("year");
                var week = c.I("week");
                var monday = year > 0 && week > 0 ? ISOWeek.ToDateTime(year, week, DayOfWeek.Monday) : Monday(DateTime.Today);
                return new JsonObject
                {
                    ["weeks"] = Arr(Enumerable.Range(0, Math.Max(1, c.I("maxResult", 1))).Select(i => (JsonNode)AvailabilityWeek(c, monday.AddDays(7 * i))))
                };
            });

            app.Post("availability", c =>
            {
                var from = Date(c.Body["dateFrom"]);
                var to = Date(c.Body["dateTo"]);
                var type = c.S("availabilityType");
                if (from == DateTime.MinValue || to <= from || (type != "AVAILABLE" && type != "UNAVAILABLE")) throw new ApiError("Invalid availability request");
                var list = c.UserList("availability");
                // A new request replaces the requests it overlaps.
                foreach (var old in list.OfType<JsonObject>().Where(a => Date(a["start"]) < to && Date(a["end"]) > from).ToList()) list.Remove(old);
                var reason = Find(List(c.Store.Root, "unavailabilityReasons"), "unavailabilityReasonIndex", c.I("unavailabilityReasonIndex").ToString());
                list.Add(new JsonObject
                {
                    ["start"] = Stamp(from), ["end"] = Stamp(to),
                    ["type"] = type == "AVAILABLE" ? "Available" : "NotAvailableRequested",
                    ["info"] = new JsonObject
                    {
                        ["note"] = c.S("note"), ["startOriginal"] = Stamp(from), ["endOriginal"] = Stamp(to),
                        ["specialAvailabilityReason"] = type == "UNAVAILABLE" ? Str(reason?["unavailabilityReasonText"]) : null,
                        ["approval"] = type == "AVAILABLE" ? "APPROVED" : "REQUESTED", ["creationBy"] = Str(c.User["username"]),
                        ["creationTime"] = Stamp(DateTime.Now), ["creationSource"] = "APP"
                    }
                });
                return new JsonObject { ["deviatingAvailabilityRequestFeedback"] = null, ["descriptionSpecialDay"] = null };
            });

            app.Get("availability/unavailabilityReasons", c => new JsonObject { ["unavailabilityReasons"] = Copy(List(c.Store.Root, "unavailabilityReasons")) });
            app.Get("colorCodes", c => new JsonObject { ["colorCodes"] = Copy(List(c.Store.Root, "colorCodes")) });
        }

        private static JsonObject AvailabilityWeek(Call c, DateTime monday)
        {
            var week = WeekModel(monday);
            for (var i = 0; i < 7; i++)
            {
                var day = monday.AddDays(i);
                var intervals = new JsonArray();
                foreach (var a in c.UserList("availability").OfType<JsonObject>().Where(a => Date(a["start"]) < day.AddDays(1) && Date(a["end"]) > day))
                    intervals.Add(a.DeepClone());
                foreach (var s in c.UserList("shifts").OfType<JsonObject>().Where(s => Date(s["startDate"]).Date == day && !Bool(s["rejected"]) && !Bool(s["cancelled"])))
                    intervals.Add(new JsonObject
                    {
                        ["start"] = Str(s["startDate"]), ["end"] = Str(s["endDate"]), ["type"] = "Planned",
                        ["info"] = new JsonObject { ["task"] = Str(s["task"]), ["location"] = Str(s["location"]), ["customer"] = Str(s["company"]) }
                    });
                if (intervals.Count == 0)
                    intervals.Add(new JsonObject { ["start"] = Stamp(day), ["end"] = Stamp(day.AddDays(1).AddMinutes(-1)), ["type"] = "Base_Available", ["info"] = new JsonObject() });
                week["availability" + Days[i]] = new JsonObject { ["date"] = Day(day), ["availabilities"] = intervals, ["specialDay"] = null };
            }
            return week;
        }

        private static void MapTimesheets(WebApplication app)
        {
            app.Post("timesheet/metadata", c =>
            {
                var monday = ISOWeek.ToDateTime(c.I("year"), c.I("week"), DayOfWeek.Monday);
                return new JsonObject { ["timesheetMetadata"] = TimesheetWeek(c, monday, create: false) };
            });

            app.Post("timesheet/weeks", c =>
            {
                var year = c.I("year");
                var week = c.I("week");
                var monday = year > 0 && week > 0 ? ISOWeek.ToDateTime(year, week, DayOfWeek.Monday) : Monday(DateTime.Today);
                var weeks = Enumerable.Range(0, Math.Max(1, c.I("maxResult", 1)))
                    .Select(i => TimesheetWeek(c, monday.AddDays(-7 * i), create: false))
                    .Where(w => List(w, "placements").Count > 0);
                return new JsonObject { ["weeks"] = Arr(weeks) };
            });

            app.Post("timesheet/save", c => UpdateTimesheet(c, final: false));
            app.Post("timesheet/send", c => UpdateTimesheet(c, final: true));
        }

        /// <summary>The stored week, or (when none is stored) the placements that run in it with no hours yet.</summary>
        private static JsonObject TimesheetWeek(Call c, DateTime monday, bool create)
        {
            int year = ISOWeek.GetYear(monday), week = ISOWeek.GetWeekOfYear(monday);
            var stored = c.UserList("timesheetWeeks").OfType<JsonObject>().FirstOrDefault(w => Int(w["year"]) == year && Int(w["week"]) == week);
            if (stored != null) return create ? stored : stored.DeepClone().AsObject();
            var fresh = new JsonObject
            {
                ["year"] = year, ["week"] = week,
                ["placements"] = Arr(c.UserList("placements").OfType<JsonObject>()
                    .Where(p => Date(p["startDate"]) < monday.AddDays(7) && Date(p["endDate"]) >= monday)
                    .Select(p => (JsonNode)p))
            };
            if (create) c.UserList("timesheetWeeks").Add(fresh);
            return fresh;
        }

        private static JsonObject UpdateTimesheet(Call c, bool final)
        {
            var update = c.Body["updateWeek"] as JsonObject ?? throw new ApiError("updateWeek missing");
            var week = TimesheetWeek(c, ISOWeek.ToDateTime(Int(update["year"]), Int(update["week"]), DayOfWeek.Monday), create: true);
            var mappings = new JsonArray();
            var result = new JsonObject { ["updateStatus"] = "SUCCESS", ["placementMappings"] = mappings };
            foreach (var pu in (update["placementUpdates"] as JsonArray ?? new JsonArray()).OfType<JsonObject>())
            {
                var placement = Find(List(week, "placements"), "placementNumber", Str(pu["placementNumber"]));
                if (placement == null) return Invalid(result, Str(pu["placementNumber"]), "PLACEMENT_INVALID");
                var old = placement["hoursOverview"] as JsonObject;
                if (old != null && Str(old["status"]) == "FINAL") return Invalid(result, Str(pu["placementNumber"]), "FINAL_DECLARATION_ALREADY_EXIST");
                var hours = (pu["hoursOverview"] as JsonObject ?? new JsonObject()).DeepClone().AsObject();
                if (Str(hours["memo"])?.Length > 500) return Invalid(result, Str(pu["placementNumber"]), "MEMO_SIZE_EXCEEDED");
                // the app sends a line's display name and no value count type; the line takes its identifier from the placement's template
                var templates = List(placement, "performanceCodes").OfType<JsonObject>();
                foreach (var line in new[] { "workingHoursLines", "otherHoursLines", "kilometersLines" }.SelectMany(n => List(hours, n)).OfType<JsonObject>())
                    line["identifier"] = Copy(templates.FirstOrDefault(t => Str(t["identifier"]?["code"]) == Str(line["identifier"]?["code"]))?["identifier"] ?? line["identifier"]);
                var number = old != null && Long(old["declarationNumber"]) > 0 ? Long(old["declarationNumber"]) : c.Store.NextId();
                hours["declarationNumber"] = number;
                hours["status"] = final ? "FINAL" : "DRAFT";
                hours["creator"] = "ONLINE";
                // a week just saved or sent has not been processed yet, so it has no process status ("F": processing failed)
                hours.Remove("processStatusCode");
                placement["hoursOverview"] = hours;
                placement["timesheetSubmitted"] = final;
                mappings.Add(new JsonObject { ["placementNumber"] = Str(pu["placementNumber"]), ["declarationNumber"] = number.ToString() });
            }
            if (Bool(update["returnUpdatedWeek"])) result["updatedWeek"] = week.DeepClone();
            return new JsonObject { ["result"] = result };
        }

        private static JsonObject Invalid(JsonObject result, string placement, string error)
        {
            result["updateStatus"] = "INVALID";
            result["placementNumber"] = placement;
            result["placementError"] = error;
            return new JsonObject { ["result"] = result };
        }

        private static void MapExpenses(WebApplication app)
        {
            app.Get("expenses/weeks", c =>
            {
                var monday = Monday(DateTime.Today);
                return new JsonObject
                {
                    ["weeks"] = Arr(Enumerable.Range(0, 6).Select(i => (JsonNode)WeekModel(monday.AddDays(-7 * i))))
                };
            });

            app.Get("expenses/get", c => new JsonObject
            {
                ["declarations"] = Arr(Declarations(c, int.Parse(c.Q("year") ?? "0"), int.Parse(c.Q("weekNumber") ?? "0"))
                    .Where(d => Bool(d["submitted"])).Select(d => (JsonNode)Without(d, "submitted", "year", "weekNumber", "assignmentCode"))),
                ["allowedExpensesTypes"] = new JsonArray(new JsonObject { ["name"] = "TRAVEL" })
            });

            app.Post("expenses/start", c =>
            {
                if (!Bool(c.User["isEmployee"])) throw new ApiError("May not declare");
                var id = "D-" + c.Store.NextId();
                c.UserList("declarations").Add(new JsonObject
                {
                    ["declarationId"] = id, ["year"] = c.I("year"), ["weekNumber"] = c.I("weekNumber"), ["submitted"] = false,
                    ["name"] = "Reiskosten", ["status"] = null, ["amount"] = 0,
                    ["expensesType"] = new JsonObject { ["name"] = Str(c.Body["expensesType"]?["name"]) ?? "TRAVEL" }, ["attachments"] = new JsonArray()
                });
                return new JsonObject
                {
                    ["declarationId"] = id, ["attachmentsRequired"] = true, ["maxAllowedAttachments"] = 5, ["maxAllowedFileSize"] = 5, ["resultType"] = "SUCCESS"
                };
            });

            app.Get("expenses/assignments", c => new JsonObject { ["assignments"] = Copy(c.UserList("assignments")) });

            app.Post("expenses/attachment/add", c =>
            {
                var declaration = Declaration(c, c.Header("declarationId"));
                var file = c.Http.Request.HasFormContentType ? c.Http.Request.Form.Files["file"] : null;
                if (file == null) throw new ApiError("file missing");
                var type = file.ContentType ?? "";
                if (!type.StartsWith("image/") && type != "application/pdf") return new JsonObject { ["resultType"] = "INVALID_CONTENT_TYPE" };
                if (file.Length > 5 * 1024 * 1024 || List(declaration, "attachments").Count >= 5) return new JsonObject { ["resultType"] = "INVALID_SIZE_ATTACHMENTS" };
                using var ms = new MemoryStream();
                file.CopyTo(ms);
                var id = "DOC-" + c.Store.NextId();
                Obj(c.User, "files")[id] = Convert.ToBase64String(ms.ToArray());
                List(declaration, "attachments").Add(new JsonObject { ["documentId"] = id, ["fileName"] = file.FileName, ["fileType"] = type });
                return new JsonObject { ["resultType"] = "SUCCESS", ["documentId"] = id };
            });

            app.Get("expenses/attachment/get", c =>
                new JsonObject { ["data"] = Str(Obj(c.User, "files")[c.Q("documentId") ?? ""]) ?? throw new ApiError("Unknown document") });

            app.Post("expenses/attachment/delete", c =>
            {
                var declaration = Declaration(c, c.S("declarationId"));
                if (Bool(declaration["submitted"])) return new JsonObject { ["resultType"] = "DECLARATION_ALREADY_FINAL" };
                var attachment = Find(List(declaration, "attachments"), "documentId", c.S("documentId"));
                if (attachment != null) List(declaration, "attachments").Remove(attachment);
                Obj(c.User, "files").Remove(c.S("documentId") ?? "");
                return new JsonObject { ["resultType"] = "SUCCESS" };
            });

            app.Post("expenses/submit", c =>
            {
                var declaration = Declaration(c, c.S("declarationId"));
                if (Bool(declaration["submitted"]) || !Bool(c.User["isEmployee"])) return new JsonObject { ["resultType"] = "MAY_NOT_DECLARE" };
                var code = c.S("assignmentCode");
                if (!c.UserList("assignments").OfType<JsonObject>().Any(a => Str(a["code"]) == code || Str(a["assignmentCode"]) == code))
                    return new JsonObject { ["resultType"] = "INVALID_ASSIGNMENTCODE" };
                if (List(declaration, "attachments").Count == 0) return new JsonObject { ["resultType"] = "NO_ATTACHMENTS" };
                declaration["submitted"] = true;
                declaration["assignmentCode"] = code;
                declaration["amount"] = Dbl(c.Body["amount"]);
                declaration["status"] = "RECEIVED";
                return new JsonObject { ["resultType"] = "SUCCESS" };
            });
        }

        private static IEnumerable<JsonObject> Declarations(Call c, int year, int week) =>
            c.UserList("declarations").OfType<JsonObject>().Where(d => Int(d["year"]) == year && Int(d["weekNumber"]) == week);

        private static JsonObject Declaration(Call c, string id) => Find(c.UserList("declarations"), "declarationId", id) ?? throw new ApiError("Unknown declaration");
    }
}
