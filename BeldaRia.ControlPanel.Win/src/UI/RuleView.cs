/*
 * Edits a rule, taken from ObjectContext, in a modal dialog; the caller sets RoleMetrics and
 * TimeZoneName before Populate fills the controls. OK checks the name and formula, then writes
 * every field back into the rule, while Cancel leaves it unchanged.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using BeldaRia.Model;

namespace BeldaRia.ControlPanel.Win.UI
{
    /// <summary>
    /// Dialog on a rule (ObjectContext); OK writes the edits into it. The formula box offers the
    /// role's aggregated metrics.
    /// </summary>
    public partial class RuleView : BaseView
    {
        public RuleView()
        {
            InitializeComponent();
        }

        public TrackableCollection<RoleMetric> RoleMetrics { get; set; }

        public string TimeZoneName { get; set; }

        private Rule Rule
        {
            // Null when ObjectContext holds anything other than a Rule.
            get { return ObjectContext as Rule; }
        }

        public override void Populate()
        {
            base.Populate();
            textName.Text = Rule.Name;
            textDescription.Text = Rule.Description;
            textFormula.Populate(RoleMetrics);
            textFormula.Text = Rule.Formula;
            checkScale.Checked = Rule.ScaleActionEnabled;
            comboScaleType.DataSource = InstanceScaleType.List;
            comboScaleType.DisplayMember = "Description";
            // First throws unless InstanceScaleType.List has an entry for the rule's stored scale
            // type.
            comboScaleType.SelectedItem = InstanceScaleType.List.First(n => n.InstanceScale == Rule.ScaleActionType);
            // Clamped into the control's range of 0 to 100, since an out-of-range Value would
            // throw.
            numericScaleValue.Value = Math.Max(numericScaleValue.Minimum, Math.Min(numericScaleValue.Maximum, Rule.ScaleActionValue));
            checkEmail.Checked = Rule.EmailActionEnabled;
            checkSchedule.Checked = Rule.ScheduleEnabled;
            timeStart.Value = Rule.TimeStart ?? DateTime.Today;
            // A rule without stored times opens on the whole day, from midnight to 23:59 today.
            timeEnd.Value = Rule.TimeEnd ?? DateTime.Today.AddHours(23).AddMinutes(59);
            labelTimeZone.Text = "Times are in the account's time zone: " + TimeZoneName;
        }

        private void buttonOK_Click(object sender, EventArgs e)
        {
            errorProvider.SetError(textName, string.IsNullOrEmpty(textName.Text.Trim()) ? "Enter a name" : "");
            errorProvider.SetError(textFormula, string.IsNullOrEmpty(textFormula.Text.Trim()) ? "Enter a formula" : "");
            if (errorProvider.HasErrors()) return;

            Rule.Name = textName.Text.Trim();
            Rule.Description = textDescription.Text;
            Rule.Formula = textFormula.Text.Trim();
            Rule.ScaleActionEnabled = checkScale.Checked;
            // Scale and schedule values are saved even when their check box is off, so Populate
            // shows them again if it is switched back on.
            Rule.ScaleActionType = ((InstanceScaleType)comboScaleType.SelectedItem).InstanceScale;
            Rule.ScaleActionValue = (int)numericScaleValue.Value;
            Rule.EmailActionEnabled = checkEmail.Checked;
            Rule.ScheduleEnabled = checkSchedule.Checked;
            Rule.TimeStart = timeStart.Value;
            Rule.TimeEnd = timeEnd.Value;
            DialogResult = DialogResult.OK;
        }
    }
}
