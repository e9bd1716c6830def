/*
 * Binds a list of EnhancedNetworkContact to a RecyclerView, optionally preceded by one header row
 * that shows a message. When ShowNoLocalContactsItem is set, every contact moves down one adapter
 * position, and ItemCount, GetItemViewType and FindContactForAdapterPosition all apply that
 * offset. Contact rows take their texts, an oval initial badge, colours, left paddings and spacer
 * visibility from the contact's flags. The first holder's original left paddings are remembered so
 * indicators can be hidden and shown again. Row and delete taps come back from the holders and run
 * NavigateCommand or DeleteCommand.
 */
using System;
using System.Collections.Generic;

using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Graphics.Drawables.Shapes;
using Android.Util;
using Android.Views;
using Android.Widget;

using AndroidX.RecyclerView.Widget;

using MvvmCross.Commands;

using MeltaVo.Core.Model.Network;
using MeltaVo.Core.Utils;

namespace MeltaVo.Droid.Source.Fragments.Network.TabFragments.Adapters.Contacts
{
    public class ContactsRecyclerAdapter : RecyclerView.Adapter
    {
        /// <summary>
        /// View type ids. Any type other than ItemTypeNoLocalContacts inflates a contact row in
        /// OnCreateViewHolder.
        /// </summary>
        private const int ItemTypeNoLocalContacts = 1001;
        private const int ItemTypeContact = 1002;

        private Context _context;
        private LayoutInflater _inflater;

        private bool _allowSwipeToDelete = true;

        private List<EnhancedNetworkContact> _contacts = new List<EnhancedNetworkContact>();
        private string _suggestionsIndicationText = string.Empty;
        private string _noLocalContactsItemText = string.Empty;

        private bool _showAlphabeticalIndicators = true;
        private bool _showNoLocalContactsItem = false;

        /// <summary>
        /// A value of -1 means the padding is not yet captured. ExtractOriginalPaddingValues fills
        /// each value once, from the first contact holder created.
        /// </summary>
        private int _originalContactContentWrapperLeftPadding = -1;
        private int _originalFirstLetterWrapperLeftPadding = -1;

        public ContactsRecyclerAdapter(Context context, bool allowSwipeDeletion = true)
            : base()
        {
            _inflater = LayoutInflater.From(context);
            _context = context;
            _allowSwipeToDelete = allowSwipeDeletion;
        }

        public IMvxCommand<NetworkContact> NavigateCommand { get; set; }
        public IMvxCommand<NetworkContact> DeleteCommand { get; set; }

        public string SuggestionsIndicatorText
        {
            get { return _suggestionsIndicationText; }
            set
            {
                _suggestionsIndicationText = value;
                NotifyDataSetChanged();
            }
        }

        public string NoLocalContactsItemText
        {
            get { return _noLocalContactsItemText; }
            set
            {
                _noLocalContactsItemText = value;
                NotifyDataSetChanged();
            }
        }

        public List<EnhancedNetworkContact> Contacts
        {
            get
            {
                return _contacts;
            }
            set
            {
                _contacts = value;
                NotifyDataSetChanged();
            }
        }

        public bool ShowAlphabeticalIndicators
        {
            get
            {
                return _showAlphabeticalIndicators;
            }
            set
            {
                _showAlphabeticalIndicators = value;
                NotifyDataSetChanged();
            }
        }

        public bool ShowNoLocalContactsItem
        {
            get
            {
                return _showNoLocalContactsItem;
            }
            set
            {
                _showNoLocalContactsItem = value;
                NotifyDataSetChanged();
            }
        }

        /// <summary>
        /// Only position 0 can be the header, and only while the header flag is set.
        /// </summary>
        private bool IsNoLocalContactsItem(int adapterPosition)
        {
            return adapterPosition == 0 && _showNoLocalContactsItem;
        }

        private EnhancedNetworkContact FindContactForAdapterPosition(int adapterPosition)
        {
            try
            {
                // With the header shown, adapter position 3 maps to Contacts[2]; without it,
                // position 3 maps to Contacts[3]. An index outside the list makes the List indexer
                // throw ArgumentOutOfRangeException, which is logged here and turned into null so
                // the bind skips the row.
                int dataPosition = _showNoLocalContactsItem ? adapterPosition - 1 : adapterPosition;
                
                return Contacts[dataPosition];
            }
            catch (System.ArgumentOutOfRangeException argException)
            {
                LogTrace.TaggedTrace("ContactsRecyclerAdapter", $"Failed to find contact for adapterposition {adapterPosition}. Argument out of range: ", argException);

                return null;
            }
        }

