/*
 * Carries the new title string as given, which may be null, fixed at construction.
 */
namespace MeltaVo.Droid.Source.Widgets.SelectionWidget
{
    public class SelectionTitleChangedEventArgs
    {

        public SelectionTitleChangedEventArgs(string newTitle)
            : base()
        {
            NewTitle = newTitle;
        }
        public string NewTitle { get; private set; }
    }
}
