/*
 * Feeds a RecyclerView with Company rows, inflating one layout per row and wrapping it in a
 * CompanyDetailViewHolder that carries the navigation command. Replacing Companies or
 * ExplicitCompanyItemWidth calls NotifyDataSetChanged, so the next bind pass uses the new list or
 * width. Each bind fills the holder's texts and marker icon and stores the company on the holder,
 * and the holder's click handler later passes that company to the command.
 */
using System.Collections.Generic;

using Android.Content;
using Android.Runtime;
using Android.Views;
using Android.Widget;

using AndroidX.RecyclerView.Widget;

using MvvmCross.Commands;

using MeltaVo.Core.Model.Network;
using MeltaVo.Core.Utils;
using MeltaVo.Droid.Source.Extensions;

using View = Android.Views.View;

namespace MeltaVo.Droid.Source.Fragments.Network.TabFragments.Adapters.Companies
{
    public class CompanyDetailRecyclerAdapter : RecyclerView.Adapter
    {
        private LayoutInflater _layoutInflater;
        private Context _context;
        private List<Company> _company;
        private IMvxAsyncCommand<Company> navigateCommand;

        string mLastRefreshedMessage = string.Empty;

        /// <summary>
        /// Setting this rebinds every row. Only values above zero are applied to rows, so the
        /// default of -1, or zero, leaves each row at the width its layout gives it.
        /// </summary>
        public int ExplicitCompanyItemWidth
        {
            get
            {
                return _explicitCompanyItemWidth;
            }
            set
            {
                _explicitCompanyItemWidth = value;
                this.NotifyDataSetChanged();
            }
        }

        private int _explicitCompanyItemWidth = -1;

        public CompanyDetailRecyclerAdapter(Context context, IMvxAsyncCommand<Company> navigateCommand)
        {
            _layoutInflater = LayoutInflater.From(context);
            _company = new List<Company>();
            _context = context;
            this.navigateCommand = navigateCommand;
        }

        public List<Company> Companies
        {
            get
            {
                return _company;
            }
            set
            {
                _company = value;
                NotifyDataSetChanged();
            }
        }

        public override int ItemCount
        {
            get
            {
                // A null list counts as zero rows, so OnBindViewHolder is never asked to index
                // into it.
                return Companies is not null ? Companies.Count : 0;
            }
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            View view = _layoutInflater.Inflate(Resource.Layout.item_list_company_detail_pager, parent, false);
            return new CompanyDetailViewHolder(view, navigateCommand);
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            var company = Companies[position];

            var companyDetailViewHolder = holder as CompanyDetailViewHolder;

            if (company is not null && companyDetailViewHolder != null)
            {
                // The last row keeps its layout width. With three companies and a width of 300,
                // positions 0 and 1 get 300 and position 2 keeps its inflated width.
                if (ExplicitCompanyItemWidth > 0 && position != Companies?.Count - 1)
                {
                    companyDetailViewHolder.Wrapper.LayoutParameters.Width = ExplicitCompanyItemWidth;
                }

                companyDetailViewHolder.TitleTextView.Text = company.Name;
                companyDetailViewHolder.CurrentlyActiveEmployeeTextView.Text = company.CurrentWorkingText;
                companyDetailViewHolder.EmployeeWorkedTextView.Text = company.WorkingHasBeenWorkingText;
                companyDetailViewHolder.MarkerIcon.SetDrawableByName(_context, "ic_map_marker");

                // Stored last so that a tap on a recycled row reports the company bound most
                // recently, not the one it showed before.
                companyDetailViewHolder.Company = company;
            }
        }
    }
}
