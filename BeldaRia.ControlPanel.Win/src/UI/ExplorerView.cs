using System;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using BeldaRia.Model;
using BeldaRia.ControlPanel.Win.UI.WizardCore;
using System.Windows.Forms.DataVisualization.Charting;
using BeldaRia.ControlPanel.Win.Shared;

namespace BeldaRia.ControlPanel.Win.UI
{
public partial class ExplorerView : BaseView
{
    ///////////////////////////////////////////////////////
    #region "   Properties"

    /// <summary>
    /// The current detail view being displayed on the right panel
    /// </summary>
    BaseView CurrentDetailView { get; set; }


    #endregion

    ///////////////////////////////////////////////////////
    #region "   Constructors"

    public ExplorerView()
    {
        InitializeComponent();

        //sort the tree
        //http://www.dreamincode.net/forums/topic/14039-customized-sorting-in-treeview-using-idictionarycomparer/
        //http://www.codeproject.com/Articles/31585/NET-TreeView-Control-Part-I-Sorting-Nodes
        treeView.TreeViewNodeSorter = new Shared.NodeModelSorter();
        // With a sorter set and Sorted on, nodes added later are placed by NodeModelSorter. A node
        // that PopulateService or PopulateRole removes and re-adds therefore returns to its sorted
        // slot rather than the end.
        treeView.Sorted = true;
        // Needed for the ToolTipText set in the Populate methods to appear at all.
        treeView.ShowNodeToolTips = true;
    }


    #endregion

    ///////////////////////////////////////////////////////
    #region "   Events"

    void RolesAddRoleMenuItem_Click(object sender, EventArgs e)
    {
        if (treeView.SelectedNode != null)
        {
            this.AddRole(treeView.SelectedNode as NodeModel, true);
        }
    }

    void DeploymentAddRoleMenuItem_Click(object sender, EventArgs e)
    {
        if (treeView.SelectedNode != null)
        {
            this.AddRole(treeView.SelectedNode as NodeModel, true);
        }
    }


    void removeServiceToolStripMenuItem_Click(object sender, EventArgs e)
    {
        var model = (treeView.SelectedNode as NodeModel).Model;
        model.Delete();
    }

    void RoleRemoveRoleMenuItem_Click(object sender, EventArgs e)
    {
        var model = (treeView.SelectedNode as NodeModel).Model;
        model.Delete();
    }

    private void treeView_NodeMouseClick(object sender, TreeNodeMouseClickEventArgs e)
    {
        // Selects the clicked node on any button, so the menu Opening and Click handlers read the
        // node under the mouse from SelectedNode. Changing the selection also raises AfterSelect,
        // which opens its screen.
        treeView.SelectedNode = e.Node;

        if (e.Button == System.Windows.Forms.MouseButtons.Right)
        {
            if (e.Node != null && e.Node.ContextMenuStrip != null)
            {
                e.Node.ContextMenuStrip.Show(treeView, e.Location);
            }
        }
    }

    private void treeView_AfterSelect(object sender, TreeViewEventArgs e)
    {
        ShowItem(e.Node);
    }



    private void menuService_Opening(object sender, CancelEventArgs e)
    {
        System.Windows.Forms.Application.DoEvents();
        // menuService is attached only to nodes built in PopulateService, so the selected node
        // here is a service node.
        var service = treeView.SelectedNode.Tag as HostedService;
        if (service.Enabled)
        {
            enableMonitoringServiceToolStripMenuItem.Text = "Disable Monitoring";
        }
        else
        {
            enableMonitoringServiceToolStripMenuItem.Text = "Enable Monitoring";
        }

        // Remove is offered only for services not connected to Azure.
        removeServiceToolStripMenuItem.Visible = (service.IsAzureConnected == false);

    }

    private void menuDeployment_Opening(object sender, CancelEventArgs e)
    {
        System.Windows.Forms.Application.DoEvents();
        var deployment = treeView.SelectedNode.Tag as HostedServiceDeployment;
        if (deployment.Enabled)
        {
            enableDeploymentToolStripMenuItem.Text = "Disable Monitoring";
        }
        else
        {
            enableDeploymentToolStripMenuItem.Text = "Enable Monitoring";
        }
    }

    private void menuRole_Opening(object sender, CancelEventArgs e)
    {
        System.Windows.Forms.Application.DoEvents();
        var role = treeView.SelectedNode.Tag as Role;
        if (role.Enabled)
        {
            enableRoleToolStripMenuItem.Text = "Disable Monitoring";
        }
        else
        {
            enableRoleToolStripMenuItem.Text = "Enable Monitoring";
        }
        // As for services, Remove is offered only for roles not connected to Azure.
        RoleRemoveRoleMenuItem.Visible = (role.IsAzureConnected == false);


    }



