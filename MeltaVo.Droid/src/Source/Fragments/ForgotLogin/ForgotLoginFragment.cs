/*
 * Shows the forgotten-login choice screen bound to ForgotLoginSubViewModel, with one button for a
 * lost password and one for a lost username. OnCreateView looks up the views, hides the keyboard
 * on any touch of the wrapper, and wires both buttons to the view model's commands. It also arms a
 * one-shot global-layout check that removes the title's top padding when the scroll view's content
 * is taller than the scroll view. OnDestroyView detaches the layout and click handlers again.
 */
using System;
using Android.OS;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.Widget;
using MeltaVo.Core;
using MeltaVo.Core.SubViewModels.ForgotLogin;
using MeltaVo.Droid.Source.Base.MvxFragments;
using MeltaVo.Droid.Source.Controls;
using MeltaVo.Droid.Source.Utilities;

namespace MeltaVo.Droid.Source.Fragments.ForgotLogin
{
    public class ForgotLoginFragment : MvxBaseFragment<ForgotLoginSubViewModel>
    {
        LinearLayout _wrapper;
        PrimaryButton _requestPasswordButton;
        PrimaryButton _requestUsernameButton;
        ScrollView _scrollView;

        AppCompatTextView _titleText;

        /// <summary>
        /// True until the first global-layout pass has run the overflow check; clearing it stops
        /// the check from repeating on later layouts.
        /// </summary>
        bool _layoutChanged;

        public override int LayoutResource => Resource.Layout.ForgotLoginFragment;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);

            _requestPasswordButton = RootView.FindViewById<PrimaryButton>(Resource.Id.requestPasswordButton);
            _requestUsernameButton = RootView.FindViewById<PrimaryButton>(Resource.Id.requestUsernameButton);

            _wrapper = RootView.FindViewById<LinearLayout>(Resource.Id.wrapper);
            _wrapper.Touch += delegate (object sender, View.TouchEventArgs e)
            {
                KeyboardUtilities.HideKeyboard(_wrapper, this.Context);
            };

            _scrollView = RootView.FindViewById<ScrollView>(Resource.Id.scrollView);

            _titleText = RootView.FindViewById<AppCompatTextView>(Resource.Id.titleText);

            _requestPasswordButton.Click += OnRequestPasswordButtonClicked;
            _requestUsernameButton.Click += OnRequestUsernameButtonClicked;

            _layoutChanged = true;
            _wrapper.ViewTreeObserver.GlobalLayout += OnGlobalLayoutChanged;

            return RootView;
        }

        private void OnGlobalLayoutChanged(object sender, EventArgs e)
        {
            if (_layoutChanged)
            {
                _layoutChanged = false;

                // Heights are read during the first layout, so they are measured values; the
                // scroll view's first child holds the page content, so for example 1900 px of
                // content in a 1600 px scroll view counts as overflow.
                int scrollViewHeight = _scrollView.Height;
                int contentHeight = _scrollView.GetChildAt(0).Height;

                if (contentHeight > scrollViewHeight)
                {
                    // Only the top padding is zeroed, while left, right and bottom keep their
                    // current values.
                    _titleText.SetPadding(_titleText.PaddingLeft, 0, _titleText.PaddingRight, _titleText.PaddingBottom);
                }
            }
        }

        private void OnRequestPasswordButtonClicked(object sender, EventArgs e)
        {
            // Each button only forwards to the matching view-model command; the fragment adds no
            // other logic to the click.
            ViewModel.ForgotPasswordCommand.Execute();
        }

        private void OnRequestUsernameButtonClicked(object sender, EventArgs e)
        {
            ViewModel.ForgotUsernameCommand.Execute();
        }

        public override void OnDestroyView()
        {
            // The null check lets teardown proceed without touching the wrapper's observer if
            // _wrapper was never assigned.
            if (_wrapper != null)
            {
                _wrapper.ViewTreeObserver.GlobalLayout -= OnGlobalLayoutChanged;
            }
            _requestPasswordButton.Click -= OnRequestPasswordButtonClicked;
            _requestUsernameButton.Click -= OnRequestUsernameButtonClicked;

            // This calls base.OnDestroyView.
            base.OnDestroyView();
        }
    }
}
