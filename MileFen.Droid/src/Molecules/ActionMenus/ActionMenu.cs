/*
 * Shows an action menu as a card of text rows inside a full-screen tinted overlay, which is added
 * to the current activity's content view at the menu's depth. Setting Items rebuilds the rows.
 * Show creates a fresh overlay, places the card at dp offsets and gives the overlay the back key,
 * and Hide detaches both so Show can run again. A tap on a row, a tap on the overlay outside the
 * card, or the back key all end in Hide, and the last two then also await CloseClickedAction.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Threading.Tasks;
using Android.Content;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using MileFen.Core.Definitions.Molecules.ActionMenus;
using MileFen.Core.Definitions.Molecules.Cards;
using MileFen.Core.Enums;
using MileFen.Core.Models.Molecules.ActionMenus;
using MileFen.Core.Resources;
using MileFen.Core.Resources.Styles.ActionMenus;
using MileFen.Droid.Source.Atoms.TextFields;
using MileFen.Droid.Source.Common.Enums;
using MileFen.Droid.Source.Extentions;
using MileFen.Droid.Source.Molecules.Cards;
using MileFen.Droid.Source.Molecules.Containers;

namespace MileFen.Droid.Source.Molecules.ActionMenus
{
    /// <summary>
    /// A card listing the action menu items at the given position over a full-screen overlay;
    /// tapping an item hides the menu and runs its ClickCommand, tapping the overlay (or the back
    /// key) hides it and runs CloseClickedAction.
    /// </summary>
    public class ActionMenu : Java.Lang.Object, IActionMenu
    {
        public const int ActionMenuDepth = DepthResourceConstants.ActionMenu;

        private readonly Context _context;
        private readonly Card _card;
        private FrameLayout _overlay;
        /// <summary>
        /// The sequence last passed to Items, returned as given. The card's rows are built from it
        /// once, when it is set.
        /// </summary>
        private IEnumerable _items;

        public ActionMenu(Context context)
        {
            _context = context;
            // The card is clickable, so a tap on its own padding is consumed by the card instead
            // of reaching the overlay behind it and closing the menu.
            _card = new Card(context)
            {
                Padding = 0,
                Spacing = 0,
                PaddingTop = ActionMenuStyles.ActionMenuStyle.PaddingTop,
                PaddingBottom = ActionMenuStyles.ActionMenuStyle.PaddingBottom,
                CornerRadius = ActionMenuStyles.ActionMenuStyle.CornerRadius,
                BackgroundColor = ActionMenuStyles.ActionMenuStyle.DefaultItemBackgroundColor,
                Clickable = true
            };
            OverlayBackgroundColor = ActionMenuStyles.ActionMenuStyle.OverlayBackgroundColor;
        }

        public int Depth => ActionMenuDepth;
        public bool IsShown { get; private set; }
        public ICard Card => _card;
        public Func<Task> CloseClickedAction { get; set; }
        public int MaxHeight { get; set; }
        public int XPosition { get; set; }
        public int YPosition { get; set; }
        public PositionFor XPositionFor { get; set; }
        public PositionFor YPositionFor { get; set; }
        public Color OverlayBackgroundColor { get; set; }

        public IEnumerable Items
        {
            get => _items;
            set
            {
                _items = value;
                // Rows from earlier Items are removed first, so setting null leaves an empty card.
                _card.RemoveAllViews();
                if (value == null) return;
                foreach (var item in value)
                {
                    // Items that are not an ActionMenuItem show their ToString and only hide the
                    // menu when tapped. An ActionMenuItem with null Text also falls back to
                    // ToString.
                    var menuItem = item as ActionMenuItem;
                    var textField = new BodyMTextField(_context)
                    {
                        Text = menuItem?.Text ?? item?.ToString(),
                        TextTintColor = ActionMenuStyles.ActionMenuStyle.TextTintColor,
                        Clickable = true
                    };
                    // Style paddings are in dp and each is truncated to whole pixels, so 16 dp at
                    // density 2.625 gives 42 px.
                    textField.SetPadding((int)_context.DpToPixels(ActionMenuStyles.ActionMenuItemStyle.PaddingLeft), (int)_context.DpToPixels(ActionMenuStyles.ActionMenuItemStyle.PaddingTop),
                        (int)_context.DpToPixels(ActionMenuStyles.ActionMenuItemStyle.PaddingRight), (int)_context.DpToPixels(ActionMenuStyles.ActionMenuItemStyle.PaddingBottom));
                    // Hides the menu before starting the command, whose task is not awaited.
                    // CloseClickedAction is not run for row taps.
                    textField.Click += (s, e) => { Hide(); menuItem?.ClickCommand?.ExecuteAsync(); };
                    _card.AddView(textField);
                }
            }
        }

        public Task Show()
        {
            // A second Show while the menu is shown does nothing, so one menu never adds two
            // overlays.
            if (IsShown) return Task.CompletedTask;
            IsShown = true;
            // A new overlay is made on each Show. MatchParent on both axes lets it catch taps
            // anywhere outside the card, and the DepthTag lets ShowInMainActivity order it against
            // other overlays.
            _overlay = new FrameLayout(_context)
            {
                Clickable = true,
                LayoutParameters = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent),
                Tag = new DepthTag("ActionMenu", Depth)
            };
            _overlay.SetBackgroundColor(OverlayBackgroundColor.ToAndroidColor());
            _overlay.Click += OnOverlayClicked;
            var parameters = new FrameLayout.LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent);
            // Offsets are in dp from the overlay's top left, and negatives clamp to 0. For
            // example, XPosition 20 at density 3 gives a 60 px left margin.
            parameters.LeftMargin = (int)_context.DpToPixels(Math.Max(0, XPosition));
            parameters.TopMargin = (int)_context.DpToPixels(Math.Max(0, YPosition));
            // A view can have only one parent, so the card is detached from any earlier overlay
            // before it is added.
            _card.RemoveViewFromParent();
            _overlay.AddView(_card, parameters);
            _overlay.ShowInMainActivity(Depth);
            // The back key follows the same path as an overlay tap: hide, then CloseClickedAction.
            _overlay.TakeBackKey(() => OnOverlayClicked(null, EventArgs.Empty));
            return Task.CompletedTask;
        }

        public Task Hide()
        {
            if (!IsShown) return Task.CompletedTask;
            IsShown = false;
            if (_overlay != null) _overlay.Click -= OnOverlayClicked;
            _overlay?.RemoveFromMainActivity();
            // Taking the card out of the discarded overlay lets the next Show add it to its new
            // overlay.
            _overlay?.RemoveView(_card);
            _overlay = null;
            return Task.CompletedTask;
        }

        /// <summary>
        /// This is async void because it is an event handler, so no caller can await its
        /// exceptions. Exceptions from the action are caught and written to debug output.
        /// </summary>
        private async void OnOverlayClicked(object sender, EventArgs e)
        {
            // Hiding comes first, so the menu is gone even if the action throws or runs for a long
            // time.
            await Hide();
            if (CloseClickedAction == null) return;
            try
            {
                await CloseClickedAction();
            }
            catch (Exception ex)
            {
                System.Diagnostics.Debug.WriteLine(ex);
            }
        }
    }
}
