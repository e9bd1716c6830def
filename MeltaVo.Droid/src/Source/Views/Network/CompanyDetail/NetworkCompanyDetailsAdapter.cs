/*
 * Flattens a list of contact categories into one list of RecyclerView rows, where each category
 * name is a title row followed by that category's contacts. Assigning ContactCategoryItems
 * rebuilds the flat list and the list of title indexes together, then asks the view to refresh.
 * GetItemViewType uses the title indexes to choose type 0 or 1, and OnCreateViewHolder inflates
 * the matching holder. OnBindViewHolder casts the flat entry at each position back to a string or
 * a NetworkContact. Every contact holder receives both commands.
 */
using Android.Content;
using Android.Views;
using AndroidX.RecyclerView.Widget;
using MvvmCross.Commands;
using MeltaVo.Core.Model.Network;
using MeltaVo.Core.ViewModels.Network;
using System.Collections.Generic;
using System.Linq;

namespace MeltaVo.Droid.Source.Views.Network.CompanyDetail
{
    public class NetworkCompanyDetailsAdapter : RecyclerView.Adapter
    {
        private Context context;

        private IMvxCommand localClickedCommand;

        private IMvxCommand itemClickedCommand;

        private LayoutInflater mLayoutInflater;
        /// <summary>
        /// Flat indexes of the title rows; rebuilt together with flattendedSource so both describe
        /// the same row order.
        /// </summary>
        private List<int> titlePositions = new List<int>();
        /// <summary>
        /// Mixed rows: category names as string and contacts as NetworkContact. Null until the
        /// first non-null assignment, which keeps ItemCount at 0.
        /// </summary>
        private List<object> flattendedSource;

        private List<NetworkContactCategory> contactCategoryItems = new List<NetworkContactCategory>();

        public List<NetworkContactCategory> ContactCategoryItems
        {
            get => contactCategoryItems;
            // A null value is stored, but the previous flat list and display are left unchanged,
            // so old rows stay on screen until a non-null list arrives.
            set
            {
                contactCategoryItems = value;

                if (value != null)
                {
                    UpdateFlattenedSource();
                    NotifyDataSetChanged();
                }
            }
        }

        /// <summary>
        /// Walks the categories in order, appending each name and then its items while tracking the
        /// running index. Example: category A with 2 contacts and B with 1 gives [A, a1, a2, B, b1]
        /// and titlePositions [0, 3].
        /// </summary>
        private void UpdateFlattenedSource()
        {
            List<object> newFlattenedSource = new List<object>();

            titlePositions = new List<int>();
            int position = 0;
            foreach (var contactCategory in contactCategoryItems)
            {
                if (contactCategory.Items.Count >= 0)
                {
                    titlePositions.Add(position);
                    newFlattenedSource.Add(contactCategory.Name);
                    position++;
                }

                newFlattenedSource.AddRange(contactCategory.Items);
                // Advances past the contacts so the next title index lines up with the flat list.
                position = position + contactCategory.Items.Count;
            }

            flattendedSource = newFlattenedSource;
        }

        public NetworkCompanyDetailsAdapter(Context context, IMvxCommand localClickedCommand, IMvxCommand itemClickedCommand)
        {
            this.context = context;
            mLayoutInflater = LayoutInflater.From(context);
            this.localClickedCommand = localClickedCommand;
            this.itemClickedCommand = itemClickedCommand;
        }

        /// <summary>
        /// 0 is a title row and 1 a contact row; these values must match the cases in
        /// OnCreateViewHolder and OnBindViewHolder. Contains scans titlePositions, so the cost
        /// grows with the number of categories.
        /// </summary>
        public override int GetItemViewType(int position)
        {
            if (titlePositions.Contains(position))
            {
                return 0;
            }

            return 1;
        }

        public override int ItemCount => flattendedSource?.Count ?? 0;

        /// <summary>
        /// Inflates without attaching, because RecyclerView adds the view itself. Type 0 gives a
        /// title holder; type 1 gives a contact holder that also gets the context and both
        /// commands.
        /// </summary>
        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            View itemView;
            switch (viewType)
            {
                case 0:
                    itemView = mLayoutInflater.Inflate(
                            Resource.Layout.contactdetail_title_item,
                            parent,
                            attachToRoot: false);

                    return new NetworkTitleViewHolder(itemView);
                case 1:
                    itemView = mLayoutInflater.Inflate(
                           Resource.Layout.contactdetail_contact_item,
                           parent,
                           false);

                    return new NetworkContactViewHolder(itemView, context, localClickedCommand, itemClickedCommand);
            }

            // Reached only for view types other than 0 and 1, which GetItemViewType does not
            // produce.
            return null;
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            // Recomputes the type from the position so the casts below match the holder created
            // for that type.
            var viewType = GetItemViewType(position);
            switch (viewType)
            {
                case 0:
                    var contactCategoryString = flattendedSource[position] as string;

                    var titleHolder = holder as NetworkTitleViewHolder;
                    titleHolder.TitleTextView.Text = contactCategoryString;

                    // The first row gets no separator line; later titles show one to split the
                    // categories.
                    titleHolder.ShowLine = position != 0;
                    break;
                case 1:
                    var contact = flattendedSource[position] as NetworkContact;
                    var contactHolder = holder as NetworkContactViewHolder;
                    contactHolder.CircleNameTextView.Text = contact.NameInitial;
                    contactHolder.NameTextView.Text = contact.FullName;
                    contactHolder.FunctionTextView.Text = contact.Function;
                    contactHolder.SetLocal(contact.IsLocal);
                    // The holder keeps a reference to the contact it is showing.
                    contactHolder.Contact = contact;
                    // The star wrapper is hidden for the user's own contact (IsSelf).
                    contactHolder.StarViewWrapper.Visibility = contact == null || contact.IsSelf ? ViewStates.Gone : ViewStates.Visible;
                    break;
            }
        }
    }
}