    private void enableMonitoringServiceToolStripMenuItem_Click(object sender, EventArgs e)
    {
        System.Windows.Forms.Application.DoEvents();
        var node = treeView.SelectedNode;
        var service = node.Tag as HostedService;
        service.Enabled = !service.Enabled;
        // PopulateService replaces the old node, so the selection moves to the new node, whose
        // children now match the new Enabled state. node.Parent is the service list node.
        treeView.SelectedNode = this.PopulateService(node.Parent, service);
    }

    private void enableDeploymentToolStripMenuItem_Click(object sender, EventArgs e)
    {
        System.Windows.Forms.Application.DoEvents();
        var node = treeView.SelectedNode;
        var deployment = node.Tag as HostedServiceDeployment;
        deployment.Enabled = !deployment.Enabled;
        // The deployment node's grandparent is the service list. The whole service is rebuilt, and
        // the selection ends on the service node, not the deployment.
        treeView.SelectedNode = this.PopulateService(node.Parent.Parent, deployment.HostedService);
    }

    private void enableRoleToolStripMenuItem_Click(object sender, EventArgs e)
    {
        System.Windows.Forms.Application.DoEvents();
        var node = treeView.SelectedNode;
        var role = node.Tag as Role;
        role.Enabled = !role.Enabled;
        // Only this role's node is rebuilt, under its deployment node.
        treeView.SelectedNode = this.PopulateRole(node.Parent, role);
    }




    #endregion

    ///////////////////////////////////////////////////////
    #region "   Private Methods"

    /// <summary>
    /// Populates a parent TreeNode with a HostedService and all of its Deployments and roles
    /// </summary>
    /// <param name="parent">node to put service under</param>
    /// <param name="service">service to populate</param>
    /// <returns>NodeModel</returns>
    private TreeNode PopulateService(TreeNode parent, HostedService service)
    {
        // see if node is already there
        var node = parent.Nodes.Cast<NodeModel>().Where(n => (n.Model as HostedService).HostedServiceID == service.HostedServiceID).FirstOrDefault();
        // Every child of parent must be a service node, or the lookup above throws. Removing the
        // match makes a repeated call replace the node instead of adding a duplicate.
        if (node != null)
        {
            parent.Nodes.Remove(node);
        }

        //add node, allow recursion in case we want to build partial tree in future
        var serviceNode = NodeModel.Create(NodeModel.EnumNodeModel.HostedService, service, parent);
        serviceNode.ContextMenuStrip = menuService;
        // A disabled service gets no deployment nodes. An enabled one always gets both Production
        // and Staging.
        if(service.Enabled)
        {
            serviceNode.ToolTipText = string.Format("{0} is tracked by BeldaRia", service.Name);
            this.PopulateDeployment(serviceNode, service, HostedServiceDeployment.EnumDeploymentType.Production);
            this.PopulateDeployment(serviceNode, service, HostedServiceDeployment.EnumDeploymentType.Staging);
        }
        else
        {
            serviceNode.ToolTipText = string.Format("{0} is not tracked by BeldaRia", service.Name);
        }
        serviceNode.ExpandAll();

        return serviceNode;
    }


    /// <summary>
    /// Populates a parent node with a deployment and all configured roles
    /// </summary>
    /// <param name="parent"></param>
    /// <param name="deploymentType"></param>
    /// <returns></returns>
    private TreeNode PopulateDeployment(TreeNode parent, HostedService service, HostedServiceDeployment.EnumDeploymentType deploymentType)
    {

        // see if deployment already exists in UI
        var node = parent.Nodes.Cast<NodeModel>().Where(n => (n.Model as HostedServiceDeployment).DeploymentType == (int)deploymentType).FirstOrDefault();
        if (node != null)
        {
            parent.Nodes.Remove(node);
        }

        // if deployment does not exist, create an empty one
        var deployment = service.HostedServiceDeployments.Where(d => d.DeploymentType == (int)deploymentType).FirstOrDefault();
        // Ensures both deployment types exist in the tree even when the service has none of that
        // type.
        if (deployment == null)
        {
            deployment = service.CreateDeployment(deploymentType);
        }

        //add node, allow recursion in case we want to build partial tree in future
        var deploymentNode = NodeModel.Create(NodeModel.EnumNodeModel.Deployment, deployment, parent);
        deploymentNode.ContextMenuStrip = menuDeployment;

        if (deployment.Enabled)
        {
            deploymentNode.ToolTipText = string.Format("{0} is tracked by BeldaRia", deployment.Name);
            // get roles in deployment
            var roles = deployment.Roles.ToArray();
            foreach (var role in roles)
            {
                PopulateRole(deploymentNode, role);
            }
        }
        else
        {
            deploymentNode.ToolTipText = string.Format("{0} is not tracked by BeldaRia", deployment.Name);
        }

        deploymentNode.ExpandAll();

        return deploymentNode;

    }

