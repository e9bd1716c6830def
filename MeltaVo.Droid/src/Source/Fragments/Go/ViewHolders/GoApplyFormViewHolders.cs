/*
 * Builds selection controls in code inside a container supplied by the caller and keeps a list of
 * models in step with them. GenderViewHolder and UserTypeViewHolder fill a RadioGroup with one
 * tinted radio button per model. WhichJobsViewHolder fills a ViewGroup with one row per job, each
 * row a checkbox beside a label. Each class rebuilds its views when its options list is assigned,
 * finds a widget's model through a dictionary keyed by the widget's hash code, and writes the
 * checked state straight into that model. Gender raises an event carrying the gender only when a
 * button becomes checked, user type raises a bare event on every change, and the job list raises
 * none.
 */
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Graphics;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidX.Core.Content;
using AndroidX.Core.Widget;
using MeltaVo.Core.Model.GoRegistration;
using MeltaVo.Core.ViewModels.Go.ApplyForm;
using MeltaVo.Droid.Source.Utilities;
using ColorStateList = Android.Content.Res.ColorStateList;
using View = Android.Views.View;

namespace MeltaVo.Droid.Source.Fragments.Go.ViewHolders
{
    public class GenderViewHolder
    {
        private RadioGroup parent;		
        private Context context;
        private List<GoApplyFormGenderModel> genderOptions;
        /// <summary>
        /// Maps each radio button's hash code to its model. The dictionary is recreated together
        /// with the buttons on every rebuild.
        /// </summary>
        private Dictionary<int, GoApplyFormGenderModel> radioButtonToModelDictionary;
        private Color brandColor;
        private Color checkBoxColor;
        private List<RadioButton> radioButtons;
        /// <summary>
        /// Applied to each button as it is built, so a set of buttons built after SetDisabled
        /// starts out disabled.
        /// </summary>
        private bool enabled = true;

        public GenderViewHolder(RadioGroup parent, Context context)
        {
            this.parent = parent;
            this.context = context;
            // The unchecked tint; brandColor, read from the theme, is the checked tint.
            checkBoxColor = new Color(ContextCompat.GetColor(context, Resource.Color.check_box_color));
            brandColor = ThemeUtilities.ObtainThemeColor(context, Resource.Attribute.brandColor);
        }

        private void CreateRadioButtons()
        {
            // A null or empty list returns early and leaves whatever buttons the group already
            // holds.
            if (genderOptions == null || genderOptions.Count == 0)
            {
                return;
            }
            // Old buttons are removed first, so reassigning the list replaces the set instead of
            // appending to it.
            parent.RemoveAllViews();
            radioButtons = new List<RadioButton>();
            radioButtonToModelDictionary = new Dictionary<int, GoApplyFormGenderModel>();

            for (int i = 0; i < GenderOptions.Count; i++)
            {
                // The loop index becomes the view Id, so ids run from 0 to n-1 in list order.
                var radioButton = GetRadioButton(GenderOptions[i], i);
                radioButtons.Add(radioButton);
                parent.AddView(radioButton);
            }
        }

        private RadioButton GetRadioButton(GoApplyFormGenderModel model, int id)
        {
            // Only the right padding is replaced, set to twice this spacing; the other three sides
            // keep the button's defaults.
            int padding = context.Resources.GetDimensionPixelSize(Resource.Dimension.lanvevex_space_xx_small);
            // States are matched in order: an unchecked button takes checkBoxColor and a checked
            // one takes brandColor.
            ColorStateList csl = new ColorStateList(
                        new int[][]
                        {
                            new int[]{ -Android.Resource.Attribute.StateChecked}, // unchecked
                            new int[]{  Android.Resource.Attribute.StateChecked, } // checked
                        },
                        new int[] {checkBoxColor, brandColor }
                    );
            var radioButton = new RadioButton(context)
            {
                Id = id,
                Enabled = enabled
            };
            radioButton.SetPadding(radioButton.PaddingLeft, radioButton.PaddingTop, padding * 2, radioButton.PaddingBottom);
            // Checked is set before the handler is attached and before the dictionary entry
            // exists. The initial state therefore neither runs OnCheckedChanged nor looks up a key
            // that has not been added yet.
            radioButton.Checked = model.Selected;
            radioButton.CheckedChange += OnCheckedChanged;
            radioButton.Text = model.Title;
            // The size is given in raw pixels because GetDimensionPixelSize has already converted
            // the dimension.
            radioButton.SetTextSize(ComplexUnitType.Px, context.Resources.GetDimensionPixelSize(Resource.Dimension.lanvevex_text_size_regular));
            CompoundButtonCompat.SetButtonTintList(radioButton, csl);
            radioButtonToModelDictionary.Add(radioButton.GetHashCode(), model);
            return radioButton;
        }

