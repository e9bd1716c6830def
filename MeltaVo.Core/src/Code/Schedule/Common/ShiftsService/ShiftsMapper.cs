/*
 * Converts between the shift REST payloads, the schedule models and their cache entities, with no
 * state of its own. Week data goes from WeekShiftsJson through CreateWeekShifts into a flat list,
 * where each Week header is followed by its Shift items or an Empty marker.
 * CreateWeekEntitiesWithChildren folds that list into WeekEntity objects that hold ShiftEntity
 * children. The entity overloads of CreateWeek and CreateShift rebuild models flagged
 * LoadedFromCache. MapBaseShift and MapShift fill the inherited fields shared by the plain, detail
 * and original shift builders, and allowed-action lists decide which buttons are hidden. Most list
 * builders turn null input into an empty list.
 */
using System;
using System.Collections.Generic;
using MileFen.Core.Extensions;
using MeltaVo.Core.Code.Schedule.Entities;
using MeltaVo.Core.Services.Rest.Requests.Shifts;
using MeltaVo.Core.Services.Rest.Responses.Shifts;
using MeltaVo.Core.Utils;

namespace MeltaVo.Core.Code.Schedule.Common.ShiftsService
{
    public static class ShiftsMapper
    {
        #region EventJson - Event
        /// <summary>
        /// A null list gives an empty result, never null, and the order follows the input.
        /// </summary>
        public static List<ShiftEvent> CreateEvents(List<ShiftEventJson> input)
        {
            List<ShiftEvent> result = new();

            if (input == null)
            {
                return result;
            }

            foreach (var json in input)
            {
                result.Add(CreateEvent(json));
            }

            return result;
        }

        public static ShiftEvent CreateEvent(ShiftEventJson input)
        {
            return new ShiftEvent()
            {
                    Description = input.description
                  , EndDate     = input.endDate
                  , Location    = input.location
                  , Name        = input.name
                  , StartDate   = input.startDate
            };
        }
        #endregion

        #region IdentifiersJson - long/Shift
        /// <summary>
        /// Keeps only each entry's id and drops the call-up id; order is preserved.
        /// </summary>
        public static List<long> GetShiftIdentifiers(List<ShiftIdentifiersJson> input)
        {
            List<long> result = new List<long>();

            if (input == null)
            {
                return result;
            }

            foreach (var json in input)
            {
                result.Add(json.id);
            }

            return result;
        }

        /// <summary>
        /// Builds the request form of a shift list, one identifier pair per shift in the same
        /// order; null input gives an empty list.
        /// </summary>
        public static List<ShiftIdentifiersJson> CreateIdentifiers(List<Shift> shifts)
        {
            List<ShiftIdentifiersJson> result = new List<ShiftIdentifiersJson>();

            if (shifts == null)
            {
                return result;
            }

            foreach (var shift in shifts)
            {
                result.Add(CreateIdentifiers(shift));
            }

            return result;
        }

        /// <summary>
        /// Copies both the shift id and its call-up id.
        /// </summary>
        public static ShiftIdentifiersJson CreateIdentifiers(Shift shift)
        {
            return new ShiftIdentifiersJson()
            {
                    id        = shift.Id
                  , callUpId  = shift.CallUpId
            };
        } 
        #endregion

        #region WeekShiftsJson - object
        /// <summary>
        /// Flattens weeks into one list. Each week adds its Week header, then either its shifts or
        /// one Empty placeholder. For example, a first week with two shifts and a second with none
        /// give [Week, Shift, Shift, Week, Empty]. CreateWeekEntitiesWithChildren depends on this
        /// header-then-children order.
        /// </summary>
        public static List<object> CreateWeekShifts(List<WeekShiftsJson> input)
        {
            List<object> result = new List<object>();

            if (input == null)
            {
                return result;
            }

            foreach (var json in input)
            {
                Week week = CreateWeek(json);
                // CreateWeek returns null only for a null entry, so every existing week gets a
                // header.
                if (week != null)
                {
                    result.Add(week);
                }

                // A null shift list and an empty one are treated alike, and both produce one Empty
                // entry.
                if (json.shifts == null || json?.shifts?.Count == 0)
                {
                    result.Add(new Empty());
                }
                else
                {
                    foreach (var shiftJson in json.shifts)
                    {
                        // Null shift entries are skipped with no placeholder, so a week whose
                        // entries are all null gets neither shifts nor Empty.
                        Shift shift = CreateShift(shiftJson);
                        if (shift != null)
                        {
                            result.Add(shift);
                            // A shift with visible accept and reject buttons marks its week as
                            // having changed shifts. The flag is only ever set to true here, so
                            // one such shift is enough.
                            if (!shift.AcceptAndRejectButtonsHidden)
                            {
                                week.HasChangedShifts = true;
                            }
                        }
                    }
                }
            }

            return result;
        }
        #endregion

