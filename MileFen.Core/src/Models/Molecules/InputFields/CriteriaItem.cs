/*
 * Observable criterion entry for an input field: identifier, description and a CriteriaState that
 * the read-only TextFieldState maps to a feedback text style. Every setter raises PropertyChanged,
 * even for an unchanged value, and setting CriteriaState also raises it for TextFieldState because
 * that value is computed and has no setter of its own.
 */
using MvvmCross.ViewModels;
using MileFen.Core.Enums;

namespace MileFen.Core.Models.Molecules.InputFields
{
    public class CriteriaItem : MvxNotifyPropertyChanged
    {
        private string _identifier;
        private string _description;
        private CriteriaState _criteriaState;

        /// <summary>
        /// Assigns through the property setters, so PropertyChanged is raised during construction
        /// as well.
        /// </summary>
        public CriteriaItem(string identifier, string description, CriteriaState criteriaState)
        {
            Identifier = identifier;
            Description = description;

            CriteriaState = criteriaState;
        }

        public string Identifier
        {
            get
            {
                return _identifier;
            }

            set
            {
                _identifier = value;
                RaisePropertyChanged(nameof(Identifier));
            }
        }

        public string Description
        {
            get
            {
                return _description;
            }

            set
            {
                _description = value;
                RaisePropertyChanged(nameof(Description));
            }
        }

        public CriteriaState CriteriaState
        {
            get
            {
                return _criteriaState;
            }

            set
            {
                _criteriaState = value;
                RaisePropertyChanged(nameof(CriteriaState));
                RaisePropertyChanged(nameof(TextFieldState));
            }
        }


        /// <summary>
        /// Valid maps to Strikethrough, Error to Error, and any other state to Idle; e.g. a
        /// criterion that becomes Valid is shown struck through.
        /// </summary>
        public FeedbackTextFieldState TextFieldState
        {
            get
            {
                if (CriteriaState == CriteriaState.Valid)
                {
                    return FeedbackTextFieldState.Strikethrough;
                }
                else if (CriteriaState == CriteriaState.Error)
                {
                    return FeedbackTextFieldState.Error;
                }

                return FeedbackTextFieldState.Idle;
            }
        }
    }
}
