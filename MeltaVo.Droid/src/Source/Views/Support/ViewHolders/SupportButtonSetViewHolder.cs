/*
 * Shows a vertical stack of reply buttons inside a RecyclerView row, slides them up into place,
 * and on a tap slides them back down before running the matching model's command. Assigning
 * Buttons rebuilds the views and flags them as new. The next global layout pass, once heights are
 * measured, moves them below their resting place and animates them in. A tap sets a shared flag
 * that ignores further taps until the out-animation hands the click on.
 */
using Android.Content;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using MileFen.Core.Utils;
using MileFen.Droid.Source.Molecules.Buttons.DefaultButtons;
using MeltaVo.Core.Model.Support;
using MeltaVo.Droid.Source.Plugins.AppInteraction;
using MeltaVo.Droid.Source.Utilities;
using System;
using System.Collections.Generic;
using System.Linq;
using AView = Android.Views.View;

namespace MeltaVo.Droid.Source.Views.Support.ViewHolders
{
    public class SupportButtonSetViewHolder : RecyclerView.ViewHolder
    {
        LinearLayout mButtonWrapperLayout;
        Context mContext;
        List<LinearLayout> mButtons;
        const long baseButtonAnimationDuration = 500;
        const long buttonAnimationDelay = 50;
        bool buttonsJustCreated;
        int _bottomSpaceInPixels = -1;

        public SupportButtonSetViewHolder(AView view, Context context) : base(view)
        {
            mContext = context;

            mButtons = new List<LinearLayout>();

            CreateWrapper(view);
            // GlobalLayout fires on every layout pass, so the flag limits the reposition to the
            // first pass after each rebuild, when MeasuredHeight values are available.
            view.ViewTreeObserver.GlobalLayout += (sender, e) =>
            {
                if (buttonsJustCreated)
                {
                    buttonsJustCreated = false;
                    SetButtonsBelowScreen();
                }
            };
        }

        void SetButtonsBelowScreen()
        {
            var totalHeight = mButtons.Sum(x => x.MeasuredHeight);

            for (int i = 0; i < mButtons.Count; i++)
            {
                // Example: three buttons 40px tall give totalHeight 120, so they start at y = 120,
                // 160 and 200, each further below than the one above it.
                var y = totalHeight + (mButtons[i].MeasuredHeight * i);

                mButtons[i].SetY(y);
            }

            StartButtonAnimatingIn();
        }

        void CreateWrapper(AView parent)
        {
            mButtonWrapperLayout = new LinearLayout(mContext);

            mButtonWrapperLayout.LayoutParameters = new LinearLayout.LayoutParams(
                ViewGroup.LayoutParams.MatchParent,
                ViewGroup.LayoutParams.MatchParent);

            mButtonWrapperLayout.Orientation = Orientation.Vertical;

            // 12dp of horizontal padding is converted to pixels for the screen density.
            var padding = (int)TypedValue.ApplyDimension(ComplexUnitType.Dip, 12, parent.Resources.DisplayMetrics);
            mButtonWrapperLayout.SetPadding(padding, 0, padding, 0);

            // The wrapper is attached only when the row view can hold children.
            if (parent is ViewGroup parentGroup)
            {
                parentGroup.AddView(mButtonWrapperLayout);
            }
        }

