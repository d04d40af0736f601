/*
 * Hosts a Sysmon control that fills the view and points it at the aggregated BeldaRia performance
 * counter. Populate clears the control's counters and then tracks that one counter path. The
 * button's click handler calls Populate again, so both routes run the same clear-then-add
 * sequence.
 */
using System;
using System.Windows.Forms;
namespace BeldaRia.ControlPanel.Win.UI
{
    public class DashboardPerfmonView : BaseView
    {
        private System.ComponentModel.IContainer components;
        private BeldaRia.ControlPanel.Win.UI.Controls.Sysmon sysmon;
        private TableLayoutPanel tableLayoutPanel1;
        private Panel panel1;
        private Button buttonAddMetrics;

        public DashboardPerfmonView()
        {
            InitializeComponent();

 

        }

        public override string InstructionsFileName
        {
            get { return @"Perfmon.rtf"; }
        }

        public override void Populate()
        {
            base.Populate();

            try
            {

                // Clearing first means each call starts from an empty counter list before the
                // single path is added.
                sysmon.ClearCounters();
                // The (*) instance wildcard selects every instance of the counter category.
                sysmon.TrackCounter("\\BeldaRia(*)\\Aggregated Metrics");

            }
            catch (Exception)
            {

              
            }
        }

        private void buttonAddMetrics_Click(object sender, EventArgs e)
        {
            Populate();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.sysmon = new BeldaRia.ControlPanel.Win.UI.Controls.Sysmon();
            this.tableLayoutPanel1 = new TableLayoutPanel();
            this.panel1 = new Panel();
            this.buttonAddMetrics = new Button();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).BeginInit();
            this.tableLayoutPanel1.SuspendLayout();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // sysmon
            // 
            this.sysmon.Dock = DockStyle.Fill;
            this.sysmon.Location = new System.Drawing.Point(3, 3);
            this.sysmon.Name = "sysmon";
            this.sysmon.Size = new System.Drawing.Size(778, 340);
            this.sysmon.TabIndex = 1;
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.ColumnCount = 1;
            this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle());
            this.tableLayoutPanel1.Controls.Add(this.sysmon, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.panel1, 0, 1);
            this.tableLayoutPanel1.Dock = DockStyle.Fill;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 2;
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 0F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(784, 346);
            this.tableLayoutPanel1.TabIndex = 2;
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.buttonAddMetrics);
            this.panel1.Dock = DockStyle.Fill;
            this.panel1.Location = new System.Drawing.Point(3, 349);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(778, 1);
            this.panel1.TabIndex = 2;
            // 
            // buttonAddMetrics
            // 
            this.buttonAddMetrics.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.buttonAddMetrics.Location = new System.Drawing.Point(605, -31);
            this.buttonAddMetrics.Name = "buttonAddMetrics";
            this.buttonAddMetrics.Size = new System.Drawing.Size(164, 23);
            this.buttonAddMetrics.TabIndex = 3;
            this.buttonAddMetrics.Text = "Add BeldaRia Metrics";
            this.buttonAddMetrics.UseVisualStyleBackColor = true;
            this.buttonAddMetrics.Click += new EventHandler(this.buttonAddMetrics_Click);
            // 
            // DashboardPerfmonView
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(784, 346);
            this.Controls.Add(this.tableLayoutPanel1);
            this.Name = "DashboardPerfmonView";
            this.TabText = "";
            this.Text = "Aggregated Metrics in Perfmon";
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).EndInit();
            this.tableLayoutPanel1.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