        private void OnCheckedChanged(object sender, CompoundButton.CheckedChangeEventArgs e)
        {
            // The model is found by the sender's hash code, the same key stored when the button
            // was built.
            var model = radioButtonToModelDictionary[sender.GetHashCode()];
            model.Selected = e.IsChecked;
            // In a RadioGroup, checking one button unchecks the previous one. Both models are
            // updated, but only the newly checked one raises the event.
            if (model.Selected)
            {
                RaiseOnGenderSelected(model.Gender);
            }
        }

        /// <summary>
        /// Disables the group and every button built so far, and makes later builds start disabled.
        /// </summary>
        public void SetDisabled()
        {
            enabled = false;
            parent.Enabled = false;
            foreach (var radioButton in radioButtons)
            {
                radioButton.Enabled = false;
            }
        }

        /// <summary>
        /// Assigning the list rebuilds the buttons at once; each model's Selected value sets its
        /// button's starting state.
        /// </summary>
        public List<GoApplyFormGenderModel> GenderOptions
        {
            get => genderOptions;
            set
            {
                genderOptions = value;
                CreateRadioButtons();
            }
        }

        /// <summary>
        /// Receives the gender of the button that became checked, with this holder as sender.
        /// </summary>
        public EventHandler<GoGenderEnum> OnGenderSelected;

        void RaiseOnGenderSelected(GoGenderEnum genderEnum)
        {
            OnGenderSelected?.Invoke(this, genderEnum);
        }
    }

    public class UserTypeViewHolder
    {
        private RadioGroup _parent;
        private Context _context;
        private List<GoWizardUserTypeModel> _userTypeOptions;
        /// <summary>
        /// Created once with the holder; an entry is added for every button built.
        /// </summary>
        private Dictionary<int, GoWizardUserTypeModel> radioButtonToModelDictionary = new Dictionary<int, GoWizardUserTypeModel>();
        private Color _brandColor;
        private Color _checkBoxColor;
        private bool _enabled = true;

        public UserTypeViewHolder(RadioGroup parent, Context context)
        {
            _parent = parent;
            _context = context;
            _checkBoxColor = new Color(ContextCompat.GetColor(context, Resource.Color.check_box_color));
            _brandColor = ThemeUtilities.ObtainThemeColor(context, Resource.Attribute.brandColor);
        }

        private void CreateRadioButtons()
        {
            if (_userTypeOptions == null || _userTypeOptions.Count == 0)
            {
                return;
            }

            // Clears the group's old buttons before adding the new set. A null or empty list skips
            // this step and leaves the old buttons in place.
            _parent.RemoveAllViews();
            foreach (var userType in UserTypeOptions)
            {
                _parent.AddView(GetRadioButton(userType));
            }
        }

        private RadioButton GetRadioButton(GoWizardUserTypeModel model)
        {
            int padding = _context.Resources.GetDimensionPixelSize(Resource.Dimension.lanvevex_space_xx_small);
            ColorStateList csl = new ColorStateList(
                        new int[][]
                        {
                            new int[]{ -Android.Resource.Attribute.StateChecked}, // unchecked
                            new int[]{  Android.Resource.Attribute.StateChecked, } // checked
                        },
                        new int[] { _checkBoxColor, _brandColor }
                    );
            // Unlike the gender buttons, no Id is assigned here.
            var radioButton = new RadioButton(_context) { Enabled = _enabled };
            radioButton.SetPadding(radioButton.PaddingLeft, radioButton.PaddingTop, padding*2, radioButton.PaddingBottom);
            radioButton.Checked = model.Selected;
            radioButton.CheckedChange += OnCheckedChanged;
            radioButton.Text = model.Title;
            radioButton.SetTextSize(ComplexUnitType.Px, _context.Resources.GetDimensionPixelSize(Resource.Dimension.lanvevex_text_size_regular));
            CompoundButtonCompat.SetButtonTintList(radioButton, csl);
            radioButtonToModelDictionary.Add(radioButton.GetHashCode(), model);
            return radioButton;
        }

        private void OnCheckedChanged(object sender, CompoundButton.CheckedChangeEventArgs e)
        {
            // The model is updated before the event is raised, so a handler reading the models
            // sees the current selection.
            radioButtonToModelDictionary[sender.GetHashCode()].Selected = e.IsChecked;
            RaiseOnUserTypeSelected();
        }

        public void SetDisabled()
        {
            // Buttons already shown are disabled here; buttons built after this call start
            // disabled.
            _enabled = false;
            for (int i = 0; i < _parent.ChildCount; i++)
            {
                _parent.GetChildAt(i).Enabled = false;
            }
        }

