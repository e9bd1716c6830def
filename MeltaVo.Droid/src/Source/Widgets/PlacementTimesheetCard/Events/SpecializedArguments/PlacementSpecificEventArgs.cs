/*
 * Event argument types that extend PlacementSpecificEventArgs with the timesheet item that was
 * clicked. That item is either a line template (working hours, kilometres or other hours) or an
 * already filled line. Each type stores its item once in the constructor and exposes it through a
 * property with a private setter. Handlers therefore receive the placement and the item together
 * in one object.
 */
using MeltaVo.Core.Model.Timesheet;
using MeltaVo.Core.Model.Timesheet.Lines;
using MeltaVo.Core.Model.Timesheet.Templates;

namespace MeltaVo.Droid.Source.Widgets.PlacementTimesheetCard.Events.SpecializedArguments
{
    public class BillableRowTemplateClickedEventArgs : PlacementSpecificEventArgs
    {
        public BillableRowTemplateClickedEventArgs(Placement placement, WorkingHoursLineTemplate template) : base(placement)
        {
            BillableHourTemplate = template;
        }

        public WorkingHoursLineTemplate BillableHourTemplate { get; private set; }
    }

    /// <summary>
    /// The filled billable-hours case carries the specific WorkingHoursLine type. The generic
    /// filled-row case and the filled non-billable case below carry only an HoursLine.
    /// </summary>
    public class FilledBillableHoursLineClickedEventArgs : PlacementSpecificEventArgs
    {
        public FilledBillableHoursLineClickedEventArgs(Placement placement, WorkingHoursLine line) : base(placement)
        {
            BillableLine = line;
        }

        public WorkingHoursLine BillableLine { get; private set; }
    }

    public class FilledKilometersLineClickedEventArgs : PlacementSpecificEventArgs
    {
        public FilledKilometersLineClickedEventArgs(Placement placement, KilometersLine line) : base(placement)
        {
            KilometerLine = line;
        }

        public KilometersLine KilometerLine { get; private set; }
    }

    public class FilledRowClickedEventArgs : PlacementSpecificEventArgs
    {
        public FilledRowClickedEventArgs(Placement placement, HoursLine filledLine) : base(placement)
        {
            FilledLine = filledLine;
        }

        public HoursLine FilledLine { get; private set; }
    }

    public class FilledNonBillableHoursLineClickedEventArgs : PlacementSpecificEventArgs
    {
        public FilledNonBillableHoursLineClickedEventArgs(Placement placement, HoursLine line) : base(placement)
        {
            NonBillableLine = line;
        }

        public HoursLine NonBillableLine { get; private set; }
    }

    public class KilometerRowTemplateClickedEventArgs : PlacementSpecificEventArgs
    {
        public KilometerRowTemplateClickedEventArgs(Placement placement, KilometersLineTemplate template) : base(placement)
        {
            KilometerTemplate = template;
        }

        public KilometersLineTemplate KilometerTemplate { get; private set; }
    }

    /// <summary>
    /// Pairs the placement with an OtherHoursLineTemplate. The class and property names say
    /// non-billable, while the template type is the other-hours one.
    /// </summary>
    public class NonBillableRowTemplateClickedEventArgs : PlacementSpecificEventArgs
    {
        public NonBillableRowTemplateClickedEventArgs(Placement placement, OtherHoursLineTemplate template) : base(placement)
        {
            NonBillableHourTemplate = template;
        }

        public OtherHoursLineTemplate NonBillableHourTemplate { get; private set; }
    }
}