        void ClearWrapperAndCreateNewButtons()
        {
            buttonsJustCreated = true;

            mButtonWrapperLayout.RemoveAllViews();
            mButtons.Clear();
            // The 10dp spacer height is kept in a field so StartButtonAnimatingOut can add it to
            // the distance the buttons travel down.
            _bottomSpaceInPixels = (int)TypedValue.ApplyDimension(ComplexUnitType.Dip, 10, mContext.Resources.DisplayMetrics);
            ViewGroup.LayoutParams emptyViewParams = new ViewGroup.LayoutParams(
                ViewGroup.LayoutParams.MatchParent,
                _bottomSpaceInPixels);

            foreach (var buttonModel in mButtonModels)
            {
                // Every button gets the same resource id. PassThroughButtonClick finds its model
                // by text instead, so when ActionText values repeat, the first matching model
                // wins.
                var button = new PrimarySmallDefaultButton(mContext)
                {
                    Id = Resource.Id.OptionButton,
                    Text = buttonModel.ActionText ?? string.Empty
                };

                LinearLayout layout = new LinearLayout(mContext)
                {
                    Orientation = Orientation.Vertical
                };
                layout.AddView(button);
                layout.AddView(new AView(mContext) { LayoutParameters = emptyViewParams });
                // While the exit animation runs, buttonClicked makes repeated taps return
                // immediately. PassThroughButtonClick clears it again.
                button.ClickCommand = MvxUtils.CreateAsyncCommand(() =>
                {
                    if (buttonClicked)
                        return;

                    buttonClicked = true;
                    StartButtonAnimatingOut(button);
                });
                mButtons.Add(layout);
                mButtonWrapperLayout.AddView(layout);
            }
            // A final spacer adds the same 10dp gap after the last button.
            mButtonWrapperLayout.AddView(new AView(mContext) { LayoutParameters = emptyViewParams });
        }

        void StartButtonAnimatingIn()
        {
            // Each button adds 500 / 3.5 ≈ 142.86 ms, so three buttons use about 428.6 ms each.
            // The cast truncates this to 428, and the delays stagger the starts by 0, 50 and 100
            // ms.
            var totalDuration = baseButtonAnimationDuration / 3.5 * mButtons.Count;
            for (int i = 0; i < mButtons.Count; i++)
            {
                mButtons[i].DoTranslationAnimation(Translation.Vertical, 0, duration: (long)totalDuration, delay: buttonAnimationDelay * i);
            }
        }
        void StartButtonAnimatingOut(object sender)
        {
            var totalHeight = mButtons.Sum(x => x.MeasuredHeight) + _bottomSpaceInPixels;
            var totalDuration = baseButtonAnimationDuration / 3.5 * mButtons.Count;
            for (int i = 0; i < mButtons.Count; i++)
            {
                var y = totalHeight + (mButtons[i].MeasuredHeight * i);

                AnimationAction aa = null;

                if (i == 0)
                {
                    aa = () =>
                    {
                        PassThroughButtonClick(sender);
                    };
                }

                // The delays run in reverse, so the bottom button leaves first. With three
                // buttons, indexes 0, 1 and 2 wait 100, 50 and 0 ms. The top button starts last
                // and carries the callback that passes the click through.
                mButtons[i].DoTranslationAnimation(Translation.Vertical, y, false, aa, (long)totalDuration, delay: buttonAnimationDelay * (mButtons.Count - i - 1));
            }
        }

        bool buttonClicked;

        void OptionButton_Click(object sender, EventArgs e)
        {
            if (buttonClicked)
            {
                return;
            }
            buttonClicked = true;
            StartButtonAnimatingOut(sender);
        }

        List<SupportUserReplyButton> mButtonModels;
        /// <summary>
        /// Assigning a list replaces every button view and re-arms the entrance animation for the
        /// next layout pass.
        /// </summary>
        public List<SupportUserReplyButton> Buttons
        {
            get => mButtonModels;
            set
            {
                mButtonModels = value;
                ClearWrapperAndCreateNewButtons();
            }
        }

        void PassThroughButtonClick(object sender)
        {
            // The flag is cleared before the lookup, so taps work again even when no model matches
            // the button text.
            buttonClicked = false;
            if (mButtonModels != null && mButtonModels.Count > 0)
            {
                if (sender is PrimarySmallDefaultButton button)
                {
                    var actionText = button.Text;
                    var buttonModel = mButtonModels.FirstOrDefault(x => x.ActionText == actionText);

                    if (buttonModel != null)
                    {
                        buttonModel.ClickCommand?.ExecuteAsync(buttonModel);
                    }
                }
            }
        }

    }
}
