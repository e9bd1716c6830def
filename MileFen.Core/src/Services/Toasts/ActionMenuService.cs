/*
 * Places and shows a native action menu beside a triggering view, then hides older menus so one
 * stays visible. ShowActionMenu works out the horizontal side from the view's centre and the
 * vertical side and maximum height from the view's centre or the requested direction. It creates
 * the menu on the main thread, registers it in _visibleActionMenu and marks it current. After one
 * animation duration, FadeAwayPreviousVisibleActionMenus hides every other tracked menu. A close
 * click runs the caller's closeAction and, for one animation duration, makes new show requests do
 * nothing.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Threading.Tasks;
using MileFen.Core.Definitions.Molecules.ActionMenus;
using MileFen.Core.Models.Molecules.ActionMenus;
using MileFen.Core.Resources.Styles.Dialogs;
using MileFen.Core.Services.ActionMenus;
using MileFen.Core.Services.NativeViewCreation;
using MileFen.Core.Utils;
using Xamarin.Essentials;

namespace MileFen.Core.Services.Toasts
{
    public class ActionMenuService : IActionMenuService
    {
        /// <summary>
        /// Most recently shown menu; the fade step keeps only this one and hides the others.
        /// </summary>
        IActionMenu _currentVisibleActionMenu; 
        public async Task ShowActionMenu(System.Drawing.Rectangle coordinatesAndSizeTriggeringView, List<ActionMenuItem> actionMenuItems, Func<Task> closeAction = null, ActionMenuDrawingDirection drawingDirection = ActionMenuDrawingDirection.AutomaticallyCalculated)
        {
            int xPositionTriggeringView = coordinatesAndSizeTriggeringView.X;
            int yPositionTriggeringView = coordinatesAndSizeTriggeringView.Y;
            int widthTriggeringView = coordinatesAndSizeTriggeringView.Width;
            int heightTriggeringView = coordinatesAndSizeTriggeringView.Height;
            int horizontalCenterView = widthTriggeringView / 2;
            int verticalCenterView = heightTriggeringView / 2;

            int xPositionForActionMenu = 20;
            int yPositionForActionMenu = 20;

            int maxHeightActionMenu = 100;

            PositionFor xPositionFor = PositionFor.Start;
            PositionFor yPositionFor = PositionFor.Start;

            int paddingActionMenu = 20;

            // MainDisplayInfo reports pixels, so dividing by Density gives the same units as the
            // rectangle's coordinates.
            var deviceScreenWidth = DeviceDisplay.MainDisplayInfo.Width / DeviceDisplay.MainDisplayInfo.Density;
            var deviceScreenHeight = DeviceDisplay.MainDisplayInfo.Height / DeviceDisplay.MainDisplayInfo.Density;
            // Pulls the view's origin to at least 20 on each axis, the starting value of the menu
            // position, before any placement maths.
            if (xPositionTriggeringView < xPositionForActionMenu)
                xPositionTriggeringView = xPositionForActionMenu;

            if (yPositionTriggeringView < yPositionForActionMenu)
                yPositionTriggeringView = yPositionForActionMenu;


            // Example with a 400 by 800 screen and a view at (300, 600) sized 50 by 40: 300 + 25
            // is not left of 200, so the menu ends at x 350, which is under the 360 limit, and is
            // End-aligned.
            if (xPositionTriggeringView + horizontalCenterView < deviceScreenWidth / 2)
            {
                xPositionForActionMenu = xPositionTriggeringView;
                if (xPositionForActionMenu < paddingActionMenu)
                    xPositionForActionMenu = paddingActionMenu;

                xPositionFor = PositionFor.Start;
            }
            else
            {
                xPositionForActionMenu = xPositionTriggeringView + widthTriggeringView;

                if (xPositionForActionMenu > deviceScreenWidth - paddingActionMenu * 2)
                    xPositionForActionMenu = (int)deviceScreenWidth - paddingActionMenu;

                xPositionFor = PositionFor.End;
            }

            if (drawingDirection == ActionMenuDrawingDirection.AutomaticallyCalculated)
            {
                // Same example: 600 + 20 is not above 400, so the menu ends at y 580 and is
                // End-aligned, with max height 580 - 40 = 540.
                if (yPositionTriggeringView + verticalCenterView < deviceScreenHeight / 2)
                {
                    yPositionForActionMenu = yPositionTriggeringView + heightTriggeringView + paddingActionMenu;
                    yPositionFor = PositionFor.Start;

                    maxHeightActionMenu = (int)deviceScreenHeight - yPositionForActionMenu - paddingActionMenu * 2;
                }
                else
                {
                    yPositionForActionMenu = yPositionTriggeringView - paddingActionMenu;
                    yPositionFor = PositionFor.End;

                    maxHeightActionMenu = yPositionForActionMenu - paddingActionMenu * 2;

                }
            }
            else if (drawingDirection == ActionMenuDrawingDirection.Above)
            {
                // Above draws upward from just over the view, so height is limited by the space
                // above it.
                yPositionForActionMenu = yPositionTriggeringView - paddingActionMenu;
                yPositionFor = PositionFor.End;

                maxHeightActionMenu = yPositionForActionMenu - paddingActionMenu;

            }
            else if (drawingDirection == ActionMenuDrawingDirection.Below)
            {
                yPositionForActionMenu = yPositionTriggeringView + heightTriggeringView + paddingActionMenu;
                yPositionFor = PositionFor.Start;


                maxHeightActionMenu = (int)deviceScreenHeight - yPositionForActionMenu - paddingActionMenu * 2;
            }



            // View creation and Show run on the main thread because they touch native UI.
            await ThreadHelper.InvokeOnMainThreadAsync(async () =>
            {

                var newActionMenu = DependencyUtils.Resolve<INativeViewCreationService>()?.CreateActionMenu();
                // The menu is not shown if no view service is registered, or if a close click
                // happened within the last animation duration.
                if (newActionMenu == null || _isCurrentlyHidingActionMenu)
                    return;

                // Only one close callback is stored, so showing a new menu replaces the callback
                // of the previous one.
                _closeActionCurrentActionMenu = closeAction;
                newActionMenu.CloseClickedAction = HandleActionMenuCloseAction;

                newActionMenu.MaxHeight = maxHeightActionMenu; 
                newActionMenu.XPosition = xPositionForActionMenu;
                newActionMenu.YPosition = yPositionForActionMenu;
                newActionMenu.XPositionFor = xPositionFor;
                newActionMenu.YPositionFor = yPositionFor;
                newActionMenu.Items = actionMenuItems;

                await newActionMenu.Show();

                // The new menu is made current before the fade step, which hides every tracked
                // menu except the current one.
                _currentVisibleActionMenu = newActionMenu;
                _visibleActionMenu.Add(newActionMenu);

                await FadeAwayPreviousVisibleActionMenus();
            });

        }

        public async Task HideVisibleActionMenus()
        {
            // Returns early when nothing is tracked or no menu has ever been shown.
            if (_visibleActionMenu == null || _visibleActionMenu?.Count == 0 || _currentVisibleActionMenu == null)
                return;

            await ThreadHelper.InvokeOnMainThreadAsync(async () =>
            {
                // Walking backwards keeps RemoveAt from shifting menus that have not been visited
                // yet.
                for (int i = _visibleActionMenu.Count - 1; i >= 0; i--)
                {
                    await _visibleActionMenu[i].Hide();
                    _visibleActionMenu.RemoveAt(i);
                }
            });
        }

        async Task FadeAwayPreviousVisibleActionMenus()
        {
            // Waits one animation duration so the new menu appears before older ones are hidden.
            await Task.Delay(DialogStyles.DialogDuration.MillisecondsForAnimation);
            if (_visibleActionMenu == null || _visibleActionMenu?.Count ==0 || _currentVisibleActionMenu == null)
                return;
             
            for (int i = 0; i < _visibleActionMenu.Count; i++)
            {
                IActionMenu visibleActionMenu = _visibleActionMenu[i];
                if (visibleActionMenu != _currentVisibleActionMenu)
                {
                    await visibleActionMenu.Hide();
                    _visibleActionMenu.Remove(visibleActionMenu);
                }
            }
        }

        bool _isCurrentlyHidingActionMenu;
        Func<Task> _closeActionCurrentActionMenu;

        /// <summary>
        /// Runs the stored close callback, then sets _isCurrentlyHidingActionMenu for one animation
        /// duration.
        /// </summary>
        async Task HandleActionMenuCloseAction()
        {
            if (_closeActionCurrentActionMenu != null)
                await _closeActionCurrentActionMenu.Invoke();

            _isCurrentlyHidingActionMenu = true;
            await Task.Delay(DialogStyles.DialogDuration.MillisecondsForAnimation);
            _isCurrentlyHidingActionMenu = false;
        }
        /// <summary>
        /// Menus shown and not yet hidden, in the order they were shown.
        /// </summary>
        List<IActionMenu> _visibleActionMenu = new List<IActionMenu>();
    }
}
