/*
 * Exception thrown when load-more is used with an unsupported layout manager; the message names
 * its runtime type.
 */
using System;
using AndroidX.RecyclerView.Widget;

namespace MeltaVo.Droid.Source.Controls.DynamicRecycler.LoadMOre
{
    public class UnSupportedMoreLoadingLayoutManagerException : Exception
    {
        /// <summary>
        /// Calls GetType() on the argument, so a null layout manager throws before the message is
        /// built.
        /// </summary>
        public UnSupportedMoreLoadingLayoutManagerException(RecyclerView.LayoutManager layoutmanager) : this("DynamicRecyclerView it's load-more functionality is not supported for the current layout-manager: '" + layoutmanager.GetType().Name + "'. Supported types are: LinearLayoutManager, GridLayoutManager and StaggeredGridLayoutManager"){

        }

        public UnSupportedMoreLoadingLayoutManagerException(string message) : base(message){
        }
    }
}
