using Android.Graphics;
using Android.OS;
using Android.Views;
using AndroidX.Transitions;
using MeltaVo.Core.Model.Vacancies;
using MileFen.Droid.Source.Animation;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Threading.Tasks;
using MeltaVo.Core.Utils;
using MileFen.Core.Utils;
using MileFen.Droid.Source.Molecules.Containers;
using MileFen.Droid.Source.Animation;
using Android.Widget;

namespace MeltaVo.Droid.Code.Vacancies.Common
{

    /// <summary>
    /// Keeps personalised section views in line with collection change events by queueing them and
    /// applying them one by one on a background task, with view work sent to the main thread.
    /// </summary>
    public class VacanciesPersonalizedViewHelper
    {
        private ScrollView _scrollView;
        private Container _contentContainer;
        private readonly List<VacanciesPersonalizedViewHolder> _viewHolders = new List<VacanciesPersonalizedViewHolder>();
        private Action<PersonalizedVacancySection, int> _createViewHolderForItemAtIndex;
        private Action _notifyDataSetChanged;
        private List<NotifyCollectionChangedEventArgs> _changes = new List<NotifyCollectionChangedEventArgs>();
        private bool _busyWithChanges;

        public VacanciesPersonalizedViewHelper(
            ScrollView scrollView,
            Container contentContainer,
            List<VacanciesPersonalizedViewHolder> viewHolders,
            Action<PersonalizedVacancySection, int> createViewHolderForItemAtIndex,
            Action notifyDataSetChanged)
        {
            _scrollView = scrollView;
            _contentContainer = contentContainer;
            // The given list replaces the field's initial value, so holders added by the creation
            // callback are seen here as well.
            _viewHolders = viewHolders;
            _createViewHolderForItemAtIndex = createViewHolderForItemAtIndex;
            _notifyDataSetChanged = notifyDataSetChanged;
        }

        public void OnItemsSourceCollectionChanged(object sender, NotifyCollectionChangedEventArgs notifyCollectionChangedEventArgs)
        {
            bool startWorker;
            lock (_changes)
            {
                // A change that cancels the last queued change for the same section is dropped, and
                // that queued change is removed too. The check runs under the lock, as the worker
                // takes changes from the queue meanwhile.
                if (IsActionRedundant(notifyCollectionChangedEventArgs))
                {
                    return;
                }

                _changes.Add(notifyCollectionChangedEventArgs);

                // Only one worker runs at a time; while one is busy it picks up changes added to the
                // queue. The flag is read and set under the lock the worker clears it in.
                startWorker = !_busyWithChanges;
                _busyWithChanges = true;
            }

            if (startWorker)
            {
                Task.Run(async () =>
                {
                    try
                    {
                        await HandleNextChangeInQueue();
                    }
                    catch (Exception)
                    {
                        // A failed change ends this worker, so the flag is cleared for the next
                        // change to start a new one.
                        lock (_changes)
                        {
                            _busyWithChanges = false;
                        }
                    }
                });
            }
        }

        /// <summary>
        /// Returns the section a change is about: the first new item not also among the old items
        /// for Add, the first position whose section was replaced (with another type or only new
        /// data) for Replace, and the first old item not
        /// among the new items for Remove. Reset and other actions give null.
        /// </summary>
        private PersonalizedVacancySection GetSectionForNotifiyCollectionChangedEvent(NotifyCollectionChangedEventArgs notifyCollectionChanged)
        {
            PersonalizedVacancySection section = null;

            if (notifyCollectionChanged == null)
            {
                return section;
            }

            IList oldVacanciesPersonalized = new ArrayList();
            IList newVacanciesPersonalized = new ArrayList();

            if (notifyCollectionChanged.OldItems != null)
            {
                oldVacanciesPersonalized = notifyCollectionChanged.OldItems;
            }

            if (notifyCollectionChanged.NewItems != null)
            {
                newVacanciesPersonalized = notifyCollectionChanged.NewItems;
            }

            if (notifyCollectionChanged.Action == NotifyCollectionChangedAction.Add)
            {
                foreach (var newItem in newVacanciesPersonalized)
                {
                    if (!oldVacanciesPersonalized.Contains(newItem))
                    {
                        section = newItem as PersonalizedVacancySection;
                        break;
                    }
                }
            }
            else if (notifyCollectionChanged.Action == NotifyCollectionChangedAction.Replace)
            {
                // Assumes old and new item lists are the same length and hold sections, as in a
                // Replace event.
                for (int i = 0; i < oldVacanciesPersonalized.Count; i++)
                {
                    var oldItem = oldVacanciesPersonalized[i] as PersonalizedVacancySection;
                    var newItem = newVacanciesPersonalized[i] as PersonalizedVacancySection;

                    if (oldItem != newItem)
                    {
                        section = newItem;
                        break;
                    }
                }
            }
            else if (notifyCollectionChanged.Action == NotifyCollectionChangedAction.Remove)
            {
                foreach (var oldItem in oldVacanciesPersonalized)
                {
                    if (!newVacanciesPersonalized.Contains(oldItem))
                    {
                        section = oldItem as PersonalizedVacancySection;
                        break;
                    }
                }
            }

            return section;
        }

