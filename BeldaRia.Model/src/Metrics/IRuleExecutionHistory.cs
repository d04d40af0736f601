/*
 * One rule execution: rule id and name, formula, parameters, request, scale action, and the
 * original, target and action instance counts.
 */
namespace BeldaRia.Model.Metrics
{
	public interface IRuleExecutionHistory : IModelInformation, ITransactionItem
	{
		string RuleName { get; set; }
		System.Guid RuleId { get; set; }

		string Formula { get; set; }
		string Parameters { get; set; }
		int ScaleAction { get; set; }
		int ActionInstanceCount { get; set; }
		int OriginalInstanceCount { get; set; }
		int TargetInstanceCount { get; set; }
		string Request { get; set; }
	}
}
