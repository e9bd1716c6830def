/*
 * Maps timeline entries to list cell types and cell types to layouts. Title and Finished entries
 * use the flow title layout, while Error and Step entries use the step info layout.
 */
using MvvmCross.DroidX.RecyclerView.ItemTemplates;
using MeltaVo.Core.Code.Onboarding.Online.Overview;

namespace MeltaVo.Droid.Code.Onboarding.Online.Overview
{
    public class TimelineEntityTemplateSelector : MvxTemplateSelector<TimelineEntity>
    {
        public override int GetItemLayoutId(int fromViewType)
        {
            switch (fromViewType)
            {
                case (int)CellType.FlowTitle:
                    return Resource.Layout.cell_flow_title;
                case (int)CellType.FlowStepInfo:
                    return Resource.Layout.cell_flow_step_info;
            }

            // Any other view type, including the -1 returned below for unmatched entry types, has
            // no layout and gets -1.
            return -1;
        }

        protected override int SelectItemViewType(TimelineEntity timelineEntity)
        {
            if (timelineEntity.EntityType == TimelineEntityType.Title 
                || timelineEntity.EntityType == TimelineEntityType.Finished)
            {
                return (int)CellType.FlowTitle;
            }
            
            if (timelineEntity.EntityType == TimelineEntityType.Error
                     || timelineEntity.EntityType == TimelineEntityType.Step)
            {
                return (int)CellType.FlowStepInfo;
            }

            return -1;
        }
    }
}
