/*
 * Adds a backfade view and a popup view, both made by the element builder, to a decor FrameLayout,
 * then finishes their setup over later layout passes. InitializePopup creates and adds both views
 * and registers two global-layout callbacks: one on the decor reorders the views to the front, and
 * one on the popup applies the calculated maximum height. The height callback registers two more
 * popup callbacks, which set the popup's Y from the position calculator and make it visible and
 * clickable. The three public flags report how far this chain has got, since only PopupInitialized
 * is true when InitializePopup returns.
 */
using System;

using Android.Animation;
using Android.Content;
using Android.Graphics;
using Android.Views;
using Android.Widget;

using AndroidX.AppCompat.App;

using MeltaVo.Droid.Source.Layouts;
using MeltaVo.Droid.Source.Views.Timesheet.Popup.Calculation;
using MeltaVo.Droid.Source.Views.Timesheet.Popup.Listeners.Measurement;

namespace MeltaVo.Droid.Source.Views.Timesheet.Popup.Initialization {
    public class EditPopupInitializer : Java.Lang.Object {
        private Context context;
        private FrameLayout decor;
        private IMaxPopupHeightCalculator heightCalculator;
        private IPopupVerticalPositionCalculator positionCalculator;
        private IPopupElementBuilder builder;

        /// <summary>
        /// Both created views are kept so the later layout callbacks can reach them; they stay null
        /// until InitializePopup runs.
        /// </summary>
        private RestrictableLinearLayout createdPopupView;
        private View createdBackfadeView;

        /// <summary>
        /// Runtime-wrapping constructor that sets none of the fields.
        /// </summary>
        public EditPopupInitializer(nint javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer) {}

        /// <summary>
        /// Falls back to DefaultPopupElementBuilder for creating both views.
        /// </summary>
        public EditPopupInitializer(FrameLayout decorView, IMaxPopupHeightCalculator maxHeightCalculator, IPopupVerticalPositionCalculator positionCalculator)
            : this(decorView, maxHeightCalculator, positionCalculator, new DefaultPopupElementBuilder()) { }

        public EditPopupInitializer(FrameLayout decorView, IMaxPopupHeightCalculator maxHeightCalculator, 
            IPopupVerticalPositionCalculator positionCalculator, IPopupElementBuilder builder) {
            // The created views are built with the decor's own context.
            context = decorView.Context;
            decor = decorView;
            heightCalculator = maxHeightCalculator;
            this.positionCalculator = positionCalculator;
            this.builder = builder;

            ResetInitializationState();
        }

        // init steps reset

        private void ResetInitializationState() {
            PopupInitialized = false;
            PopupMaxHeightApplied = false;
            PopupInitiallyRepositioned = false;
        }

        // init steps

        /**
         *      Init steps:
         *      
         *      1. Create backfade view.
         *      2. Create popup view.
         *      3. Add views to the decor view. 
         *      
         *      4. Set views to be in front, as decorview's children.
         *      
         *      5. MaxPopupHeight must be applied immediately, before measurement pass (onMeasured), NOT AFTER INITIAL RENDERING PASS!
         *      6. Popup must be initially placed below decor's bottom. (do ot yet make popup visible, it should be reposititoned immedaitely after this.)
         *          Wait until max height calculated & set. -> calculate Y, set Y, make the popup visible (clikable etc.)
         */

        public EditPopupInititializationResult InitializePopup() {
            // The backfade is added before the popup, so the popup comes later in the decor's
            // child order and sits above it.
            InitBackFade();
            InitPopupWrapper();
            RegisterFrontPusingInitialLayoutListener();

            RegsisterMaxHeightApplyingLayoutListener();

            // Set at once, while the max-height and reposition flags become true only in later
            // layout callbacks.
            PopupInitialized = true;

            return new EditPopupInititializationResult(createdPopupView, createdBackfadeView);
        }

        private void InitBackFade() {
            createdBackfadeView = builder.CreateBackFadeView(context);

            decor.AddView(createdBackfadeView);
            createdBackfadeView.BringToFront();
        }

        private void InitPopupWrapper() {
            createdPopupView = builder.CreatePopupView(context);

            decor.AddView(createdPopupView);
            createdPopupView.BringToFront();
        }

        private void RegisterFrontPusingInitialLayoutListener() {
            decor.ViewTreeObserver.AddOnGlobalLayoutListener(new OnceExecutingLayoutListener(decor, EnsurePopupViewsInForeground));
        }

        private void EnsurePopupViewsInForeground(View parent) {
            // BringChildToFront moves a child to the end of the child list, so bringing the
            // backfade first and the popup second keeps the popup above the backfade.
            if (parent is FrameLayout frameLayout) {
                frameLayout.BringChildToFront(createdBackfadeView);
                frameLayout.BringChildToFront(createdPopupView);
            }
        }

        private void RegsisterMaxHeightApplyingLayoutListener() {
            createdPopupView.ViewTreeObserver.AddOnGlobalLayoutListener(new OnceExecutingLayoutListener(createdPopupView, DoApplyMaxPopupHeight));
        }

        // delayed init part

        private void DoApplyMaxPopupHeight(View popupView) {
            // These are registered from inside a layout callback, so they run on a subsequent
            // layout pass, after the max height below is in place.
            EnsurePopupWillReposition();
            EnsurePopupBecomesVisible();
            
            createdPopupView.MaxHeight = heightCalculator.CalculateMaximumHeight();
            PopupMaxHeightApplied = true;
        }

        /// <summary>
        /// Registered before the visibility callback, so within the same pass the popup gets its Y
        /// before it is shown.
        /// </summary>
        private void EnsurePopupWillReposition() {
            createdPopupView.ViewTreeObserver.AddOnGlobalLayoutListener(new OnceExecutingLayoutListener(createdPopupView, InitiallyPositionPopupBelowDecor));
        }

        private void EnsurePopupBecomesVisible() {
            createdPopupView.ViewTreeObserver.AddOnGlobalLayoutListener(new OnceExecutingLayoutListener(createdPopupView, MakePopupVisible));
        }

        private void InitiallyPositionPopupBelowDecor(View popup) {
            // The calculator gets the decor and the already laid-out popup, so the popup's
            // measured size is known when the hidden position is worked out.
            int y = positionCalculator.CalculateVerticalPositionWhenHidden(decor, popup);
            popup.SetY((float)y);

            PopupInitiallyRepositioned = true;
        }

        private void MakePopupVisible(View popup) {
            popup.Visibility = ViewStates.Visible;
            popup.Clickable = true;
        }

        /// <summary>
        /// Set from the height callback, so callers can poll these flags to see how far the delayed
        /// steps have got.
        /// </summary>
        public bool PopupMaxHeightApplied { get; private set; }
        public bool PopupInitiallyRepositioned { get; private set; }
        public bool PopupInitialized { get; private set; }
    }

    /// <summary>
    /// Bundles the two views created by InitializePopup for the caller; both are already children
    /// of the decor at that point.
    /// </summary>
    public class EditPopupInititializationResult : Java.Lang.Object {
        public EditPopupInititializationResult(nint javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer) {}

        public EditPopupInititializationResult(RestrictableLinearLayout popupView, View backfadeView) {
            PopupView = popupView;
            BackFadeView = backfadeView;
        }

        public RestrictableLinearLayout PopupView { get; private set; }
        public View BackFadeView { get; private set; }
    }
}
