/*
 * Turns an Azure hosted service, read through the service-management API, into a new monitoring
 * configuration for the wizard. GetNewService creates a Model.HostedService and fills its
 * Production and Staging deployments from the matching Azure slots. For each Azure role it creates
 * a role and copies every selected template rule into it, along with the metrics that rule needs.
 * The template rules are built lazily by Rules, and the Selected flags on them decide what gets
 * copied. AzureService must be set before any member that reads it is used.
 */
using System.Collections.Generic;
using System.Linq;
using BeldaRia.WindowsAzure.ServiceManagement;
using BeldaRia.ControlPanel.Win.UI.WizardCore;

namespace BeldaRia.ControlPanel.Win.UI.ServiceWizard
{
    public class ServiceWizardModel : IWizardModel
    {
        /// <summary>
        /// Filled once by the Rules getter and then kept, so Selected flags set on the templates
        /// persist between reads.
        /// </summary>
        private List<ServiceWizardRuleModel> _rules;

        /// <summary>
        /// Every member below reads this without a null check, so it must be assigned first.
        /// </summary>
        public HostedService AzureService { get; set; }

        public string ServiceName
        {
            get
            {
                return AzureService.ServiceName;
            }
        }

        /// <summary>
        /// Builds an enabled service named after the Azure service and then populates both slots in
        /// turn.
        /// </summary>
        public Model.HostedService GetNewService()
        {
            Model.HostedService srv = Model.HostedService.Create();
            srv.Name = AzureService.ServiceName;
            srv.Enabled = true;
            PopulateNewDeployment(srv, "Production");
            PopulateNewDeployment(srv, "Staging");
            return srv;
        }

