using BeldaRia.ControlPanel.Win.UI.SettingsWizard;

namespace BeldaRia.ControlPanel.Win.UI.SettingsWizard
{
partial class SettingsConnectionSystem
{
	/// <summary> 
	/// Required designer variable.
	/// </summary>
	private System.ComponentModel.IContainer components = null;
	
	/// <summary> 
	/// Clean up any resources being used.
	/// </summary>
	/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
	protected override void Dispose(bool disposing)
	{
		if (disposing && (components != null)) {
			components.Dispose();
		}
		base.Dispose(disposing);
	}
	
	#region Windows Form Designer generated code
	
	/// <summary>
	/// Required method for Designer support - do not modify
	/// the contents of this method with the code editor.
	/// </summary>
	private void InitializeComponent()
	{
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SettingsConnectionSystem));
            this.textBoxNotificationEmail = new System.Windows.Forms.TextBox();
            this.settingsWizardModelBindingSource = new System.Windows.Forms.BindingSource(this.components);
            this.label6 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.textBoxScaleLag = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.checkBox2 = new System.Windows.Forms.CheckBox();
            this.checkBox1 = new System.Windows.Forms.CheckBox();
            this.label2 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.settingsWizardModelBindingSource)).BeginInit();
            this.SuspendLayout();
            // 
            // textBoxNotificationEmail
            // 
            this.textBoxNotificationEmail.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.settingsWizardModelBindingSource, "NotificationEmail", true));
            this.textBoxNotificationEmail.Location = new System.Drawing.Point(330, 78);
            this.textBoxNotificationEmail.Name = "textBoxNotificationEmail";
            this.textBoxNotificationEmail.Size = new System.Drawing.Size(170, 20);
            this.textBoxNotificationEmail.TabIndex = 39;
            // 
            // settingsWizardModelBindingSource
            // 
            this.settingsWizardModelBindingSource.DataSource = typeof(SettingsWizardModel);
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(16, 81);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(129, 13);
            this.label6.TabIndex = 38;
            this.label6.Text = "Notification Email Address";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(16, 4);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(381, 13);
            this.label3.TabIndex = 36;
            this.label3.Text = "Minimum time in minutes between any two scale actions (recommended 60mins)";
            // 
            // textBoxScaleLag
            // 
            this.textBoxScaleLag.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.settingsWizardModelBindingSource, "ScalingLag", true));
            this.textBoxScaleLag.Location = new System.Drawing.Point(441, 1);
            this.textBoxScaleLag.Name = "textBoxScaleLag";
            this.textBoxScaleLag.Size = new System.Drawing.Size(59, 20);
            this.textBoxScaleLag.TabIndex = 37;
            // 
            // label1
            // 
            this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label1.Location = new System.Drawing.Point(23, 24);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(429, 51);
            this.label1.TabIndex = 40;
            this.label1.Text = "Scaling up and down events are not instanteneous.  This setting lets you throttle" +
    " your scaling requests so that you leave some time for Windows Azure and your ag" +
    "gregate metrics to adjust";
            // 
            // label5
            // 
            this.label5.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label5.Location = new System.Drawing.Point(23, 101);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(429, 20);
            this.label5.TabIndex = 42;
            this.label5.Text = "Your rules will have an option to send a notification to this email address";
            // 
            // checkBox2
            // 
            this.checkBox2.AutoSize = true;
            this.checkBox2.DataBindings.Add(new System.Windows.Forms.Binding("Checked", this.settingsWizardModelBindingSource, "PurgeTransferredMetrics", true));
            this.checkBox2.Location = new System.Drawing.Point(19, 212);
            this.checkBox2.Name = "checkBox2";
            this.checkBox2.Size = new System.Drawing.Size(252, 17);
            this.checkBox2.TabIndex = 44;
            this.checkBox2.Text = "Move performance counter data to BeldaRia";
            this.checkBox2.UseVisualStyleBackColor = true;
            // 
            // checkBox1
            // 
            this.checkBox1.AutoSize = true;
            this.checkBox1.DataBindings.Add(new System.Windows.Forms.Binding("Checked", this.settingsWizardModelBindingSource, "EnforceManagedMetrics", true));
            this.checkBox1.Location = new System.Drawing.Point(20, 136);
            this.checkBox1.Name = "checkBox1";
            this.checkBox1.Size = new System.Drawing.Size(346, 17);
            this.checkBox1.TabIndex = 43;
            this.checkBox1.Text = "Always fully synchronize Managed Metrics (recommended to be ON)";
            this.checkBox1.UseVisualStyleBackColor = true;
            // 
            // label2
            // 
            this.label2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label2.Location = new System.Drawing.Point(23, 156);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(429, 44);
            this.label2.TabIndex = 45;
            this.label2.Text = resources.GetString("label2.Text");
            // 
            // label4
            // 
            this.label4.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label4.Location = new System.Drawing.Point(23, 232);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(429, 35);
            this.label4.TabIndex = 46;
            this.label4.Text = "By default BeldaRia only copies your performance counter data.  Turning this se" +
    "tting ON will purge your performance counter data after it has been transferred" +
    " to BeldaRia\r\n\r\n";
            // 
            // SettingsConnectionSystem
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.label4);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.checkBox2);
            this.Controls.Add(this.checkBox1);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.textBoxNotificationEmail);
            this.Controls.Add(this.label6);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.textBoxScaleLag);
            this.Name = "SettingsConnectionSystem";
            this.Size = new System.Drawing.Size(552, 271);
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.settingsWizardModelBindingSource)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

	}
	
	#endregion

	private System.Windows.Forms.TextBox textBoxNotificationEmail;
	private System.Windows.Forms.Label label6;
	private System.Windows.Forms.Label label3;
	private System.Windows.Forms.TextBox textBoxScaleLag;
	private System.Windows.Forms.Label label1;
	private System.Windows.Forms.Label label5;
	private System.Windows.Forms.BindingSource settingsWizardModelBindingSource;
	private System.Windows.Forms.CheckBox checkBox2;
	private System.Windows.Forms.CheckBox checkBox1;
	private System.Windows.Forms.Label label2;
	private System.Windows.Forms.Label label4;
	
}
}
