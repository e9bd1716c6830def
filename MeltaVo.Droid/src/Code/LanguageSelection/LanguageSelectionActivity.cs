/*
 * Shows a modal language list inside a card in a scroll view, and adjusts the card's top and
 * bottom margins by equal halves of the gap between content height and viewport height, never
 * below 20dp. On a fresh creation, OnCreate hooks the scroll view's global-layout event, either at
 * once or when the view is attached to a window. The first layout pass is ignored. The second sets
 * the margins directly, scrolls to the top, unhooks itself and hooks the title field's layout
 * event. From then on each title-field layout pass animates the margins over 150 ms, and a busy
 * flag makes passes during an animation do nothing.
 */
using System;
using Android.Animation;
using System.Timers;
using Android.App;
using Android.Content.PM;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using AndroidX.Core.Widget;
using AndroidX.Fragment.App;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using Plugin.CurrentActivity;
using MileFen.Core.Enums;
using MileFen.Droid.Source.Atoms.TextFields;
using MileFen.Droid.Source.Molecules.Cards;
using MileFen.Droid.Source.Molecules.Containers;
using MileFen.Droid.Source.Molecules.RadioGroups;
using MeltaVo.Core.Code.LanguageSelection;
using MeltaVo.Droid.Code.Common;
using MileFen.Core.Resources.Styles.Cards;

namespace MeltaVo.Droid.Code.LanguageSelection
{
    [MvxActivityPresentation]
    [Activity(Theme = "@style/Theme.Transparant.Modal")]
    public class LanguageSelectionActivity : BaseActivity<LanguageSelectionViewModel>
    {
        private NestedScrollView _scrollView;
        private Card _card;
        private TitleMTextField _titleTextField;
        /// <summary>
        /// Counts scroll-view layout passes, and is only used to tell the first pass from later
        /// ones.
        /// </summary>
        private int _globalLayoutCalled = 0;
        /// <summary>
        /// True while a margin animation runs. It is cleared when the bottom animator ends, or at
        /// once when there is no height difference.
        /// </summary>
        private bool _titleTextFieldGlobalLayoutBusy;
        /// <summary>
        /// 20dp converted to pixels, the lower bound for both card margins.
        /// </summary>
        private int _minimumMargin;

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            _minimumMargin = (int)TypedValue.ApplyDimension(ComplexUnitType.Dip, 20, Resources.DisplayMetrics);
            OverridePendingTransition(Resource.Animation.scale_in, Resource.Animation.fade_out);
            SetContentView(Resource.Layout.activity_language_selection);

            var radioGroup = FindViewById<RadioGroup>(Resource.Id.languageSelectionRadioGroup);
            radioGroup.SelectorTextPosition = SelectorTextPosition.Right;

            var container = FindViewById<Container>(Resource.Id.container);
            var bgShape = new GradientDrawable();
            bgShape.SetColor(ViewModel.ImageBackgroundColor.ToArgb());
            var radius = (int)TypedValue.ApplyDimension(ComplexUnitType.Dip, CardStyles.DefaultCardStyle.CornerRadius, Resources.DisplayMetrics);
            // The array holds four x/y radius pairs from top-left clockwise, so only the top
            // corners are rounded and the bottom ones are square.
            bgShape.SetCornerRadii(new float[] { radius, radius, radius, radius, 0, 0, 0, 0 });
            container.Background = bgShape;
            _scrollView = FindViewById<NestedScrollView>(Resource.Id.scrollView);
            _card = FindViewById<Card>(Resource.Id.card);
            _titleTextField = FindViewById<TitleMTextField>(Resource.Id.titleTextField);

            Window.SetLayout(ViewGroup.LayoutParams.MatchParent,ViewGroup.LayoutParams.MatchParent);

            ActionMessageBroadcastListenerRegistered = true;

            // Only a fresh creation fits the margins; a recreation from saved state skips it.
            if (bundle == null)
            {
                // A detached view is hooked through its attach event, whose handler subscribes to
                // the layout event.
                if (_scrollView.IsAttachedToWindow)
                {
                    _scrollView.ViewTreeObserver.GlobalLayout += OnScrollViewGlobalLayoutChanged;
                }
                else
                {
                    _scrollView.ViewAttachedToWindow += OnScrollViewAttachedToWindow;
                }
            }
        }

        protected override void OnResume()
        {
            ActionMessageBroadcastListenerRegistered = true;
            base.OnResume();
        }

        public override void Finish()
        {
            base.Finish();
            // Set after base.Finish so closing uses fade_out/scale_out, in contrast to the
            // scale_in/fade_out used on opening.
            OverridePendingTransition(Resource.Animation.fade_out, Resource.Animation.scale_out);
        }

