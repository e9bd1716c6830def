/*
 * Builds and animates one support-chat item entirely in code, inside the FrameLayout found in the
 * inflated view. A dots bubble holding a looping Lottie typing animation is stacked with a forms
 * container, and SetAnimationState chooses which of the two is visible and how it fades or slides.
 * Assigning SupportAction refills the forms container with either a single finished/error bubble
 * or one bubble per contact item; each bubble carries call and social buttons and an optional
 * expandable contact form whose inputs are written straight back into the item. Every button
 * reports through the delegate passed to the constructor, and expanding the last item's form runs
 * the scroll callback. An appear request made before the dots bubble has been measured is replayed
 * from a GlobalLayout listener.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Graphics.Drawables.Shapes;
using Android.Media;
using Android.Util;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using Android.Text;
using AndroidX.AppCompat.Widget;
using AndroidX.Core.Content;
using AndroidX.RecyclerView.Widget;
using Java.Lang.Reflect;
using MeltaVo.Core.Model.Support;
using MeltaVo.Core.Model.Support.Enums;
using MeltaVo.Core.Utils;
using MeltaVo.Droid.Source.Controls;
using MeltaVo.Droid.Source.Extensions;
using MeltaVo.Droid.Source.Layouts;
using MeltaVo.Droid.Source.Plugins.AppInteraction;
using MeltaVo.Droid.Source.Utilities;
using MeltaVo.Droid.Source.Widgets.SpinnerWithHint;
using MeltaVo.Core.Services;
using Application = Android.App.Application;
using Color = Android.Graphics.Color;
using GravityFlags = Android.Views.GravityFlags;
using Math = System.Math;
using Orientation = Android.Widget.Orientation;
using ViewGroup = Android.Views.ViewGroup;
using MeltaVo.Core.ViewModels.Support;
using Com.Airbnb.Lottie;

namespace MeltaVo.Droid.Source.Views.Support.ViewHolders
{
    /// <summary>
    /// Also serves as the touch listener for the long-description fields of the subject and
    /// feedback forms (see OnTouch).
    /// </summary>
    public class SupportContactActionViewHolder : RecyclerView.ViewHolder, View.IOnTouchListener
    {
        /// <summary>
        /// The item view; its DisplayMetrics are used for every dp-to-pixel conversion.
        /// </summary>
        private View rootView;
        private Context mContext;
        /// <summary>
        /// Set when an appear animation is requested while the dots bubble height is still 0; the
        /// GlobalLayout handler consumes it exactly once.
        /// </summary>
        private bool startAppearAnimation;
        /// <summary>
        /// Remembered so the deferred appear animation replays with the duration originally
        /// requested.
        /// </summary>
        private long lastAppearAnimationDuration;

        /// <summary>
        /// Invoked only when the last contact item's form expands.
        /// </summary>
        private Action mScrollAction;
        /// <summary>
        /// Receives the current SupportAction, the contact item (null from the feedback form) and
        /// which control was used.
        /// </summary>
        private ExecuteActionDelegate mActionClicked;
        private SupportAction mSupportAction;
        /// <summary>
        /// Both the dots bubble and the forms container are children of this frame, so they
        /// overlap, and visibility decides which one shows.
        /// </summary>
        private FrameLayout wrapper;

        /// <summary>
        /// Cleared and refilled on every rebuild triggered through SupportAction.
        /// </summary>
        private LinearLayout formsWrapper;
        private ChatBubble dotsBubble;
        private LottieAnimationView dotsView;
        /// <summary>
        /// Holds the field from the most recently built subject or feedback form; Dispose detaches
        /// the touch listener from this one.
        /// </summary>
        private AppCompatEditText longDescriptionEditText;
        
        /// <summary>
        /// Pixel values converted from dp in SetParameters; the three text sizes are plain numbers
        /// applied as sp.
        /// </summary>
        private int chatBubbleCornerRadius;
        private int chatBubbleShadowHeight;
        private int padding;
        private int titleTextSize;
        private int bodyTextSize;
        private int buttonTextSize;
        private int imageSize;
        private int socialMediaButtonHeight;
        private int spinnerLineHeight;
        private int lineHeight;

        /// <summary>
        /// Stays 0 until a layout pass after an appear request has measured the bubble; it is also
        /// the distance the bubble slides up.
        /// </summary>
        private int dotsBubbleHeight;
        
        private Android.Graphics.Color titleTextColor;
        private Android.Graphics.Color bodyTextColor;
        private Android.Graphics.Color socialMediaColor;
        private Android.Graphics.Color lineColor;
        
        /// <summary>
        /// The forms created by the last contact rebuild, kept so their named handlers can be
        /// detached later.
        /// </summary>
        private List<LinearDropdownLayout> dropDownLayouts;
        
        public SupportContactActionViewHolder(View view, Context context, Action scrollAction, ExecuteActionDelegate actionClicked) : base(view)
        {
            mContext = context;
            mScrollAction = scrollAction;
            rootView = view;
            mActionClicked = actionClicked;
            
            // Must be found before the setup call, which adds the generated views to this frame.
            wrapper = view.FindViewById<FrameLayout>(Resource.Id.wrapper);

            HandleSetupOfViewAndParameters();
            
            // Runs on every layout pass of the item, but does work only when an appear animation
            // is pending. It then records the measured height so that the repeated
            // AnimateDotsBubble call passes its zero-height check.
            view.ViewTreeObserver.GlobalLayout += (sender, e) => {
              
                if (startAppearAnimation == false) return;
              
                startAppearAnimation = false;
                
                dotsBubbleHeight = dotsBubble.MeasuredHeight;

                AnimateDotsBubble(lastAppearAnimationDuration);
            };
        }

        /// <summary>
        /// Prepares the typing dots without starting them, and loops them. A view that is already
        /// playing is paused and rewound to frame 0; otherwise it receives TypingComposition, so a
        /// playing animation keeps its current composition.
        /// </summary>
        private void SetAndResetDotView()
        {
            dotsView.Loop(true);

            if (dotsView.IsAnimating)
            {
                dotsView.PauseAnimation();
                dotsView.Progress = 0;
            }
            else
            {
                dotsView.Composition = TypingComposition;
            }
        }

        /// <summary>
        /// With no measured height yet, it only flags the request for the GlobalLayout handler.
        /// Otherwise it hides the forms and moves the transparent bubble down by its own height (a
        /// 120 px bubble at Y 0 moves to 120). It then starts a vertical translation with end value
        /// 0 and a fade-in, both using the same duration.
        /// </summary>
        private void AnimateDotsBubble(long duration)
        {
            lastAppearAnimationDuration = duration;
            
            if (dotsBubbleHeight == 0)
            {
                startAppearAnimation = true;
                return;
            }
            
            dotsBubble.Alpha = 0;
            dotsBubble.Visibility = ViewStates.Visible;
            formsWrapper.Visibility = ViewStates.Invisible;
            dotsBubble.SetY(dotsBubble.GetY() + dotsBubbleHeight);
            
            SetAndResetDotView();
            
            AnimationUtilities.DoTranslationAnimation(dotsBubble, Translation.Vertical, 0f, false, null, duration, 0);
            AnimationUtilities.DoAppearAlphaAnimation(dotsBubble, null, duration, 0);
        }
        
        /// <summary>
        /// The forms are made visible and opaque first, so the fade always starts from full view,
        /// even if they were hidden.
        /// </summary>
        private void StartDisappearAnimation(long duration)
        {
            formsWrapper.Alpha = 1f;
            formsWrapper.Visibility = ViewStates.Visible;
            AnimationUtilities.DoDisappearAlphaAnimation(formsWrapper, null, duration, 0);
        }

        /// <summary>
        /// A running animation is rewound so that typing always starts from frame 0. The
        /// composition is assigned earlier by SetAndResetDotView.
        /// </summary>
        private void StartTypingAnimation()
        {
            if (dotsView.IsAnimating)
            {
                dotsView.PauseAnimation();
                dotsView.Progress = 0;
            }

            dotsView.PlayAnimation();
        }

        /// <summary>
        /// Splits the duration into two halves: the dots fade out over the first half, then the
        /// callback swaps visibility and fades the forms in over the second. With integer division,
        /// 600 ms gives 300 + 300 and 601 ms gives 300 + 300.
        /// </summary>
        private void StartUpdatingAnimation(long duration)
        {
            dotsBubble.Alpha = 1f;
            formsWrapper.Alpha = 0f;
            formsWrapper.Visibility = ViewStates.Invisible;
            dotsBubble.Visibility = ViewStates.Visible;

            var action = new AnimationAction(() =>
            {
                dotsBubble.Visibility = ViewStates.Invisible;
                formsWrapper.Visibility = ViewStates.Visible;

                AnimationUtilities.DoAppearAlphaAnimation(formsWrapper, null, duration / 2, 0);
            });
            
            AnimationUtilities.DoDisappearAlphaAnimation(dotsBubble, action, duration / 2, 0);
        }
        
        /// <summary>
        /// Both alphas are reset first so that each state starts from opaque views; the appear and
        /// update paths then set their own start alpha. States not listed in the switch, such as
        /// Finished and Error, only get this reset.
        /// </summary>
        public void SetAnimationState(SupportState state, long duration)
        {
            formsWrapper.Alpha = 1f;
            dotsBubble.Alpha = 1f;

            switch (state)
            {
                case SupportState.Appearing:
                    AnimateDotsBubble(duration);
                    break;
                
                case SupportState.Disappearing:
                    StartDisappearAnimation(duration);
                    break;
                
                case SupportState.Typing:
                    dotsBubble.Visibility = ViewStates.Visible;
                    formsWrapper.Visibility = ViewStates.Invisible;
                    StartTypingAnimation();
                    break;
                
                case SupportState.UpdatingCorrect:
                case SupportState.UpdatingIncorrect:
                    dotsBubble.Visibility = ViewStates.Visible;
                    formsWrapper.Visibility = ViewStates.Invisible;
                    StartUpdatingAnimation(duration);
                    break;
                
                case SupportState.Normal:
                    dotsBubble.Visibility = ViewStates.Invisible;
                    formsWrapper.Visibility = ViewStates.Visible;
                    break;
            }
        }
        
        /// <summary>
        /// Setting the action rebuilds the contents. Finished and Error win over any contact items.
        /// A non-contact action, or one with a null or empty item list, leaves the current views
        /// untouched.
        /// </summary>
        public SupportAction SupportAction
        {
            get 
            { 
                return mSupportAction; 
            }
            set
            { 
                // Stored before building because the builders read Title and FinishedText through
                // the property. Click handlers also read the property when tapped, so they report
                // whichever action is current at that moment. A null value fails at the State
                // check.
                mSupportAction = value; 
            
                if (value.State == SupportState.Finished || value.State == SupportState.Error)
                {
                    CreateFinishedOrErrorBubble();
                } 
                else if (mSupportAction is ContactAction action && action.ContactItems != null && action.ContactItems.Count > 0)
                {
                    CreateBubblesForEachContactOption(action);
                }
            }
        }

        /// <summary>
        /// Read by SetAndResetDotView whenever the dots view is not already playing.
        /// </summary>
        public LottieComposition TypingComposition { get; set; }

        private void HandleSetupOfViewAndParameters()
        {
            // Must run first: the bubble and view factories below read the corner radius, padding
            // and sizes it sets.
            SetParameters();

            formsWrapper = GetFormsWrapper();

            dotsBubble = GetChatBubble();
            dotsBubble.AddView(GetDotsView());
            
            // Added before the forms container, so the forms are drawn on top of the dots bubble
            // in the frame.
            wrapper.AddView(dotsBubble);
            wrapper.AddView(formsWrapper);
        }

        private void SetParameters()
        {
            // ApplyDimension scales by screen density and the cast truncates; at density 2.0, 16
            // dp becomes 32 px and 1 dp becomes 2 px.
            chatBubbleCornerRadius = (int) TypedValue.ApplyDimension(ComplexUnitType.Dip, 16, rootView.Resources.DisplayMetrics);
            chatBubbleShadowHeight = (int) TypedValue.ApplyDimension(ComplexUnitType.Dip, 1, rootView.Resources.DisplayMetrics);
            socialMediaButtonHeight = (int) TypedValue.ApplyDimension(ComplexUnitType.Dip, 56, rootView.Resources.DisplayMetrics);
            padding = (int) TypedValue.ApplyDimension(ComplexUnitType.Dip, 8, rootView.Resources.DisplayMetrics);
            imageSize = (int) TypedValue.ApplyDimension(ComplexUnitType.Dip, 16, rootView.Resources.DisplayMetrics);
            spinnerLineHeight = (int) TypedValue.ApplyDimension(ComplexUnitType.Dip, 48, rootView.Resources.DisplayMetrics);
            lineHeight = (int) TypedValue.ApplyDimension(ComplexUnitType.Dip, 1, rootView.Resources.DisplayMetrics);
            
            titleTextSize = 20;
            bodyTextSize = 14;
            buttonTextSize = 16;

            titleTextColor = new Color(ContextCompat.GetColor(mContext, Resource.Color.black));
            bodyTextColor = new Color(ContextCompat.GetColor(mContext, Resource.Color.grey));
            lineColor = new Color(ContextCompat.GetColor(mContext, Resource.Color.grey_line));

            // Taken from the theme attribute rather than a fixed color resource; it tints the
            // social and form button text and the leading icons.
            socialMediaColor = ThemeUtilities.ObtainThemeColor(mContext, Resource.Attribute.colorTextLink);
        }

        private LinearLayout GetFormsWrapper()
        {
            var formsWrapper = new LinearLayout(mContext);
            formsWrapper.LayoutParameters = new LinearLayout.LayoutParams(LinearLayout.LayoutParams.MatchParent, LinearLayout.LayoutParams.MatchParent);
            formsWrapper.Orientation = Orientation.Vertical;
            
            // Turning off clipping on the shared frame lets its children draw outside its bounds,
            // for example the dots bubble while it is shifted down by its own height.
            wrapper.SetClipChildren(false);
            wrapper.SetClipToPadding(false);
            
            return formsWrapper;
        }

        /// <summary>
        /// Wrap-content by default; the contact and finished bubbles widen it to match the parent
        /// afterward.
        /// </summary>
        private ChatBubble GetChatBubble()
        {
            var chatBubble = new ChatBubble(mContext);
            chatBubble.LayoutParameters = new ViewGroup.MarginLayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent);
            chatBubble.Orientation = Orientation.Vertical;
            chatBubble.CornerRadius = chatBubbleCornerRadius;
            chatBubble.ShadowHeight = chatBubbleShadowHeight;
            chatBubble.BubblePadding = padding;
            chatBubble.BubbleBackgroundColor = Color.White;
            
            return chatBubble;
        }

        private AppCompatTextView GetTextView(Color textColor, int textSize)
        {
            var textView = new AppCompatTextView(mContext);
            var textParams = new LinearLayoutCompat.LayoutParams(LinearLayoutCompat.LayoutParams.WrapContent,
                LinearLayoutCompat.LayoutParams.WrapContent);
            textView.LayoutParameters = textParams;
            textView.SetTextSize(ComplexUnitType.Sp, textSize);
            textView.SetTextColor(textColor);

            return textView;
        }
        
        /// <summary>
        /// Full-width button with its compound drawables cleared, used for the call action.
        /// </summary>
        private AppCompatButton GetButton(string text)
        {
            var button = new AppCompatButton(mContext);
            var buttonParams = new LinearLayout.MarginLayoutParams(LinearLayout.LayoutParams.MatchParent,LinearLayout.LayoutParams.WrapContent);
            button.LayoutParameters = buttonParams;
            button.Text = text;
            button.SetTextSize(ComplexUnitType.Sp, buttonTextSize);
            button.SetCompoundDrawables(null, null, null, null);

            return button;
        }

        /// <summary>
        /// A fixed-height (56 dp) outer column wraps a clickable horizontal row: tinted leading
        /// image, text, a weighted spacer and a trailing icon. The spacer takes the leftover width,
        /// which pushes the trailing icon to the right edge. A tap reports the item together with
        /// the given action type.
        /// </summary>
        private LinearLayout GetSocialMediaButton(Drawable imageDrawable, Drawable iconDrawable, string text, SupportContactInfoItem baseSupportInfo, SupportContactActionType actionType)
        {
            var parentButton = new LinearLayout(mContext);
            var parentButtonParams = new LinearLayout.LayoutParams(LinearLayout.LayoutParams.MatchParent, socialMediaButtonHeight);
            parentButton.LayoutParameters = parentButtonParams;
            parentButton.Orientation = Orientation.Vertical;
            
            var childButton = new LinearLayout(mContext);
            var params1 = new LinearLayout.LayoutParams(LinearLayout.LayoutParams.MatchParent, LinearLayout.LayoutParams.MatchParent);
            childButton.LayoutParameters = params1;
            childButton.Orientation = Orientation.Horizontal;
            childButton.Clickable = true;
            // Reads the SupportAction property when tapped, not when the button is built.
            childButton.Click += (sender, e) => mActionClicked(SupportAction, baseSupportInfo, actionType);
            
            childButton.SetBackground(ContextCompat.GetDrawable(mContext, Resource.Drawable.ripple_primary_container_generic));
            childButton.SetPadding(padding * 2, 0, padding * 2, 0);
            childButton.SetGravity(GravityFlags.CenterVertical);

            var firstImage = GetImageView(imageDrawable);
            firstImage.SetColorFilter(socialMediaColor);
            childButton.AddView(firstImage);
            
            var textView = GetTextView(socialMediaColor, bodyTextSize);
            textView.SetPadding(padding, 0, 0, 0);
            textView.Text = text;
            childButton.AddView(textView);
            
            var spacer = GetSpacerView();
            childButton.AddView(spacer);
            
            var secondImage = GetImageView(iconDrawable);
            secondImage.SetColorFilter(bodyTextColor);
            childButton.AddView(secondImage);
            
            parentButton.AddView(childButton);
            
            return parentButton;
        }

        /// <summary>
        /// The outer layout is clickable but gets no Click handler here; it becomes the Trigger of
        /// a LinearDropdownLayout. The trailing icon is tagged "arrowIcon" so that the expand and
        /// collapse handlers can find and rotate it.
        /// </summary>
        private LinearLayout GetContactFormButton(string text)
        {
            var arrowDrawable = ContextCompat.GetDrawable(mContext, Resource.Drawable.forms_icon);
            
            var button = new LinearLayout(mContext);
            var params1 = new LinearLayout.LayoutParams(LinearLayout.LayoutParams.MatchParent, socialMediaButtonHeight);
            button.LayoutParameters = params1;
            button.Clickable = true;
            button.SetBackground(ContextCompat.GetDrawable(mContext, Resource.Drawable.ripple_primary_container_generic));
            button.Orientation = Orientation.Vertical;
            
            var childButton = new LinearLayout(mContext);
            var childParams = new LinearLayout.LayoutParams(LinearLayout.LayoutParams.MatchParent, LinearLayout.LayoutParams.MatchParent);
            childButton.LayoutParameters = childParams;
            childButton.Orientation = Orientation.Horizontal;
            childButton.SetPadding(padding * 2, 0, padding * 2, 0);
            childButton.SetGravity(GravityFlags.CenterVertical);
            
            var textView = GetTextView(socialMediaColor, bodyTextSize);
            textView.Text = text;
            childButton.AddView(textView);

            var spacer = GetSpacerView();
            childButton.AddView(spacer);
                
            var firstImage = GetImageView(arrowDrawable);
            firstImage.SetColorFilter(bodyTextColor);
            firstImage.Tag = "arrowIcon";
            childButton.AddView(firstImage);
            
            button.AddView(childButton);
            
            return button;
        }

        /// <summary>
        /// Builds the plain form (description and optional email) and wires its fields to the item.
        /// The send button stays disabled until the item reports ReadyToSend and, when the email
        /// field is shown, an email has been entered.
        /// </summary>
        private LinearDropdownLayout GetContactFormForContactAction(ViewGroup parent, SupportContactInfoItem contactInfo, LinearLayout transparentOverlay)
        {
            // Captured by the description handler below; it becomes true only when the email field
            // is actually shown.
            var emailIsRequired = false;
            
            // With attachToRoot true, Inflate returns the parent itself, so the lookups below
            // search the whole chat bubble, which holds this single form.
            View formView = LayoutInflater.From(mContext).Inflate(Resource.Layout.view_contact_action, parent, true);
            
            AppCompatButton button = formView.FindViewById<AppCompatButton>(Resource.Id.button);

            button.Text = contactInfo.ContactFormButtonText;
            button.Enabled = contactInfo.ReadyToSend;

            AppCompatEditText emailEditText = formView.FindViewById<AppCompatEditText>(Resource.Id.emailEditText);
            
            AppCompatEditText descriptionEditText = formView.FindViewById<AppCompatEditText>(Resource.Id.descriptionEditText);
            descriptionEditText.FocusChange += FocusChanged;
            
            if (contactInfo is BugInfo || contactInfo is FeedbackInfo)
            {
                descriptionEditText.Hint = contactInfo.ContactFormDetailedDescriptionHintText;
            }
            else
            {
                descriptionEditText.Hint = contactInfo.ContactFormAskYourQuestionHintText;
            }
            
            // show email field if user is not logged in
            if (contactInfo is FeedbackInfo == false)
            {
                // An anonymous login always shows the field. Otherwise it is shown when the
                // profile email is empty, or when the profile service or profile resolves to null,
                // which gives a null email.
                IUserService userService = DependencyUtils.Resolve<IUserService>();

                var showEmailField = userService.IsLoggedInAnonymous();
                
                if(showEmailField == false)
                {
                    var user = DependencyUtils.Resolve<IUserProfileService>()?.CurrentUserProfile();
                    showEmailField = string.IsNullOrEmpty(user?.Email);
                }
                
                if(showEmailField)
                {
                    emailIsRequired = true;
                    
                    View emailLabel = formView.FindViewById<View>(Resource.Id.emailLabel);
                    emailLabel.Visibility = ViewStates.Visible;
                    
                    emailEditText.Visibility = ViewStates.Visible;
                    emailEditText.Hint = contactInfo.ContactFormEmailHintText;

                    emailEditText.FocusChange += FocusChanged;
                    
                    // Each keystroke stores the email; the button needs both ReadyToSend and a
                    // non-empty email.
                    emailEditText.TextChanged += (sender, e) =>
                    {
                        contactInfo.Email = e.Text.ToString();
                        button.Enabled = contactInfo.ReadyToSend && !string.IsNullOrEmpty(contactInfo.Email);
                    };
                }
            }
            
            // Reads the email from the field rather than the item. After any typing the two hold
            // the same text, so the email requirement gives the same result here as in the email
            // handler.
            descriptionEditText.TextChanged += (sender, e) =>
            {
                contactInfo.Description = e.Text.ToString();

                if (emailIsRequired)
                {
                    button.Enabled = contactInfo.ReadyToSend && !string.IsNullOrEmpty(emailEditText.Text);
                }
                else
                {
                    button.Enabled = contactInfo.ReadyToSend;
                }
            };

            // Set after the handler is attached, so restoring text raises TextChanged. The same
            // Description is written back and the button state is recomputed.
            if(string.IsNullOrEmpty(contactInfo.Description) == false)
            {
                descriptionEditText.Text = contactInfo.Description;
            }
            
            // Only bubbles with at least one call or social button use the overlay. While the
            // description has focus, the clickable overlay lies over those buttons in the frame
            // and takes their taps.
            if (string.IsNullOrEmpty(contactInfo.PhoneNumber) == false || 
                string.IsNullOrEmpty(contactInfo.TwitterUrl) == false ||
                string.IsNullOrEmpty(contactInfo.FacebookUrl) == false ||
                string.IsNullOrEmpty(contactInfo.LinkedInUrl) == false)
            {
                descriptionEditText.FocusChange += (sender, e) =>
                {
                    if (e.HasFocus)
                    {
                        transparentOverlay.Visibility = ViewStates.Visible;
                    }
                    else
                    {
                        transparentOverlay.Visibility = ViewStates.Gone;
                    }
                };
            }

            button.Click += (sender, e) =>
            {
                mActionClicked(SupportAction, contactInfo, SupportContactActionType.Form);
            };

            // The form content looked up by id is what the caller links to the form button and
            // expands or collapses.
            return formView.FindViewById<LinearDropdownLayout>(Resource.Id.content);
        }

        /// <summary>
        /// Builds the form with a subject spinner and one description field; the short-description
        /// field and its label in the shared layout are hidden.
        /// </summary>
        private LinearDropdownLayout GetContactFormForContactActionWithSubjects(ViewGroup parent, SupportContactInfoItem contactInfo, LinearLayout transparentOverlay)
        {
            View formView = LayoutInflater.From(mContext).Inflate(Resource.Layout.view_contact_filled, parent, true);

            AppCompatEditText shortDescriptionEditText = formView.FindViewById<AppCompatEditText>(Resource.Id.shortDescriptionEditText);
            
            View shortDescriptionLabel = formView.FindViewById<View>(Resource.Id.shortDescriptionLabel);

            // Stored in the field, so building another subject or feedback form replaces this
            // reference.
            longDescriptionEditText = formView.FindViewById<AppCompatEditText>(Resource.Id.longDescriptionEditText);

            AppCompatButton button = formView.FindViewById<AppCompatButton>(Resource.Id.button);

            var spinner = formView.FindViewById<AppCompatSpinner>(Resource.Id.subjectSpinner);

            // With UseHint on, position 0 is the hint row and subject i sits at position i + 1;
            // selecting 0 shows the hint.
            var adapter = new SpinnerWithOptionalHintAdapter(mContext, contactInfo.Subjects);
            adapter.HintText = contactInfo.ContactFormSubjectHintText;
            adapter.UseHint = true;
            spinner.Adapter = adapter;
            spinner.SetSelection(0);

            // Captured by the ItemSelected handler, which ignores the first callback so that the
            // spinner's initial or restored selection is not treated as a user pick.
            var firstTimeItemSelected = true;

            try
            {
                // Reads the spinner's private popup field through Java reflection to cap the
                // dropdown at four rows (4 × 48 dp). Any failure is logged, and the popup keeps
                // its default height.
                var popup = spinner.Class.GetDeclaredField("mPopup");
                popup.Accessible = true;
                var popupWindow = (AndroidX.AppCompat.Widget.ListPopupWindow)popup.Get(spinner);
                popupWindow.Height = spinnerLineHeight * 4;
            }
            catch (Exception e)
            {
                LogTrace.TaggedTrace(nameof(SupportContactActionViewHolder), "Changing dropdown field height", e);
            }

            shortDescriptionEditText.Visibility = ViewStates.Gone;
            shortDescriptionLabel.Visibility = ViewStates.Gone;

            longDescriptionEditText.Hint = contactInfo.ContactFormAskYourQuestionHintText;
            // Routes touches on the description through OnTouch.
            longDescriptionEditText?.SetOnTouchListener(this);

            button.Text = contactInfo.ContactFormButtonText;

            button.Enabled = contactInfo.ReadyToSend;

            if (string.IsNullOrEmpty(contactInfo.PhoneNumber) == false ||
                string.IsNullOrEmpty(contactInfo.TwitterUrl) == false ||
                string.IsNullOrEmpty(contactInfo.FacebookUrl) == false ||
                string.IsNullOrEmpty(contactInfo.LinkedInUrl) == false)
            {
                longDescriptionEditText.FocusChange += (sender, e) =>
                {
                    if (e.HasFocus)
                    {
                        transparentOverlay.Visibility = ViewStates.Visible;
                    }
                    else
                    {
                        transparentOverlay.Visibility = ViewStates.Gone;
                    }
                };
            }

            // Subscribed alongside the overlay handler; losing focus also hides the soft keyboard.
            longDescriptionEditText.FocusChange += FocusChanged;
            
            if(string.IsNullOrEmpty(contactInfo.Description) == false)
            {
                longDescriptionEditText.Text = contactInfo.Description;
            }

            // A previously chosen subject is restored once the hint row is dropped. A subject no
            // longer in the list leaves the hint selected.
            var selectedSubject = contactInfo.SelectedSubject;
            
            if (string.IsNullOrEmpty(selectedSubject) == false)
            {
                var subjects = contactInfo.Subjects;

                if (subjects.Contains(selectedSubject))
                {
                    adapter.UseHint = false;
                    // For subjects [A, B, C] with B saved, the hint is dropped first, so position
                    // 1 shows B.
                    spinner.SetSelection(subjects.IndexOf(selectedSubject));
                }
            }

            // Typing also stores the description, turns the hint row off and re-evaluates the
            // button.
            longDescriptionEditText.TextChanged += (sender, e) =>
            {
                contactInfo.Description = e.Text.ToString();
                button.Enabled = contactInfo.ReadyToSend;
                adapter.UseHint = false;
            };

            spinner.ItemSelected += (sender, e) =>
            {
                if (firstTimeItemSelected)
                {
                    firstTimeItemSelected = false;
                    return;
                }

                // Read before clearing: the hint row is at position 0 only while it is shown.
                var currentUseHint = adapter.UseHint;

                adapter.UseHint = false;

                // With the hint shown, position 0 selects nothing and any other position maps back
                // to subjects[Position - 1]; without it, position 3 means subjects[3].
                if(e.Position != 0 || !currentUseHint)
                {
                    var subjects = contactInfo.Subjects;
                
                    var subject = subjects[e.Position - (currentUseHint ? 1 : 0)];

                    // As in the feedback form: the rows moved up with the hint row gone, so the
                    // selection moves up with them to keep the picked subject shown.
                    if (currentUseHint)
                    {
                        spinner.SetSelection(e.Position - 1);
                    }
                
                    // The subject is saved on the item before the button is re-read from
                    // ReadyToSend.
                    contactInfo.SelectSubject(subject);
                
                    button.Enabled = contactInfo.ReadyToSend;
                }
            };

            button.Click += (sender, e) =>
            {
                // Reports the form action together with this contact item.
                mActionClicked(SupportAction, contactInfo, SupportContactActionType.Form);
            };

            return formView.FindViewById<LinearDropdownLayout>(Resource.Id.content);
        }

        /// <summary>
        /// Feedback variant of the same layout: the short description stays visible, no overlay is
        /// wired, and the send button reports no contact item. Field input is still written to the
        /// item passed in.
        /// </summary>
        private LinearDropdownLayout GetContactFormForFeedbackAction(ViewGroup parent, SupportContactInfoItem contactInfo)
        {
            View formView = LayoutInflater.From(mContext).Inflate(Resource.Layout.view_contact_filled, parent, true);

            AppCompatEditText shortDescriptionEditText = formView.FindViewById<AppCompatEditText>(Resource.Id.shortDescriptionEditText);
            longDescriptionEditText = formView.FindViewById<AppCompatEditText>(Resource.Id.longDescriptionEditText);
            AppCompatButton button = formView.FindViewById<AppCompatButton>(Resource.Id.button);
            var spinner = formView.FindViewById<AppCompatSpinner>(Resource.Id.subjectSpinner);

            var adapter = new SpinnerWithOptionalHintAdapter(mContext, contactInfo.Subjects);
            adapter.HintText = contactInfo.ContactFormSubjectHintText;
            adapter.UseHint = true;
            spinner.Adapter = adapter;
            spinner.SetSelection(0);

            
            // Same role as in the subject form: the first ItemSelected callback is skipped.
            var firstTimeItemSelected = true;

            try
            {
                var popup = spinner.Class.GetDeclaredField("mPopup");
                popup.Accessible = true;
                var popupWindow = (AndroidX.AppCompat.Widget.ListPopupWindow)popup.Get(spinner);
                popupWindow.Height = spinnerLineHeight * 4;
            }
            catch (Exception e)
            {
                LogTrace.TaggedTrace(nameof(SupportContactActionViewHolder), "Set popup window height", e);
            }
            
            // Both description fields are used here, each with its own hint.
            shortDescriptionEditText.Hint = contactInfo.ContactFormShortDescriptionHintText;
            longDescriptionEditText.Hint = contactInfo.ContactFormDetailedDescriptionHintText;

            button.Text = contactInfo.ContactFormButtonText;
            button.Enabled = contactInfo.ReadyToSend;

            shortDescriptionEditText.FocusChange += FocusChanged;
            longDescriptionEditText.FocusChange += FocusChanged;
            longDescriptionEditText?.SetOnTouchListener(this);
            
            // Restored values are set after the focus handlers but before the TextChanged
            // handlers, so restoring does not write back to the item.
            if(string.IsNullOrEmpty(contactInfo.ShortDescription) == false)
            {
                shortDescriptionEditText.Text = contactInfo.ShortDescription;
            }
            
            if(string.IsNullOrEmpty(contactInfo.Description) == false)
            {
                longDescriptionEditText.Text = contactInfo.Description;
            }

            var selectedSubject = contactInfo.SelectedSubject;
            
            if (string.IsNullOrEmpty(selectedSubject) == false)
            {
                var subjects = contactInfo.Subjects;

                if (subjects.Contains(selectedSubject))
                {
                    adapter.UseHint = false;
                    spinner.SetSelection(subjects.IndexOf(selectedSubject));
                }
            }

            // Stores the short description and re-evaluates the button on each change.
            shortDescriptionEditText.TextChanged += (sender, e) =>
            {
                contactInfo.ShortDescription = e.Text.ToString();
                button.Enabled = contactInfo.ReadyToSend;
            };

            longDescriptionEditText.TextChanged += (sender, e) =>
            {
                contactInfo.Description = e.Text.ToString();
                button.Enabled = contactInfo.ReadyToSend;
                adapter.UseHint = false;
            };
            
            spinner.ItemSelected += (sender, e) =>
            {
                if (firstTimeItemSelected)
                {
                    firstTimeItemSelected = false;
                    return;
                }
                
                var currentUseHint = adapter.UseHint;
                
                adapter.UseHint = false;
                    
                var subjects = contactInfo.Subjects;
                
                // Position to subject: with the hint shown, position 2 maps to subjects[1];
                // without it, position 2 maps to subjects[2].
                var subject = subjects[e.Position - (currentUseHint ? 1 : 0)];
                
                if (currentUseHint)
                {
                    spinner.SetSelection(e.Position - 1);
                }
                
                contactInfo.SelectSubject(subject);
                
                button.Enabled = contactInfo.ReadyToSend;
            };

            button.Click += (sender, e) =>
            {
                // Passes null as the contact item, so the receiver has only the action and the
                // type to go on.
                mActionClicked(SupportAction, null, SupportContactActionType.Form);
            };

            return formView.FindViewById<LinearDropdownLayout>(Resource.Id.content);
        }

        /// <summary>
        /// Fixed square of 16 dp; FitXy stretches the drawable to fill it.
        /// </summary>
        private ImageView GetImageView(Drawable drawable)
        {
            var imageView = new ImageView(mContext);
            var layoutParams = new ViewGroup.LayoutParams(imageSize, imageSize);
            imageView.LayoutParameters = layoutParams;
            imageView.SetScaleType(ImageView.ScaleType.FitXy);
            imageView.SetImageDrawable(drawable);
            
            return imageView;
        }

        /// <summary>
        /// Full-width divider, 1 dp tall, placed after each social button and after the form
        /// button.
        /// </summary>
        private View GetLineView()
        {
            var line = new View(mContext);
            var layoutParams = new LinearLayout.LayoutParams(LinearLayout.LayoutParams.MatchParent, lineHeight);
            line.SetBackgroundColor(lineColor);
            line.LayoutParameters = layoutParams;

            return line;
        }

        /// <summary>
        /// Zero width with weight 1, so in a horizontal row it absorbs all remaining width.
        /// </summary>
        private View GetSpacerView()
        {
            var view = new View(mContext);
            var layoutParams = new LinearLayout.LayoutParams(0, LinearLayout.LayoutParams.MatchParent, 1f);
            view.LayoutParameters = layoutParams;

            return view;
        }

        private LottieAnimationView GetDotsView()
        {
            var animationView = new LottieAnimationView(mContext);
            
            var imageViewWidth = (int) TypedValue.ApplyDimension(ComplexUnitType.Dip, 27, rootView.Resources.DisplayMetrics);
            var imageViewHeight = (int) TypedValue.ApplyDimension(ComplexUnitType.Dip, 18, rootView.Resources.DisplayMetrics);
            var param = new LinearLayoutCompat.LayoutParams(imageViewWidth, imageViewHeight);

            animationView.LayoutParameters = param;
            // Side effect: the dots view field is set here, and the animation methods depend on
            // it.
            dotsView = animationView;

            return animationView;
        }

        /// <summary>
        /// Replaces all forms with one full-width bubble showing the action's Title above its
        /// FinishedText, separated by twice the padding.
        /// </summary>
        private void CreateFinishedOrErrorBubble()
        {
            formsWrapper.RemoveAllViews();
            
            var chatBubble = GetChatBubble();
            var param = chatBubble.LayoutParameters;
            param.Width = ViewGroup.LayoutParams.MatchParent;
            chatBubble.LayoutParameters = param;
            chatBubble.CornerRadius = padding * 2;
            
            var titleTextView = GetTextView(titleTextColor, titleTextSize);
            var subtitleTextView = GetTextView(bodyTextColor, bodyTextSize);
            
            titleTextView.Text = SupportAction.Title;
            titleTextView.SetPadding(0, 0, 0, padding * 2);
            
            subtitleTextView.Text = SupportAction.FinishedText;
            
            chatBubble.AddView(titleTextView);
            chatBubble.AddView(subtitleTextView);
            
            formsWrapper.AddView(chatBubble);
        }

        /// <summary>
        /// Handlers on the previous forms are detached before the list is replaced; then one bubble
        /// per item is built in order.
        /// </summary>
        private void CreateBubblesForEachContactOption(ContactAction action)
        {
            if (dropDownLayouts != null)
            {
                RemoveEventHandlers();
            }
            
            dropDownLayouts = new List<LinearDropdownLayout>();
            
            formsWrapper.RemoveAllViews();
            
            for (var i = 0; i < action.ContactItems.Count; i++)
            {
                // With 3 items, only index 2 is last: it gets no trailing spacer and drives the
                // scroll callback.
                var isLastItem = i == action.ContactItems.Count - 1;
                
                CreateChatBubbleWithForm(action.ContactItems[i], isLastItem);
            }
        }
        
        /// <summary>
        /// Layout of one bubble: a frame (info column with the overlay above it), then optionally
        /// the form button, a divider and the inflated form. Text falls back to NoInfoText when no
        /// contact info was found.
        /// </summary>
        private void CreateChatBubbleWithForm(SupportContactInfoItem baseSupportInfo, bool isLastItem)
        {
            var title = baseSupportInfo.Title;
            var text = baseSupportInfo.SubTitle;

            if (baseSupportInfo.ContactInfoFound == false)
            {
                text = baseSupportInfo.NoInfoText;
            }

            var callButtonText = baseSupportInfo.CallButtonText;
            var twitterButtonText = baseSupportInfo.TwitterText;
            var facebookButtonText = baseSupportInfo.FacebookText;
            var linkedinButtonText = baseSupportInfo.LinkedinText;
            var formButtonText = baseSupportInfo.ContactFormText;

            var twitterDrawable = ContextCompat.GetDrawable(mContext, Resource.Drawable.support_provider_twitter);
            var facebookDrawable = ContextCompat.GetDrawable(mContext, Resource.Drawable.support_provider_facebook);
            var linkedinDrawable = ContextCompat.GetDrawable(mContext, Resource.Drawable.support_provider_linkedin);
            var arrowDrawable = ContextCompat.GetDrawable(mContext, Resource.Drawable.rounded_arrow);
           
            var chatBubble = GetChatBubble();
            var param = chatBubble.LayoutParameters;
            param.Width = ViewGroup.LayoutParams.MatchParent;
            chatBubble.LayoutParameters = param;
            // A focusable, clickable bubble that takes focus before its descendants can pull focus
            // away from an edit field when tapped. That field's FocusChanged handler then hides
            // the keyboard.
            chatBubble.Focusable = true;
            chatBubble.FocusableInTouchMode = true;
            chatBubble.Clickable = true;
            chatBubble.DescendantFocusability = DescendantFocusability.BeforeDescendants;
            chatBubble.SetPadding(0, 0, 0, padding * 2);
            
            var frameLayout = new FrameLayout(mContext);
            frameLayout.LayoutParameters = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);

            LinearLayout informationWrapper = new LinearLayout(mContext);
            informationWrapper.LayoutParameters = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);
            informationWrapper.Orientation = Orientation.Vertical;

            // Starts Gone; only the description focus handlers in the contact forms show it.
            LinearLayout transparentOverlay = new LinearLayout(mContext);
            transparentOverlay.LayoutParameters = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent);
            transparentOverlay.SetBackgroundResource(Resource.Drawable.shape_rounded_corners_right_edges_and_bottom);
            transparentOverlay.Clickable = true;
            transparentOverlay.Focusable = true;
            transparentOverlay.FocusableInTouchMode = true;
            transparentOverlay.Visibility = ViewStates.Gone;
            
            var titleTextView = GetTextView(titleTextColor, titleTextSize);
            titleTextView.Id = Resource.Id.titleTextView;
            titleTextView.Text = title;
            titleTextView.SetPadding(padding * 2, padding * 2, padding * 2, padding * 2);
            informationWrapper.AddView(titleTextView);
            
            var textView = GetTextView(bodyTextColor, bodyTextSize);
            textView.Id = Resource.Id.textTextView;
            textView.Text = text;
            // Bottom padding is a quarter of the base padding; 16 px becomes 4 px.
            textView.SetPadding(padding * 2, 0, padding * 2, padding / 4 );
            informationWrapper.AddView(textView);

            // Each channel appears only when its value is non-empty. The call button's side inset
            // uses 1.5 × padding, truncated (21 px gives 31).
            if (string.IsNullOrEmpty(baseSupportInfo.PhoneNumber) == false)
            {
                var callButton = GetButton(callButtonText);
                callButton.Id = Resource.Id.callButton;
                
                callButton.Click += (sender, e) => mActionClicked(SupportAction, baseSupportInfo,
                    SupportContactActionType.Call);

                var buttonWrapper = new LinearLayout(mContext);
                buttonWrapper.LayoutParameters = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent,
                    ViewGroup.LayoutParams.WrapContent);
                buttonWrapper.SetPadding((int) (padding * 1.5f), 0, (int) (padding * 1.5f), 0);
                buttonWrapper.AddView(callButton);
                informationWrapper.AddView(buttonWrapper);
            }

            if (string.IsNullOrEmpty(baseSupportInfo.TwitterUrl) == false)
            {
                var twitterButton = GetSocialMediaButton(twitterDrawable, arrowDrawable, twitterButtonText,
                    baseSupportInfo, SupportContactActionType.Twitter);
                twitterButton.Id = Resource.Id.twitterButton;
                informationWrapper.AddView(twitterButton);

                var lineView = GetLineView();
                informationWrapper.AddView(lineView);
            }

            if (string.IsNullOrEmpty(baseSupportInfo.FacebookUrl) == false)
            {
                var facebookButton = GetSocialMediaButton(facebookDrawable, arrowDrawable, facebookButtonText,
                    baseSupportInfo, SupportContactActionType.Facebook);
                facebookButton.Id = Resource.Id.facebookButton;
                informationWrapper.AddView(facebookButton);

                var lineView = GetLineView();
                informationWrapper.AddView(lineView);
            }

            if (string.IsNullOrEmpty(baseSupportInfo.LinkedInUrl) == false)
            {
                var linkedinButton = GetSocialMediaButton(linkedinDrawable, arrowDrawable, linkedinButtonText,
                    baseSupportInfo, SupportContactActionType.LinkedIn);
                linkedinButton.Id = Resource.Id.linkedinButton;
                informationWrapper.AddView(linkedinButton);

                var lineView = GetLineView();
                informationWrapper.AddView(lineView);
            }

            // The overlay is added second, so it is drawn above the info column and intercepts its
            // taps while visible.
            frameLayout.AddView(informationWrapper);
            frameLayout.AddView(transparentOverlay);
            
            chatBubble.AddView(frameLayout);

            if (baseSupportInfo.ContactForm)
            {
                var formButton = GetContactFormButton(formButtonText);
                formButton.Id = Resource.Id.formButton;
                chatBubble.AddView(formButton);
                
                var lineView = GetLineView();
                chatBubble.AddView(lineView);

                LinearDropdownLayout formLayout;
                
                // Feedback type is checked first, so feedback items use the feedback form even if
                // they have subjects.
                if (baseSupportInfo.ContactType == SupportContactType.Feedback)
                {
                    formLayout = GetContactFormForFeedbackAction(chatBubble, baseSupportInfo);
                }
                else if (baseSupportInfo.HasSubjects)
                {
                    formLayout = GetContactFormForContactActionWithSubjects(chatBubble, baseSupportInfo, transparentOverlay);
                }
                else
                {
                    formLayout = GetContactFormForContactAction(chatBubble, baseSupportInfo, transparentOverlay);
                }

                // Links the form to its button; the expand and collapse handlers read the arrow
                // icon back through this Trigger.
                formLayout.Trigger = formButton;

                // A previously expanded form is reopened during the rebuild. Handlers are
                // subscribed only afterwards, so the arrow is rotated by a direct call; neither
                // the scroll action nor the flag lambda runs for this restore.
                if (baseSupportInfo.Expanded)
                {
                    formLayout.CollapseInitially = false;
                    formLayout.Expand(false);
                    OnContactFormExpanded(formLayout, new EventArgs());
                }
                
                formLayout.Expanded += OnContactFormExpanded;
                // The lambdas store the open/closed state on the item so that the next rebuild can
                // restore it.
                formLayout.Expanded += (sender, e) => baseSupportInfo.Expanded = true;
                formLayout.Collapsed += OnContactFormCollapsed;
                formLayout.Collapsed += (sender, e) => baseSupportInfo.Expanded = false;

                if (isLastItem)
                {
                    formLayout.Expanded += OnLastItemFormExpanded;
                }

                dropDownLayouts.Add(formLayout);
            }

            formsWrapper.AddView(chatBubble);

            // Items are separated by a spacer twice the padding tall; none follows the last item.
            if (isLastItem == false)
            {
                var spacer = new View(mContext);
                var spacerParams = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, padding * 2);
                spacer.LayoutParameters = spacerParams;
                formsWrapper.AddView(spacer);
            }

            // Repeated for every item with the same values; it lets the outer frame take focus
            // away from the fields too.
            wrapper.Focusable = true;
            wrapper.FocusableInTouchMode = true;
            wrapper.Clickable = true;
            wrapper.DescendantFocusability = DescendantFocusability.BeforeDescendants;
        }

        private void OnLastItemFormExpanded(object sender, EventArgs e)
        {
            mScrollAction();
        }

        /// <summary>
        /// Assumes the sender is a LinearDropdownLayout whose Trigger is a button from
        /// GetContactFormButton, since the tagged arrow is looked up there; 180 degrees flips the
        /// arrow.
        /// </summary>
        private void OnContactFormExpanded(object sender, EventArgs e)
        {
            var layout = sender as LinearDropdownLayout;
            var button = layout.Trigger as LinearLayout;
            var image = button.FindViewWithTag("arrowIcon") as ImageView;
            image.Rotation = 180;
        }
        
        /// <summary>
        /// Mirror of the expand handler, returning the arrow to 0 degrees.
        /// </summary>
        private void OnContactFormCollapsed(object sender, EventArgs e)
        {
            var layout = sender as LinearDropdownLayout;
            var button = layout.Trigger as LinearLayout;
            var image = button.FindViewWithTag("arrowIcon") as ImageView;
            image.Rotation = 0;
        }

        /// <summary>
        /// Shared by all edit fields: when one loses focus, the soft keyboard is hidden using that
        /// field's window token.
        /// </summary>
        private void FocusChanged(object sender, View.FocusChangeEventArgs args)
        {
            if (args.HasFocus == false)
            {
                var view = sender as View;
                var imm = (InputMethodManager) mContext.GetSystemService(Context.InputMethodService);
                imm.HideSoftInputFromWindow(view.WindowToken, HideSoftInputFlags.None);
            }
        }

        /// <summary>
        /// On explicit disposal, the named form handlers and the stored field's touch listener are
        /// detached before the base cleanup.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing == true)
            {
                RemoveEventHandlers();
                
                longDescriptionEditText?.SetOnTouchListener(null);
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Removes only the named handlers; the lambdas that write Expanded back to the items stay
        /// subscribed.
        /// </summary>
        private void RemoveEventHandlers()
        {
            if (dropDownLayouts == null)
            {
                return;
            }

            foreach (var layout in dropDownLayouts)
            {
                layout.Expanded -= OnContactFormExpanded;
                layout.Collapsed -= OnContactFormCollapsed;
                layout.Expanded -= OnLastItemFormExpanded;
            }
        }

        /// <summary>
        /// Passes the touch to the InterceptParentTouchEvent extension and returns false, so the
        /// event is not consumed and the edit text still handles it.
        /// </summary>
        public bool OnTouch(View v, MotionEvent e)
        {
            v.InterceptParentTouchEvent(e);
            return false;
        }
    }
}
