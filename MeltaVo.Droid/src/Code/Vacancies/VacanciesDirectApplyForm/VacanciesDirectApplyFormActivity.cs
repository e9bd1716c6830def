/*
 * Android screen for a direct vacancy application, with email, phone number and multi-line
 * motivation fields and a bottom sheet holding the apply button. OnCreate finds the views, sets up
 * header scrolling and keyboard return keys, and then binds view properties and commands to the
 * view model through MvvmCross. Event handlers are attached in OnResume and detached in OnPause,
 * so they only run while the screen is in the foreground. A global layout listener compares the
 * visible window height with the first measured height, and hides the bottom sheet while the soft
 * keyboard takes up the screen. Phone number validation in the view model runs when that field
 * loses focus.
 */
using System;
using System.Linq.Expressions;
using System.Threading.Tasks;
using Android.App;
using Android.Content.PM;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using MvvmCross.Binding.BindingContext;
using MileFen.Core.Definitions.Atoms.FeedbackTextFields;
using MileFen.Core.Definitions.Atoms.TextFields;
using MileFen.Core.Definitions.Molecules.Buttons;
using MileFen.Core.Definitions.Molecules.HeaderContents;
using MileFen.Core.Definitions.Molecules.Loaders;
using MileFen.Core.Definitions.Molecules.NavigationBars;
using MileFen.Core.Enums;
using MileFen.Droid.Source.Molecules.BottomSheets;
using MileFen.Droid.Source.Molecules.Containers;
using MileFen.Droid.Source.Molecules.Headers;
using MileFen.Droid.Source.Molecules.InputFields;
using MileFen.Droid.Source.Molecules.ListItems;
using MileFen.Droid.Source.Molecules.Loaders;
using MileFen.Droid.Source.Molecules.MultiLineInputFields;
using MeltaVo.Core.Code.Vacancies.VacanciesDirectApplyForm;
using MeltaVo.Droid.Code.Common;
using MeltaVo.Droid.Source.Utilities;

namespace MeltaVo.Droid.Code.Vacancies.VacanciesDirectApplyForm;

/// <summary>
/// AdjustResize shrinks the window when the keyboard opens, and the visible-frame height check in
/// HideBottomSheetBasedOnKeyboardAppearanceAsync depends on that shrinking. StateHidden keeps the
/// keyboard closed when the screen opens.
/// </summary>
[Activity(Label = "VacanciesDirectApplyFormActivity", ScreenOrientation = ScreenOrientation.Portrait, WindowSoftInputMode = SoftInput.AdjustResize | SoftInput.StateHidden)]
public class VacanciesDirectApplyFormActivity : BaseActivity<VacanciesDirectApplyFormViewModel>
{
    private HeaderText _topHeader;
    private ScrollView _scrollView;
    private Container _contentWrapper;
    private InputField _emailInputField;
    private InputFieldWithFeedback _phoneNumberControlWithFeedbackText;
    private NavigationalListItem _navigationalListItemPreviousMotivations;
    private MultiLineInputField _motivationField;
    private SingleTextButtonBottomSheet _bottomSheet;
    private View _decorView;
    /// <summary>
    /// A single buffer that GetWindowVisibleDisplayFrame fills on every layout pass, so no new Rect
    /// is allocated per callback.
    /// </summary>
    private Rect _windowVisibleDisplayFrame = new Rect();

    /// <summary>
    /// Visible height from the first layout pass, used as the baseline for keyboard detection; zero
    /// means no measurement has been taken yet.
    /// </summary>
    private int _initialMeasuredHeight;

    /// <summary>
    /// Expression-bodied property, so each read builds a new BlockingLoader; it is read only once,
    /// in SetDataBinding, and the binding keeps that instance.
    /// </summary>
    private IBlockingLoader _blockingLoader => new BlockingLoader(this);

    protected override void OnCreate(Android.OS.Bundle bundle)
    {
        base.OnCreate(bundle);

        // The layout must be inflated before the FindViewById calls below, or those calls find
        // nothing.
        SetContentView(Resource.Layout.vacancies_direct_apply_form_activity);

        // The root content frame; its ViewTreeObserver reports layout passes, including the resize
        // caused by the keyboard.
        _decorView = FindViewById<View>(Android.Resource.Id.Content);
        _topHeader = FindViewById<HeaderText>(Resource.Id.header);
        _scrollView = FindViewById<ScrollView>(Resource.Id.scroll_view);
        _contentWrapper = FindViewById<Container>(Resource.Id.content_wrapper);
        _emailInputField = FindViewById<InputField>(Resource.Id.email_input_field);
        _phoneNumberControlWithFeedbackText = FindViewById<InputFieldWithFeedback>(Resource.Id.phone_number_input_field);
        _navigationalListItemPreviousMotivations = FindViewById<NavigationalListItem>(Resource.Id.navigational_list_item_previous_motivations);
        _motivationField = FindViewById<MultiLineInputField>(Resource.Id.motivation_input_field);
        _bottomSheet = FindViewById<SingleTextButtonBottomSheet>(Resource.Id.bottom_sheet);

        SetImages();
        SetBehaviour();
        // Binding runs last so every bound control has already been found and configured.
        SetDataBinding();
    }