        private bool IsActionRedundant(NotifyCollectionChangedEventArgs notifyCollectionChanged)
        {
            PersonalizedVacancySection addedOrRemovedSection = GetSectionForNotifiyCollectionChangedEvent(notifyCollectionChanged);

            // A change with no known section can never be cancelled out.
            if (addedOrRemovedSection == null || addedOrRemovedSection.PersonalizedVacancyType == PersonalizedVacancyType.Unknown)
            {
                return false;
            }

            List<NotifyCollectionChangedEventArgs> collectionChangedEventsForSameSectionAsGiven = new List<NotifyCollectionChangedEventArgs>();

            if (_changes.Count == 0)
            {
                return false;
            }

            foreach (var change in _changes)
            {
                PersonalizedVacancySection sectionInQueue = GetSectionForNotifiyCollectionChangedEvent(change);

                if (sectionInQueue == null || sectionInQueue.PersonalizedVacancyType == PersonalizedVacancyType.Unknown || sectionInQueue.PersonalizedVacancyType != addedOrRemovedSection.PersonalizedVacancyType)
                {
                    continue;
                }

                collectionChangedEventsForSameSectionAsGiven.Add(change);
            }

            if (collectionChangedEventsForSameSectionAsGiven.Count == 0)
            {
                return false;
            }

            // Only the most recent queued change of the same type is compared, so an add, remove,
            // add sequence collapses to the first add.
            var lastActionFromQueueForSamePersonalizedVacanciesSection = collectionChangedEventsForSameSectionAsGiven[collectionChangedEventsForSameSectionAsGiven.Count - 1];

            // Add & Remove -> nothing changed
            if (lastActionFromQueueForSamePersonalizedVacanciesSection.Action == NotifyCollectionChangedAction.Add && notifyCollectionChanged.Action == NotifyCollectionChangedAction.Remove)
            {
                lock (_changes)
                {
                    _changes.Remove(lastActionFromQueueForSamePersonalizedVacanciesSection);
                }

                return true;
            }
            // Remove & Add -> nothing changed
            else if (lastActionFromQueueForSamePersonalizedVacanciesSection.Action == NotifyCollectionChangedAction.Remove && notifyCollectionChanged.Action == NotifyCollectionChangedAction.Add)
            {
                lock (_changes)
                {
                    _changes.Remove(lastActionFromQueueForSamePersonalizedVacanciesSection);
                }

                return true;
            }
            // Add & Add -> positions could have changed
            // Remove & remove -> result can not be in queue since there can't be multiple of the same PersonalizedVacancyType
            // Add & replace can't happen since it would have canceled out previously in this PersonalizedVacancySection if there would be a replace with same PersonalizedVacancyType then the removed

            return false;
        }

        private async Task HandleNextChangeInQueue(int depth = 0)
        {
            // The queue is read until empty by recursion, one level per change.
            _busyWithChanges = true;

            var changesAmount = _changes.Count;

            if (changesAmount > 0)
            {
                NotifyCollectionChangedEventArgs nextChange;
                lock (_changes)
                {
                    nextChange = _changes[0];
                    _changes.RemoveAt(0);
                }

                PersonalizedVacancySection sectionToAddToRemoveOrToReplace = GetSectionForNotifiyCollectionChangedEvent(nextChange);

                switch (nextChange.Action)
                {
                    // A new section should be added, the section belonging to the change has to be retrieved
                    case NotifyCollectionChangedAction.Add:
                        await AddSection(sectionToAddToRemoveOrToReplace, nextChange.NewStartingIndex);
                        break;
                    // The same section at the same index is the basis for a replacement, only the data of the section changed
                    case NotifyCollectionChangedAction.Replace:
                        await ReplaceSection(sectionToAddToRemoveOrToReplace, nextChange.NewStartingIndex);
                        break;
                    // A certain section is removed it has to be retrieved and determined which section in the layout should be removed
                    case NotifyCollectionChangedAction.Remove:
                        await RemoveSection(sectionToAddToRemoveOrToReplace);
                        break;
                    case NotifyCollectionChangedAction.Reset:
                        await ResetSections();
                        break;
                }
            }

            if (_changes.Count > 0)
            {
                await HandleNextChangeInQueue(depth + 1);
            }

            // Only the outermost call clears the busy flag, so nested calls cannot end it early. It
            // is cleared under the queue's lock and only with the queue empty, so a change added
            // after the check above is handled here instead of being left without a worker.
            if (depth == 0)
            {
                bool moreChanges;
                lock (_changes)
                {
                    moreChanges = _changes.Count > 0;
                    _busyWithChanges = moreChanges;
                }

                if (moreChanges)
                {
                    await HandleNextChangeInQueue();
                }
            }
        }