        /// <summary>
        /// Does nothing unless the new service already holds a deployment with this name and Azure
        /// has a deployment in the same slot.
        /// </summary>
        private void PopulateNewDeployment(Model.HostedService service, string deploymentName)
        {
            // The name match ignores case, so "production" and "Production" are treated as the
            // same deployment.
            var deployment = service.HostedServiceDeployments
                .Where(n => n.Name.ToLower() == deploymentName.ToLower()).FirstOrDefault();
            if(deployment != null)
            {
                var roles = GetRoles(deploymentName);
                // A null result means Azure has no deployment in this slot, so the method returns
                // before enabling the deployment or adding roles.
                if(roles == null)
                {
                    return;
                }
                deployment.Enabled = true;
                foreach (ServiceWizardRoleModel m in roles)
                {
                    Model.Role role = deployment.CreateRole(m.RoleName);
                    role.Enabled = true;
                    // The counter restarts for each role, so selected rules are numbered in Rules
                    // order; with both defaults selected, HighCPU gets 0 and LowCPU gets 1.
                    int sequence = 0;
                    foreach (ServiceWizardRuleModel irm in this.Rules.Where(n => n.Selected))
                    {
                        Model.Rule rule = role.CreateRule();
                        rule.Merge(irm.Rule);
                        rule.Sequence = sequence;
                        sequence++;
                        foreach (Model.ManagedMetric mm in irm.ManagedMetrics)
                        {
                            // Metrics are deduplicated by name within the role. Both default rules
                            // share cpuCounter, so with both selected the role gets only one
                            // managed metric.
                            if(!role.ManagedMetrics.Any(n => n.Name == mm.Name))
                            {
                                Model.ManagedMetric mrc = role.CreateManagedMetric();
                                mrc.Merge(mm);
                            }
                        }
                        foreach (Model.RoleMetric rm in irm.Metrics)
                        {
                            // As with managed metrics, a role metric already added by an earlier
                            // rule, such as the shared Average60CPUTime, is skipped.
                            if (!role.RoleMetrics.Any(n => n.Name == rm.Name))
                            {
                                Model.RoleMetric rrm = role.CreateRoleMetric();
                                rrm.CalculationType = rm.CalculationType;
                                rrm.Name = rm.Name;
                                rrm.PerfmonOutput = rm.PerfmonOutput;
                                rrm.TimePeriod = rm.TimePeriod;
                                // Points the new metric at the role's own managed metric, found by
                                // name, rather than at the template instance.
                                rrm.ManagedMetric = role.ManagedMetrics.Where(n => n.Name == rm.ManagedMetric.Name).FirstOrDefault();
                                // When no managed metric with that name exists on the role,
                                // ManagedMetricID keeps its default value.
                                if (rrm.ManagedMetric != null)
                                {
                                    rrm.ManagedMetricID = rrm.ManagedMetric.ManagedMetricID;
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns null when no deployment matches the slot, ignoring case, and otherwise one entry
        /// per role in RoleList. Each entry counts the instances with that role name, so a role
        /// with three instances gets InstanceCount 3.
        /// </summary>
        public List<ServiceWizardRoleModel> GetRoles(string deploymentName)
        {
            Deployment deployment = this.AzureService.Deployments.Find(n => n.DeploymentSlot.ToLower() == deploymentName.ToLower());
            if (deployment == null)
            {
                return null;
            }
            else
            {
                List<ServiceWizardRoleModel> list = new List<ServiceWizardRoleModel>();
                foreach (Role role in deployment.RoleList)
                {
                    // Unlike the slot lookup, this role-name comparison is case-sensitive.
                    var count = deployment.RoleInstanceList.FindAll(n => n.RoleName == role.RoleName).Count;
                    list.Add(new ServiceWizardRoleModel {
                        RoleName = role.RoleName,
                        InstanceCount = count
                    });
                }
                return list;
            }
        }

        /// <summary>
        /// Creates the two default templates on first access; neither starts selected, because
        /// Selected defaults to false.
        /// </summary>
        public List<ServiceWizardRuleModel> Rules
        {
            get
            {
                if (_rules == null)
                {
                    _rules = new List<ServiceWizardRuleModel>();

                    ServiceWizardRuleModel highCpuRule = new ServiceWizardRuleModel();
                    // The formula refers to the role metric by its name, Average60CPUTime, so the
                    // formula and averageCpu.Name must stay in step.
                    highCpuRule.Rule.Description = "Average CPU Time is above 70% for the last 60 minutes";
                    highCpuRule.Rule.Formula = "Average60CPUTime > 70";
                    highCpuRule.Rule.Name = "HighCPU";
                    highCpuRule.Rule.ScaleActionEnabled = true;
                    // When the formula holds, the scale action raises the instance count by
                    // ScaleActionValue, which is one here.
                    highCpuRule.Rule.ScaleActionType = Model.InstanceScaleType.EnumInstanceScaleType.IncreaseCount;
                    highCpuRule.Rule.ScaleActionValue = 1;
                    highCpuRule.Rule.EmailActionEnabled = false;
                    var cpuCounter = new Model.ManagedMetric()
                    {
                        PerformanceCounterCategoryName = "Processor",
                        PerformanceCounterInstanceName = "_Total",
                        PerformanceCounterName = "% Processor Time",
                        SamplingFrequency = 60
                    };
                    highCpuRule.ManagedMetrics.Add(cpuCounter);
                    var averageCpu = new Model.RoleMetric();
                    averageCpu.Name = "Average60CPUTime";
                    averageCpu.ManagedMetric = cpuCounter;
                    // The period of 60 matches the "last 60 minutes" stated in the description.
                    averageCpu.TimePeriod = 60;
                    averageCpu.CalculationType = Model.CalculationType.EnumCalculationType.Average;
                    averageCpu.PerfmonOutput = true;
                    highCpuRule.Metrics.Add(averageCpu); 
                    _rules.Add(highCpuRule);

                    ServiceWizardRuleModel lowCpuRule = new ServiceWizardRuleModel();
                    lowCpuRule.Rule.Description = "Average CPU Time is below 50% for the last 60 minutes";
                    lowCpuRule.Rule.Formula = "Average60CPUTime < 50";
                    lowCpuRule.Rule.Name = "LowCPU";
                    lowCpuRule.Rule.ScaleActionEnabled = true;
                    // This rule lowers the instance count by one, and unlike HighCPU it also has
                    // the email action enabled.
                    lowCpuRule.Rule.ScaleActionType = Model.InstanceScaleType.EnumInstanceScaleType.DecreaseCount;
                    lowCpuRule.Rule.ScaleActionValue = 1;
                    lowCpuRule.Rule.EmailActionEnabled = true;
                    // Reuses the same cpuCounter and averageCpu instances as HighCPU, so both rules
                    // refer to one counter and one aggregated metric.
                    lowCpuRule.ManagedMetrics.Add(cpuCounter);
                    lowCpuRule.Metrics.Add(averageCpu);
                    _rules.Add(lowCpuRule);
                }
                return _rules;
            }
        }

        /// <summary>
        /// A value type, so copies taken from the list returned by GetRoles are independent of one
        /// another.
        /// </summary>
        public struct ServiceWizardRoleModel
        {
            public string RoleName { get; set; }
            public int InstanceCount { get; set; }
        }

        /// <summary>
        /// Holds a template rule with the managed and role metrics it depends on. Each getter
        /// creates its object on first access, so none of them returns null.
        /// </summary>
        public class ServiceWizardRuleModel
        {
            private Model.Rule _rule;
            private List<Model.RoleMetric> _metrics;
            private List<Model.ManagedMetric> _managedMetrics;

            public Model.Rule Rule
            {
                get
                {
                    if (_rule == null)
                    {
                        _rule = new Model.Rule();
                    }
                    return _rule;
                }
            }

            public List<Model.RoleMetric> Metrics
            {
                get
                {
                    if (_metrics == null)
                    {
                        _metrics = new List<Model.RoleMetric>();
                    }
                    return _metrics;
                }
            }

            public List<Model.ManagedMetric> ManagedMetrics
            {
                get
                {
                    if (_managedMetrics == null)
                    {
                        _managedMetrics = new List<Model.ManagedMetric>();
                    }
                    return _managedMetrics;
                }
            }

            /// <summary>
            /// PopulateNewDeployment copies only the templates that have this flag set.
            /// </summary>
            public bool Selected { get; set; }
        }

        /// <summary>
        /// Uses the same case-insensitive slot lookup as GetRoles and reports "Missing" when there
        /// is no production deployment.
        /// </summary>
        public string ProductionStatus
        {
            get
            {
                Deployment d = this.AzureService.Deployments.Find(n => n.DeploymentSlot.ToLower() == "production");
                if (d != null)
                {
                    return d.Status;
                }
                else
                { 
                    return "Missing"; 
                }
            }
        }

        /// <summary>
        /// Works the same way as ProductionStatus, but for the staging slot.
        /// </summary>
        public string StagingStatus
        {
            get
            {
                Deployment d = this.AzureService.Deployments.Find(n => n.DeploymentSlot.ToLower() == "staging");
                if (d != null)
                {
                    return d.Status;
                }
                else
                {
                    return "Missing";
                }
            }
        }
    }
}