    protected override void OnResume()
    {
        base.OnResume();

        // No input field keeps focus when the screen comes back to the foreground.
        ClearFocus();

        if (_decorView?.ViewTreeObserver != null)
        {
            // This subscription pairs with the unsubscribe in OnPause; if OnPause did not remove
            // it, handlers would stack up on each resume and run the keyboard check several times
            // per layout pass.
            _decorView.ViewTreeObserver.GlobalLayout += OnGlobalLayoutChanged;
        }

        // Tapping the header content or the form background both route to one handler, which hides
        // the keyboard and clears focus.
        _topHeader.HeaderContent.Click += OnContentWrapperClicked;
        _contentWrapper.Click += OnContentWrapperClicked;
        _phoneNumberControlWithFeedbackText.FocusChanged += OnPhoneNumberFieldFocusChanged;
        _motivationField.FocusChanged += OnMotivationFocusChanged;
        _emailInputField.KeyboardReturnButtonClicked += OnEmailFieldKeyboardReturnButtonClicked;
        _phoneNumberControlWithFeedbackText.KeyboardReturnButtonClicked += OnPhoneNumberFieldKeyboardReturnButtonClicked;
    }

    protected override void OnPause()
    {
        base.OnPause();

        // The keyboard is hidden before the handlers are detached, so it does not stay open over
        // the next screen.
        KeyboardUtilities.HideKeyboard(_contentWrapper, BaseContext);

        if (_decorView?.ViewTreeObserver != null)
        {
            _decorView.ViewTreeObserver.GlobalLayout -= OnGlobalLayoutChanged;
        }

        _topHeader.HeaderContent.Click -= OnContentWrapperClicked;
        _contentWrapper.Click -= OnContentWrapperClicked;
        _phoneNumberControlWithFeedbackText.FocusChanged -= OnPhoneNumberFieldFocusChanged;
        _motivationField.FocusChanged -= OnMotivationFocusChanged;
        _emailInputField.KeyboardReturnButtonClicked -= OnEmailFieldKeyboardReturnButtonClicked;
        _phoneNumberControlWithFeedbackText.KeyboardReturnButtonClicked -= OnPhoneNumberFieldKeyboardReturnButtonClicked;
    }

    protected override void OnDestroy()
    {
        // Undoes AddScrollEffectToHeaderContent from SetBehaviour; the null-conditional guards
        // against the header never having been found.
        _topHeader?.RemoveScrollEffectToHeaderContent();

        base.OnDestroy();
    }

    private void SetImages()
    {
        _navigationalListItemPreviousMotivations.RightImageResource = string.Empty;
    }

    private void SetDataBinding()
    {
        MvxFluentBindingDescriptionSet<VacanciesDirectApplyFormActivity, VacanciesDirectApplyFormViewModel> bindingDescription = this.CreateBindingSet<VacanciesDirectApplyFormActivity, VacanciesDirectApplyFormViewModel>();

        // The blocking loader stays active while SendApplicationTask has not completed, which
        // keeps the form blocked during submission.
        _ = bindingDescription.Bind(_blockingLoader)
                              .For(p => p.Active)
                              .To(vm => vm.SendApplicationTask.IsNotCompleted);

        _ = bindingDescription.Bind(_topHeader.NavigationLeftImageButton)
                              .For(v => v.ClickCommand)
                              .To(vm => vm.BackCommand);
        _ = bindingDescription.Bind(_topHeader)
                              .For(v => v.LeftImageButtonResource)
                              .To(vm => vm.ImageResourceBack);

        _ = bindingDescription.Bind(_topHeader.HeaderContent.TextField)
                              .For(x => x.Text)
                              .To(vm => vm.HeaderContentText);

        _ = bindingDescription.Bind(_topHeader)
                              .For(p => p.HasMask)
                              .To(vm => vm.HeaderHasCurve);

        _ = bindingDescription.Bind(_topHeader)
                      .For(p => p.CurveHeight)
                      .To(vm => vm.CurveHeight);

        _ = bindingDescription.Bind(_topHeader)
                              .For(v => v.BackgroundColor)
                              .To(vm => vm.HeaderBackgroundColor);

        _ = bindingDescription.Bind(_topHeader.NavigationBar)
                              .For(v => v.TextAndButtonTintColor)
                              .To(vm => vm.HeaderTextAndButtonTintColor);

        // One view model colour tints both the navigation bar and the header content text, so the
        // two always match.
        _ = bindingDescription.Bind(_topHeader.HeaderContent)
                              .For(v => v.TextTintColor)
                              .To(vm => vm.HeaderTextAndButtonTintColor);

        _ = bindingDescription.Bind(_phoneNumberControlWithFeedbackText)
                              .For(v => v.Text)
                              .To(vm => vm.PhoneNumberText);

        _ = bindingDescription.Bind(_phoneNumberControlWithFeedbackText)
                              .For(v => v.HintText)
                              .To(vm => vm.PhoneNumberHintText);

        _ = bindingDescription.Bind(_phoneNumberControlWithFeedbackText.FeedbackTextField)
                              .For(v => v.TextError)
                              .To(vm => vm.PhoneNumberErrorText);

        // ContentState and the feedback error text together show the phone number field's state as
        // the view model exposes it.
        _ = bindingDescription.Bind(_phoneNumberControlWithFeedbackText)
                              .For(v => v.ContentState)
                              .To(vm => vm.ContentStateInputFieldPhoneNumber);

        _ = bindingDescription.Bind(_bottomSheet.FirstTextButton)
                              .For(x => x.Text)
                              .To(vm => vm.ApplyButtonText);

        _ = bindingDescription.Bind(_bottomSheet.FirstTextButton)
                              .For(v => v.IsDisabled)
                              .To(vm => vm.IsApplyButtonDisabled);

        // The apply button's text, disabled state and command all come from the view model; none
        // of the bindings take effect until Apply is called below.
        _ = bindingDescription.Bind(_bottomSheet.FirstTextButton)
                              .For(v => v.ClickCommand)
                              .To(vm => vm.SendApplicationCommand);

        bindingDescription.Apply();
    }

