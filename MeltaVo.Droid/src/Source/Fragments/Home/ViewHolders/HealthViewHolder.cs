/*
 * Shows a health status internal message with a title, a body, a single navigate button, and a
 * background image chosen by message type. Each bind picks the safe or contagious drawable and
 * tints it white at low opacity. For one operation company, it then replaces that look with
 * colours read from the current theme. The navigate button runs the first action command of the
 * message.
 */
using System;
using System.Linq;
using Android.Content;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.Widget;
using AndroidX.Core.Content;
using MeltaVo.Core;
using MeltaVo.Core.Model.Messages.Internal;
using MeltaVo.Droid.Source.Controls;
using MeltaVo.Droid.Source.Extensions;
using MeltaVo.Droid.Source.Utilities;

namespace MeltaVo.Droid.Source.Fragments.Home.ViewHolders
{
    public class HealthViewHolder : InternalMessageViewHolder
    {
        private TitleTextView titleText;
        private AppCompatTextView messageText;
        private AppCompatButton navigateButton;
        private ImageView backgroundImage;
        private Context context;
        private FrameLayout healthCard;

        private Action<string> onHideMessage;

        public HealthViewHolder(View view, Context context, Action<string> onHideMessage) : base(view)
        {
            this.onHideMessage = onHideMessage;
            this.context = context;

            backgroundImage = view.FindViewById<ImageView>(Resource.Id.healthBackground);
            titleText = view.FindViewById<TitleTextView>(Resource.Id.healthTitle);
            messageText = view.FindViewById<AppCompatTextView>(Resource.Id.healthBody);
            navigateButton = view.FindViewById<AppCompatButton>(Resource.Id.healthNavigateButton);
            healthCard = view.FindViewById<FrameLayout>(Resource.Id.healthCard);

            navigateButton.Click += OnNavigateButtonClick;
        }

        protected override void SetInternalStateForNewMessage()
        {
            titleText.Text = title;
            messageText.Text = body;
            navigateButton.Text = actionTexts.FirstOrDefault();

            navigateButton.Visibility = hasAction ? ViewStates.Visible : ViewStates.Gone;

            // Only the two health types set a drawable. For any other type, the background already
            // on the image is kept and is still tinted below.
            if (internalMessage.MessageType == InternalMessageType.HealthSafe)
            {
                backgroundImage.SetBackground(ContextCompat.GetDrawable(context, Resource.Drawable.health_message_safe));
            }
            else if (internalMessage.MessageType == InternalMessageType.HealthContagious)
            {
                backgroundImage.SetBackground(ContextCompat.GetDrawable(context, Resource.Drawable.health_message_contagious));
            }

            // Mutate keeps the tint local to this view. An alpha of 0.2 draws the white shape at
            // one fifth opacity.
            backgroundImage.Background.Mutate().SetColorFilter(Android.Graphics.Color.White, PorterDuff.Mode.SrcIn);
            backgroundImage.Alpha = 0.2f;

            // This branch runs after the default styling and overrides it. The image is tinted
            // with a theme colour at full opacity, and the button and the card take theme colours
            // as well.
            if (CompanyUtils.Current == Core.OperationCompany.Daldaren)
            {
                // The colours come from theme attributes, so they follow whatever theme the
                // context carries.
                var backgroundColor = ThemeUtilities.ObtainThemeColor(context, Resource.Attribute.FirstColor);
                var iconColor = ThemeUtilities.ObtainThemeColor(context, Resource.Attribute.HalfTransparentBlack);
                var buttonColor = ThemeUtilities.ObtainThemeColor(context, Resource.Attribute.SecondColor);

                backgroundImage.Background.Mutate().SetColorFilter(iconColor, PorterDuff.Mode.SrcIn);
                backgroundImage.Alpha = 1.0f;
                navigateButton.Background.SetColorFilter(buttonColor, PorterDuff.Mode.SrcIn);
                healthCard.SetBackgroundColor(backgroundColor);
            }
        }

        private void OnNavigateButtonClick(object sender, EventArgs e) => internalMessage.ActionCommands.FirstOrDefault()?.Execute();

        /// <summary>
        /// Only the navigate click handler was attached, so only that handler is detached.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                navigateButton.Click -= OnNavigateButtonClick;
            }

            base.Dispose(disposing);
        }
    }
}
