using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;

using BeldaRia.Model;
using BeldaRia.ControlPanel.Win.UI;
using System.Collections;

namespace BeldaRia.ControlPanel.Win.Shared
{
    /// <summary>
    /// Represents a NodeModel in TreeView
    /// </summary>
    class NodeModel : TreeNode
    {
        #region Enums
        /// <summary>
        /// Represents a NodeModel type
        /// </summary>
        public enum EnumNodeModel : int
        {
            /// <summary>
            /// Declaration order sets the tree order of nodes without a model, because SortName
            /// pads the value to three digits (SystemDashboard sorts as "000", SystemErrors as
            /// "003"). Inserting a member shifts every later one.
            /// </summary>
            SystemDashboard = 0,
            SystemDashboardPerfmon,
            SystemSettings,
            SystemErrors,
            HostedServiceList,
            HostedService,
            Deployment,
            Role,
            MetricManagement,
            RoleMetrics,
            RoleRuleList
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the type of the model.
        /// </summary>
        /// <value>The type of the model.</value>
        public EnumNodeModel ModelType { get; set; }

        /// <summary>
        /// Gets or sets the model.
        /// </summary>
        /// <value>The model.</value>
        public IModelItemBase Model { get; set; }

        /// <summary>
        /// Gets or sets the view.
        /// </summary>
        /// <value>The view.</value>
        public BaseView View { get; set; }

        /// <summary>
        /// Gets the display name of the node.
        /// </summary>
        /// <value>The display name of the node.</value>
        public String NodeName
        {
            get
            {
                switch (this.ModelType)
                {
                    case EnumNodeModel.SystemDashboard:
                        return "Dashboard";
                    case EnumNodeModel.HostedServiceList:
                        return "Hosted Services";
                    case EnumNodeModel.RoleRuleList:
                        return "Rules";
                    case EnumNodeModel.RoleMetrics:
                        return "Aggregated Metrics";
                    case EnumNodeModel.MetricManagement:
                        return "Raw Metrics";
                    case EnumNodeModel.SystemDashboardPerfmon:
                        return "Aggregated Metrics in Perfmon";
                    case EnumNodeModel.SystemSettings:
                        return "System Settings";
                    case EnumNodeModel.SystemErrors:
                        return "System Log";
                    // HostedService, Deployment and Role have no fixed label, so those node types
                    // need a non-null Model.
                    default:
                        return this.Model.Name;
                }
            }
        }

        /// <summary>
        /// Gets the name of the sort.
        /// </summary>
        /// <value>The name of the sort.</value>
        public String SortName
        {
            get
            {
                // A fixed-label node that carries a model, such as Rules under a role, sorts by
                // the model's name rather than by its label.
                if (this.Model != null)
                {
                    return this.Model.Name;
                }
                else
                {
                    return ((int)ModelType).ToString("000");
                }
            }
        }

        /// <summary>
        /// Gets the display name of the node.
        /// </summary>
        /// <value>The display name of the node.</value>
        public String DisplayNodeName
        {
            get
            {
                String retVal = NodeName;
                // The suffix is added only for nodes with a model; model-less system nodes always
                // show as enabled.
                if (this.Model != null && !this.Model.IsEnabled)
                {
                    retVal += " [Disabled]";
                }

                return retVal;
            }
        }

        /// <summary>
        /// Gets the title.
        /// </summary>
        /// <value>The title.</value>
        public String Title
        {
            get
            {
                // FullPath throws unless the node is already inside a TreeView, so read this only
                // after the node has been added.
                return this.FullPath;
            }
        }

        #endregion

        #region Constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="NodeModel"/> class.
        /// </summary>
        /// <param name="type">The type.</param>
        /// <param name="model">The model.</param>
        private NodeModel(EnumNodeModel type, IModelItemBase model)
        {
            this.ModelType = type;
            if (model != null)
            {
                this.Model = model;
                // These subscriptions let the model's events reach this node. Nothing shown here
                // removes them.
                if (model is INotifyPropertyChanged)
                {
                    (model as INotifyPropertyChanged).PropertyChanged += OnModelPropertyChanged;
                }
                if (model is IObjectWithChangeTracker)
                {
                    (model as IObjectWithChangeTracker).ChangeTracker.ObjectStateChanging += OnModelObjectStateChanging;
                }
            }
            // Afterwards the text is recomputed only when the model raises a Name change. An
            // IsEnabled change does not refresh it.
            this.Text = this.DisplayNodeName;
            if (this.View != null)
            {
                this.View.Text = NodeName;
                this.View.ToolTipText = Title;
            }
        }

        /// <summary>
        /// Prevents a default instance of the <see cref="NodeModel"/> class from being created.
        /// </summary>
        private NodeModel()
        {

        }
        #endregion

        #region Create Method