        #region WeekShiftsJson - Week
        /// <summary>
        /// Copies only the year, week number and dates. LastUpdatedDate keeps the Week default of
        /// its construction time, and LoadedFromCache stays false, unlike in
        /// CreateWeek(WeekEntity).
        /// </summary>
        public static Week CreateWeek(WeekShiftsJson input)
        {
            // The Week is built before the null check, so its constructor, which resolves the text
            // service, runs even when null is returned.
            Week week = new();

            if (input == null)
            {
                return null;
            }

            week.Year       = input.year;
            week.WeekNumber = input.weekNumber;
            week.StartDate  = input.startDate;
            week.EndDate    = input.endDate;

            return week;
        }
        #endregion

        #region List<ShiftJson> - List<Shift>
        /// <summary>
        /// Null entries are dropped, so the result can be shorter than the input.
        /// </summary>
        public static List<Shift> CreateShifts(List<ShiftJson> input)
        {
            List<Shift> result = new List<Shift>();

            if (input == null)
            {
                return result;
            }

            foreach (var json in input)
            {
                Shift shift = CreateShift(json);
                if (shift != null)
                {
                    result.Add(shift);
                }
            }

            return result;
        }
        #endregion

        #region ShiftJson - Shift
        /// <summary>
        /// Null input gives null rather than an empty shift, which is why the list builders test
        /// each result.
        /// </summary>
        public static Shift CreateShift(ShiftJson input)
        {
            if (input == null)
            {
                return null;
            }

            Shift result = new Shift();

            MapShift(result, input);

            return result;
        }
        #endregion

        #region ShiftDetailJson - ShiftDetail
        /// <summary>
        /// The offer and revoke flags come from the same allowed-action list that MapShift parses
        /// again for the confirm and accept/reject flags.
        /// </summary>
        public static ShiftDetail CreateShiftDetail(ShiftDetailJson input)
        {
            if (input == null)
            {
                return null;
            }

            List<ShiftAllowedAction> actions = CreateAllowedActions(input.allowedActions);

            ShiftDetail result = new()
            {
                    Memo        = input.memo
                  , PhoneNumber = input.phoneNumber
                  , VideoUrl    = input.videoUrl
                  , WebUrl      = input.webUrl
                  , Instructions = input.instructions
                  , Address     = CreateShiftAddress(input.address)
                  , History     = CreateShiftHistoryItems(input.history)
                  , OfferButtonHidden       = !actions.Exists(x => x == ShiftAllowedAction.Offer)
                  , RevokeOfferButtonHidden = !actions.Exists(x => x == ShiftAllowedAction.RevokeOffer)
            };

            // Must run after the initializer. MapShift computes Confirmed from ButtonsHidden,
            // which ShiftDetail overrides to also require both offer flags. If MapShift ran first,
            // those flags would still be false, so ButtonsHidden and Confirmed would be false even
            // for a confirmed shift with no buttons.
            MapShift(result, input);

            return result;
        }

        #region ShiftDetailJson - Shift

        /// <summary>
        /// Builds a plain Shift from a detail payload and drops the detail-only fields such as
        /// memo, address and history. An argument typed ShiftDetailJson selects this overload over
        /// the ShiftJson one.
        /// </summary>
        public static Shift CreateShift(ShiftDetailJson input)
        {
            if (input == null)
            {
                return null;
            }

            Shift result = new Shift();

            MapShift(result, input);

            return result;
        }
        #endregion
        #endregion

        #region ShiftOriginalJson - ShiftOriginal
        /// <summary>
        /// An original shift gets only the base fields and its overlap. MapBaseShift is used
        /// instead of MapShift, so status, buttons and Confirmed are not set.
        /// </summary>
        public static ShiftOriginal CreateShiftOriginal(ShiftOriginalJson input)
        {
            if (input == null)
            {
                return null;
            }

            ShiftOriginal result = new()
            {
                    Overlap = CreateShiftOverlap(input.overlap)
            };

            MapBaseShift(result, input);

            return result;
        }
        #endregion