        public override int ItemCount
        {
            get
            {
                // A null list counts as zero, and the header adds one. Five contacts with the
                // header shown give 6 rows.
                int result = Contacts is null ? 0 : Contacts.Count;
                result += ShowNoLocalContactsItem ? 1 : 0;
                return result;
            }
        }

        public override int GetItemViewType(int position)
        {
            return IsNoLocalContactsItem(position) ? ItemTypeNoLocalContacts : ItemTypeContact;
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            switch (viewType)
            {
                case ItemTypeNoLocalContacts:
                    View viewLocalContactHeader = _inflater.Inflate(Resource.Layout.view_no_local_contacs_list_item, parent, false);
                    return new NoLocalContacsItemViewHolder(viewLocalContactHeader);
                default:
                    View viewContact = _inflater.Inflate(Resource.Layout.view_contacts_list_item, parent, false);
                    ContactItemViewHolder contactViewHolder = new ContactItemViewHolder(viewContact, OnNetworkContactClicked, OnNetworkContactDeleteClicked);
                    // Captured right after inflation, before any bind changes the paddings, so the
                    // layout's own values are what get restored later.
                    ExtractOriginalPaddingValues(contactViewHolder);
                    return contactViewHolder;
            }
        }

        private void ExtractOriginalPaddingValues(ContactItemViewHolder viewHolder)
        {
            if (_originalFirstLetterWrapperLeftPadding < 0)
            {
                // First extract our padding settings before we alter them like for swipe row previews, so we
                // can reinstall them later if needed.
                _originalFirstLetterWrapperLeftPadding = viewHolder.FirstLetterWrapper.PaddingLeft;
            }

            if (_originalContactContentWrapperLeftPadding < 0)
            {
                _originalContactContentWrapperLeftPadding = viewHolder.ContactContentWrapperLayout.PaddingLeft;
            }
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            // OnCreateViewHolder builds holders by the same view type test, so a header position
            // receives a NoLocalContacsItemViewHolder.
            if (this.IsNoLocalContactsItem(position))
            {
                var noLocalContactsHolder = holder as NoLocalContacsItemViewHolder;
                noLocalContactsHolder.MessageTextView.Text = NoLocalContactsItemText;
            }
            else
            {
                EnhancedNetworkContact contact = FindContactForAdapterPosition(position);

                // If no contact is found for the position, the holder keeps whatever it showed
                // before.
                if (!(contact is null))
                {
                    ContactItemViewHolder contactItemholder = holder as ContactItemViewHolder;

                    contactItemholder.AlphabetTextView.Text = contact.NameInitial;
                    contactItemholder.FirstLetterTextView.Text = contact.NameInitial;
                    contactItemholder.NameTextView.Text = contact.FullName;
                    contactItemholder.CompanyTextView.Text = contact.Function;
                    contactItemholder.FirstLetterLayout.Background = CreateFirstLetterBackground(contact);

                    // The letter indicator is visible only on the first contact with a given
                    // initial. It is Invisible, which still takes space, on the others, and Gone
                    // for every row when indicators are off.
                    ViewStates locationViewState = contact.FirstWithInitial ? ViewStates.Visible : ViewStates.Invisible;
                    locationViewState = ShowAlphabeticalIndicators ? locationViewState : ViewStates.Gone;
                    contactItemholder.AlphabetWrapper.Visibility = locationViewState;

                    // With indicators on, the captured padding is restored, or 0 if none was
                    // captured; with indicators off, it is 0. A captured 24 gives 24 when on and 0
                    // when off.
                    int contactContentWrapperPaddingLeft = ShowAlphabeticalIndicators ? (_originalContactContentWrapperLeftPadding < 0 ? 0 : _originalContactContentWrapperLeftPadding) : 0;
                    int firstletterWrapperPaddingLeft = ShowAlphabeticalIndicators? (_originalFirstLetterWrapperLeftPadding < 0 ? 0 : _originalFirstLetterWrapperLeftPadding) : 0;

                    contactItemholder.ContactContentWrapperLayout.SetPadding(contactContentWrapperPaddingLeft,
                        contactItemholder.ContentWrapperLayout.PaddingTop,
                        contactItemholder.ContactContentWrapperLayout.PaddingRight,
                        contactItemholder.ContactContentWrapperLayout.PaddingBottom);
                    contactItemholder.FirstLetterWrapper.SetPadding(firstletterWrapperPaddingLeft,
                        contactItemholder.FirstLetterWrapper.PaddingTop,
                        contactItemholder.FirstLetterWrapper.PaddingRight,
                        contactItemholder.FirstLetterWrapper.PaddingBottom);

                    // Local contacts get a white row background, and other contacts a transparent
                    // one.
                    Color backgroundColor = new Color(AndroidX.Core.Content.ContextCompat.GetColor(_context, contact.IsLocal ? Android.Resource.Color.White : Android.Resource.Color.Transparent));
                    contactItemholder.FullItemWrapper.SetBackgroundColor(backgroundColor);

                    // The initial is drawn white on local contacts, whose badge uses their own
                    // colour. It is drawn in base2 on other contacts, whose badge
                    // CreateFirstLetterBackground makes white.
                    Color letterBackgroundColor = new Color(AndroidX.Core.Content.ContextCompat.GetColor(_context, contact.IsLocal ? Android.Resource.Color.White : Resource.Color.base2));
                    contactItemholder.FirstLetterTextView.SetTextColor(letterBackgroundColor);

                    // Only local contacts have a clickable delete area.
                    contactItemholder.DeleteButton.Clickable = contact.IsLocal;

                    // Spacers frame the local group or the suggestions group. The top spacer shows
                    // on the first row of a group and the bottom spacer on its last row.
                    if (contact.IsLocal)
                    {
                        contactItemholder.TopSpacer.Visibility = contact.FirstLocalContact ? ViewStates.Visible : ViewStates.Gone;
                        contactItemholder.BottomSpacer.Visibility = contact.LastLocalContact ? ViewStates.Visible : ViewStates.Gone;
                    }
                    else
                    {
                        contactItemholder.TopSpacer.Visibility = contact.FirstSuggestion ? ViewStates.Visible : ViewStates.Gone;
                        contactItemholder.BottomSpacer.Visibility = contact.LastSuggestion ? ViewStates.Visible : ViewStates.Gone;
                    }

                    // The hint text appears only on the first suggestion row, above the
                    // suggestions group.
                    contactItemholder.SuggestionsHintTextView.Visibility = contact.FirstSuggestion ? ViewStates.Visible : ViewStates.Gone;
                    contactItemholder.SuggestionsHintTextView.Text = SuggestionsIndicatorText;

                    // Set after all view updates so taps on this holder report this contact.
                    contactItemholder.NetworkContact = contact;
                }
            }
        }

