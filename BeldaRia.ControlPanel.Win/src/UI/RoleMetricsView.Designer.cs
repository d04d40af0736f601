namespace BeldaRia.ControlPanel.Win.UI
{
    partial class RoleMetricsView
    {
        private System.ComponentModel.IContainer components = null;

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
            this.listMetrics = new System.Windows.Forms.ListView();
            this.buttons = new System.Windows.Forms.FlowLayoutPanel();
            this.buttonAdd = new System.Windows.Forms.Button();
            this.buttonEdit = new System.Windows.Forms.Button();
            this.buttonDelete = new System.Windows.Forms.Button();
            this.buttons.SuspendLayout();
            this.SuspendLayout();
            // 
            // listMetrics
            // 
            this.listMetrics.Columns.Add("Name", 180);
            this.listMetrics.Columns.Add("Raw Metric", 260);
            this.listMetrics.Columns.Add("Calculation", 160);
            this.listMetrics.Columns.Add("Time Period", 90);
            this.listMetrics.Columns.Add("Perfmon", 70);
            this.listMetrics.Dock = System.Windows.Forms.DockStyle.Fill;
            this.listMetrics.FullRowSelect = true;
            this.listMetrics.MultiSelect = false;
            this.listMetrics.Name = "listMetrics";
            this.listMetrics.View = System.Windows.Forms.View.Details;
            this.listMetrics.DoubleClick += new System.EventHandler(this.buttonEdit_Click);
            // 
            // buttons
            // 
            this.buttons.Controls.AddRange(new System.Windows.Forms.Control[] { this.buttonAdd, this.buttonEdit, this.buttonDelete });
            this.buttons.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.buttons.Name = "buttons";
            this.buttons.Size = new System.Drawing.Size(600, 34);
            // 
            // buttonAdd
            // 
            this.buttonAdd.Text = "&Add...";
            this.buttonAdd.Click += new System.EventHandler(this.buttonAdd_Click);
            // 
            // buttonEdit
            // 
            this.buttonEdit.Text = "&Edit...";
            this.buttonEdit.Click += new System.EventHandler(this.buttonEdit_Click);
            // 
            // buttonDelete
            // 
            this.buttonDelete.Text = "&Delete";
            this.buttonDelete.Click += new System.EventHandler(this.buttonDelete_Click);
            // 
            // RoleMetricsView
            // 
            this.Controls.Add(this.listMetrics);
            this.Controls.Add(this.buttons);
            this.Name = "RoleMetricsView";
            this.Text = "Aggregated Metrics";
            this.buttons.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.ListView listMetrics;
        private System.Windows.Forms.FlowLayoutPanel buttons;
        private System.Windows.Forms.Button buttonAdd;
        private System.Windows.Forms.Button buttonEdit;
        private System.Windows.Forms.Button buttonDelete;
    }
}
