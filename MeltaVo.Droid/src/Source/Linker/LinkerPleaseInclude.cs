/*
 * Each public Include overload takes one framework or app type and touches the members that
 * MvvmCross bindings, layout inflation or reflection may reach only by name at runtime: it sets
 * properties, subscribes events and calls methods. This leaves a static reference to each of them
 * in the compiled assembly. The class has no fields, and no overload calls another, so the
 * overloads share no state and need no call order. Most attached handlers do nothing useful or
 * just write the current value back. Several are detached right after being attached, so the
 * reference remains but nothing stays hooked.
 */
using System;
using Android.Text;
using Android.Views;
using AndroidX.Fragment.App;
using MvvmCross.Navigation;
using MvvmCross.IoC;
using MvvmCross.ViewModels;
using MvvmCross.Views;
using Newtonsoft.Json;
using MileFen.Droid.Source.Molecules.ListViews;
using MeltaVo.Core.Model.Messages;
using MeltaVo.Droid.Source.Controls;
using MeltaVo.Droid.Source.Controls.PickerWheel.WheelEvents;
using MeltaVo.Droid.Source.Controls.RemoveConfirmed;
using MeltaVo.Droid.Source.Fragments.Availability.SingleWeek;
using MeltaVo.Droid.Source.Layouts;
using MeltaVo.Droid.Source.Layouts.SoftKeyboardDetection;
using MeltaVo.Droid.Source.Layouts.SoftKeyboardDetection.EventInfo;
using MeltaVo.Droid.Source.Widgets;
using Android.Widget;
using Android.App;
using System.ComponentModel;
using System.Windows.Input;
using System.Collections.Specialized;
using Android.Graphics.Drawables;
using MeltaVo.Droid.Source.Controls.PickerWheel;
using MeltaVo.Droid.Source.Widgets.WorkingHoursEditWidget.UIDefinitions;
using Button = Android.Widget.Button;



namespace MeltaVo.Droid.Source.Linker
{
    // NEVER instantiate this class but keep it here. The Xamarin Linker will use it to make sure all classes are kept and not removed.
    public class LinkerPleaseInclude
    {

        public void Include(Button button)
        {
            // Appending an empty string reads and then writes Text, which references both the
            // getter and setter of Text as well as the Click event.
            button.Click += (s, e) => button.Text = button.Text + "";
        }
        public void Include(CheckBox checkBox)
        {
            // Negating Checked inside the handler references the Checked getter and setter
            // together with the CheckedChange event.
            checkBox.CheckedChange += (sender, args) => checkBox.Checked = !checkBox.Checked;
        }
        public void Include(Switch @switch)
        {
            // The parameter is named with @ because switch is a C# keyword; the body mirrors the
            // CheckBox overload.
            @switch.CheckedChange += (sender, args) => @switch.Checked = !@switch.Checked;
        }

        public void Include(View view)
        {
            // A View-level Click and ContentDescription are referenced here so bindings on any
            // plain view can still find them.
            view.Click += (s, e) => view.ContentDescription = view.ContentDescription + "";
        }

        public void Include(TextView text)
        {
            // Both text events are referenced: AfterTextChanged and TextChanged.
            text.AfterTextChanged += (sender, args) => text.Text = text.Text + "";
            text.TextChanged += (sender, args) => text.Text = text.Text + "";
            // This line is outside any handler, so it runs when the method is called and
            // references both Hint accessors directly.
            text.Hint = text.Hint + "";
        }

        /// <summary>
        /// The TextView touches are repeated with the CheckedTextView type as the receiver.
        /// </summary>
        public void Include(CheckedTextView text)
        {
            text.AfterTextChanged += (sender, args) => text.Text = text.Text + "";
            text.TextChanged += (sender, args) => text.Text = text.Text + "";
            text.Hint = text.Hint + "";
        }

        public void Include(CompoundButton cb)
        {
            // This covers the CompoundButton base type, so bindings against any checkable button
            // that is not a CheckBox or Switch still find CheckedChange and Checked.
            cb.CheckedChange += (sender, args) => cb.Checked = !cb.Checked;
        }

        public void Include(SeekBar sb)
        {
            // Progress + 1 references both Progress accessors, and the handler itself references
            // the ProgressChanged event.
            sb.ProgressChanged += (sender, args) => sb.Progress = sb.Progress + 1;
        }

        public void Include(RadioGroup radioGroup)
        {
            // This references the Check method and the CheckedId member of the event arguments.
            radioGroup.CheckedChange += (sender, args) => radioGroup.Check(args.CheckedId);
        }

