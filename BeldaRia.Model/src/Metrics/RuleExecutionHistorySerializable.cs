/*
 * Records one run of a scaling rule against a role as a data contract. It stores which rule ran,
 * with what formula and parameters, the scale action chosen, the original, target and action
 * instance counts, and the request state, together with the account, service, deployment, role,
 * transaction and time identifiers. The copy constructor takes every field from any
 * IRuleExecutionHistory. Two computed properties derive a readable action description and a
 * combined name from the stored fields.
 */
using System;
using System.Runtime.Serialization;

namespace BeldaRia.Model.Metrics
{
    /// <summary>
    /// Contains information of changes applied to a given
    /// role during a specific moment in time.
    /// </summary>
	[DataContract(IsReference = true)]
    public class RuleExecutionHistorySerializable : IRuleExecutionHistory
	{
        #region Members

        /// <summary>
        /// These strings are values for Request. RuleExecutionHistoryStorage builds its row keys
        /// from Request, so in the current table each role gets one row per state, and history rows
        /// are prefixed by their state.
        /// </summary>
        public const string RequestStarted = "RequestStarted";
        public const string RequestCompleted = "RequestCompleted";
        public const string RequestIgnored = "RequestIgnored";
        public const string RequestError = "RequestError";

        #endregion

        #region Constructors

        /// <summary>
        /// Default constructor
        /// </summary>
        public RuleExecutionHistorySerializable()
        {
        }

        /// <summary>
        /// Constructor, copies the values of the given history
        /// </summary>
        /// <param name="roleHistory"></param>
        public RuleExecutionHistorySerializable(IRuleExecutionHistory roleHistory)
        {
            // A null roleHistory throws NullReferenceException on the first property read.
            AccountId = roleHistory.AccountId;
            ServiceName = roleHistory.ServiceName;
            ServiceId = roleHistory.ServiceId;
            DeploymentName = roleHistory.DeploymentName;
            DeploymentId = roleHistory.DeploymentId;
            RoleName = roleHistory.RoleName;
            RoleId = roleHistory.RoleId;
            RuleName = roleHistory.RuleName;
            RuleId = roleHistory.RuleId;
            Formula = roleHistory.Formula;
            Parameters = roleHistory.Parameters;
            ScaleAction = roleHistory.ScaleAction;
            ActionInstanceCount = roleHistory.ActionInstanceCount;
            OriginalInstanceCount = roleHistory.OriginalInstanceCount;
            TargetInstanceCount = roleHistory.TargetInstanceCount;
            Request = roleHistory.Request;
            TimestampDate = roleHistory.TimestampDate;
            TransactionId = roleHistory.TransactionId;
            TimestampTicks = roleHistory.TimestampTicks;
        }

        #endregion


        #region IRoleHistory Members
        /// <summary>
        /// Returns a string that represents the scale action. E.g.: 
        /// "Add instances", "Remove instances", "No action".
        /// </summary>
        public string ScaleActionName
        {
            get
            {
                // Finds the InstanceScaleType entry whose InstanceScale, cast to int, equals
                // ScaleAction and returns its Description, so ScaleAction must hold one of those
                // values.
                return InstanceScaleType.List.Find(n => (int)n.InstanceScale == ScaleAction).Description;
            }
        }

        public string Name
        {
            get
            {
                // Example: service Svc, deployment Prod and role Web give "Svc-Prod-Web".
                return string.Format("{0}-{1}-{2}", ServiceName, DeploymentName, RoleName);
            }
        }
        #endregion

        #region IRuleExecutionHistory Members

        [DataMember]
        public string RuleName { get; set; }
        [DataMember]
        public Guid RuleId { get; set; }
        /// <summary>
        /// Holds the integer value of an InstanceScaleType InstanceScale, which ScaleActionName
        /// maps back to a description.
        /// </summary>
        [DataMember]
        public int ScaleAction { get; set; }
        [DataMember]
        public int OriginalInstanceCount { get; set; }
        [DataMember]
        public int TargetInstanceCount { get; set; }
        [DataMember]
        public string Formula { get; set; }
        [DataMember]
        public string Parameters { get; set; }
        [DataMember]
        public int ActionInstanceCount { get; set; }
        [DataMember]
        public string Request { get; set; }

        #endregion

        #region IModelInformation Members

        [DataMember]
        public Guid AccountId { get; set; }
        [DataMember]
        public string ServiceName { get; set; }
        [DataMember]
        public Guid ServiceId { get; set; }
        [DataMember]
        public string DeploymentName { get; set; }
        [DataMember]
        public Guid DeploymentId { get; set; }
        [DataMember]
        public string RoleName { get; set; }
        [DataMember]
        public Guid RoleId { get; set; }
        [DataMember]
        public Guid TransactionId { get; set; }
        [DataMember]
        public DateTime TimestampDate { get; set; }
        [DataMember]
        public long TimestampTicks { get; set; }

        #endregion
    }
}
