/*
 * Abstract base for recycler view holders that show an internal message. SetInternalMessage keeps
 * the message, caches its texts and its list of action texts, and sets hasHideOption from a
 * non-null HideCommand. It sets hasAction from a non-empty ActionCommands list, then calls the
 * SetInternalStateForNewMessage hook, which subclasses override to fill their views from these
 * fields.
 */
using Android.Views;
using AndroidX.RecyclerView.Widget;
using MvvmCross.Commands;
using MeltaVo.Core.Model.Messages.Internal;
using System.Collections.Generic;

namespace MeltaVo.Droid.Source.Fragments.Home.ViewHolders
{
    #region SUPER INTERNAL MESSAGE VIEW HOLDER

    public abstract class InternalMessageViewHolder : RecyclerView.ViewHolder
    {
        protected InternalMessage internalMessage;

        protected string title;

        protected string body;

        protected string hideText;
        protected bool hasHideOption;

        protected bool hasAction;
        /// <summary>
        /// Starts as an empty list so an unbound holder reads no action text. SetInternalMessage
        /// replaces this reference with the message's own list.
        /// </summary>
        protected List<string> actionTexts = new List<string>();

        public InternalMessageViewHolder(View view) : base(view)
        {
        }


        #region  PUBLIC API

        public void SetInternalMessage(InternalMessage internalMessage)
        {
            this.internalMessage = internalMessage;
            title = internalMessage.Title;
            body = internalMessage.Body;

            hideText = internalMessage.HideText;
            actionTexts = internalMessage.ActionTexts;

            hasHideOption = internalMessage.HideCommand != null;
            // Reading Count requires ActionCommands to be non-null on every message passed in.
            hasAction = internalMessage.ActionCommands.Count > 0;

            SetInternalStateForNewMessage();
        }

        #endregion



        #region INTERNAL STATE MANIPULATION

        protected virtual void SetInternalStateForNewMessage() { }

        #endregion
    }

    #endregion
}