        public void Include(RadioButton radioButton)
        {
            // IsChecked is read from the event arguments rather than from the button, so that
            // member is referenced too.
            radioButton.CheckedChange += (sender, args) => radioButton.Checked = args.IsChecked;
        }

        public void Include(RatingBar ratingBar)
        {
            // Adding 0 keeps the expression a read followed by a write of Rating.
            ratingBar.RatingBarChange += (sender, args) => ratingBar.Rating = 0 + ratingBar.Rating;
        }

        public void Include(Activity act)
        {
            // Title is the only Activity member touched.
            act.Title = act.Title + "";
        }

        public void Include(INotifyCollectionChanged changed)
        {
            // string.Format reads all five NotifyCollectionChangedEventArgs members (Action,
            // NewItems, NewStartingIndex, OldItems, OldStartingIndex), so none of them is dropped
            // from the event arguments.
            changed.CollectionChanged += (s, e) => { var st = string.Format("{0}{1}{2}{3}{4}", e.Action, e.NewItems, e.NewStartingIndex, e.OldItems, e.OldStartingIndex); };
        }

        public void Include(ICommand command)
        {
            // CanExecuteChanged, CanExecute and Execute are all referenced in one handler; null is
            // passed as the parameter to both calls.
            command.CanExecuteChanged += (s, e) =>
            {
                if (command.CanExecute(null))
                    command.Execute(null);
            };
        }

        public void Include(MvxPropertyInjector injector)
        {
            // Constructing the injector references its parameterless constructor; assigning the
            // result only replaces the local parameter.
            injector = new MvxPropertyInjector();
        }

        public void Include(INotifyPropertyChanged changed)
        {
            changed.PropertyChanged += (sender, e) =>
            {
                // Reading PropertyName references that member of PropertyChangedEventArgs.
                string property = e.PropertyName;
            };
        }

        public void Include(MvxNavigationService service, IMvxViewModelLoader loader, IMvxViewDispatcher mvxViewDispatcher, IMvxIoCProvider mvxIoCProvider)
        {
            // This references the three-argument MvxNavigationService constructor; the new
            // instance is stored only in the local parameter.
            service = new MvxNavigationService(loader, mvxViewDispatcher, mvxIoCProvider);
        }

        public void Include(ConsoleColor color)
        {
            // Write, WriteLine and both ForegroundColor accessors of Console are referenced by the
            // lines that follow.
            Console.Write("");
            Console.WriteLine("");

            color = Console.ForegroundColor;
            Console.ForegroundColor = ConsoleColor.Red;
            Console.ForegroundColor = ConsoleColor.Yellow;
            Console.ForegroundColor = ConsoleColor.Magenta;
            Console.ForegroundColor = ConsoleColor.White;
            Console.ForegroundColor = ConsoleColor.Gray;
            Console.ForegroundColor = ConsoleColor.DarkGray;
        }

        #region controls

        public void Include(TitleTextView titleTextView)
        {
            // Setting Text on each app text view references that view class and its Text setter.
            titleTextView.Text = "test";
        }

        public void Include(SubtitleTextView subtitleTextView)
        {
            subtitleTextView.Text = "test";
        }

        public void Include(SmallTextView smallTextView)
        {
            smallTextView.Text = "test";
        }

        public void Include(PincodeEntryView pincodeEntryView)
        {
            // Pin, the PinCompleted event and ClearPin are the members of PincodeEntryView touched
            // here.
            pincodeEntryView.Pin = "1234";
            pincodeEntryView.PinCompleted += (sender, e) => { string test = e.ToString(); };
            pincodeEntryView.ClearPin();
        }

        public void Include(RemoveConfirmedView removeConfirmedView)
        {
            // ConfirmText and both of its events, OnConfirmTextChanged and OnRemovalConfirmed, are
            // referenced.
            removeConfirmedView.ConfirmText = "confirm";
            removeConfirmedView.OnConfirmTextChanged += (sender, e) => { string test = e.ToString(); };
            removeConfirmedView.OnRemovalConfirmed += (sender, e) => { string test = e.ToString(); };
        }


        #endregion

        #region Widgets

        public void Include(NewsWidgetView newsWidgetView)
        {
            // Three string properties of the news widget are set to sample text.
            newsWidgetView.TimeStamp = "12:31";
            newsWidgetView.Title = "title";
            newsWidgetView.Message = "message";
        }

