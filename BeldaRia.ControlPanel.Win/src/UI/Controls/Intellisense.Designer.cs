namespace BeldaRia.ControlPanel.Win.UI.Controls
{
    partial class Intellisense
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
            this.components = new System.ComponentModel.Container();
            this.lbIntelli = new System.Windows.Forms.ListBox();
            this.roleMetricBindingSource = new System.Windows.Forms.BindingSource(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.roleMetricBindingSource)).BeginInit();
            this.SuspendLayout();
            // 
            // lbIntelli
            // 
            this.lbIntelli.FormattingEnabled = true;
            this.lbIntelli.Location = new System.Drawing.Point(97, 3);
            this.lbIntelli.Name = "lbIntelli";
            this.lbIntelli.Size = new System.Drawing.Size(120, 95);
            this.lbIntelli.TabIndex = 1;
            this.lbIntelli.Visible = false;
            this.lbIntelli.MouseClick += new System.Windows.Forms.MouseEventHandler(this.lbIntelli_MouseClick);
            this.lbIntelli.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.lbIntelli_KeyPress);
            this.lbIntelli.KeyUp += new System.Windows.Forms.KeyEventHandler(this.lbIntelli_KeyUp);
            // 
            // roleMetricBindingSource
            // 
            this.roleMetricBindingSource.DataSource = typeof(BeldaRia.Model.RoleMetric);
            // 
            // Intellisense
            // 
            this.Controls.Add(this.lbIntelli);
            this.Size = new System.Drawing.Size(371, 109);
            this.PreviewKeyDown += new System.Windows.Forms.PreviewKeyDownEventHandler(this.Intellisense_PreviewKeyDown);
            ((System.ComponentModel.ISupportInitialize)(this.roleMetricBindingSource)).EndInit();
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.ListBox lbIntelli;
        private System.Windows.Forms.BindingSource roleMetricBindingSource;
    }
}
