/*
 * Shows a bound overview of the user's agreement documents. OnCreateView inflates the layout,
 * finds the containers, wires the external-links adapter and one blocking-loader presenter, and
 * then applies the bindings. The bound property setters drive the screen: a non-null search result
 * appends one block per document group to the scroll container and reveals the external links.
 * Each of three task flags raises or lowers the shared loader under its own key. The empty view is
 * sized from the container height, which is measured once on the first global layout and kept
 * across recreation through the saved state bundle.
 */
using Android.Views;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Views.Fragments;
using MileFen.Droid.Source.Molecules.Containers;
using MileFen.Droid.Source.Molecules.ExpansionPanels;
using MileFen.Droid.Source.Molecules.Loaders;
using MileFen.Droid.Source.Molecules.ListViews;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using MvvmCross.Base;
using MileFen.Core.Colors;
using MileFen.Core.Common.Models;
using MileFen.Core.Definitions.Molecules.Containers;
using MeltaVo.Core.Code.Main;
using MeltaVo.Core.Code.MyAgreements.Common;
using MeltaVo.Core.Code.MyAgreements.MyAgreementsOverview;
using MileFen.Core.Definitions.Molecules.Loaders;
using MileFen.Droid.Source.Common.RgnRecyclerView;
using MileFen.Droid.Source.Atoms.Dividers;
using MileFen.Droid.Source.Atoms.TextFields;
using MeltaVo.Droid.Code.Common;
using MeltaVo.Droid.Code.Common.Services.SaveAndRestore;
using ViewTreeObserver = Android.Views.ViewTreeObserver;

namespace MeltaVo.Droid.Code.MyAgreements.MyAgreementsOverview
{
    [MvxFragmentPresentation(typeof(MainViewModel), Resource.Id.content_frame, true)]
    public class MyAgreementsFragment : BaseFragment<MyAgreementsSubViewModel>
    {
        /// <summary>
        /// Kept only so the layout's child views can be looked up after inflation.
        /// </summary>
        private View _rootView;
        private Container _viewContainer, _categoriesContainer;
        private ListView _listViewExternalLinks;
        private MileFen.Droid.Source.Molecules.EmptyViews.EmptyView _emptyView;
        private Container _externalLinksContainer;
        /// <summary>
        /// Zero means the container has not been measured yet; any other value comes from the first
        /// global layout or from the saved state.
        /// </summary>
        private int _fragmentHeight;
        private MyAgreementsExternalLinksAdapter _myAgreementsExternalLinksAdapter;
        /// <summary>
        /// Stays null until OnCreateView, so the flag setters use a null check and flags bound
        /// earlier only store their value.
        /// </summary>
        private IBlockingLoaderPresenter _blockingLoaderPresenter;
        private DocumentsSearchResult _documentsSearchResult;
        private bool _emptyViewEnabled;
        private bool _getDocumentsTaskNotCompleted;
        private bool _downloadTaskNotCompleted;
        private bool _moreTaskNotCompleted;

        /// <summary>
        /// Binding target for the view model's search result.
        /// </summary>
        public DocumentsSearchResult DocumentsSearchResult
        {
            get => _documentsSearchResult;
            set
            {
                _documentsSearchResult = value;
                // A null result leaves the views that are already built in place.
                if (_documentsSearchResult != null)
                {
                    ConfigureDocumentsListView(_documentsSearchResult.DocumentGroups);
                    // The external links stay hidden until the first non-null result arrives.
                    _externalLinksContainer.Visibility = ViewStates.Visible;
                }
            }
        }

        /// <summary>
        /// Binding target; turning the flag off keeps the empty view's last size.
        /// </summary>
        public bool EmptyViewEnabled
        {
            get => _emptyViewEnabled;
            set
            {
                _emptyViewEnabled = value;
                if (_emptyViewEnabled)
                {
                    // The empty view fills two thirds of the measured height, e.g. 900 px gives
                    // 603 px. If the flag turns on before the first layout, the height is still
                    // zero and the view gets zero height until the first layout sets it again.
                    Android.Widget.LinearLayout.LayoutParams layoutParams = new Android.Widget.LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, (int)(_fragmentHeight * 0.67));
                    _emptyView.LayoutParameters = layoutParams;
                }
            }
        }

