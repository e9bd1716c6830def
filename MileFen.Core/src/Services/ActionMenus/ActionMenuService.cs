/*
 * Places action menus next to a triggering view and keeps track of which menus are on screen.
 * ShowActionMenu works out an anchor point, the edge each axis anchors to (PositionFor) and a
 * maximum height, using the screen size in device-independent units. On the main thread it then
 * creates the menu, shows it, records it as current and, after the animation delay, hides every
 * older menu. HideVisibleActionMenus hides and untracks all menus. A close click runs the stored
 * close action and then sets a hiding flag for one animation duration, and shows requested in that
 * window are dropped.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Threading.Tasks;
using Microsoft.Maui.Devices;
using MileFen.Core.Definitions.Molecules.ActionMenus;
using MileFen.Core.Models.Molecules.ActionMenus;
using MileFen.Core.Resources.Styles.ActionMenus;
using MileFen.Core.Services.NativeViewCreation;
using MileFen.Core.Utils;

namespace MileFen.Core.Services.ActionMenus
{
    /// <summary>
    /// <inheritdoc cref="IActionMenuService"/>
    /// </summary>
    public class ActionMenuService : IActionMenuService
    {
        /// <summary>
        /// Collection for all visible action menus. They could be more than one.
        /// </summary>
        private readonly List<IActionMenu> _visibleActionMenu = new List<IActionMenu>();

        /// <summary>
        /// The current visible action menu. It would always be the last menu that was shown.
        /// </summary>
        private IActionMenu _currentVisibleActionMenu;
        /// <summary>
        /// Boolean for if an action menu is currently in the process of being hidden.
        /// </summary>
        private bool _isCurrentlyHidingActionMenu;
        /// <summary>
        /// Holds only the close action from the most recent successful show.
        /// HandleActionMenuCloseAction runs whatever is stored here at the moment of the click.
        /// </summary>
        private Func<Task> _closeActionCurrentActionMenu;

        /// <inheritdoc cref="IActionMenuService.ShowActionMenu" />
        public async Task ShowActionMenu(Rectangle coordinatesAndSizeTriggeringView, List<ActionMenuItem> actionMenuItems, Func<Task> closeAction = null, ActionMenuDrawingDirection drawingDirection = ActionMenuDrawingDirection.AutomaticallyCalculated)
        {
            var xPositionTriggeringView = coordinatesAndSizeTriggeringView.X;
            var yPositionTriggeringView = coordinatesAndSizeTriggeringView.Y;
            var widthTriggeringView = coordinatesAndSizeTriggeringView.Width;
            var heightTriggeringView = coordinatesAndSizeTriggeringView.Height;
            // These are half the width and half the height, not center coordinates. Added to X or
            // Y, they give the trigger's midpoint, which is compared with half the screen.
            var horizontalCenterView = widthTriggeringView / 2;
            var verticalCenterView = heightTriggeringView / 2;

            // The 20 defaults also act as a minimum for the trigger position below. A direction
            // that matches none of the branches keeps y = 20, Start and max height 140.
            var xPositionForActionMenu = 20;
            var yPositionForActionMenu = 20;
            var maxHeightActionMenu = 140;
            PositionFor xPositionFor = PositionFor.Start;
            PositionFor yPositionFor = PositionFor.Start;
            int paddingActionMenu = 20;

            // Width and height are both converted to device-independent units, so the horizontal
            // and vertical comparisons below use the same units as the view coordinates.
            var deviceScreenWidth = DeviceDisplay.MainDisplayInfo.Width / DeviceDisplay.MainDisplayInfo.Density;
            var deviceScreenHeight = DeviceDisplay.MainDisplayInfo.Height / DeviceDisplay.MainDisplayInfo.Density;

            // A trigger closer than 20 to the left or top edge is treated as sitting at 20. For
            // example, X = 5 becomes 20 before any placement math.
            if (xPositionTriggeringView < xPositionForActionMenu)
            {
                xPositionTriggeringView = xPositionForActionMenu;
            }

            if (yPositionTriggeringView < yPositionForActionMenu)
            {
                yPositionTriggeringView = yPositionForActionMenu;
            }

            // Body drawing direction / Horizontal Layout - The drawing direction horizontally across the Parent View
            if (xPositionTriggeringView + (horizontalCenterView) < (deviceScreenWidth / 2))
            {
                xPositionForActionMenu = xPositionTriggeringView;

                if (xPositionForActionMenu < paddingActionMenu)
                {
                    xPositionForActionMenu = paddingActionMenu;
                }

                xPositionFor = PositionFor.Start;
            }
            else
            {
                // Example on a 400-wide screen: X = 300 and width 60 give a midpoint of 330, which
                // is not below 200, so x = 360. That is not greater than 400 - 40, so it stays
                // 360. With width 100, x = 400 and is clamped to 380. End means the menu's end
                // edge sits at this x.
                xPositionForActionMenu = xPositionTriggeringView + widthTriggeringView;

                if (xPositionForActionMenu > deviceScreenWidth - paddingActionMenu*2)
                {
                    xPositionForActionMenu = (int)deviceScreenWidth - paddingActionMenu;
                }

                xPositionFor = PositionFor.End;
            }

            if (drawingDirection == ActionMenuDrawingDirection.AutomaticallyCalculated)
            {
                // Body drawing direction / Vertical Layout - The drawing direction vertically across the Parent View
                if (yPositionTriggeringView + (verticalCenterView) < (deviceScreenHeight / 2))
                {
                    // Example on an 800-high screen: Y = 100 and height 40 give a midpoint of 120,
                    // which is below 400. The menu is drawn below at y = 160, with max height 800
                    // - 160 - 40 = 600.
                    yPositionForActionMenu = yPositionTriggeringView + heightTriggeringView + paddingActionMenu;
                    yPositionFor = PositionFor.Start;
                    maxHeightActionMenu = (int)deviceScreenHeight - (yPositionForActionMenu) - (paddingActionMenu*2);
                }
                else
                {
                    // Example: Y = 600 and height 40 give a midpoint of 620, so the menu opens
                    // upward from y = 580. Its max height is 580 - 40 = 540.
                    yPositionForActionMenu = yPositionTriggeringView - paddingActionMenu;
                    yPositionFor = PositionFor.End;
                    maxHeightActionMenu = yPositionForActionMenu - (paddingActionMenu * 2);
                }
            }
            else if (drawingDirection == ActionMenuDrawingDirection.Above)
            {
                yPositionForActionMenu = yPositionTriggeringView - paddingActionMenu;
                yPositionFor = PositionFor.End;
                // The forced Above case subtracts only one padding. Y = 600 gives y = 580 and a
                // max height of 560.
                maxHeightActionMenu = yPositionForActionMenu - paddingActionMenu;
            }
            else if (drawingDirection == ActionMenuDrawingDirection.Below)
            {
                yPositionForActionMenu = yPositionTriggeringView + heightTriggeringView + paddingActionMenu;
                yPositionFor = PositionFor.Start;
                maxHeightActionMenu = (int)deviceScreenHeight - (yPositionForActionMenu) - (paddingActionMenu * 2);
            }

            await ThreadHelper.InvokeOnMainThreadAsync(async () =>
            {
                var newActionMenu = DependencyUtils.Resolve<INativeViewCreationService>()?.CreateActionMenu();

                // When no menu can be created, or a close animation is still running, the request
                // is dropped and closeAction is not stored.
                if (newActionMenu == null ||
                    _isCurrentlyHidingActionMenu)
                {
                    return;
                }

                _closeActionCurrentActionMenu = closeAction;
                // Every menu routes its close click through the shared handler, which reads the
                // service-level fields rather than this menu's own.
                newActionMenu.CloseClickedAction = HandleActionMenuCloseAction;
                newActionMenu.MaxHeight = maxHeightActionMenu;
                newActionMenu.XPosition = xPositionForActionMenu;
                newActionMenu.YPosition = yPositionForActionMenu;
                newActionMenu.XPositionFor = xPositionFor;
                newActionMenu.YPositionFor = yPositionFor;
                newActionMenu.Items = actionMenuItems;

                await newActionMenu.Show();
                // The menu becomes current and tracked only after Show completes. Pruning starts
                // only after that, so the new menu is never the one hidden.
                _currentVisibleActionMenu = newActionMenu;
                _visibleActionMenu.Add(newActionMenu);

                await FadeAwayPreviousVisibleActionMenus();
            });
        }

        /// <inheritdoc cref="IActionMenuService.HideVisibleActionMenus" />
        public async Task HideVisibleActionMenus()
        {
            if (_visibleActionMenu == null ||
                _visibleActionMenu?.Count == 0 ||
                _currentVisibleActionMenu == null)
            {
                return;
            }

            await ThreadHelper.InvokeOnMainThreadAsync(async () =>
            {
                // The loop walks from the end, so removing each item does not shift the indices
                // still to visit. _currentVisibleActionMenu is left set, so later guards rely on
                // the list being empty.
                for (var i = _visibleActionMenu.Count - 1; i >= 0; i--)
                {
                    var visibleActionMenu = _visibleActionMenu[i];
                    visibleActionMenu.Hide();
                    _visibleActionMenu.Remove(visibleActionMenu);
                }
            });
        }

        /// <summary>
        /// Method for removing all previous action menus that was visible. Only the current action menu is kept visible.
        /// This should fix the problem that might have occurred on Android where a lot of action menus was stacked on top of each other.
        /// </summary>
        /// <returns>Task</returns>
        private async Task FadeAwayPreviousVisibleActionMenus()
        {
            // Waits one animation duration so the new menu finishes appearing first. If
            // HideVisibleActionMenus emptied the list meanwhile, the guard below stops the
            // pruning.
            await Task.Delay(ActionMenuStyles.ActionMenuDuration.MillisecondsForAnimation);

            if (_visibleActionMenu == null ||
                _visibleActionMenu?.Count == 0 ||
                _currentVisibleActionMenu == null)
            {
                return;
            }

            await ThreadHelper.InvokeOnMainThreadAsync(async () =>
            {
                for (var i = _visibleActionMenu.Count - 1; i >= 0; i--)
                {
                    var visibleActionMenu = _visibleActionMenu[i];
                    // This is a reference comparison, so only the instance stored as current
                    // survives. Any older menus are hidden and removed.
                    if (visibleActionMenu != _currentVisibleActionMenu)
                    {
                        visibleActionMenu.Hide();
                        _visibleActionMenu.Remove(visibleActionMenu);
                    }
                }
            });
        }

        /// <summary>
        /// The caller's close action is awaited first. After it returns, the flag blocks new menus
        /// for one animation duration, so a show triggered by the same tap does not reopen a menu.
        /// </summary>
        private async Task HandleActionMenuCloseAction()
        {
            if (_closeActionCurrentActionMenu != null)
            {
                await _closeActionCurrentActionMenu();
            }

            _isCurrentlyHidingActionMenu = true;
            await Task.Delay(ActionMenuStyles.ActionMenuDuration.MillisecondsForAnimation);
            _isCurrentlyHidingActionMenu = false;
        }
    }
}
