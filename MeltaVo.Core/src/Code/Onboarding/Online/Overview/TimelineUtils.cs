/*
 * Turns onboarding process info into a flat, ordered list of timeline rows for the overview
 * screen. The order is as follows: the identification title, then each identification step (with
 * an error row before it when it has one), then the administration title, then each administration
 * step (with its own error row when needed), and finally one Finished row. Two overloads of
 * IsVerifyStepInPendingState decide which step rows animate, and ShouldShowOverlay decides whether
 * the administration title is dimmed. None of this keeps state; each call builds a new list from
 * its arguments.
 */
using System.Collections.Generic;
using System.Linq;
using MeltaVo.Core.Code.Onboarding.Online.Common;
using MeltaVo.Core.Messages;

namespace MeltaVo.Core.Code.Onboarding.Online.Overview
{
    public static class TimelineUtils
    {
        /// <summary>
        /// IsTipText only matters for a pending VerifyIdentity step. For example, an identification
        /// flow with two steps, where the second is active and has an error, and no admin flow,
        /// yields five rows: Title, Step, Error, Step, Finished.
        /// </summary>
        public static List<TimelineEntity> GetTimelineEntities(OnlineOnboardingProcessInfo onlineOnboardingProcessInfo, bool IsTipText)
        {
            var timelineEntities = new List<TimelineEntity>();
            
            // A title row is added only when the identification flow exists; the admin flow below
            // follows the same rule.
            if(onlineOnboardingProcessInfo.IdentificationFlow != null)
            {
                var identificationFlowTitle = new TimelineEntity()
                {
                    OnlineFlowType = OnlineFlowType.IdentificationFlow,
                    EntityType = TimelineEntityType.Title,
                    ProcessStatus = onlineOnboardingProcessInfo.Status,
                    OpacityOverlayVisible = false
                };
                timelineEntities.Add(identificationFlowTitle);
            }

            // When the flow or its Steps is null, an empty list is looped instead, so no step rows
            // are added.
            foreach (var identificationFlowStepInfo in onlineOnboardingProcessInfo?.IdentificationFlow?.Steps ?? new List<IdentificationFlowStepInfo>())
            {
                // An error row needs both an error and an active step. An inactive step with an
                // error gets only its step row.
                if (identificationFlowStepInfo.Error != IdentificationFlowError.None && identificationFlowStepInfo.Active)
                {
                    TimelineEntity errorEntity = new TimelineEntity()
                    {
                        OnlineFlowType = OnlineFlowType.IdentificationFlow,
                        EntityType = TimelineEntityType.Error,
                        IdentificationFlowError = identificationFlowStepInfo.Error,
                        AdminFlowError = AdminFlowStepError.None,
                        IsActive = true,
                        Interactable = false,
                        AnimationVisible = false,
                        OpacityOverlayVisible = false
                    };
                    timelineEntities.Add(errorEntity);
                }
                
                timelineEntities.Add(new TimelineEntity()
                {
                    OnlineFlowType = OnlineFlowType.IdentificationFlow,
                    EntityType = TimelineEntityType.Step,
                    FlowStepStatus = identificationFlowStepInfo.Status,
                    ProcessStatus = onlineOnboardingProcessInfo.Status,
                    IdentificationFlowStep = identificationFlowStepInfo.Step,
                    AdminFlowStep = AdminFlowStep.Unknown,
                    AdminFlowError = AdminFlowStepError.None,
                    IsActive = identificationFlowStepInfo.Active,
                    Interactable = identificationFlowStepInfo.Interactable,
                    AnimationVisible = IsVerifyStepInPendingState(onlineOnboardingProcessInfo.IdentificationFlow, identificationFlowStepInfo),
                    TipTextVisible = identificationFlowStepInfo.Status == FlowStepStatus.Pending && identificationFlowStepInfo.Step == IdentificationFlowStep.VerifyIdentity && IsTipText,
                    OpacityOverlayVisible = false
                });
            }

            if(onlineOnboardingProcessInfo.AdminFlow != null)
            {
                var adminFlowTimelineEntity = new TimelineEntity
                {
                    OnlineFlowType = OnlineFlowType.AdministrationFlow,
                    EntityType = TimelineEntityType.Title,
                    ProcessStatus = onlineOnboardingProcessInfo.Status,
                    OpacityOverlayVisible = ShouldShowOverlay(onlineOnboardingProcessInfo.AdminFlow, onlineOnboardingProcessInfo.Status),
                };
                
                timelineEntities.Add(adminFlowTimelineEntity);
            }
            
            foreach (var adminFlowStepInfo in onlineOnboardingProcessInfo?.AdminFlow?.Steps ?? new List<AdminFlowStepInfo>())
            {
                // MinimalAgeInvalid is the only admin error that gets its own row. Unlike the
                // identification error row, this one is interactable.
                if (adminFlowStepInfo.Error == AdminFlowStepError.MinimalAgeInvalid)
                {
                    TimelineEntity errorEntity = new TimelineEntity()
                    {
                        OnlineFlowType = OnlineFlowType.AdministrationFlow,
                        EntityType = TimelineEntityType.Error,
                        IdentificationFlowError = IdentificationFlowError.None,
                        AdminFlowError = adminFlowStepInfo.Error,
                        IsActive = true,
                        Interactable = true,
                        AnimationVisible = false,
                        OpacityOverlayVisible = false
                    };
                    timelineEntities.Add(errorEntity);
                }
                
                timelineEntities.Add(new TimelineEntity()
                {
                    OnlineFlowType = OnlineFlowType.AdministrationFlow,
                    EntityType = TimelineEntityType.Step,
                    FlowStepStatus = adminFlowStepInfo.Status,
                    ProcessStatus = onlineOnboardingProcessInfo.Status,
                    IdentificationFlowStep = IdentificationFlowStep.Unknown,
                    AdminFlowError = adminFlowStepInfo.Error == AdminFlowStepError.MinimalAgeInvalid ? AdminFlowStepError.None :  adminFlowStepInfo.Error,
                    AllowedSignMethods = adminFlowStepInfo.Step == AdminFlowStep.Sign ? onlineOnboardingProcessInfo.AdminFlow?.AllowedSignMethods : null,
                    SelectedSignMethod = adminFlowStepInfo.Step == AdminFlowStep.Sign ? onlineOnboardingProcessInfo.AdminFlow?.SelectedSignMethod : null ,
                    AdminFlowStep = adminFlowStepInfo.Step,
                    IsActive = adminFlowStepInfo.Active,
                    Interactable = adminFlowStepInfo.Interactable, 
                    AnimationVisible = IsVerifyStepInPendingState(onlineOnboardingProcessInfo.AdminFlow, adminFlowStepInfo),
                    OpacityOverlayVisible = false
                });
            }

            // The Finished row is always appended, even when both flows are null. It is dimmed
            // unless the process status is Success.
            timelineEntities.Add(new TimelineEntity
            {
                EntityType = TimelineEntityType.Finished,
                ProcessStatus = onlineOnboardingProcessInfo.Status,
                OpacityOverlayVisible = onlineOnboardingProcessInfo.Status != OnlineOnboardingProcessStatus.Success,
            });
            
            return timelineEntities;
        }

