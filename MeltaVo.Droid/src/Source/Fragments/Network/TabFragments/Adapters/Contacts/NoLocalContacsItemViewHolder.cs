/*
 * Holds the single message view of the header row that ContactsRecyclerAdapter places at position
 * 0 while ShowNoLocalContactsItem is set; the adapter writes its text on each bind.
 */
using Android.Views;

using AndroidX.AppCompat.Widget;
using AndroidX.RecyclerView.Widget;

namespace MeltaVo.Droid.Source.Fragments.Network.TabFragments.Adapters.Contacts
{
    public class NoLocalContacsItemViewHolder : RecyclerView.ViewHolder
    {
        public NoLocalContacsItemViewHolder(View root)
            : base(root)
        {
            MessageTextView = root.FindViewById<AppCompatTextView>(Resource.Id.contactsHintTextView);
        }

        public AppCompatTextView MessageTextView { get; private set; }
    }
}