        /// <summary>
        /// Creates the specified type.
        /// </summary>
        /// <param name="type">The type.</param>
        /// <param name="model">The model.</param>
        /// <param name="parent">The parent.</param>
        /// <returns></returns>
        public static NodeModel Create(EnumNodeModel type, IModelItemBase model, TreeNode parent)
        {
            NodeModel retVal = new NodeModel(type, model);
            if (model != null)
            {
                // Style is set before the node joins the tree. Disabled models are greyed and
                // models not connected to Azure are struck out.
                if (!model.IsEnabled)
                {
                    retVal.ForeColor = Color.LightGray;
                }

                FontStyle fs;
                if (model.IsAzureConnected)
                {
                    fs = FontStyle.Regular;
                }
                else
                {
                    fs = FontStyle.Strikeout;
                }
                // Reads parent.TreeView, so the parent must already belong to a tree. The font
                // reuses the tree's family and size so that only the style differs.
                retVal.NodeFont = new Font(parent.TreeView.Font.FontFamily, parent.TreeView.Font.Size, fs);
            }
            retVal.Tag = model;

            // Deployment icons are keyed by the model's name, which needs a model. Other types use
            // the enum name, for example "Role".
            if (type == EnumNodeModel.Deployment)
            {
                retVal.ImageKey = model.Name;
                retVal.SelectedImageKey = model.Name;
            }
            else
            {
                retVal.ImageKey = type.ToString();
                retVal.SelectedImageKey = type.ToString();
            }

            parent.Nodes.Add(retVal);
            return retVal;
        }

        /// <summary>
        /// Creates the specified type.
        /// </summary>
        /// <param name="type">The type.</param>
        /// <param name="model">The model.</param>
        /// <param name="Parent">The parent TreeView.</param>
        /// <returns></returns>
        public static NodeModel Create(EnumNodeModel type, IModelItemBase model, TreeView parent)
        {
            // Root nodes get no disabled colour or strikeout font.
            NodeModel retVal = new NodeModel(type, model);
            parent.Nodes.Add(retVal);
            retVal.Tag = model;

            if (type == EnumNodeModel.Deployment)
            {
                retVal.ImageKey = model.Name;
                retVal.SelectedImageKey = model.Name;
            }
            else
            {
                retVal.ImageKey = type.ToString();
                retVal.SelectedImageKey = type.ToString();
            }

            return retVal;
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Shows the screen for the NodeModel.
        /// </summary>
        /// <returns></returns>
        public BaseView ShowScreen()
        {
            // Role-based screens receive Model cast to Role, which is null if the model is another
            // type. HostedServiceList, HostedService and Deployment open nothing, so View is
            // returned unchanged.
            switch (this.ModelType)
            {
                case EnumNodeModel.Role:
                    this.View = BeldaRia.ControlPanel.Win.Controller.ShowRole(this.Model as Role);
                    break;
                case EnumNodeModel.RoleMetrics:
                    this.View = BeldaRia.ControlPanel.Win.Controller.ShowRoleMetrics(this.Model as Role);
                    break;
                case EnumNodeModel.RoleRuleList:
                    this.View = BeldaRia.ControlPanel.Win.Controller.ShowRules(this.Model as Role);
                    break;
                case EnumNodeModel.SystemDashboard:
                    this.View = BeldaRia.ControlPanel.Win.Controller.ShowSystemDashboard();
                    break;
                case EnumNodeModel.SystemSettings:
                    this.View = BeldaRia.ControlPanel.Win.Controller.ShowDashboardSystemSettings();
                    break;
                case EnumNodeModel.SystemDashboardPerfmon:
                    this.View = BeldaRia.ControlPanel.Win.Controller.ShowDashboardPerfmon();
                    break;
                case EnumNodeModel.SystemErrors:
                    this.View = BeldaRia.ControlPanel.Win.Controller.ShowSystemErrors();
                    break;
                case EnumNodeModel.MetricManagement:
                    this.View = BeldaRia.ControlPanel.Win.Controller.ShowMetricManagement(this.Model as Role);
                    break;

            }
            if (this.View != null)
            {
                this.View.Text = NodeName;
                this.View.ToolTipText = Title;
                if (this.Model != null)
                {
                    // Model-less system screens keep whatever ObjectContext they already have.
                    this.View.ObjectContext = Model;
                }
            }
            return this.View;
        }
        #endregion

        #region Event Handlers
        /// <summary>
        /// Called when model's [PropertyChanged] value [changed].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.ComponentModel.PropertyChangedEventArgs"/> instance containing the event data.</param>
        private void OnModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only a Name change refreshes the node. The match is on the literal property name, so
            // renaming that property silently stops updates.
            if (e.PropertyName == "Name")
            {
                this.Text = DisplayNodeName;
                if (this.View != null)
                {
                    this.View.Text = NodeName;
                    this.View.ToolTipText = Title;
                }
            }
        }

        /// <summary>
        /// Called when model's [ObjectStateChanging].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="BeldaRia.Model.ObjectStateChangingEventArgs"/> instance containing the event data.</param>
        private void OnModelObjectStateChanging(object sender, ObjectStateChangingEventArgs e)
        {
            // Root nodes have no Parent, so a deleted model never removes a node added directly to
            // the TreeView. The node is removed as the state is changing, before the deletion
            // completes.
            if (this.Parent != null && e.NewState == ObjectState.Deleted)
            {
                this.Parent.Nodes.Remove(this);
            }
        }

        #endregion

    }

    public class NodeModelSorter : IComparer
    {
        #region IComparer Members

        public int Compare(object x, object y)
        {
            // Every node in the sorted tree must be a NodeModel; any other node casts to null and
            // throws on SortName.
            BeldaRia.ControlPanel.Win.Shared.NodeModel xNode = x as BeldaRia.ControlPanel.Win.Shared.NodeModel;
            BeldaRia.ControlPanel.Win.Shared.NodeModel yNode = y as BeldaRia.ControlPanel.Win.Shared.NodeModel;

            // This comparison is culture-sensitive and case-sensitive, and a null SortName sorts
            // first.
            return String.Compare(xNode.SortName, yNode.SortName);
        }

        #endregion
    }

}
