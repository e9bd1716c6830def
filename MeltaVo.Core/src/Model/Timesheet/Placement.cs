/*
 * Holds one placement's timesheet data: the lines the user has entered (working hours, other
 * hours, kilometers, memo), the templates those lines are made from, and per-kind filtered copies
 * of the templates that can still produce a new line. Each Create and Delete method returns or
 * removes a matching line and then rebuilds the filtered list for that kind, so the filtered lists
 * and Templates keep up with the lines. SyncFilters rebuilds all of them at once, or empties them
 * when the hours overview is final. Lines are matched on abbreviation and percentage, plus
 * department, project and, for kilometers, billability. The validation region uses user rights and
 * the overview status to decide whether templates are offered, and which weekdays a template
 * allows for a chosen department and project.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Newtonsoft.Json;
using MeltaVo.Core.Utils;
using MeltaVo.Core.Model.Timesheet.Templates;
using MeltaVo.Core.Model.Timesheet.Lines;

namespace MeltaVo.Core.Model.Timesheet
{
    public class Placement
    {
        /// <summary>
        /// Tag passed to LogTrace.TaggedTrace by the warnings in IsValidDay.
        /// </summary>
        private const String LogTag = "Placement";

        /// <summary>
        /// Every line and template list starts empty rather than null, so the totals, DayLines and
        /// the Create methods can run before any setter has filled them. OtherHoursLineTemplate,
        /// MemoLineTemplate and MemoLine stay null until assigned.
        /// </summary>
        public Placement()
        {
            WorkingHoursLines = new List<WorkingHoursLine>();
            OtherHoursLines = new List<HoursLine>();
            KilometersLines = new List<KilometersLine>();
            WorkingHoursLineTemplates = new List<WorkingHoursLineTemplate>();
            FilteredWorkingHoursLineTemplates = new List<WorkingHoursLineTemplate>();
            KilometersLineTemplates = new List<KilometersLineTemplate>();
            FilteredKilometersLineTemplates = new List<KilometersLineTemplate>();
        }

        public int Id { get; set; }

        public UserRights UserRights { get; set; }
        
        public long PlacementNumber { get; set; }
        
        public DateTime StartDate { get; set; }
        
        public DateTime EndDate { get; set; }
        
        public string FunctionName { get; set; }
        /// <summary>
        /// If true, the user will have to enter a department when creating a new line.
        /// </summary>
        public bool DepartmentRequired { get; set; }
        /// <summary>
        /// If true, the user will have to enter a project when creating a new line.
        /// </summary>
        public bool ProjectRequired { get; set; }

        public string CompanyName { get; set; }
        
        public long CompanyNumber { get; set; }
        
        public long CompanyBdfId { get; set; }
        
        public long CompanyBllId { get; set; }
        /// <summary>
        /// Its Status drives IsFinal and IsDraft. While it is null the placement counts as neither
        /// final nor draft, and CreatedByUser returns true.
        /// </summary>
        public HoursOverview HoursOverview { get; set; }

        /// <summary>
        /// Newtonsoft.Json reads and writes properties marked JsonProperty even when their setters
        /// are private. The filtered lists are stored next to the full lists, so after
        /// deserialization they hold the saved values until a setter or SyncFilters rebuilds them.
        /// </summary>
        [JsonProperty]
        public List<WorkingHoursLineTemplate> WorkingHoursLineTemplates { get; private set; }
        /// <summary>
        /// Subset of WorkingHoursLineTemplates for which
        /// AllDepartmentProjectCombinationsUsedForTemplate is false, meaning the template can still
        /// produce a new line. Each sync replaces this list with a new one rather than editing it.
        /// </summary>
        [JsonProperty]
        public List<WorkingHoursLineTemplate> FilteredWorkingHoursLineTemplates { get; private set; }
        [JsonProperty]
        public OtherHoursLineTemplate OtherHoursLineTemplate { get; private set; }
        /// <summary>
        /// Returns the other-hours template only while the overview is not final and at least one
        /// of its sub-templates has no matching line yet. Otherwise it returns null, so callers see
        /// no template and nothing left to add in the same way.
        /// </summary>
        [JsonIgnore]
        public OtherHoursLineTemplate FilteredOtherHoursLineTemplate => !IsFinal() &&
                (OtherHoursLineTemplate != null && OtherHoursLineTemplate.FilteredTemplates != null && OtherHoursLineTemplate.FilteredTemplates.Count > 0) ? OtherHoursLineTemplate : null;
        [JsonProperty]
        public List<KilometersLineTemplate> KilometersLineTemplates { get; private set; }
        /// <summary>
        /// Kilometer counterpart of FilteredWorkingHoursLineTemplates, rebuilt by
        /// SyncFilteredKilometerTemplates.
        /// </summary>
        [JsonProperty]
        public List<KilometersLineTemplate> FilteredKilometersLineTemplates { get; private set; }


        [JsonProperty]
        public List<WorkingHoursLine> WorkingHoursLines { get; set; }
        /// <summary>
        /// Holds at most one line per abbreviation and percentage pair when filled through
        /// Create(HoursLineTemplate), which returns the existing line for a pair instead of adding
        /// a second one.
        /// </summary>
        [JsonProperty]
        public List<HoursLine> OtherHoursLines { get; private set; }
        [JsonProperty]
        public List<KilometersLine> KilometersLines { get; set; }

        public MemoLineTemplate MemoLineTemplate { get; set; }
        public MemoLine MemoLine { get; set; }
        /// <summary>
        /// Templates offered for a new line. The list is empty unless CanSubmitTimesheet is true
        /// and the overview is not final. Otherwise it holds the filtered working-hours and
        /// kilometer templates, then the other-hours template if any sub-template is left, then the
        /// memo template only while the memo has no text. Example: two filtered working-hours
        /// templates, no kilometer templates, no other-hours template and an empty memo give three
        /// entries.
        /// </summary>
        [JsonIgnore]
        public List<LineTemplate> Templates
        {
            get
            {
                List<LineTemplate> templates = new List<LineTemplate>();
                if (CanSubmitTimesheet() && (HoursOverview == null || HoursOverview.Status != HoursSubmitStatus.Final))
                {
                    templates.AddRange(FilteredWorkingHoursLineTemplates);
                    templates.AddRange(FilteredKilometersLineTemplates);
                    if (OtherHoursLineTemplate != null && OtherHoursLineTemplate.FilteredTemplates != null && OtherHoursLineTemplate.FilteredTemplates.Count > 0)
                    {
                        templates.Add(OtherHoursLineTemplate);
                    }
                    if (MemoLine == null || string.IsNullOrEmpty(MemoLine.Memo))
                    {
                        templates.Add(MemoLineTemplate);
                    }
                }
                return templates;
            }
        }

        /// <summary>
        /// Flattens all entered lines in the order working hours, kilometers, other hours. The memo
        /// line is not included.
        /// </summary>
        [JsonIgnore]
        public List<IDayLine> DayLines
        {
            get
            {
                List<IDayLine> dayLines = new List<IDayLine>();
                dayLines.AddRange(WorkingHoursLines);
                dayLines.AddRange(KilometersLines);
                dayLines.AddRange(OtherHoursLines);
                return dayLines;
            }
        }

        [JsonIgnore]
        public string TotalHoursText => HoursLine.GetTotalHoursText(TotalHours, TotalMinutes, true);

        /// <summary>
        /// Sums only working-hours and other-hours lines; kilometer lines feed TotalKilometers
        /// instead. Hours and minutes are summed separately, so the minutes total here can exceed
        /// 59 and is not carried into the hours.
        /// </summary>
        [JsonIgnore]
        public int TotalHours => WorkingHoursLines.Sum(l => l.TotalOverviewHours) + OtherHoursLines.Sum(l => l.TotalOverviewHours);

        [JsonIgnore]
        public int TotalMinutes => WorkingHoursLines.Sum(l => l.TotalOverviewMinutes) + OtherHoursLines.Sum(l => l.TotalOverviewMinutes);

        [JsonIgnore]
        public int TotalKilometers => KilometersLines.Sum(l => l.TotalKilometers);

        /// <summary>
        /// A null argument is stored as an empty list, so filtering and HasWorkingHourTemplates
        /// find no templates instead of failing. Only the working-hours filter is rebuilt.
        /// </summary>
        public void SetWorkingHourTemplates(List<WorkingHoursLineTemplate> templates)
        {
            WorkingHoursLineTemplates = templates == null ? new List<WorkingHoursLineTemplate>() : templates;
            SyncFilteredWorkingHourTemplates();
        }

        /// <summary>
        /// Assigning the template rebuilds its FilteredTemplates against the current other-hours
        /// lines. For null, the sync returns early and there is nothing to filter.
        /// </summary>
        public void SetOtherHourLineTemplate(OtherHoursLineTemplate template)
        {
            OtherHoursLineTemplate = template;
            SyncFilteredOtherHourTemplates();
        }

        /// <summary>
        /// Same null handling as SetWorkingHourTemplates; only the kilometer filter is rebuilt.
        /// </summary>
        public void SetKilometersTemplates(List<KilometersLineTemplate> templates)
        {
            KilometersLineTemplates = templates == null ? new List<KilometersLineTemplate>() : templates;
            SyncFilteredKilometerTemplates();
        }

        /// <summary>
        /// Rebuilds every filter from the current lines and templates. A final overview instead
        /// empties every filtered list, so Templates and FilteredOtherHoursLineTemplate offer
        /// nothing.
        /// </summary>
        public void SyncFilters()
        {
            if (IsFinal())
            {
                ClearAllFilters();
            }
            else
            {
                SyncFilteredWorkingHourTemplates();
                SyncFilteredKilometerTemplates();
                SyncFilteredOtherHourTemplates();
            }
        }

        /// <summary>
        /// Empties the filtered lists in place; the list objects themselves are kept.
        /// </summary>
        private void ClearAllFilters()
        {
            FilteredWorkingHoursLineTemplates.Clear();
            FilteredKilometersLineTemplates.Clear();
            if (OtherHoursLineTemplate != null)
            {
                OtherHoursLineTemplate.FilteredTemplates.Clear();
            }
        }

        /// <summary>
        /// Builds a new list and swaps it in. A template stays in the list while at least one of
        /// its department/project combinations has no line. Null templates give an empty filtered
        /// list.
        /// </summary>
        private void SyncFilteredWorkingHourTemplates()
        {
            List<WorkingHoursLineTemplate> filteredTemplates = new List<WorkingHoursLineTemplate>();
            if (WorkingHoursLineTemplates != null)
            {
                foreach (WorkingHoursLineTemplate template in WorkingHoursLineTemplates)
                {
                    if (!AllDepartmentProjectCombinationsUsedForTemplate(template))
                    {
                        filteredTemplates.Add(template);
                    }
                }
            }
            FilteredWorkingHoursLineTemplates = filteredTemplates;
        }

        private void SyncFilteredKilometerTemplates()
        {
            List<KilometersLineTemplate> filteredTemplates = new List<KilometersLineTemplate>();
            if (KilometersLineTemplates != null)
            {
                foreach (KilometersLineTemplate template in KilometersLineTemplates)
                {
                    if (!AllDepartmentProjectCombinationsUsedForTemplate(template))
                    {
                        filteredTemplates.Add(template);
                    }
                }
            }
            FilteredKilometersLineTemplates = filteredTemplates;
        }

        /// <summary>
        /// A sub-template is dropped once a line with the same abbreviation and percentage exists,
        /// because only one such line is kept. The result is written onto the template object
        /// itself, not onto a field of this class.
        /// </summary>
        private void SyncFilteredOtherHourTemplates()
        {
            if (OtherHoursLineTemplate == null)
            {
                return;
            }
            var filteredTemplates = new List<HoursLineTemplate>();
            foreach (var template in OtherHoursLineTemplate.Templates)
            {
                if (!ContainsOtherHoursLine(template.Abbreviation, template.Percentage))
                {
                    filteredTemplates.Add(template);
                }
            }
            OtherHoursLineTemplate.FilteredTemplates = filteredTemplates;
        }

        /// <summary>
        /// Ignores the template and replaces any current memo line with a new one. As long as that
        /// new line's Memo is empty, Templates still offers the memo template.
        /// </summary>
        public MemoLine Create(MemoLineTemplate template)
        {
            MemoLine = new MemoLine();
            return MemoLine;
        }

        /// <summary>
        /// Looks for a line with the same abbreviation and percentage and returns it if found, so
        /// two calls with the same template return the same object. Only a newly added line
        /// triggers the resync that removes the sub-template from FilteredTemplates.
        /// </summary>
        public HoursLine Create(HoursLineTemplate template)
        {
            HoursLine existingLine = OtherHoursLines.FirstOrDefault(h => h.Abbreviation == template.Abbreviation && h.Percentage == template.Percentage);
            if (existingLine == null)
            {
                HoursLine newLine = CreateHoursLine(template);
                OtherHoursLines.Add(newLine);
                SyncFilteredOtherHourTemplates();
                return newLine;
            }

            return existingLine;
        }

        /// <summary>
        /// The parameters take the project before the department. The lookup goes through
        /// LineMatches, so null and empty codes count as equal. A new line gets the template's
        /// fields and cloned day entries plus the given codes and descriptions. The working-hours
        /// filter is then rebuilt, so the template drops out once every allowed combination has a
        /// line.
        /// </summary>
        public WorkingHoursLine Create(WorkingHoursLineTemplate template, string projectCode, string departmentCode, string projectDescription, string departmentDescription)
        {
            WorkingHoursLine line = GetExistingLine(template.Abbreviation, template.Percentage, projectCode, departmentCode);
            if (line == null)
            {
                WorkingHoursLine newLine = CreateWorkingHoursLine(template);
                newLine.DepartmentCode = departmentCode;
                newLine.ProjectCode = projectCode;
                newLine.DepartmentDescription = departmentDescription;
                newLine.ProjectDescription = projectDescription;
                WorkingHoursLines.Add(newLine);
                SyncFilteredWorkingHourTemplates();
                return newLine;
            }
            return line;
        }

        /// <summary>
        /// Works like the working-hours overload, but the lookup also requires the template's
        /// IsBillable. Billable and non-billable kilometer lines with the same codes are therefore
        /// kept apart.
        /// </summary>
        public KilometersLine Create(KilometersLineTemplate template, string projectCode, string departmentCode, string projectDescription, string departmentDescription)
        {
            KilometersLine line = GetExistingKmLine(template.Abbreviation, template.Percentage, projectCode, departmentCode, template.IsBillable);
            if (line == null)
            {
                KilometersLine newLine = CreateKilometersLine(template);
                newLine.DepartmentCode = departmentCode;
                newLine.ProjectCode = projectCode;
                newLine.DepartmentDescription = departmentDescription;
                newLine.ProjectDescription = projectDescription;
                KilometersLines.Add(newLine);
                SyncFilteredKilometerTemplates();
                return newLine;

            }
            return line;
        }

        /// <summary>
        /// Applies the same filter as SyncFilteredWorkingHourTemplates but returns the list without
        /// storing it.
        /// </summary>
        private List<WorkingHoursLineTemplate> GetCurrentFilteredWorkingHoursTemplateList()
        {
            List<WorkingHoursLineTemplate> filteredTemplates = new List<WorkingHoursLineTemplate>();
            foreach (WorkingHoursLineTemplate template in WorkingHoursLineTemplates)
            {
                if (!AllDepartmentProjectCombinationsUsedForTemplate(template))
                {
                    filteredTemplates.Add(template);
                }
            }
            return filteredTemplates;
        }

        /// <summary>
        /// Each Create*Line helper makes a new line of the matching type and fills it from the
        /// template through Map.
        /// </summary>
        private static HoursLine CreateHoursLine(HoursLineTemplate template)
        {
            HoursLine result = new HoursLine();
            Map(template, result);
            return result;
        }

        /// <summary>
        /// A WorkingHoursLine goes through Map(HoursLineTemplate, HoursLine), so only the fields
        /// that overload copies are taken from the template.
        /// </summary>
        private static WorkingHoursLine CreateWorkingHoursLine(WorkingHoursLineTemplate template)
        {
            WorkingHoursLine result = new WorkingHoursLine();
            Map(template, result);
            return result;
        }

        private static KilometersLine CreateKilometersLine(KilometersLineTemplate template)
        {
            KilometersLine result = new KilometersLine();
            Map(template, result);
            return result;
        }

        /// <summary>
        /// Day entries are cloned, not shared. Editing a line's day values therefore never changes
        /// the template or any other line made from it.
        /// </summary>
        private static void Map(KilometersLineTemplate from, KilometersLine to)
        {
            to.Abbreviation = from.Abbreviation;
            to.Percentage = from.Percentage;
            to.Description = from.Description;
            to.TypeCode = from.TypeCode;
            to.IsBillable = from.IsBillable;

            to.Monday = CloneDayEntry(from.Monday);
            to.Tuesday = CloneDayEntry(from.Tuesday);
            to.Wednesday = CloneDayEntry(from.Wednesday);
            to.Thursday = CloneDayEntry(from.Thursday);
            to.Friday = CloneDayEntry(from.Friday);
            to.Saturday = CloneDayEntry(from.Saturday);
            to.Sunday = CloneDayEntry(from.Sunday);
        }

        /// <summary>
        /// Besides the fields the kilometer overload copies, this one also copies AllowanceHours
        /// and ValueCountType; there is no IsBillable here.
        /// </summary>
        private static void Map(HoursLineTemplate from, HoursLine to)
        {
            to.AllowanceHours = from.AllowanceHours;
            to.Abbreviation = from.Abbreviation;
            to.Percentage = from.Percentage;
            to.Description = from.Description;
            to.TypeCode = from.TypeCode;
            to.ValueCountType = from.ValueCountType;

            to.Monday = CloneDayEntry(from.Monday);
            to.Tuesday = CloneDayEntry(from.Tuesday);
            to.Wednesday = CloneDayEntry(from.Wednesday);
            to.Thursday = CloneDayEntry(from.Thursday);
            to.Friday = CloneDayEntry(from.Friday);
            to.Saturday = CloneDayEntry(from.Saturday);
            to.Sunday = CloneDayEntry(from.Sunday);
        }

        /// <summary>
        /// A missing day entry stays null, and GetValidDays skips days whose template entry is
        /// null. Only Value and Minutes are copied into the new entry.
        /// </summary>
        private static HoursDayEntry CloneDayEntry(HoursDayEntry from)
        {
            HoursDayEntry result = null;
            if (from != null)
            {
                result = new HoursDayEntry()
                {
                    Value = from.Value,
                    Minutes = from.Minutes
                };
            }
            return result;
        }
        private static KilometersDayEntry CloneDayEntry(KilometersDayEntry from)
        {
            KilometersDayEntry result = null;
            if (from != null)
            {
                result = new KilometersDayEntry()
                {
                    Value = from.Value,
                };
            }
            return result;
        }

        /// <summary>
        /// Decides whether a kilometer template has used up its combinations. Existing lines are
        /// counted and compared with an allowed total. That total is departments times projects
        /// full combinations, plus one line with neither value when both may be left out, plus
        /// project-only lines when a department is not required, plus department-only lines when a
        /// project is not required.
        /// </summary>
        private bool AllDepartmentProjectCombinationsUsedForTemplate(KilometersLineTemplate template)
        {
            if (KilometersLines == null)
            {
                return false;
            }

            // The count also requires equal IsBillable, but the two optional checks below match
            // only abbreviation and percentage.
            int totalLinesOfThisType = (from l in KilometersLines where l.Abbreviation == template.Abbreviation && l.Percentage == template.Percentage && l.IsBillable == template.IsBillable select l).Count();
            int totalPossibleLines = 0;
            bool hasProjects = template.Projects != null && template.Projects.Count > 0;
            bool hasDepartments = template.Departments != null && template.Departments.Count > 0;
            bool isProjectOptional = ((hasProjects && ProjectRequired == false) || (!hasProjects && (from l in KilometersLines
                                                                                                     where l.Abbreviation == template.Abbreviation && l.Percentage == template.Percentage && String.IsNullOrEmpty(l.ProjectCode)
                                                                                                     select l).Count() < 1));
            bool isDepartmentOptional = ((hasDepartments && DepartmentRequired == false) || (!hasDepartments && (from l in KilometersLines
                                                                                                                  where l.Abbreviation == template.Abbreviation && l.Percentage == template.Percentage && String.IsNullOrEmpty(l.DepartmentCode)
                                                                                                                  select l).Count() < 1));

            totalPossibleLines += (isProjectOptional && isDepartmentOptional) ? 1 : 0;
            // When a department may be left out, there is one line per project without a
            // department, or one line if the template has no projects.
            totalPossibleLines += hasDepartments ? (DepartmentRequired ? 0 : (hasProjects ? template.Projects.Count : 1)) : 0;
            // When a project may be left out, there is one line per department without a project,
            // or one line if the template has no departments.
            totalPossibleLines += hasProjects ? (ProjectRequired ? 0 : (hasDepartments ? template.Departments.Count : 1)) : 0;

            if (hasDepartments && hasProjects)
            {
                int workingHourCombinations = template.Departments.Count * template.Projects.Count;
                int totalAllowedLines = workingHourCombinations + totalPossibleLines;
                return totalLinesOfThisType >= totalAllowedLines;
            }
            else if (hasDepartments)
            {
                int departmentLinesCombinations = template.Departments.Count;
                int totalAllowedLines = departmentLinesCombinations + totalPossibleLines;
                return totalLinesOfThisType >= totalAllowedLines;
            }
            else if (hasProjects)
            {
                int projectLinesCombinations = template.Projects.Count;
                int totalAllowedLines = projectLinesCombinations + totalPossibleLines;
                return totalLinesOfThisType >= totalAllowedLines;
            }
            else
            {
                // A template with neither list allows a single line of its type.
                return totalLinesOfThisType >= 1;
            }

        }

        /// <summary>
        /// Working-hours version of the same rule, counting lines by abbreviation and percentage
        /// only. Example: 2 departments and 3 projects, neither required, gives 6 full
        /// combinations, plus 1 with neither, plus 3 project-only, plus 2 department-only, for 12
        /// lines. With both required the total is just 6.
        /// </summary>
        private bool AllDepartmentProjectCombinationsUsedForTemplate(WorkingHoursLineTemplate template)
        {
            if (WorkingHoursLines == null)
            {
                return false;
            }
            
            int totalLinesOfThisType = (from l in WorkingHoursLines where l.Abbreviation == template.Abbreviation && l.Percentage == template.Percentage select l).Count();
            int totalPossibleLines = 0;
            bool hasProjects = template.Projects != null && template.Projects.Count > 0;
            bool hasDepartments = template.Departments != null && template.Departments.Count > 0;
            // Without projects, the neither slot is counted only while no line of this type lacks
            // a project code. Trace: 2 departments, no projects, department not required. With no
            // lines the allowed total is 2 + 1 + 1 = 4. After the first line it is 3, so the
            // template drops out at the third line.
            bool isProjectOptional = ((hasProjects && ProjectRequired == false) || (!hasProjects && (from l in WorkingHoursLines 
                                                                                                    where l.Abbreviation == template.Abbreviation && l.Percentage == template.Percentage && String.IsNullOrEmpty(l.ProjectCode)
                                                                                                    select l).Count() < 1));
            bool isDepartmentOptional = ((hasDepartments && DepartmentRequired == false) || (!hasDepartments && (from l in WorkingHoursLines 
                                                                                                                  where l.Abbreviation == template.Abbreviation && l.Percentage == template.Percentage && String.IsNullOrEmpty(l.DepartmentCode)
                                                                                                                  select l).Count() < 1));
            
            totalPossibleLines += (isProjectOptional && isDepartmentOptional) ? 1 : 0;
            totalPossibleLines += hasDepartments ? (DepartmentRequired ? 0 : (hasProjects ? template.Projects.Count : 1)) : 0;
            totalPossibleLines += hasProjects ? (ProjectRequired ? 0 : (hasDepartments ? template.Departments.Count : 1)) : 0;

            if (hasDepartments && hasProjects)
            {
                int workingHourCombinations = template.Departments.Count * template.Projects.Count;
                int totalAllowedLines = workingHourCombinations + totalPossibleLines;
                return totalLinesOfThisType >= totalAllowedLines;
            }
            else if (hasDepartments)
            {
                int departmentLinesCombinations = template.Departments.Count;
                int totalAllowedLines = departmentLinesCombinations + totalPossibleLines;
                return totalLinesOfThisType >= totalAllowedLines;
            }
            else if (hasProjects)
            {
                int projectLinesCombinations = template.Projects.Count;
                int totalAllowedLines = projectLinesCombinations + totalPossibleLines;
                return totalLinesOfThisType >= totalAllowedLines;
            }
            else
            {
                return totalLinesOfThisType >= 1;
            }
            
        }

        /// <summary>
        /// A null or empty abbreviation is rejected before the lookup. The line found, possibly
        /// null, goes to Delete, which returns false for null.
        /// </summary>
        public bool DeleteOtherHoursLine(string abbreviation, string percentage)
        {
            if (!String.IsNullOrEmpty(abbreviation))
            {
                HoursLine line = OtherHoursLines.FirstOrDefault(h => h.Abbreviation == abbreviation && h.Percentage == percentage);
                return Delete(line);
            }
            return false;

        }

        /// <summary>
        /// Looks the line up again by abbreviation and percentage and removes the stored instance,
        /// so a different object with the same key also deletes it. The other-hours filter is then
        /// rebuilt so the sub-template is offered again.
        /// </summary>
        public bool Delete(HoursLine line)
        {
            if (line != null)
            {
                HoursLine existingLine = OtherHoursLines.FirstOrDefault(h => h.Abbreviation == line.Abbreviation && h.Percentage == line.Percentage);
                if (existingLine != null)
                {
                    OtherHoursLines.Remove(existingLine);
                    SyncFilteredOtherHourTemplates();
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Tries a working-hours line first and falls back to a kilometer line only when none
        /// matches; isBillable affects only the kilometer lookup. Returns false when neither kind
        /// has a match.
        /// </summary>
        public bool DeleteWorkingHoursOrKilometerLineFor(string abbreviation, string percentage, string projectCode, string departmentCode, bool isBillable)
        {
            if (!String.IsNullOrEmpty(abbreviation))
            {
                WorkingHoursLine workingHoursLine = GetExistingLine(abbreviation, percentage, projectCode, departmentCode);
                if (workingHoursLine != null)
                {
                    return Delete(workingHoursLine);
                }
                else
                {
                    KilometersLine TravelLine = GetExistingKmLine(abbreviation, percentage, projectCode, departmentCode, isBillable);
                    return Delete(TravelLine);
                }
            }
            return false;

        }

        /// <summary>
        /// After removal, the working-hours filter is rebuilt so the line's template can be offered
        /// again.
        /// </summary>
        public bool Delete(WorkingHoursLine line)
        {
            if (line != null)
            {
                WorkingHoursLines.Remove(line);
                SyncFilteredWorkingHourTemplates();
                return true;
            }
            return false;
        }

        public bool Delete(KilometersLine line)
        {
            if (line != null)
            {
                KilometersLines.Remove(line);
                SyncFilteredKilometerTemplates();
                return true;
            }
            return false;
        }

        /// <summary>
        /// The parameters here take the department before the project, unlike GetExistingLine; the
        /// call passes them back in GetExistingLine's order.
        /// </summary>
        public bool ContainsWorkingHoursLine(string abbreviation, string percentage, string departmentCode, string projectCode)
        {
            if (WorkingHoursLines == null || WorkingHoursLines.Count == 0 || String.IsNullOrEmpty(abbreviation))
            {
                return false;
            }
            var hoursLine = GetExistingLine(abbreviation, percentage, projectCode, departmentCode);
            return hoursLine != null;
        }

        public bool ContainsKilometerLine(string abbreviation, string percentage, string departmentCode, string projectCode, bool isBillable = true)
        {
            if (KilometersLines == null || KilometersLines.Count == 0 || String.IsNullOrEmpty(abbreviation))
            {
                return false;
            }
            
            var kilometerLine = GetExistingKmLine(abbreviation, percentage, projectCode, departmentCode, isBillable);
            return kilometerLine != null;
        }

        /// <summary>
        /// True if either kind has a line with this key; kilometers are checked first. isBillable
        /// defaults to true and only narrows the kilometer check.
        /// </summary>
        public bool ContainsDepartmentProjectLine(string abbreviation, string percentage, string departmentCode, string projectCode, bool isBillable = true)
        {
            return ContainsKilometerLine(abbreviation, percentage, departmentCode, projectCode, isBillable) || ContainsWorkingHoursLine(abbreviation, percentage, departmentCode, projectCode);
        }

        /// <summary>
        /// Used by SyncFilteredOtherHourTemplates to drop sub-templates that already have a line.
        /// </summary>
        public bool ContainsOtherHoursLine(string abbreviation, string percentage)
        {
            if (OtherHoursLines == null || OtherHoursLines.Count == 0 || String.IsNullOrEmpty(abbreviation))
            {
                return false;
            }
            return OtherHoursLines.Exists(line => line.Abbreviation == abbreviation && line.Percentage == percentage);
        }

        /// <summary>
        /// The final true has no effect for working-hours lines, because LineMatches checks
        /// billability only on a KilometersLine.
        /// </summary>
        private WorkingHoursLine GetExistingLine(string abbreviation, string percentage, string projectCode, string departmentCode)
        {
            return WorkingHoursLines.FirstOrDefault(line => LineMatches(line, abbreviation, percentage, projectCode, departmentCode, true));
        }

        private KilometersLine GetExistingKmLine(string abbreviation, string percentage, string projectCode, string departmentCode, bool isBillable)
        {

            return KilometersLines.FirstOrDefault(line => LineMatches(line, abbreviation, percentage, projectCode, departmentCode, isBillable));

        }

        /// <summary>
        /// Matching rule shared by both line lookups. Abbreviation and percentage must be equal.
        /// Department and project codes must be equal, with null and empty counting as the same. A
        /// KilometersLine must also match isBillable. A null line, or a line that does not
        /// implement ILineHasDepartments, never matches.
        /// </summary>
        private bool LineMatches<T>(DayLine<T> line, string abbreviation, string percentage, string projectCode, string departmentCode, bool isBillable) where T : BaseDayEntry
        {
            if (line != null)
            {
                bool result = true;
                result = result && (line.Abbreviation == abbreviation && line.Percentage == percentage);
                if (!(line is ILineHasDepartments departmentLine))
                {
                    return false;
                }
                else
                {

                    result = result && ((String.IsNullOrEmpty(departmentLine.DepartmentCode) && String.IsNullOrEmpty(departmentCode)) || departmentLine.DepartmentCode == departmentCode);
                    result = result && ((String.IsNullOrEmpty(departmentLine.ProjectCode) && String.IsNullOrEmpty(projectCode)) || departmentLine.ProjectCode == projectCode);

                    if (line is KilometersLine kilometerLine)
                    {
                        result = result && kilometerLine.IsBillable == isBillable;
                    }

                    return result;
                }


            }
            return false;
        }

        #region Template and Line validation

        /// <summary>
        /// True when there is no overview yet, or when the overview's Creator is Online.
        /// </summary>
        public bool CreatedByUser()
        {
            if (HoursOverview == null)
            {
                return true;
            }
            return HoursOverview.Creator == TimesheetCreator.Online;

        }

        /// <summary>
        /// Requires submit rights and at least one template of any kind. The filtered lists are not
        /// consulted, so a placement whose templates are all used up can still submit.
        /// </summary>
        public bool CanSubmitTimesheet()
        {
            return HasSubmitRights() && (HasWorkingHourTemplates() || HasOtherHourTemplates() || HasKilometerTemplates());
        }

        /// <summary>
        /// With no overview the null-conditional gives null, which is not equal to Final, so the
        /// result is false; IsDraft works the same way.
        /// </summary>
        public bool IsFinal()
        {
            return HoursOverview?.Status == HoursSubmitStatus.Final;
        }

        public bool IsDraft()
        {
            return HoursOverview?.Status == HoursSubmitStatus.Draft;
        }

        /// <summary>
        /// True only for a final overview whose ProcessStatusCode equals "F".
        /// </summary>
        public bool IsFout()
        {
            return IsFinal() && HoursOverview?.ProcessStatusCode == "F";
        }

        /// <summary>
        /// Returns, in Monday-to-Sunday order, the weekdays where the template has a day entry and
        /// that pass IsValidDay for the chosen department and project. Only working-hours and
        /// kilometer template types are walked; any other type, like a null template, yields an
        /// empty list.
        /// </summary>
        public List<ValidDay> GetValidDays(ITemplateHasDepartments template, InvoiceDepartment department, InvoiceProject project)
        {
            List<ValidDay> validDays = new List<ValidDay>();
            if (template != null)
            {
                
                // Local function that captures validDays, template, department and project, so the
                // day walker only has to pass each entry and its day.
                void action(BaseDayEntry dayEntry, ValidDay validDay) => 
                    AddWhenValid(validDays, template, validDay, dayEntry, department, project);

                switch (template.TemplateType)
                {
                    case LineTemplateType.WorkingHours:
                        DoForeachWorkingHoursTemplateDay<HoursDayEntry>(template as WorkingHoursLineTemplate, action);
                        break;
                    case LineTemplateType.Kilometers:
                        DoForeachWorkingHoursTemplateDay<KilometersDayEntry>(template as KilometersLineTemplate, action);
                        break;
                }
            }
            return validDays;
        }

        /// <summary>
        /// Calls the action once per weekday in a fixed order with the template's entry for that
        /// day, which may be null.
        /// </summary>
        private void DoForeachWorkingHoursTemplateDay<T>(DayLineTemplate<T> template, Action<BaseDayEntry, ValidDay> action) where T : BaseDayEntry
        {
            action(template.Monday, ValidDay.Monday);
            action(template.Tuesday, ValidDay.Tuesday);
            action(template.Wednesday, ValidDay.Wednesday);
            action(template.Thursday, ValidDay.Thursday);
            action(template.Friday, ValidDay.Friday);
            action(template.Saturday, ValidDay.Saturday);
            action(template.Sunday, ValidDay.Sunday);
        }

        private void AddWhenValid(List<ValidDay> validDays, ITemplateHasDepartments template, ValidDay validDay, BaseDayEntry dayEntry, InvoiceDepartment department, InvoiceProject project)
        {
            if (dayEntry == null)
            {
                return;
            }

            if (IsValidDay(template, validDay, department, project))
            {
                validDays.Add(validDay);
            }
        }

        /// <summary>
        /// Intersects the chosen department's and project's ValidDays. A side that was not chosen
        /// allows every day, and with neither chosen every day passes. Example: a department
        /// allowing Monday and Tuesday and no project lets Tuesday pass and rejects Wednesday.
        /// </summary>
        private bool IsValidDay(ITemplateHasDepartments template, ValidDay day, InvoiceDepartment department, InvoiceProject project)
        {
            if (department == null && project == null)
            {
                return true;
            }
            bool choicedProjectNotAvailable = project != null && !ChoiceAvailable(template.Projects, project);
            bool choicedDepartmentNotAvailable = department != null && !ChoiceAvailable(template.Departments, department);

            List<ValidDay> departmentValidDays = department == null ? new List<ValidDay>((ValidDay[])Enum.GetValues(typeof(ValidDay))) : department.ValidDays;
            List<ValidDay> projectValidDays = project == null ? new List<ValidDay>((ValidDay[])Enum.GetValues(typeof(ValidDay))) : project.ValidDays;
            
            // A choice missing from the template's option list leaves that side with no valid
            // days, so no day passes. A new empty list is taken, so the ValidDays list held by the
            // passed project or department object, which other templates share, stays as it is.
            if (choicedProjectNotAvailable)
            {
                LogTrace.TaggedTrace(LogTag, "Warning: A project was selected which is not present in the project-option-list of a working-hour-template! Marking day as disabled by default.");
                projectValidDays = new List<ValidDay>();
            }
            if (choicedDepartmentNotAvailable)
            {
                LogTrace.TaggedTrace(LogTag, "Warning: A department was selected which is not present in the department-option-list of a working-hour-template! Marking day as disabled by default.");
                departmentValidDays = new List<ValidDay>();
            }

            return ValidDayPresentInAllLists(day, departmentValidDays, projectValidDays);
        }

        /// <summary>
        /// Compares options by Id, not by reference. A template with a null or empty option list
        /// accepts no choice at all, so a chosen project on a template without projects leaves no
        /// valid days.
        /// </summary>
        private bool ChoiceAvailable<T>(List<T> choices, T choice) where T : InvoiceData
        {
            if (choices != null && choices.Count > 0)
            {
                return choices.Exists(ch => ch.Id == choice.Id);
            }
            return false;
        }

        /// <summary>
        /// The day must appear in every list, and a null list fails. A null array of lists passes
        /// every day.
        /// </summary>
        private bool ValidDayPresentInAllLists(ValidDay day, params List<ValidDay>[] validDayLists)
        {
            if (validDayLists == null)
            {
                return true;
            }

            foreach (List<ValidDay> validDayList in validDayLists)
            {
                if (validDayList == null || !validDayList.Contains(day))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// A memo line counts only when its Memo has text.
        /// </summary>
        public bool HasLines()
        {
            bool hasHoursLine = HasHourLines();
            bool hasMemoLine = MemoLine != null && !string.IsNullOrEmpty(MemoLine.Memo);
            return hasHoursLine || hasMemoLine;
        }

        public bool HasHourLines()
        {
            bool hasWorkingLine = WorkingHoursLines != null && WorkingHoursLines.Count > 0;
            bool hasTravelLine = KilometersLines != null && KilometersLines.Count > 0;
            bool hasHoursLine = OtherHoursLines != null && OtherHoursLines.Count > 0;

            return hasHoursLine || hasTravelLine || hasWorkingLine;
        }

        /// <summary>
        /// WriteHoursAsTime blocks submitting whatever the other rights are; otherwise either
        /// WriteAllTypeOfHours or WriteNonBillableHours is enough.
        /// </summary>
        public bool HasSubmitRights()
        {
            return !UserRights.WriteHoursAsTime && (UserRights.WriteAllTypeOfHours || UserRights.WriteNonBillableHours);
        }

        /// <summary>
        /// True only when the other-hours template exists and has at least one sub-template.
        /// </summary>
        private bool HasOtherHourTemplates()
        {
            return OtherHoursLineTemplate?.Templates != null && OtherHoursLineTemplate.Templates.Any();
        }

        private bool HasWorkingHourTemplates()
        {
            return WorkingHoursLineTemplates != null && WorkingHoursLineTemplates.Any();
        }

        private bool HasKilometerTemplates()
        {
            return KilometersLineTemplates != null && KilometersLineTemplates.Any();
        }
        #endregion
    }
}
