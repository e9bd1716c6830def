/*
 * Declares the contract for showing an action menu next to a triggering view and for hiding every
 * visible action menu; both operations return tasks callers can await.
 */
using System;
using MileFen.Core.Definitions.Molecules.ActionMenus;
using MileFen.Core.Models.Molecules.ActionMenus;
using System.Collections.Generic;
using System.Drawing;
using System.Threading.Tasks;

namespace MileFen.Core.Services.ActionMenus
{
    public interface IActionMenuService
    {
        /// <summary>
        /// The rectangle gives the triggering view's position and size, and closeAction runs when
        /// the menu's close is clicked.
        /// </summary>
        Task ShowActionMenu(System.Drawing.Rectangle coordinatesAndSizeTriggeringView, List<ActionMenuItem> actionMenuItems, Func<Task> closeAction = null, ActionMenuDrawingDirection drawingDirection = ActionMenuDrawingDirection.AutomaticallyCalculated);

        /// <summary>
        /// Hides every action menu that is still visible.
        /// </summary>
        Task HideVisibleActionMenus();
    }
}