        /// <summary>
        /// Each task flag passes its own property name as the key, so all three share one
        /// presenter.
        /// </summary>
        public bool GetDocumentsTaskNotCompleted
        {
            get => _getDocumentsTaskNotCompleted;
            set
            {
                _getDocumentsTaskNotCompleted = value;
                _blockingLoaderPresenter?.Request(_getDocumentsTaskNotCompleted, nameof(GetDocumentsTaskNotCompleted));
            }
        }
        
        public bool DownloadTaskNotCompleted
        {
            get => _downloadTaskNotCompleted;
            set
            {
                _downloadTaskNotCompleted = value;
                _blockingLoaderPresenter?.Request(_downloadTaskNotCompleted, nameof(DownloadTaskNotCompleted));
            }
        }
        
        public bool MoreTaskNotCompleted
        {
            get => _moreTaskNotCompleted;
            set
            {
                _moreTaskNotCompleted = value;
                _blockingLoaderPresenter?.Request(_moreTaskNotCompleted, nameof(MoreTaskNotCompleted));
            }
        }

        /// <summary>
        /// The setters bound below use the views found here, so lookup must finish before
        /// SetDataBinding runs.
        /// </summary>
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Android.OS.Bundle savedInstanceState)
        {
            // Only the base call's side effects are used; the fragment returns its own inflated
            // view.
            base.OnCreateView(inflater, container, savedInstanceState);

            // The saved height is read back only when the fragment is recreated. A nonzero value
            // then skips the layout listener below.
            if (savedInstanceState != null)
            {
                RestoreInstanceState(RestoredData);
            }

            this.EnsureBindingContextIsSet();
            _rootView = this.BindingInflate(Resource.Layout.my_agreements_overview_fragment, null);
            _viewContainer = _rootView.FindViewById<Container>(Resource.Id.myAgreementsOverviewFragmentContainer);
            _categoriesContainer = _rootView.FindViewById<Container>(Resource.Id.myAgreementsOverviewFragmentScrollContainer);
            _emptyView = _rootView.FindViewById<MileFen.Droid.Source.Molecules.EmptyViews.EmptyView>(Resource.Id.myAgreementsOverviewFragmentEmptyView);
            _externalLinksContainer = _rootView.FindViewById<Container>(Resource.Id.myAgreementsOverviewFragmentExternalLinksContainer);
            _listViewExternalLinks = _rootView.FindViewById<ListView>(Resource.Id.myAgreementsOverviewFragmentExternalLinksListView);
            
            // A single adapter serves the external links. Its clicks go straight to the view
            // model's command, so ViewModel must already be set here.
            _myAgreementsExternalLinksAdapter = new MyAgreementsExternalLinksAdapter(BindingContext as IMvxAndroidBindingContext);
            _myAgreementsExternalLinksAdapter.ItemClickCommand = ViewModel.ExternalLinkClickCommand;
            _listViewExternalLinks.Adapter = _myAgreementsExternalLinksAdapter;
            
            _blockingLoaderPresenter = new BlockingLoaderPresenter(() => new BlockingLoader(Context));
            
            // Invisible rather than gone, so the container keeps its space in the layout.
            _externalLinksContainer.Visibility = ViewStates.Invisible;

            if (_fragmentHeight == 0)
            {
                _viewContainer.ViewTreeObserver.GlobalLayout += OnViewContainerDisplayed;
            }

            SetStyling();
            SetDataBinding();
            return _rootView;
        }

        /// <summary>
        /// Detaches the layout listener in case the first layout never fired and the handler did
        /// not remove itself.
        /// </summary>
        public override void OnDestroy()
        {
            if (_viewContainer != null) _viewContainer.ViewTreeObserver.GlobalLayout -=
                OnViewContainerDisplayed;
            
            base.OnDestroy();
        }

        public override void OnSaveInstanceState(Android.OS.Bundle outState)
        {
            // Only a measured height is saved. A zero value would tell the next instance nothing
            // that it doesn't already assume.
            if (_fragmentHeight != 0)
            {
                outState.PutInt("_fragmentHeight", _fragmentHeight);
            }

            base.OnSaveInstanceState(outState);
        }

        private void RestoreInstanceState(RestoredData restoredData)
        {
            if (restoredData != null)
            {
                _fragmentHeight = restoredData.GetInt("_fragmentHeight");
            }
        }

        /// <summary>
        /// Runs on a global layout of the view container, but it records the height only once.
        /// </summary>
        private void OnViewContainerDisplayed(object sender, System.EventArgs e)
        {
            ViewTreeObserver viewTreeObserver = sender as ViewTreeObserver;
            if (viewTreeObserver != null && viewTreeObserver.IsAlive)
            {
                // It's a good practice to unregister the callback when it's no longer needed, to avoid leaking the listener.
                // See also https://developer.android.com/reference/android/view/ViewTreeObserver.OnGlobalLayoutListener
                viewTreeObserver.GlobalLayout -= OnViewContainerDisplayed;
            }

            // If the height is already known, a later layout pass never overwrites it.
            if (_fragmentHeight == 0)
            {
                _fragmentHeight = _viewContainer.Height;
                // An empty view enabled before this measurement got zero height, so it is sized again.
                EmptyViewEnabled = _emptyViewEnabled;
            }
        }

        private void SetStyling()
        {
        }

        /// <summary>
        /// Binding direction and the fragment properties come from MvvmCross. Applying the set
        /// hands the current view model values to the setters above, which build the views.
        /// </summary>
        private void SetDataBinding()
        {
            var set = this.CreateBindingSet<MyAgreementsFragment, MyAgreementsSubViewModel>();
            set.Bind(this).For(p => p.DocumentsSearchResult)
                .To(vm => vm.DocumentsSearchResult);
            set.Bind(this).For(p => p.GetDocumentsTaskNotCompleted)
                .To(vm => vm.GetDocumentsTaskNotCompleted.IsNotCompleted);
            // The download flag tracks the view model's DownloadTask.
            set.Bind(this).For(p => p.DownloadTaskNotCompleted)
                .To(vm => vm.DownloadTask.IsNotCompleted);
            // The property named MoreTaskNotCompleted follows the view model's ShareTask.
            set.Bind(this).For(p => p.MoreTaskNotCompleted)
                .To(vm => vm.ShareTask.IsNotCompleted);
            set.Bind(this).For(p => p.EmptyViewEnabled)
                .To(vm => vm.EmptyViewEnabled);
            set.Apply();
        }

        /// <summary>
        /// Blocks are appended in group order to the scroll container. Groups whose document and
        /// subgroup lists are both null or empty add nothing.
        /// </summary>
        private void ConfigureDocumentsListView(List<DocumentGroup> documentGroups)
        {

            // A group that has both direct documents and subgroups adds two blocks, each with its
            // own title and divider.
            foreach (DocumentGroup documentGroup in documentGroups)
            {
                if (documentGroup.UserDocuments?.Count() > 0)
                {
                    ConstructGroupCategory(documentGroup, CreateDocumentTitle(documentGroup), new DefaultDivider(Context));
                }

                if (documentGroup.SubGroups?.Count() > 0)
                {
                    ConstructSubGroupCategory(documentGroup, CreateDocumentTitle(documentGroup), new DefaultDivider(Context));
                }
            }
        }

        /// <summary>
        /// A new title view is made for each block, because one view can only have one parent.
        /// </summary>
        private TitleXSTextField CreateDocumentTitle(DocumentGroup documentGroup)
        {
            TitleXSTextField documentTitle = new TitleXSTextField(Context);
            documentTitle.Text = documentGroup.Title;
            documentTitle.TextTintColor = ViewModel.TitleTextColor;
            return documentTitle;
        }

        /// <summary>
        /// Builds one block for a group's own documents. It shows the first three in a list and
        /// moves the rest into an expansion panel.
        /// </summary>
        private void ConstructGroupCategory(DocumentGroup documentGroup, TitleXSTextField documentTitle,
            DefaultDivider divider)
        {
            // The split is done by list position: with five documents, positions 0 to 2 go into
            // part one and 3 to 4 into part two. IndexOf returns the first matching position, so
            // an item equal to an earlier one lands wherever that earlier match is.
            var userDocumentsPartOne = documentGroup.UserDocuments
                .Where(userdoc => documentGroup.UserDocuments.IndexOf(userdoc) <= 2).ToList();

            var userDocumentsPartTwo = documentGroup.UserDocuments
                .Where(userdoc => documentGroup.UserDocuments.IndexOf(userdoc) > 2).ToList();


            Container mainContainer = new Container(Context) {Padding = 0, Spacing = 0};

            Container scrollContainer = new Container(Context) {PaddingTop = 10, PaddingLeft = 0, PaddingRight = 0, PaddingBottom = 0};

            ListView listViewPartOne = new ListView(Context) {Spacing = 10, Padding = 0};
            listViewPartOne.Items = userDocumentsPartOne;
            listViewPartOne.Adapter = GetAdapter();

            Container titleContainer = new Container(Context) {PaddingTop = 0, PaddingBottom = 0};
            titleContainer.AddView(documentTitle);

            scrollContainer.AddView(titleContainer);
            scrollContainer.AddView(listViewPartOne);

            mainContainer.AddView(scrollContainer);


            // A block with hidden documents ends with its panel and gets no divider, so the
            // divider passed in is used only in the else branch.
            if (userDocumentsPartTwo.Count() > 0)
            {
                ExpansionPanel moreDocumentsPanel = CreateExpansionPanel();

                moreDocumentsPanel.ContentContainer = CreateExpansionPanelContent(userDocumentsPartTwo);
                // A negative top padding pulls the panel up toward the list above it.
                moreDocumentsPanel.PaddingTop = -10;
                mainContainer.AddView(moreDocumentsPanel);
            }
            else
            {
                // The horizontal padding comes from OpcoOverrideDimension values cast to float.
                // The bottom padding of 10 separates this block from the next one.
                Container dividerContainer = new Container(Context){PaddingBottom = 10, PaddingRight = (float)new OpcoOverrideDimension(20, 0, 20), PaddingLeft = (float)new OpcoOverrideDimension(20, 0, 20)};
                dividerContainer.AddView(divider);
                mainContainer.AddView(dividerContainer);

            }
            
            _categoriesContainer.AddView(mainContainer);
        }

        /// <summary>
        /// Builds one block for a group's subgroups: the group title, every subgroup with its own
        /// title and documents, and then a divider. The divider is always added, unlike in
        /// ConstructGroupCategory.
        /// </summary>
        private void ConstructSubGroupCategory(DocumentGroup documentGroup, TitleXSTextField documentTitle, DefaultDivider divider)
        {
            Container mainContainer = new Container(Context){Padding = 0, Spacing = 0};

            Container titleContainer = new Container(Context) {PaddingTop = 10, PaddingBottom = 0};
            titleContainer.AddView(documentTitle);
            mainContainer.AddView(titleContainer);

            Container subGroupItemsContainer = new Container(Context){Padding = 0, Spacing = 0};
            subGroupItemsContainer.AddView(CreateSubGroupItemsView(documentGroup.SubGroups));
            mainContainer.AddView(subGroupItemsContainer);
            
            
            Container dividerContainer = new Container(Context){PaddingBottom = 10, PaddingRight = (float)new OpcoOverrideDimension(20, 0, 20), PaddingLeft = (float)new OpcoOverrideDimension(20, 0, 20)};
            dividerContainer.AddView(divider);
            mainContainer.AddView(dividerContainer);
            
            _categoriesContainer.AddView(mainContainer);
        }

        /// <summary>
        /// A new adapter is made for each list, and each one is wired to the view model's download
        /// and share commands. Lists inside expansion panels pass 0 for the side padding, while the
        /// top-level lists pass null.
        /// </summary>
        private MyAgreementsDocumentAdapter GetAdapter(float? paddingLeftAndRight = null)
        {
            MyAgreementsDocumentAdapter adapter = new MyAgreementsDocumentAdapter(BindingContext as IMvxAndroidBindingContext, paddingLeftAndRight);
            adapter.DownloadCommand = ViewModel.DownloadDocumentAsyncCommand;
            adapter.ShareCommand = ViewModel.ShareDocumentAsyncCommand;
            return adapter;
        }

        /// <summary>
        /// Each subgroup adds its title container, its first list and, when needed, a panel as
        /// siblings inside one returned container.
        /// </summary>
        private Container CreateSubGroupItemsView(List<SubDocumentGroup> subDocuments)
        {
            Container subGroupItemsContainer = new Container(Context){Padding = 0, Spacing = 0};

            foreach (SubDocumentGroup subDocument in subDocuments)
            {
                // With seven documents, part one gets the first three and part two the remaining
                // four. With two documents, the count minus three is negative, and both Skip and
                // Take then give an empty part two.
                var userDocumentsPartOne = subDocument.UserDocuments.Take(3).ToList();
                var userDocumentsPartTwo = subDocument.UserDocuments.Skip(3).Take(subDocument.UserDocuments.Count()-3).ToList();
                
                // This container holds only the title; the list and panel are added beside it, not
                // inside it.
                Container subGroupItemContainer = new Container(Context){PaddingLeft = 0, PaddingRight = 0};;

                BodyLTextField subGroupItemTitle = new BodyLTextField(Context) {Text = subDocument.Title};
                subGroupItemTitle.TextTintColor = ViewModel.SubGroupTitleTextColor;

                Container subGroupItemTitleContainer = new Container(Context){PaddingTop = 0, PaddingBottom = 0};
                subGroupItemTitleContainer.AddView(subGroupItemTitle);
                
                subGroupItemContainer.AddView(subGroupItemTitleContainer);

                ListView listViewPartOne = new ListView(Context) {Spacing = 10};
                listViewPartOne.Items = userDocumentsPartOne;
                listViewPartOne.Adapter = GetAdapter();
                
                subGroupItemsContainer.AddView(subGroupItemContainer);
                
                subGroupItemsContainer.AddView(listViewPartOne);
                
                if (userDocumentsPartTwo.Count()>0)
                {
                    ExpansionPanel expansionPanel = CreateExpansionPanel();
                    expansionPanel.Padding = 0;
                    expansionPanel.PaddingLeft = 0;
                    expansionPanel.PaddingRight = 0;
                    // Side padding is removed and the bottom padding is negative, so the nested
                    // panel sits flush with the subgroup list above it.
                    expansionPanel.PaddingBottom = -10;

                    expansionPanel.ContentContainer = CreateExpansionPanelContent(userDocumentsPartTwo);
                    expansionPanel.ContentContainer.PaddingTop = 10;
                    // A transparent divider keeps the panel from drawing a visible line between
                    // subgroups.
                    expansionPanel.DividerColor = Color.Transparent;
                    subGroupItemsContainer.AddView(expansionPanel);
                }
            }

            return subGroupItemsContainer;
        }

        /// <summary>
        /// Every panel starts with the add icon and shares one ExpansionChanged handler. The
        /// handler finds the panel through the sender, so no per-panel state is kept.
        /// </summary>
        private ExpansionPanel CreateExpansionPanel()
        {
            ExpansionPanel expansionPanel = new ExpansionPanel(Context)
                                            {
                                                LeftImageResource = "basic_add_circle",
                                                ExpandedTitleText = ViewModel.ExpandedText,
                                                CollapsedTitleText = ViewModel.CollapsedText,
                                                IsInvertedExpansionPanel = true,
                                                PaddingBottom = 20,
                                                BackgroundColor = Color.Transparent
                                            };
            
            expansionPanel.ExpansionChanged += OnExpansionChanged;
            
            return expansionPanel;
        }
        
        /// <summary>
        /// An empty list gives an empty content container. The callers here only pass a non-empty
        /// part two.
        /// </summary>
        private Container CreateExpansionPanelContent(List<UserDocument> userDocumentsPartTwo)
        {
            var expansionPanelContentContainer = new Container(Context){Padding = 0, BackgroundColor = Color.Transparent};
            
            if (userDocumentsPartTwo.Count > 0)
            {
                var listViewPartTwo = new ListView(Context)
                                      {
                                          Spacing = 10,
                                          Adapter = GetAdapter(0),
                                          Items = userDocumentsPartTwo
                                      };
                expansionPanelContentContainer.AddView(listViewPartTwo);
            }

            return expansionPanelContentContainer;
        }

        /// <summary>
        /// Swaps the panel's left icon between minus (expanded) and add (collapsed). It then
        /// reports the new state to the view model, and the null checks let a missing view model or
        /// command pass without effect.
        /// </summary>
        private void OnExpansionChanged(object sender, System.EventArgs e)
        {
            var senderExpansionPanel = sender as ExpansionPanel;
            if (senderExpansionPanel != null)
            {
                if (senderExpansionPanel.IsExpanded)
                {
                    senderExpansionPanel.LeftImageResource = "basic_minus_circle";
                }
                else
                {
                    senderExpansionPanel.LeftImageResource = "basic_add_circle";
                }

                // ExecuteAsync is not awaited, so the handler returns before the command finishes.
                ViewModel?.ExpansionChangedForItemCommand?.ExecuteAsync(senderExpansionPanel.IsExpanded);
            }
        }
    }
}