    private void SetBehaviour()
    {
        // Links the header to the scroll view; OnDestroy removes this link.
        _topHeader.AddScrollEffectToHeaderContent(_scrollView);

        // Next return keys feed the handlers below, which move focus from email to phone number to
        // motivation.
        _emailInputField.KeyboardReturnButtonType = KeyboardReturnButtonType.Next;
        _phoneNumberControlWithFeedbackText.KeyboardReturnButtonType = KeyboardReturnButtonType.Next;
        _phoneNumberControlWithFeedbackText.InputType = InputFieldInputType.PhoneNumber;
    }

    private void OnPhoneNumberFieldFocusChanged(object sender, bool focused)
    {
        // Validation runs only when the field loses focus, and only for events raised by the phone
        // number field itself.
        if (!focused && sender == _phoneNumberControlWithFeedbackText)
        {
            ViewModel.ValidatePhoneNumber();
        }
    }

    private void OnMotivationFocusChanged(object sender, bool focused)
    {
        if (focused)
        {
            // Scrolls to the previous-motivations item's Y offset within its parent, which brings
            // the motivation field area into view as the keyboard opens.
            _scrollView.ScrollTo(0, (int)_navigationalListItemPreviousMotivations.GetY());
        }
    }

    private void OnEmailFieldKeyboardReturnButtonClicked(object sender, EventArgs e)
    {
        _phoneNumberControlWithFeedbackText.RequestFocus();
    }
    private void OnPhoneNumberFieldKeyboardReturnButtonClicked(object sender, EventArgs e)
    {
        _motivationField.RequestFocus();
    }

    private void OnContentWrapperClicked(object sender, EventArgs e)
    {
        // The cast depends on both subscribers, the header content and the content wrapper, being
        // Views.
        KeyboardUtilities.HideKeyboard((View)sender, BaseContext);

        ClearFocus();
    }

    /// <summary>
    /// async void is needed to fit the event signature; an exception thrown after the await is not
    /// returned to any caller.
    /// </summary>
    private async void OnGlobalLayoutChanged(object sender, EventArgs e)
    {
        await HideBottomSheetBasedOnKeyboardAppearanceAsync();
    }

    private async Task HideBottomSheetBasedOnKeyboardAppearanceAsync()
    {
        if (_bottomSheet == null || _decorView == null || _windowVisibleDisplayFrame == null)
        {
            return;
        }

        // Required drop in visible height, in pixels. Example: with a baseline of 1800, a keyboard
        // that leaves 1000 gives 1000 < 1700, so the sheet hides; a 50-pixel change to 1750 is not
        // below 1700, so the sheet stays.
        int minimumHeightDifference = 100;

        // Fills the shared rect with the part of the window that is not covered by system UI such
        // as the keyboard.
        _decorView.GetWindowVisibleDisplayFrame(_windowVisibleDisplayFrame);
        int visibleDecorViewHeight = _windowVisibleDisplayFrame.Height();

        // The first layout pass sets the baseline, and that value is never updated afterwards.
        if (_initialMeasuredHeight == 0)
        {
            _initialMeasuredHeight = visibleDecorViewHeight;
        }

        if (visibleDecorViewHeight < (_initialMeasuredHeight - minimumHeightDifference))
        {
            _bottomSheet.IsHidden = true;
        }
        else
        {
            // The delay and reshow only happen when the sheet is actually hidden, so ordinary
            // layout passes with the keyboard closed return straight away.
            if (_bottomSheet.IsHidden)
            {
                // Waits briefly before showing the sheet again after the keyboard closes.
                await Task.Delay(100);
                _bottomSheet.IsHidden = false;
            }
        }
    }

    /// <summary>
    /// Used on resume and on background taps so that none of the three fields keeps focus.
    /// </summary>
    private void ClearFocus()
    {
        _emailInputField.ClearFocus();
        _phoneNumberControlWithFeedbackText.ClearFocus();
        _motivationField.ClearFocus();
    }
}
