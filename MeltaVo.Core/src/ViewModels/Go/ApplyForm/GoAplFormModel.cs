/*
 * Four simple option models for the apply form and wizard. Each pairs a display Title with a value
 * fixed at construction: an education state, a string identifier, a gender, or nothing at all.
 * Each also has a mutable Selected flag. Every model starts unselected, and only Selected can
 * change after construction, so a list of these can back selectable UI and be read back by
 * checking Selected.
 */
using MeltaVo.Core.Model.GoRegistration;

namespace MeltaVo.Core.ViewModels.Go.ApplyForm
{
    public class GoWizardEducationStateModel
    {
        public GoWizardEducationStateModel(string title, GoEducationStateEnum educationState)
        {
            Title = title;
            Selected = false;
            EducationState = educationState;
        }

        public bool Selected { get; set; }

        public string Title { get; private set; }

        public GoEducationStateEnum EducationState { get; private set; }
    }

    public class GoApplyFormCheckableItemModel
    {
        public GoApplyFormCheckableItemModel(string identifier, string title)
        {
            Identifier = identifier;
            Title = title;
            Selected = false;
        }

        public bool Selected { get; set; }

        public string Title { get; private set; }

        public string Identifier { get; private set; }
    }

    public class GoApplyFormGenderModel
    {
        public GoApplyFormGenderModel(string title, GoGenderEnum gender)
        {
            Title = title;
            Selected = false;
            Gender = gender;
        }

        public bool Selected { get; set; }

        public string Title { get; private set; }

        public GoGenderEnum Gender { get; private set; }
    }

    /// <summary>
    /// Unlike the other models, this one carries nothing besides its Title, so one selection can be
    /// told from another only by Title or by position in its list.
    /// </summary>
    public class GoWizardUserTypeModel
    {
        public GoWizardUserTypeModel(string title)
        {
            Title = title;
            Selected = false;
        }

        public bool Selected { get; set; }

        public string Title { get; private set; }
    }
}
