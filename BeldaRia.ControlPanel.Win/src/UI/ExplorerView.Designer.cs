namespace BeldaRia.ControlPanel.Win.UI
{
partial class ExplorerView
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ExplorerView));
            this.treeView = new System.Windows.Forms.TreeView();
            this.images = new System.Windows.Forms.ImageList(this.components);
            this.menuRole = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.enableRoleToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.RoleRemoveRoleMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.menuDeployment = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.enableDeploymentToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.menuService = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.enableMonitoringServiceToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.removeServiceToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.menuRole.SuspendLayout();
            this.menuDeployment.SuspendLayout();
            this.menuService.SuspendLayout();
            this.SuspendLayout();
            // 
            // treeView
            // 
            this.treeView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.treeView.ImageIndex = 0;
            this.treeView.ImageList = this.images;
            this.treeView.Location = new System.Drawing.Point(0, 0);
            this.treeView.Name = "treeView";
            this.treeView.SelectedImageIndex = 0;
            this.treeView.Size = new System.Drawing.Size(494, 579);
            this.treeView.TabIndex = 0;
            this.treeView.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.treeView_AfterSelect);
            this.treeView.NodeMouseClick += new System.Windows.Forms.TreeNodeMouseClickEventHandler(this.treeView_NodeMouseClick);
            // 
            // images
            // 
            this.images.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("images.ImageStream")));
            this.images.TransparentColor = System.Drawing.Color.Transparent;
            this.images.Images.SetKeyName(0, "SystemDashboard");
            this.images.Images.SetKeyName(1, "SystemSettings");
            this.images.Images.SetKeyName(2, "HostedServiceList");
            this.images.Images.SetKeyName(3, "Deployment");
            this.images.Images.SetKeyName(4, "Role");
            this.images.Images.SetKeyName(5, "RoleMetrics");
            this.images.Images.SetKeyName(6, "RoleRuleList");
            this.images.Images.SetKeyName(7, "MetricManagement");
            this.images.Images.SetKeyName(8, "Production");
            this.images.Images.SetKeyName(9, "Staging");
            this.images.Images.SetKeyName(10, "SystemDashboardPerfmon");
            this.images.Images.SetKeyName(11, "SystemErrors");
            this.images.Images.SetKeyName(12, "HostedService");
            // 
            // menuRole
            // 
            this.menuRole.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.enableRoleToolStripMenuItem,
            this.RoleRemoveRoleMenuItem});
            this.menuRole.Name = "menuRole";
            this.menuRole.Size = new System.Drawing.Size(144, 48);
            this.menuRole.Opening += new System.ComponentModel.CancelEventHandler(this.menuRole_Opening);
            // 
            // enableRoleToolStripMenuItem
            // 
            this.enableRoleToolStripMenuItem.Name = "enableRoleToolStripMenuItem";
            this.enableRoleToolStripMenuItem.Size = new System.Drawing.Size(143, 22);
            this.enableRoleToolStripMenuItem.Text = "Enable";
            this.enableRoleToolStripMenuItem.Click += new System.EventHandler(this.enableRoleToolStripMenuItem_Click);
            // 
            // RoleRemoveRoleMenuItem
            // 
            this.RoleRemoveRoleMenuItem.Name = "RoleRemoveRoleMenuItem";
            this.RoleRemoveRoleMenuItem.Size = new System.Drawing.Size(143, 22);
            this.RoleRemoveRoleMenuItem.Text = "&Remove Role";
            this.RoleRemoveRoleMenuItem.Click += new System.EventHandler(this.RoleRemoveRoleMenuItem_Click);
            // 
            // menuDeployment
            // 
            this.menuDeployment.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.enableDeploymentToolStripMenuItem});
            this.menuDeployment.Name = "menuRules";
            this.menuDeployment.Size = new System.Drawing.Size(110, 26);
            this.menuDeployment.Opening += new System.ComponentModel.CancelEventHandler(this.menuDeployment_Opening);
            // 
            // enableDeploymentToolStripMenuItem
            // 
            this.enableDeploymentToolStripMenuItem.Name = "enableDeploymentToolStripMenuItem";
            this.enableDeploymentToolStripMenuItem.Size = new System.Drawing.Size(109, 22);
            this.enableDeploymentToolStripMenuItem.Text = "Enable";
            this.enableDeploymentToolStripMenuItem.Click += new System.EventHandler(this.enableDeploymentToolStripMenuItem_Click);
            // 
            // menuService
            // 
            this.menuService.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.enableMonitoringServiceToolStripMenuItem,
            this.removeServiceToolStripMenuItem});
            this.menuService.Name = "contextMenu";
            this.menuService.Size = new System.Drawing.Size(158, 48);
            this.menuService.Opening += new System.ComponentModel.CancelEventHandler(this.menuService_Opening);
            // 
            // enableMonitoringServiceToolStripMenuItem
            // 
            this.enableMonitoringServiceToolStripMenuItem.Name = "enableMonitoringServiceToolStripMenuItem";
            this.enableMonitoringServiceToolStripMenuItem.Size = new System.Drawing.Size(157, 22);
            this.enableMonitoringServiceToolStripMenuItem.Text = "Enable";
            this.enableMonitoringServiceToolStripMenuItem.Click += new System.EventHandler(this.enableMonitoringServiceToolStripMenuItem_Click);
            // 
            // removeServiceToolStripMenuItem
            // 
            this.removeServiceToolStripMenuItem.Name = "removeServiceToolStripMenuItem";
            this.removeServiceToolStripMenuItem.Size = new System.Drawing.Size(157, 22);
            this.removeServiceToolStripMenuItem.Text = "&Remove Service";
            this.removeServiceToolStripMenuItem.Click += new System.EventHandler(this.removeServiceToolStripMenuItem_Click);
            // 
            // ExplorerView
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(494, 579);
            this.Controls.Add(this.treeView);
            this.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Name = "ExplorerView";
            this.Text = "Explorer";
            this.menuRole.ResumeLayout(false);
            this.menuDeployment.ResumeLayout(false);
            this.menuService.ResumeLayout(false);
            this.ResumeLayout(false);

	}
	
	#endregion

	private System.Windows.Forms.TreeView treeView;
	private System.Windows.Forms.ContextMenuStrip menuRole;
	private System.Windows.Forms.ToolStripMenuItem RoleRemoveRoleMenuItem;
	private System.Windows.Forms.ContextMenuStrip menuDeployment;
	private System.Windows.Forms.ContextMenuStrip menuService;
	private System.Windows.Forms.ToolStripMenuItem removeServiceToolStripMenuItem;
	private System.Windows.Forms.ImageList images;
	private System.Windows.Forms.ToolStripMenuItem enableMonitoringServiceToolStripMenuItem;
	private System.Windows.Forms.ToolStripMenuItem enableRoleToolStripMenuItem;
	private System.Windows.Forms.ToolStripMenuItem enableDeploymentToolStripMenuItem;
}
}
