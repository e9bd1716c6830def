/*
 * A stored special day in the AVSpecialDay table, with a description, start and end strings and an
 * approval-process string. Ignored properties turn these strings into dates and an
 * ApprovalProcessTypes value. The availability service resolved at construction picks the
 * background colour for that value.
 */
using System;
using MileFen.Core.Extensions;
using SQLite;
using MeltaVo.Core.Services;
using MeltaVo.Core.Utils;

namespace MeltaVo.Core.Model.Entities.Availability
{
    [Table("AVSpecialDay")]
    public class AvailabilitySpecialDay
    {
        private readonly IAvailabilityService mService;
        
        public AvailabilitySpecialDay()
        {
            mService = DependencyUtils.Resolve<IAvailabilityService>();
        } 
        
        [PrimaryKey]
        [AutoIncrement]
        public int Id { get; set; }
        
        public string Description { get; set; }
        
        public string Start { get; set; }
        
        public string End { get; set; }
        
        public string ApprovalProces { get; set; }
        
        [Ignore]
        public DateTime StartDate => Start.Convert();
        
        [Ignore]
        public DateTime EndDate => End.Convert(); 
        
        [Ignore]
        public ApprovalProcessTypes ApprovalProcessType => ApprovalProces.ParseEnum<ApprovalProcessTypes>();

        [Ignore] public string ColorHexCode => mService.GetBackgroundColor(ApprovalProcessType);
    }
}
