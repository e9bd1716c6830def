/*
 * Abstract base for recycler view holders that show a home message. SetHomeMessage keeps the
 * message and copies its title, body, hide, action and date texts into protected fields. It then
 * derives two flags from whether the hide and action commands exist, and finally calls the
 * SetInternalStateForNewMessage hook, which subclasses override to push that cached state into
 * their own views.
 */
using Android.Views;
using AndroidX.RecyclerView.Widget;
using MeltaVo.Core.Model.Messages.Home;


namespace MeltaVo.Droid.Source.Fragments.Home.ViewHolders
{
    public abstract class HomeMessageViewHolder : RecyclerView.ViewHolder
    {
        protected HomeMessage homeMessage;

        protected string title;

        protected string body;

        protected string hideText;

        protected string navigationText;

        protected string creationDateText;



        protected bool hasHideOption;

        protected bool hasAction;

        public HomeMessageViewHolder(View view) : base(view)
        {

        }

        #region  PUBLIC API

        public void SetHomeMessage(HomeMessage homeMessage)
        {
            this.homeMessage = homeMessage;
            title = homeMessage.Title;
            body = homeMessage.Body;

            hideText = homeMessage.HideText;
            navigationText = homeMessage.ActionText;
            creationDateText = homeMessage.DateText;

            // Both flags depend on whether the commands are present, not on the texts. A message
            // with an ActionText but a null ActionCommand still leaves hasAction false.
            hasHideOption = homeMessage.HideCommand != null;
            hasAction = homeMessage.ActionCommand != null;

            // The hook runs last, so an override can rely on every field above already holding the
            // new message's values.
            SetInternalStateForNewMessage();
        }

        #endregion



        #region INTERNAL STATE MANIPULATION

        protected virtual void SetInternalStateForNewMessage() { }

        #endregion
    }
}