        private Drawable CreateFirstLetterBackground(NetworkContact contact)
        {
            // Only a local contact with a colour string gets that colour; every other case gets
            // white. Color.ParseColor throws for a string it cannot parse.
            Color color = contact is not null && contact.IsLocal && contact.LocalColorHexCode is not null ? Color.ParseColor(contact.LocalColorHexCode) : Color.White;
            // A filled, anti-aliased oval with no stroke, drawn to the bounds of FirstLetterLayout
            // as its background.
            ShapeDrawable oval = new ShapeDrawable(new OvalShape());
            oval.Paint.Color = color;
            oval.Paint.SetStyle(Paint.Style.Fill);
            oval.Paint.StrokeWidth = 0f;
            oval.Paint.AntiAlias = true;

            return oval;
        }

        private void OnNetworkContactClicked(NetworkContact networkContact)
        {
            ExecuteCommand(NavigateCommand, networkContact);
        }

        private void OnNetworkContactDeleteClicked(NetworkContact networkContact)
        {
            ExecuteCommand(DeleteCommand, networkContact);
        }

        /// <summary>
        /// Shared by both tap paths. Nothing runs unless both the command and the contact are
        /// non-null.
        /// </summary>
        private void ExecuteCommand(IMvxCommand<NetworkContact> command, NetworkContact contact)
        {
            if (command is not null && contact is not null)
            {
                command.Execute(contact);
            }
        }
    }
}