        private void OnScrollViewGlobalLayoutChanged(object sender, EventArgs e)
        {
            // The first pass only bumps the counter to 1; every later pass takes the else branch.
            if (_globalLayoutCalled == 0)
            {
                _globalLayoutCalled++;
            }
            else
            {
                var height = _scrollView.Height;
                var contentHeight = _scrollView.GetChildAt(0).Height;
                // The value is positive when the content is taller than the viewport and negative
                // when it is shorter, so margins shrink or grow.
                var diff = contentHeight - height;

                if (diff != 0 && _card.LayoutParameters is ViewGroup.MarginLayoutParams layoutParameters)
                {
                    // With diff 35, Ceiling(17.5) is 18, so each margin drops by 18; a 70px margin
                    // with a 60px minimum becomes 60, not 52. With diff -35, Ceiling(-17.5) is
                    // -17, so each margin grows by 17.
                    var diffByTwo = (int)Math.Ceiling(diff / 2d);
                    layoutParameters.TopMargin = Math.Max(_minimumMargin, layoutParameters.TopMargin - diffByTwo);
                    layoutParameters.BottomMargin = Math.Max(_minimumMargin, layoutParameters.BottomMargin - diffByTwo);
                    _card.LayoutParameters = layoutParameters;
                }

                _scrollView.ScrollTo(0, 0);

                // Unsubscribing needs a live observer, and the title-field hook is set up only in
                // that case.
                if (sender is ViewTreeObserver viewTreeObserver && viewTreeObserver.IsAlive)
                {
                    viewTreeObserver.GlobalLayout -= OnScrollViewGlobalLayoutChanged;
                    if (_titleTextField.IsAttachedToWindow)
                    {
                        _titleTextField.ViewTreeObserver.GlobalLayout += OnTitleTextFieldGlobalLayoutChanged;
                    }
                    else
                    {
                        _titleTextField.ViewAttachedToWindow += OnTitleTextViewAttachedToWindow;
                    }
                }
            }
        }

        private void OnTitleTextFieldGlobalLayoutChanged(object sender, EventArgs e)
        {
            if (!_titleTextFieldGlobalLayoutBusy)
            {
                // The flag is set before measuring, so layout passes caused by the animation's
                // RequestLayout return early.
                _titleTextFieldGlobalLayoutBusy = true;
                var height = _scrollView.Height;
                var contentHeight = _scrollView.GetChildAt(0).Height;
                var diff = contentHeight - height;
                if (diff != 0)
                {
                    var layoutParams = _card.LayoutParameters;
                    if (layoutParams is ViewGroup.MarginLayoutParams layoutParameters)
                    {
                        var diffByTwo = (int)Math.Ceiling(diff / 2d);
                        var topMargin = Math.Max(_minimumMargin, layoutParameters.TopMargin - diffByTwo);
                        var bottomMargin = Math.Max(_minimumMargin, layoutParameters.BottomMargin - diffByTwo);

                        // Both animators run side by side from the current margins to the targets,
                        // each over 150 ms.
                        var topMarginAnimator = ValueAnimator.OfInt(layoutParameters.TopMargin, topMargin);
                        topMarginAnimator.Update += (_, __) =>
                        {
                            // This update does not request layout; the bottom animator's update
                            // does, which also applies this top margin.
                            layoutParameters.TopMargin = (int)topMarginAnimator.AnimatedValue;
                        };

                        var bottomMarginAnimator = ValueAnimator.OfInt(layoutParameters.BottomMargin, bottomMargin);
                        bottomMarginAnimator.Update += (_, __) =>
                        {
                            layoutParameters.BottomMargin = (int)bottomMarginAnimator.AnimatedValue;
                            _card.RequestLayout();
                        };

                        // Only the bottom animator's end clears the flag, since both share one
                        // duration.
                        bottomMarginAnimator.AnimationEnd += (_, __) =>
                        {
                            _titleTextFieldGlobalLayoutBusy = false;
                        };

                        topMarginAnimator.SetDuration(150);
                        topMarginAnimator.Start();
                        bottomMarginAnimator.SetDuration(150);
                        bottomMarginAnimator.Start();
                    }
                }
                else
                {
                    // When the heights already match, the flag is released at once with no
                    // animation.
                    _titleTextFieldGlobalLayoutBusy = false;
                }
            }
        }

        private void OnScrollViewAttachedToWindow(object sender, View.ViewAttachedToWindowEventArgs e)
        {
            // Unsubscribing first makes attachment hook the layout event only once.
            e.AttachedView.ViewAttachedToWindow -= OnScrollViewAttachedToWindow;
            e.AttachedView.ViewTreeObserver.GlobalLayout += OnScrollViewGlobalLayoutChanged;
        }

        private void OnTitleTextViewAttachedToWindow(object sender, View.ViewAttachedToWindowEventArgs e)
        {
            // Same one-shot pattern as the scroll view: drop the attach hook, then subscribe to
            // the attached view's layout event.
            e.AttachedView.ViewAttachedToWindow -= OnTitleTextViewAttachedToWindow;
            e.AttachedView.ViewTreeObserver.GlobalLayout += OnTitleTextFieldGlobalLayoutChanged;
        }
    }
}