        public List<GoWizardUserTypeModel> UserTypeOptions
        {
            get => _userTypeOptions;
            set
            {
                _userTypeOptions = value;
                CreateRadioButtons();
            }
        }

        /// <summary>
        /// Carries no data. It fires for both the unchecked and the newly checked button, so one
        /// user choice in the group can raise it twice.
        /// </summary>
        public EventHandler OnUserTypeSelected;

        void RaiseOnUserTypeSelected()
        {
            OnUserTypeSelected?.Invoke(this, EventArgs.Empty);
        }
    }

    public class WhichJobsViewHolder
    {
        private ViewGroup parent;
        private List<GoJobOption> whichJobs;
        /// <summary>
        /// Keyed by each checkbox's hash code, linking the box to the job option it edits.
        /// </summary>
        private Dictionary<int, GoJobOption> checkBoxToModelDictionary = new Dictionary<int, GoJobOption>();
        private Context context;
        private Color brandColor;
        private Color checkBoxColor;
        private Color checkBoxTextColor;
        private float textViewSize;

        public WhichJobsViewHolder(ViewGroup parent, Context context)
        {
            this.context = context;
            this.parent = parent;
            checkBoxColor = new Color(ContextCompat.GetColor(context, Resource.Color.check_box_color));
            brandColor = ThemeUtilities.ObtainThemeColor(context, Resource.Attribute.brandColor);
            checkBoxTextColor = new Color(ContextCompat.GetColor(context, Resource.Color.check_box_text_color));
            // Label size in sp, applied to every row's text.
            textViewSize = 16; 
        }

        private void CreateCheckboxList()
        {
            if (whichJobs == null || whichJobs.Count == 0)
            {
                return;
            }

            // Old rows are removed before new ones are built. A null or empty list returns before
            // this and leaves the old rows.
            parent.RemoveAllViews();
            foreach (var job in WhichJobs)
            {
                parent.AddView(GetCheckBoxView(job));
            }
        }

        private LinearLayout GetCheckBoxView(GoJobOption model)
        {
            // Each row is a horizontal layout holding the checkbox followed by its label.
            LinearLayout linearLayout = new LinearLayout(context)
            {
                Orientation = Orientation.Horizontal
            };

            var checkBox = GetCheckBox();
            // The initial state is set before the handler is attached, so building rows does not
            // write back to the models.
            checkBox.Checked = model.Selected;
            checkBox.CheckedChange += OnCheckedChanged;
            linearLayout.AddView(checkBox);

            linearLayout.Clickable = true;
            // Tapping anywhere on the row flips the box. That raises CheckedChange and updates the
            // model the same way a direct tap does.
            linearLayout.Click += (sender, e) =>
            {
                checkBox.Checked = !checkBox.Checked;
            };

            var textView = GetTextView();
            textView.SetTextColor(checkBoxTextColor);
            textView.Text = model.Description;
            textView.SetTextSize(ComplexUnitType.Sp, textViewSize);
            linearLayout.AddView(textView);

            checkBoxToModelDictionary.Add(checkBox.GetHashCode(), model);
            return linearLayout;
        }

        private AndroidX.AppCompat.Widget.AppCompatCheckBox GetCheckBox()
        {
            var checkBox = new AndroidX.AppCompat.Widget.AppCompatCheckBox(context);
            // Same two-state tint as the radio buttons: checkBoxColor when unchecked, brandColor
            // when checked.
            ColorStateList csl = new ColorStateList(
                        new int[][]
                        {
                            new int[]{ -Android.Resource.Attribute.StateChecked}, // unchecked
                            new int[]{  Android.Resource.Attribute.StateChecked, } // checked
                        },
                        new int[] { checkBoxColor, brandColor }
                    );
            CompoundButtonCompat.SetButtonTintList(checkBox, csl);

            return checkBox;
        }

        private AndroidX.AppCompat.Widget.AppCompatTextView GetTextView()
        {
            var textView = new AndroidX.AppCompat.Widget.AppCompatTextView(context);
            return textView;
        }

        private void OnCheckedChanged(object sender, CompoundButton.CheckedChangeEventArgs e)
        {
            // Only stores the state and raises no event, so callers read WhichJobs to learn the
            // choices.
            checkBoxToModelDictionary[sender.GetHashCode()].Selected = e.IsChecked;
        }

        /// <summary>
        /// Assigning the list rebuilds all rows from the models' Selected and Description values.
        /// </summary>
        public List<GoJobOption> WhichJobs
        {
            get => whichJobs;
            set
            {
                whichJobs = value;
                CreateCheckboxList();
            }
        }
    }
}