        public void Include(AutoSizingHeaderWidgetView autoSizingHeaderWidgetView)
        {
            autoSizingHeaderWidgetView.Title = "title";
            // Assigning null still references the Icon setter.
            autoSizingHeaderWidgetView.Icon = null;
        }


        public void Include(ManagableViewPager managableViewPager)
        {
            // SwipeEnabled is the only ViewPager member touched.
            managableViewPager.SwipeEnabled = true;
        }
        #endregion

        #region Controls
        public void Include(CircularImageView circularImageView)
        {
            // Activated is an Android View property. Setting it references each custom control
            // type while touching no members of its own.
            circularImageView.Activated = true;
        }

        public void Include(StarView starView)
        {
            starView.Activated = true;
        }

        public void Include(CheckView checkView)
        {
            checkView.Activated = true;
        }

        public void Include(BrandedProgressBar brandedProgressBar)
        {
            brandedProgressBar.Activated = true;
        }

        public void Include(ProgressDotsView progressDotsView)
        {
            progressDotsView.Activated = true;
        }

        public void Include(TransparentButton transparentButton)
        {
            transparentButton.Activated = true;
        }

        public void Include(ChatBubble chatBubble)
        {
            chatBubble.Activated = true;
        }

        public void Include(TransparentBorderlessButton transparentBorderlessButton)
        {
            transparentBorderlessButton.Activated = true;
        }

        public void Include(CustomButton customButton)
        {
            customButton.Activated = true;
        }

        public void Include(ContentCardView contentCardView)
        {
            contentCardView.Activated = true;
        }

        public void Include(CloseToggleView closeToggleView)
        {
            closeToggleView.Activated = true;
        }

        public void Include(RotatingImageView rotatingImageView)
        {
            rotatingImageView.Activated = true;
        }

        public void Include(CancelView cancelView)
        {
            cancelView.Activated = true;
        }

        public void Include(DynamicRecyclerView dynamicRecyclerView)
        {
            dynamicRecyclerView.Activated = true;
        }
        #endregion

        #region Layouts

        /// <summary>
        /// Layout types get the same Activated treatment as the controls above.
        /// </summary>
        public void Include(LinearDropdownLayout linearDropdownLayout)
        {
            linearDropdownLayout.Activated = true;
        }

        public void Include(MvxSwipeRefreshLayout mvxSwipeRefreshLayout)
        {
            mvxSwipeRefreshLayout.Activated = true;
        }

        public void Include(MessageWidgetView messageWidgetView)
        {
            messageWidgetView.Activated = true;
        }

        public void Include(SoftKeyboardDetectingLinearLayout softKeyboardDetectingLinearLayout)
        {
            // The handler is attached and then detached, so both the add and remove accessors of
            // the event are referenced and the layout ends up with no extra subscriber.
            EventHandler<SoftKeyboardShownEventArgs> keyboardShownHandler = (s, e) => { };
            softKeyboardDetectingLinearLayout.OnSoftKeyboardShown += keyboardShownHandler;
            softKeyboardDetectingLinearLayout.OnSoftKeyboardShown -= keyboardShownHandler;

            // The hidden event takes a plain EventHandler, unlike the shown event, which carries
            // SoftKeyboardShownEventArgs.
            EventHandler keyboardHiddenHandler = (s, e) => { };
            softKeyboardDetectingLinearLayout.OnSoftKeyboardHidden += keyboardHiddenHandler;
            softKeyboardDetectingLinearLayout.OnSoftKeyboardHidden -= keyboardHiddenHandler;
        }

        public void Include(FullscreenSoftkeyboardDetectingLinearLayout fullScreenSoftKeyboardDetectingLinearLayout)
        {
            // The same attach-then-detach pairs are used for the full-screen variant of the
            // layout.
            EventHandler<SoftKeyboardShownEventArgs> keyboardShownHandler = (s, e) => { };
            fullScreenSoftKeyboardDetectingLinearLayout.OnSoftKeyboardShown += keyboardShownHandler;
            fullScreenSoftKeyboardDetectingLinearLayout.OnSoftKeyboardShown -= keyboardShownHandler;

            EventHandler keyboardHiddenHandler = (s, e) => { };
            fullScreenSoftKeyboardDetectingLinearLayout.OnSoftKeyboardHidden += keyboardHiddenHandler;
            fullScreenSoftKeyboardDetectingLinearLayout.OnSoftKeyboardHidden -= keyboardHiddenHandler;
        }