        #region ShiftsSummaryJson - ShiftsSummary
        /// <summary>
        /// Null input yields a zeroed summary rather than null, and PeriodText is never filled
        /// here.
        /// </summary>
        public static ShiftsSummary CreateShiftsSummary(ShiftsSummaryJson input)
        {
            ShiftsSummary result = new ShiftsSummary();
            
            if (input == null)
            {
                return result;
            }

            result.ActionableShifts = input.actionableShifts;
            result.CancelledShifts  = input.cancelledShifts;
            result.ChangedShifts    = input.changedShifts;
            result.NewShifts        = input.newShifts;
            result.TotalShifts      = input.totalShifts;

            return result;
        }
        #endregion

        #region ShiftType - ShiftTypeJson
        /// <summary>
        /// Each enum value is sent under the name that GetDescriptionFromEnumValue returns for it.
        /// </summary>
        public static List<ShiftTypeJson> CreateShiftTypeValues(List<ShiftType> input)
        {
            List<ShiftTypeJson> result = new List<ShiftTypeJson>();

            if (input == null)
            {
                return result;
            }

            foreach (ShiftType shiftType in input)
            {
                ShiftTypeJson json = new ShiftTypeJson()
                {
                    name = shiftType.GetDescriptionFromEnumValue()
                };

                result.Add(json);
            }

            return result;
        }
        #endregion

        #region Private methods

        /// <summary>
        /// Null and unrecognized entries are left out, so the history holds only known types.
        /// </summary>
        private static List<ShiftHistoryItem> CreateShiftHistoryItems(List<ShiftHistoryItemJson> input)
        {
            List<ShiftHistoryItem> result = new List<ShiftHistoryItem>();

            if (input == null)
            {
                return result;
            }

            foreach (ShiftHistoryItemJson itemJson in input)
            {
                ShiftHistoryItem item = CreateShiftHistoryItem(itemJson);
                if (item != null)
                {
                    result.Add(item);
                }
            }

            return result;
        }

        private static ShiftHistoryItem CreateShiftHistoryItem(ShiftHistoryItemJson input)
        {
            if (input == null)
            {
                return null;
            }

            // A description that matches no value falls back to Unknown, and such entries are
            // discarded below.
            ShiftHistoryType historyType = input.historyType.ToEnumFromDescription<ShiftHistoryType>(ShiftHistoryType.Unknown);

            if (historyType == ShiftHistoryType.Unknown)
            {
                return null;
            }

            return new ShiftHistoryItem()
            {
                    HistoryDate = input.historyDate
                  , HistoryType = historyType
            };
        }

        /// <summary>
        /// A null address maps to null, which is what makes ShiftDetail.AddressHidden true.
        /// </summary>
        private static ShiftAddress CreateShiftAddress(ShiftAddressJson input)
        {
            if (input == null)
            {
                return null;
            };

            return new ShiftAddress()
            {
                    City              = input.city
                  , HouseNumber       = input.houseNumber
                  , HouseNumberSuffix = input.houseNumberSuffix
                  , Name              = input.name
                  , PostalCode        = input.postalCode
                  , Street            = input.street
                  , Country           = input.country
            };
        }

        /// <summary>
        /// A null overlap stays null on the ShiftOriginal.
        /// </summary>
        private static ShiftOverlap CreateShiftOverlap(ShiftOverlapJson input)
        {
            if (input == null)
            {
                return null;
            };

            return new ShiftOverlap()
            {
                    StartDate = input.startDate
                  , EndDate   = input.endDate
            };
        }

        /// <summary>
        /// Fills every Shift field that comes from ShiftJson; both the plain and the detail
        /// builders use it.
        /// </summary>
        private static void MapShift(Shift to, ShiftJson from)
        {
            MapBaseShift(to, from);

            to.LastChangeDate = from.lastChangeDate;
            to.OfferDate      = from.offerDate;
            to.IsOffered      = from.isOffered;
            // A status string that matches nothing becomes None, which ShiftDetail uses to hide
            // the status.
            to.ShiftTitleStatus        = from.shiftTitleStatus.ToEnumFromDescription<ShiftTitleStatus>(ShiftTitleStatus.None);

            List<ShiftAllowedAction> actions = CreateAllowedActions(from.allowedActions);

            // A button counts as hidden when its action is absent from the list, so a null or
            // empty allowed-actions list hides both.
            to.ConfirmButtonHidden = !actions.Exists(x => x == ShiftAllowedAction.Confirm);
            to.AcceptAndRejectButtonsHidden = !actions.Exists(x => x == ShiftAllowedAction.AcceptReject);
            // ButtonsHidden is read here, so this line must come after both button assignments. A
            // shift is confirmed only if it is not rejected, was confirmed or accepted, and has no
            // buttons left. For example, accepted true with rejected true gives false.
            to.Confirmed = !from.rejected && (from.confirmed || from.accepted) && to.ButtonsHidden;
            // A null original gives null.
            to.Original = CreateShiftOriginal(from.original);

        }

