/*
 * Page dot indicator with active, inactive and disabled images and colors, an item count and a
 * current index. Index changes are reported through both an int event and an async command.
 */
using System;
using System.Drawing;
using MvvmCross.Commands;
using MileFen.Core.Definitions.Atoms.View;

namespace MileFen.Core.Definitions.Molecules.DotIndicator
{
    public interface IDotIndicator : IView
    {
        string ImageResourceActive { get; set; }

        string ImageResourceInActive { get; set; }

        string ImageResourceDisabled { get; set; }

        Color ColorActive { get; set; }

        Color ColorInActive { get; set; }

        Color ColorDisabled { get; set; }

        bool IsAlternative { get; set; }

        int ItemCount { get; set; }
        int CurrentIndex { get; set; }

        event EventHandler<int> CurrentIndexChanged;

        IMvxAsyncCommand<int> CurrentIndexChange { get; set; }
        void ToggleDisabledStateAtIndex(int index);
    }
}