        public void Include(ActionMessageWidgetView actionMessageWidgetView)
        {
            actionMessageWidgetView.Activated = true;
        }

        public void Include(ViewPagerTabStripWidgetView viewPagerTabStripWidgetView)
        {
            viewPagerTabStripWidgetView.Activated = true;
        }
        #endregion

        #region Hook Events
        public void Include(AvailabilitySwipeRefresher availabilitySwipeRefresher)
        {
            // AvailabilitySwipeRefresher is referenced through Activated like the layouts above.
            availabilitySwipeRefresher.Activated = true;
        }
        #endregion

        public void Include(ShortcutsWidgetCardView shortcutsWidgetView)
        {
            shortcutsWidgetView.Title = "Shortcuts";
            // An empty List of ShortcutNavigation references the ShortcutNavigations setter and
            // the generic list type for that element.
            shortcutsWidgetView.ShortcutNavigations = new System.Collections.Generic.List<ShortcutNavigation>();
        }

        public void Include(WheelVerticalPickerView wheel)
        {
            var txt = string.Empty;
            // The property is referenced under its own name, VisibileItemCount.
            wheel.VisibileItemCount = 10;

            // This handler references SetCurrentItem and the ItemIndex member of
            // WheelItemEventArgs.
            EventHandler<WheelItemEventArgs> test1 = (s, e) => wheel.SetCurrentItem(e.ItemIndex);
            EventHandler<WheelEventArgs> test2 = (s, e) => txt = "scroll started";
            EventHandler<WheelEventArgs> test3 = (s, e) => txt = "scroll finished";

            // The add accessors of ItemClicked, ScrollStarted and ScrollFinished are referenced
            // here.
            wheel.ItemClicked += test1;
            wheel.ScrollStarted += test2;
            wheel.ScrollFinished += test3;

            // The remove accessors are referenced here, and the wheel is left with no handlers
            // from this method.
            wheel.ItemClicked -= test1;
            wheel.ScrollStarted -= test2;
            wheel.ScrollFinished -= test3;
        }

        public void Include(WheelHorizontalPickerView wheel)
        {
            var txt = string.Empty;
            wheel.VisibileItemCount = 10;

            // The horizontal wheel repeats the vertical wheel's steps, since it is a separate type
            // with its own members.
            EventHandler<WheelItemEventArgs> test1 = (s, e) => wheel.SetCurrentItem(e.ItemIndex);
            EventHandler<WheelEventArgs> test2 = (s, e) => txt = "scroll started";
            EventHandler<WheelEventArgs> test3 = (s, e) => txt = "scroll finished";

            wheel.ItemClicked += test1;
            wheel.ScrollStarted += test2;
            wheel.ScrollFinished += test3;

            wheel.ItemClicked -= test1;
            wheel.ScrollStarted -= test2;
            wheel.ScrollFinished -= test3;
        }

        #region WorkingHoursEditor

        public void Include(WorkingHoursEditWidgetView hourEditor)
        {
            // The title text, three text-colour properties and the title-hiding method are
            // referenced.
            hourEditor.Title = "HourEdit Widget";
            hourEditor.TitleTextColor = Android.Graphics.Color.Red;
            hourEditor.DayTextColor = Android.Graphics.Color.Red;
            hourEditor.LabelTextColor = Android.Graphics.Color.Red;
            hourEditor.HidesTitleWhenDaySelected(false);
            // Both ways of styling a day background are referenced, one with a colour and one with
            // a Drawable, each with its own DayBackgroundType value.
            hourEditor.SetDayBackgroundColor(DayBackgroundType.ActiveBillable, Android.Graphics.Color.Blue);
            hourEditor.SetDayBackground(DayBackgroundType.ActiveNonBillable, new ColorDrawable(Android.Graphics.Color.Purple));
        }

        #endregion

        public void Include(ListViewRefreshLayout layout)
        {
            var txt = string.Empty;
            // The Click and LongClick events, and the View.LongClickEventArgs type, are referenced
            // on the refresh layout.
            EventHandler test2 = (o, e) => txt = "click";
            EventHandler<View.LongClickEventArgs> test3 = (o, e) => txt = "long click";

            // Both subscriptions are removed again just below.
            layout.Click += test2;
            layout.LongClick += test3;

            layout.Click -= test2;
            layout.LongClick -= test3;
        }

        public void Include(BackStackRecord backStackRecord)
        {
            // Reading Id references that member of BackStackRecord; the increment only changes the
            // local copy.
            var id = backStackRecord.Id;
            id++;
        }
    }
}