        /// <summary>
        /// Null entries and names that match no action both come back as None and are filtered out.
        /// The list therefore holds only real actions, with duplicates kept.
        /// </summary>
        private static List<ShiftAllowedAction> CreateAllowedActions(List<ShiftAllowedActionJson> input)
        {
            List<ShiftAllowedAction> result = new List<ShiftAllowedAction>();

            if (input == null)
            {
                return result;
            }

            foreach (ShiftAllowedActionJson actionJson in input)
            {
                ShiftAllowedAction action = CreateAllowedAction(actionJson);
                if (action != ShiftAllowedAction.None)
                {
                    result.Add(action);
                }
            }

            return result;
        }

        private static ShiftAllowedAction CreateAllowedAction(ShiftAllowedActionJson input)
        {
            if (input == null)
            {
                return ShiftAllowedAction.None;
            }

            return input.name.ToEnumFromDescription<ShiftAllowedAction>(ShiftAllowedAction.None);
        }

        /// <summary>
        /// Has no null check, so callers test their input first.
        /// </summary>
        private static void MapBaseShift(BaseShift to, BaseShiftJson from)
        {
            to.Company         = from.company;
            to.EndDate         = from.endDate;
            to.Id              = from.id;
            to.CallUpId        = from.callUpId;
            to.Location        = from.location;
            to.StartDate       = from.startDate;
            to.Task            = from.task;
            to.EventName       = from.eventName;
        }
        #endregion

        #region IEnumerable - WeekEntities

        /// <summary>
        /// Rebuilds the week grouping from the flat list made by CreateWeekShifts. Each Week opens
        /// a new WeekEntity, and every Shift after it joins the most recent one; Empty markers and
        /// other items are ignored. For example, [Week A, Shift 1, Shift 2, Week B, Empty] gives A
        /// with two shifts and B with none. Unlike the other list builders, null input returns
        /// null.
        /// </summary>
        public static List<WeekEntity> CreateWeekEntitiesWithChildren(List<object> objects)
        {
            if (objects == null)
            {
                return null;
            }

            var result = new List<WeekEntity>();

            foreach (var listItem in objects)
            {
                if (listItem is Week week)
                {
                    WeekEntity weekEntity = CreateWeekEntity(week);
                    if (weekEntity != null)
                    {
                        result.Add(weekEntity);
                    }
                }

                if (listItem is Shift shift)
                {
                    // A shift that appears before any week has no entity to join and is dropped.
                    if (result.Count > 0)
                    {
                        ShiftEntity shiftEntity = CreateShiftEntity(shift);
                        if (shiftEntity != null)
                        {
                            result[result.Count - 1]?.ShiftEntities?.Add(shiftEntity);
                        }
                    }
                }
            }

            return result;
        }
        #endregion
        #region Week - WeekEntity

        /// <summary>
        /// ShiftEntities starts as an empty list so that shifts can be appended during the fold;
        /// the week dates are stored through Convert().
        /// </summary>
        static WeekEntity CreateWeekEntity(Week week)
        {
            if (week == null)
            {
                return null;
            }

            return new WeekEntity()
            {
                    Year              = week.Year
                  , Week              = week.WeekNumber
                  , StartDate         = week.StartDate.Convert()
                  , EndDate           = week.EndDate.Convert()
                  , LastUpdateDate    = week.LastUpdatedDate.Convert()
                  , HasChangedShifts  = week.HasChangedShifts
                  , ShiftEntities     = new List<ShiftEntity>()
            };
        }

        /// <summary>
        /// Marks the rebuilt week LoadedFromCache and reads the DateTime forms of the entity's
        /// stored dates. The entity must not be null.
        /// </summary>
        public static Week CreateWeek(WeekEntity weekEntity)
        {
            Week week = new()
            {
                    LoadedFromCache  = true
                  , Year             = weekEntity.Year
                  , WeekNumber       = weekEntity.Week
                  , StartDate        = weekEntity.DateTimeStartDate
                  , EndDate          = weekEntity.DateTimeEndDate
                  , LastUpdatedDate  = weekEntity.DateTimeLastUpdateDate
                  , HasChangedShifts = weekEntity.HasChangedShifts
            };

            return week;
        } 
        #endregion

