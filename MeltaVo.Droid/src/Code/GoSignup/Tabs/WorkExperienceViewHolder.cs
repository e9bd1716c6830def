/*
 * A list row that lets the user pick a work experience from a dropdown and write a motivation for
 * one GoJobOption. A delayed binding pushes the option, its motivation text, the hint and the
 * too-short flag into the row. Edits and dropdown picks write back into the same GoJobOption and
 * then fire an input-changed command supplied by the list's owner. Experiences and GoJobOption can
 * arrive in either order, and both setters call SetSelectedDropdownItem. Focus changes go to a
 * focus command: the error is cleared on focus, and the last row scrolls to the bottom after
 * losing focus with a too-short motivation. Touching the content clears focus and hides the
 * keyboard.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Renderscripts;
using Android.Runtime;
using Android.Views;
using AndroidX.AppCompat.Widget;
using AndroidX.CoordinatorLayout.Widget;
using AndroidX.Core.Content;
using AndroidX.Core.Content.Resources;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Commands;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MileFen.Core.Enums;
using MileFen.Droid.Source.Atoms.FeedbackTextFields;
using MileFen.Droid.Source.Atoms.TextFields;
using MileFen.Droid.Source.Molecules.Containers;
using MileFen.Droid.Source.Molecules.DropDowns;
using MileFen.Droid.Source.Molecules.ListViews;
using MileFen.Droid.Source.Molecules.MultiLineInputFields;
using MeltaVo.Core.Code.Go.Common;
using MeltaVo.Droid.Source.Extensions;
using MeltaVo.Droid.Source.Utilities;
using static AndroidX.CustomView.Widget.ExploreByTouchHelper;
using Microsoft.Maui.ApplicationModel;
using View = Android.Views.View;

namespace MeltaVo.Droid.Code.GoSignup.Tabs
{
    public class WorkExperienceViewHolder : ListViewViewHolder
    {
        private readonly DropDown _dropDown;
        private readonly TitleXSTextField _textFieldTitle;
        private readonly MultiLineInputField _multiLineInputField;
        private readonly Container _containerContent;
        private readonly FeedbackTextField _feedbackTextField;
        /// <summary>
        /// The three commands come from the owner through the constructor and may be null. Every
        /// call uses a null-conditional.
        /// </summary>
        private readonly IMvxAsyncCommand _inputChangedCommand;
        private readonly IMvxAsyncCommand<Tuple<bool, GoJobOption>> _focusChangedCommand;
        private readonly IMvxAsyncCommand _scrollToBottom;
        private List<GoExperience> _experiences;
        private GoJobOption _goJobOption;
        /// <summary>
        /// Set by the owner and only read when the motivation field loses focus.
        /// </summary>
        private bool _isLastItem;
        private bool _motivationTooShort;

        public List<GoExperience> Experiences
        {
            get => _experiences;
            set
            {
                _experiences = value;

                // A null list leaves the dropdown's current items and selection unchanged.
                if (_experiences is not null)
                {
                    _dropDown.Items = Experiences;
                    SetSelectedDropdownItem();
                }
            }
        }

        public GoJobOption GoJobOption
        {
            get => _goJobOption;
            set
            {
                _goJobOption = value;
                SetSelectedDropdownItem();
            }
        }

        public bool IsLastItem
        {
            get => _isLastItem;
            set => _isLastItem = value;
        }

        public bool MotivationTooShort
        {
            get => _motivationTooShort;
            set
            {
                _motivationTooShort = value;
                // True maps to Error and false to Default. The state is only written when it
                // differs, so rebinding the same value does not reset the field.
                FeedbackTextFieldState state = MotivationTooShort ? FeedbackTextFieldState.Error : FeedbackTextFieldState.Default;
                if (state != _feedbackTextField.State)
                {
                    _feedbackTextField.State = state;
                }
            }
        }

        public WorkExperienceViewHolder(View view, IMvxAndroidBindingContext bindingContext, IMvxAsyncCommand inputChangedCommand, IMvxAsyncCommand<Tuple<bool, GoJobOption>> focusChangedCommand, IMvxAsyncCommand scrollToBottom)
            : base(view, bindingContext)
        {
            _inputChangedCommand = inputChangedCommand;
            _focusChangedCommand = focusChangedCommand;
            _scrollToBottom = scrollToBottom;

            _dropDown = view.FindViewById<DropDown>(Resource.Id.goWorkExperienceViewHolderDropDown);
            _textFieldTitle = view.FindViewById<TitleXSTextField>(Resource.Id.goWorkExperienceViewHolderTitleTextField);
            _multiLineInputField = view.FindViewById<MultiLineInputField>(Resource.Id.goWorkExperienceViewHolderMultiLineInputField);
            _containerContent = view.FindViewById<Container>(Resource.Id.goWorkExperienceViewHolderContainerContent);
            _feedbackTextField = view.FindViewById<FeedbackTextField>(Resource.Id.goWorkExperienceViewHolderFeedbackTextField);

            // The bindings are applied once the row has a data context. Styling and behaviour are
            // set up in the same step.
            this.DelayBind(() =>
            {
                var bindingSet = this.CreateBindingSet<WorkExperienceViewHolder, GoJobOption>();
                // Binding the row to the whole data context runs the GoJobOption setter for each
                // item shown, which refreshes the dropdown selection.
                bindingSet.Bind(this).For(v => v.GoJobOption).To(vm => vm);
                bindingSet.Bind(_multiLineInputField).For(v => v.Text).To(vm => vm.Motivation);
                bindingSet.Bind(_multiLineInputField).For(v => v.HintText).To(vm => vm.MotivationHintText);
                // The flag flows one way from the option into MotivationTooShort, which sets the
                // feedback field's state.
                bindingSet.Bind(this).For(v => v.MotivationTooShort).To(vm => vm.MotivationTooShort);
                bindingSet.Apply();

                SetStyling();
                SetBehaviour();
            });
        }

        /// <summary>
        /// Detaches the handlers SetBehaviour attached. The dropdown commands are left in place.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (_multiLineInputField is not null)
                {
                    _multiLineInputField.FocusChanged -= OnInputFieldFocusChanged;
                    _multiLineInputField.ValueChanged -= OnMotivationInputValueChanged;
                }
                if (_containerContent is not null)
                {
                    _containerContent.Touch -= OnContainerContentTouch;
                }
            }
            base.Dispose(disposing);
        }

        private void SetBehaviour()
        {
            _dropDown.SelectItemCommand = new MvxAsyncCommand<object>(ExecuteExperienceItemSelectedCommandAsync);
            _dropDown.ClearSelectedItemCommand = new MvxAsyncCommand(ExecuteExperienceItemClearedCommandAsync);

            // Removing before adding keeps exactly one subscription if SetBehaviour runs again on
            // this holder.
            _multiLineInputField.ValueChanged -= OnMotivationInputValueChanged;
            _multiLineInputField.ValueChanged += OnMotivationInputValueChanged;

            _multiLineInputField.FocusChanged -= OnInputFieldFocusChanged;
            _multiLineInputField.FocusChanged += OnInputFieldFocusChanged;

            _containerContent.Touch -= OnContainerContentTouch;
            _containerContent.Touch += OnContainerContentTouch;
        }

        private void SetStyling()
        {
            _textFieldTitle.TextTintColor = MileFen.Core.Resources.ColorSets.ColorSets.BrandColor;
        }
        /// <summary>
        /// Does nothing until the list exists, because either setter can run first. Without a
        /// selected code, or if no item matches the code, the selection becomes null.
        /// </summary>
        public void SetSelectedDropdownItem()
        {
            if (Experiences is not null && !string.IsNullOrEmpty(GoJobOption?.SelectedExperienceCode))
            {
                // The match uses string Equals, which is exact and case-sensitive, so each item
                // needs a non-null Code. Example: with codes A and B, a selected code B selects B,
                // and a selected code C gives null.
                _dropDown.SelectedItem = Experiences.FirstOrDefault(item => item.Code.Equals(GoJobOption.SelectedExperienceCode));
            }
            else if (Experiences is not null)
            {
                _dropDown.SelectedItem = null;
            }
        }

        /// <summary>
        /// A selection that is not a GoExperience leaves the stored code unchanged and does not
        /// fire the input-changed command.
        /// </summary>
        private Task ExecuteExperienceItemSelectedCommandAsync(object selectedExperience)
        {
            if (GoJobOption is null)
            {
                return Task.CompletedTask;
            }

            if (selectedExperience is GoExperience experience)
            {
                GoJobOption.SelectedExperienceCode = experience.Code;
                _inputChangedCommand?.Execute();
            }

            return Task.CompletedTask;
        }

        private Task ExecuteExperienceItemClearedCommandAsync()
        {
            if (GoJobOption is null)
            {
                return Task.CompletedTask;
            }

            // A null code is what SetSelectedDropdownItem treats as no selection, so a later
            // refresh keeps the dropdown empty.
            GoJobOption.SelectedExperienceCode = null;
            _inputChangedCommand?.Execute();

            return Task.CompletedTask;
        }

        /// <summary>
        /// Copies the field's current Text into the option rather than using the event argument,
        /// then notifies the owner.
        /// </summary>
        private void OnMotivationInputValueChanged(object sender, string e)
        {
            if (_multiLineInputField is null || GoJobOption is null)
            {
                return;
            }

            GoJobOption.Motivation = _multiLineInputField.Text;
            _inputChangedCommand?.Execute();
        }

        /// <summary>
        /// Clearing the error on focus happens before the focus command is told about the change.
        /// On blur, the row waits 200 ms and then asks the owner to scroll to the bottom, but only
        /// if it is the last row and the motivation is flagged too short.
        /// </summary>
        private async void OnInputFieldFocusChanged(object sender, bool focused)
        {
            if (_multiLineInputField is null) return;

            if (focused)
            {
                MotivationTooShort = false;
            }

            _focusChangedCommand?.Execute(new(focused, GoJobOption));

            if (!focused)
            {
                if (IsLastItem && MotivationTooShort)
                {
                    await Task.Delay(200);
                    _scrollToBottom?.Execute();
                }

                return;
            }

            // Covers the whole field plus 10 pixels below it. For a field 300 wide and 120 high
            // the rectangle is 0,0,300,130, which is asked to be brought on screen.
            Android.Graphics.Rect rect = new(0, 0, _multiLineInputField.Width, (int)(_multiLineInputField.Height + 10.0f));
            _multiLineInputField.RequestRectangleOnScreen(rect);
        }

        private void OnContainerContentTouch(object sender, View.TouchEventArgs e)
        {
            // Uses whatever view has focus in the current activity, which may be in another row.
            Android.Views.View currentFocus = Platform.CurrentActivity?.CurrentFocus;
            if (currentFocus is not null)
            {
                // The focused view's parent's parent is checked for a MultiLineInputField, and if
                // one is found its interaction state is reset to Default.
                MultiLineInputField multiLineInputField = currentFocus?.Parent?.Parent as MultiLineInputField;
                if (multiLineInputField is not null)
                {
                    multiLineInputField.InteractionState = MultiLineInputFieldInteractionState.Default;
                }

                // Hides the keyboard, then requests focus on the content container so the focused
                // edit field can lose focus.
                KeyboardUtilities.HideKeyboard(currentFocus, currentFocus.Context);
                _containerContent.RequestFocus();
            }
        }
    }
}