        /// <summary>
        /// The flow's first VerifyIdentity step is looked up with FirstOrDefault. If there is none,
        /// the null-conditional comparison yields false. Example: this step is Pending but
        /// VerifyIdentity is Completed, so the result is false.
        /// </summary>
        private static bool IsVerifyStepInPendingState(IdentificationFlowInfo identificationFlowInfo, IdentificationFlowStepInfo identificationFlowStepInfo)
        {
            if(identificationFlowInfo?.Steps == null)
                return false;

            var isIdentificationFlowStepPending = identificationFlowStepInfo.Status == FlowStepStatus.Pending;
            
            if(!isIdentificationFlowStepPending)
                return false;
            
            var identificationFlowVerifyStep = identificationFlowInfo?.Steps?.Where(stepInfo => stepInfo.Step == IdentificationFlowStep.VerifyIdentity)
                .FirstOrDefault();

            return identificationFlowVerifyStep?.Status == FlowStepStatus.Pending;
        }
        
        /// <summary>
        /// This follows the same rule as the identification overload, but it checks the admin
        /// flow's first VerifyInformation step.
        /// </summary>
        private static bool IsVerifyStepInPendingState(AdminFlowInfo adminFlowInfo, AdminFlowStepInfo adminFlowStepInfo)
        {
            if(adminFlowInfo?.Steps == null)
                return false;

            var isAdminFlowStepPending = adminFlowStepInfo.Status == FlowStepStatus.Pending;
            
            if(!isAdminFlowStepPending)
                return false;
            
            var adminIdentificationFlowVerifyStep = adminFlowInfo?.Steps?.Where(stepInfo => stepInfo.Step == AdminFlowStep.VerifyInformation)
                .FirstOrDefault();

            return adminIdentificationFlowVerifyStep?.Status == FlowStepStatus.Pending;
        }

        /// <summary>
        /// The overlay is shown only when the status is not Success and no admin step is active,
        /// pending, or marked MinimalAgeInvalid. Example: all steps are inactive and none is
        /// pending or in error, with status Pending, so the result is true. A null Steps list never
        /// dims.
        /// </summary>
        private static bool ShouldShowOverlay(AdminFlowInfo adminFlowInfo, OnlineOnboardingProcessStatus onlineOnboardingProcessStatus)
        {
            if(adminFlowInfo?.Steps == null)
                return false;

            if (onlineOnboardingProcessStatus == OnlineOnboardingProcessStatus.Success)
                return false;

            // FirstOrDefault returns the first matching step, or null when none match; the method
            // returns true exactly in that null case.
            var isAdminFlowActive = adminFlowInfo?.Steps?.Where(stepInfo => stepInfo.Active || stepInfo.Status == FlowStepStatus.Pending || stepInfo.Error == AdminFlowStepError.MinimalAgeInvalid)
                .FirstOrDefault();
            
            return isAdminFlowActive == null;
        }
    }
}