        #region Shift - ShiftEntity
        /// <summary>
        /// Stores the part of a shift that the cache keeps: ids cast to int, the status as its enum
        /// name, and the button flags. OfferDate, LastChangeDate and the overlap are not stored.
        /// </summary>
        static ShiftEntity CreateShiftEntity(Shift shift)
        {
            if (shift == null)
            {
                return null;
            }

            ShiftEntity shiftEntity = new ShiftEntity()
            {
                    Id                       = (int)shift.Id
                  , CallUpId                 = (int)shift.CallUpId
                  , StartDate                = shift.StartDate.Convert()
                  , EndDate                  = shift.EndDate.Convert()
                  , Company                  = shift.Company
                  , Task                     = shift.Task
                  , Location                 = shift.Location
                  , EventName                = shift.EventName
                  , ShiftTitleStatus         = shift.ShiftTitleStatus.ToString()
                  , Confirmed                = shift.Confirmed
                  , AcceptAndRejectButtonsHidden   = shift.AcceptAndRejectButtonsHidden
                  , ConfirmButtonHidden      = shift.ConfirmButtonHidden
                  , IsOffered                = shift.IsOffered
            };

            // Only the original start and end are kept, and only when an original exists;
            // otherwise the two strings stay unset.
            if (shift.Original != null)
            {
                shiftEntity.OriginalStartDate = shift.Original.StartDate.Convert();
                shiftEntity.OriginalEndDate   = shift.Original.EndDate.Convert();
            }

            return shiftEntity;
        }

        /// <summary>
        /// Reverses CreateShiftEntity and flags the shift LoadedFromCache. A stored status name
        /// that does not parse falls back to None.
        /// </summary>
        public static Shift CreateShift(ShiftEntity shiftEntity)
        {
            ShiftTitleStatus shiftStatus = shiftEntity.ShiftTitleStatus.ToEnum(ShiftTitleStatus.None);

            Shift shift = new Shift()
            {
                    LoadedFromCache        = true
                  , Id                     = shiftEntity.Id
                  , CallUpId               = shiftEntity.CallUpId
                  , StartDate              = shiftEntity.DateTimeStartDate
                  , EndDate                = shiftEntity.DateTimeEndDate
                  , Company                = shiftEntity.Company
                  , Task                   = shiftEntity.Task
                  , Location               = shiftEntity.Location
                  , EventName              = shiftEntity.EventName
                  , ShiftTitleStatus       = shiftStatus
                  , Confirmed              = shiftEntity.Confirmed
                  , AcceptAndRejectButtonsHidden = shiftEntity.AcceptAndRejectButtonsHidden
                  , ConfirmButtonHidden    = shiftEntity.ConfirmButtonHidden
                  , IsOffered              = shiftEntity.IsOffered
            };

            // An original is rebuilt only when both stored dates are present, so a half-filled
            // pair yields no original.
            if (!string.IsNullOrEmpty(shiftEntity.OriginalStartDate) && !string.IsNullOrEmpty(shiftEntity.OriginalEndDate))
            {
                shift.Original = new()
                {
                        StartDate = shiftEntity.OriginalStartDate.Convert()
                      , EndDate = shiftEntity.OriginalEndDate.Convert()
                };
            }

            return shift;
        }

        #endregion

        #region ExtraShifts

        /// <summary>
        /// Extra shifts whose IsExpired is true are left out, and null input gives an empty list.
        /// </summary>
        public static List<ExtraShift> CreateExtraShifts(List<ExtraShiftJson> extraShiftJsons)
        {
            List<ExtraShift> extraShifts = new List<ExtraShift>();

            if (extraShiftJsons == null)
            {
                return extraShifts;
            }

            foreach (var extraShiftJson in extraShiftJsons)
            {
                var extraShift = CreateExtraShift(extraShiftJson);
                if (!extraShift.IsExpired)
                {
                    extraShifts.Add(extraShift);
                }
            }

            return extraShifts;
        }

        /// <summary>
        /// Copies the payload field by field; publicationEndDate lands in PublicationEndTime and id
        /// lands in ShiftId.
        /// </summary>
        public static ExtraShift CreateExtraShift(ExtraShiftJson extraShiftJson)
        {
            ExtraShift shifts = new ExtraShift()
            {
                    Address = CreateShiftAddress(extraShiftJson.address)
                  , CustomerName = extraShiftJson.customerName
                  , EndTime = extraShiftJson.endTime
                  , Location = extraShiftJson.location
                  , PhoneNumber = extraShiftJson.phoneNumber
                  , ShiftId = extraShiftJson.id
                  , StartTime = extraShiftJson.startTime
                  , TaskName = extraShiftJson.taskName
                  , Videourl = extraShiftJson.videourl
                  , Weburl = extraShiftJson.weburl
                  , PublicationEndTime = extraShiftJson.publicationEndDate
            };
            return shifts;
        }

        #endregion
    }
}