    /// <summary>
    /// populated a parent node with a role and all of its properties, rule lists, and models
    /// </summary>
    /// <param name="parent"></param>
    /// <param name="role"></param>
    /// <returns></returns>
    private TreeNode PopulateRole(TreeNode parent, Role role)
    {

        // see if node is already there
        var node = parent.Nodes.Cast<NodeModel>().Where(n => (n.Model as Role).RoleID == role.RoleID).FirstOrDefault();
        // Matching on RoleID means re-populating a role replaces its node rather than duplicating
        // it.
        if (node != null)
        {
            parent.Nodes.Remove(node);
        }

        //add node, allow recursion in case we want to build partial tree in future
        var child = NodeModel.Create(NodeModel.EnumNodeModel.Role, role, parent);
        child.ContextMenuStrip = menuRole;

        if (role.Enabled)
        {
            child.ToolTipText = string.Format("{0} is tracked by BeldaRia", role.Name);

            // All three child nodes carry the same role; only their kind tells them apart.
            NodeModel.Create(NodeModel.EnumNodeModel.MetricManagement, role, child);
            NodeModel.Create(NodeModel.EnumNodeModel.RoleMetrics, role, child);
            NodeModel.Create(NodeModel.EnumNodeModel.RoleRuleList, role, child);
        }
        else
        {
            child.ToolTipText = string.Format("{0} is not tracked by BeldaRia", role.Name);
        }

        child.ExpandAll();

        return child;

    }

    internal void AddRole(Role role, bool show)
    {

        //Find the root node
        var node = treeView.Nodes.Find("Roles", true).FirstOrDefault();
        // Find matches node Name keys in the whole tree. Nothing happens when no node has the key
        // "Roles".
        if (node != null)
        {
            AddRole(node, role, show);
        }

    }

    /// <summary>
    /// node must be a deployment node. Any other kind gives a null deployment.
    /// </summary>
    private void AddRole(NodeModel node, bool show)
    {
        //Add a role using the selected node
        var deployment = node.Model as HostedServiceDeployment;

        // Creates and saves a new role to the database
        var role = deployment.CreateRole();

        //re-add the role to our explorer
        AddRole(node, role, show);


    }

    /// <summary>
    /// Adds a role to the selected node
    /// </summary>
    /// <param name="role">role to be added</param>
    /// <param name="node">node to add it to, used in recursion</param>
    /// <param name="show">allows us to control if we want to show the admin view for the new role</param>
    private void AddRole(TreeNode node, Role role, bool show)
    {

        //Update our UI with the new role
        var added = this.PopulateRole(node, role);
        //expand our current tree so the navigation column adjusts to the new width for us
        node.Expand();
        // Expanding the parent first lets the navigation column widen to fit the new node.
        added.ExpandAll();

        if (show)
        {
            ShowItem(added);
        }

    }


    /// <summary>
    /// Recreates tree, used when current tree is out of sync with DB state
    /// </summary>
    public override void Populate()
    {

        //clear out view
        treeView.Nodes.Clear();

        //add dashboard
        var dashboard = NodeModel.Create(NodeModel.EnumNodeModel.SystemDashboard, null, treeView);
        NodeModel.Create(NodeModel.EnumNodeModel.SystemDashboardPerfmon, null, dashboard);
        NodeModel.Create(NodeModel.EnumNodeModel.SystemSettings, null, dashboard);
        NodeModel.Create(NodeModel.EnumNodeModel.SystemErrors, null, dashboard);

        // grab our subscriptions
        var account = Controller.ClientData.Account;
        var services = account.HostedServices.ToArray();

        // serivces node
        var servicesNode = NodeModel.Create(NodeModel.EnumNodeModel.HostedServiceList, null, treeView);

        foreach (var service in services.OrderBy(n => n.Name))
        {
            PopulateService(servicesNode, service);
        }

        // The tree is cleared and rebuilt in full, so any selection is lost.
        treeView.ExpandAll();

    }

    private void ShowItem(TreeNode node)
    {

        //fix focus issue (freeze) where my button grabs selection and doesnt release back to control
        System.Windows.Forms.Application.DoEvents();

        // The finally block restores the cursor even when ShowScreen throws. Errors go to
        // Controller.DisplayError instead of escaping the AfterSelect handler. On failure
        // CurrentDetailView keeps its previous value.
        this.Cursor = System.Windows.Forms.Cursors.WaitCursor;
        try
        {
            this.CurrentDetailView = (node as NodeModel).ShowScreen();

        }
        catch (Exception e)
        {

            Controller.DisplayError(e);

        }
        finally
        {
            this.Cursor = System.Windows.Forms.Cursors.Default;
        }

    }
    #endregion

}
}