        /// <summary>
        /// The section is created on the main thread without waiting for it, so the next change may
        /// begin before this view exists.
        /// </summary>
        private Task AddSection(PersonalizedVacancySection addedResult, int newStartingIndex)
        {
            if (addedResult != null)
            {
                ThreadHelper.InvokeOnMainThread(() =>
                {
                    _createViewHolderForItemAtIndex(addedResult, newStartingIndex);
                });
            }

            return Task.CompletedTask;
        }

        private Task ReplaceSection(PersonalizedVacancySection replacedResult, int newStartingIndex)
        {
            if (replacedResult == null || _viewHolders == null || _viewHolders.Count == 0)
            {
                return Task.CompletedTask;
            }

            ThreadHelper.InvokeOnMainThread(() =>
            {
                // Assumes a holder exists at that index; only its data is updated, with no new
                // view.
                var viewHolderAtLocation = _viewHolders[newStartingIndex];

                viewHolderAtLocation.PersonalizedVacancyResult = replacedResult;
            });

            return Task.CompletedTask;
        }

        private async Task RemoveSection(PersonalizedVacancySection removedResult)
        {
            if (removedResult == null || _viewHolders == null || _viewHolders.Count == 0)
            {
                return;
            }

            // The holders are looked up on the main thread, which adds and removes them.
            VacanciesPersonalizedViewHolder correctViewHolder = null;
            View viewToBeRemoved = null;
            await ThreadHelper.InvokeOnMainThreadAsync(() =>
            {
                // Section types are expected to be unique, so the first holder of the removed type is
                // the one to remove.
                correctViewHolder = _viewHolders.FirstOrDefault(x => x.PersonalizedVacancyResult.PersonalizedVacancyType == removedResult.PersonalizedVacancyType);
                var index = _viewHolders.FindIndex(x => x.PersonalizedVacancyResult.PersonalizedVacancyType == removedResult.PersonalizedVacancyType);
                // Holder index and container child index are expected to line up.
                viewToBeRemoved = _contentContainer.GetChildAt(index);
                return Task.CompletedTask;
            });

            var taskCompletionSourceForAddressDetermining = new TaskCompletionSource<bool>();
            if (correctViewHolder != null && viewToBeRemoved != null)
            {
                ThreadHelper.InvokeOnMainThread(() =>
                {
                    Rect removedViewRect = new Rect();
                    // The bounds are read before the fade so the overlap test uses where the view
                    // was.
                    viewToBeRemoved.GetHitRect(removedViewRect);

                    Rect visibleRect = new Rect();
                    new Animator().DoAnimation(viewToBeRemoved, AnimationType.FadeOut, 0, 300, 0, () =>
                    {
                        _contentContainer.RemoveView(viewToBeRemoved);

                        if(_scrollView != null)
                        {
                            _scrollView.GetDrawingRect(visibleRect);

                            // The slide transition only runs when the removed view was visible, so
                            // layout changes elsewhere are not animated.
                            if (Rect.Intersects(removedViewRect, visibleRect))
							{
                                TransitionManager.BeginDelayedTransition(_contentContainer);
                            }
                        }
                        
                        _viewHolders.Remove(correctViewHolder);
                        // Completing here holds the queue until the 300 ms fade and removal are
                        // done, so the next change sees the updated holders.
                        taskCompletionSourceForAddressDetermining.TrySetResult(true);
                    }, null);
                });

                await taskCompletionSourceForAddressDetermining.Task;
            }
        }

        /// <summary>
        /// A reset rebuilds everything through the owner's callback without waiting for it.
        /// </summary>
        private Task ResetSections()
        {
            ThreadHelper.InvokeOnMainThread(() =>
            {
                _notifyDataSetChanged();
            });

            return Task.CompletedTask;
        }
    }
}
