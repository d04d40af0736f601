/*
 * Unit tests of the domain model in memory, with no service or storage behind them. NewRole builds
 * a role whose parent chain reaches a fresh account, so a test can walk back up from the role and
 * call AcceptAllChanges on the whole graph. The tests cover slot creation, change tracking states,
 * relation fixups on both ends, rule clone, merge and sequencing, copy-and-merge editing of
 * metrics, schedule windows in a time zone, counter path parsing and the calculated value of an
 * aggregate.
 */
using System;
using System.Linq;
using BeldaRia.Model;
using BeldaRia.Model.Metrics;
using Xunit;

namespace BeldaRia.Tests
{
    public class ModelTests
    {
        /// <summary>
        /// Create gives the service its two slots, the service is added to a new account's
        /// HostedServices, and the role is made in the first slot, which the next test shows is
        /// Production. Tests reach the account again through
        /// role.HostedServiceDeployment.HostedService.Account.
        /// </summary>
        internal static Role NewRole()
        {
            var service = HostedService.Create();
            service.Name = "svc";
            new Account { AccountID = Guid.NewGuid(), Name = "demo" }.HostedServices.Add(service);
            var role = service.HostedServiceDeployments.First().CreateRole("WebRole");
            return role;
        }

        /// <summary>
        /// Create assigns a non-empty ID and exactly two slots in the order Production, Staging,
        /// with the second typed as Staging. CreateRole sets both the navigation reference and the
        /// foreign key of the new role.
        /// </summary>
        [Fact]
        public void CreateBuildsServiceWithBothSlotsAndRolesAreLinked()
        {
            var service = HostedService.Create();
            Assert.NotEqual(Guid.Empty, service.HostedServiceID);
            Assert.Equal(new[] { "Production", "Staging" }, service.HostedServiceDeployments.Select(d => d.Name));
            Assert.Equal((int)HostedServiceDeployment.EnumDeploymentType.Staging, service.HostedServiceDeployments[1].DeploymentType);

            var deployment = service.HostedServiceDeployments[0];
            var role = deployment.CreateRole("Web");
            Assert.Same(deployment, role.HostedServiceDeployment);
            Assert.Equal(deployment.HostedServiceDeploymentID, role.HostedServiceDeploymentID);
        }

        [Fact]
        public void ChangeTrackingRecordsEditsAdditionsAndDeletes()
        {
            var role = NewRole();
            var account = role.HostedServiceDeployment.HostedService.Account;
            // Accepting first gives a clean baseline, so the Modified state seen after the edit
            // comes from that edit alone.
            account.AcceptAllChanges();
            Assert.False(role.IsDirty);
            Assert.Equal(ObjectState.Unchanged, role.ChangeTracker.State);

            role.UpperInstanceLimit = 4;
            Assert.Equal(ObjectState.Modified, role.ChangeTracker.State);
            // Once the role is tracked its key is fixed: assigning another RoleID throws
            // InvalidOperationException instead of rekeying it.
            Assert.Throws<InvalidOperationException>(() => role.RoleID = Guid.NewGuid());

            // A rule made by the role starts as Added with tracking on, and the role's tracker
            // lists it among the additions to its Rules collection.
            var rule = role.CreateRule();
            Assert.Equal(ObjectState.Added, rule.ChangeTracker.State);
            Assert.True(rule.ChangeTracker.ChangeTrackingEnabled);
            Assert.Contains(rule, role.ChangeTracker.ObjectsAddedToCollectionProperties["Rules"]);

            account.AcceptAllChanges();
            Assert.False(role.IsDirty);
            Assert.False(rule.IsDirty);

            // Delete marks the rule Deleted, clears its Role, takes it out of the role's Rules and
            // records the removal in the role's tracker.
            rule.Delete();
            Assert.Equal(ObjectState.Deleted, rule.ChangeTracker.State);
            Assert.Null(rule.Role);
            Assert.Empty(role.Rules);
            Assert.Contains(rule, role.ChangeTracker.ObjectsRemovedFromCollectionProperties["Rules"]);

            var deployment = role.HostedServiceDeployment;
            // Deleting the role likewise takes it out of its slot's Roles.
            role.Delete();
            Assert.Empty(deployment.Roles);
            Assert.Equal(ObjectState.Deleted, role.ChangeTracker.State);
        }

        [Fact]
        public void FixupsKeepBothEndsInStep()
        {
            var role = NewRole();
            var other = role.HostedServiceDeployment.CreateRole("Worker");
            var rule = new Rule { RuleID = Guid.NewGuid() };
            // Setting the reference on the child side adds the rule to the role's Rules and copies
            // the role's key into RoleID; reassigning it moves the rule from one role's collection
            // to the other's.
            rule.Role = role;
            Assert.Contains(rule, role.Rules);
            Assert.Equal(role.RoleID, rule.RoleID);
            rule.Role = other;
            Assert.DoesNotContain(rule, role.Rules);
            Assert.Contains(rule, other.Rules);

            var metric = role.CreateManagedMetric();
            Assert.Same(role, metric.Role);
            var aggregate = role.CreateRoleMetric();
            aggregate.ManagedMetric = metric;
            Assert.Contains(aggregate, metric.RoleMetrics);
            Assert.Equal(metric.ManagedMetricID, aggregate.ManagedMetricID);

            // Deleting a managed metric cascades: it leaves ManagedMetrics, and the aggregate
            // built on it leaves RoleMetrics and is marked Deleted as well.
            metric.Delete();
            Assert.Empty(role.ManagedMetrics);
            Assert.Empty(role.RoleMetrics);
            Assert.Equal(ObjectState.Deleted, aggregate.ChangeTracker.State);
        }

        [Fact]
        public void RuleCloneMergeSequenceAndResequence()
        {
            var role = NewRole();
            var first = role.CreateRule();
            // AssignSequence numbers rules by position from 1, so the first rule gets 1 and the
            // second 2.
            first.AssignSequence();
            Assert.Equal(1, first.Sequence);
            var second = role.CreateRule();
            second.Name = "HighCPU";
            second.Formula = "Average60CPUTime > 70";
            second.ScaleActionEnabled = true;
            second.ScaleActionType = InstanceScaleType.EnumInstanceScaleType.IncreaseCount;
            second.ScaleActionValue = 2;
            second.AssignSequence();
            Assert.Equal(2, second.Sequence);
            // ScaleText is built from the action type and value: IncreaseCount with 2 reads as a
            // scale-up by 2 instances.
            Assert.Equal("Scale up by - 2 instance(s)", second.ScaleText);

            // Clone gives a detached copy with an empty RuleID and no role, and editing it leaves
            // the source alone; Merge then copies the fields back while the original keeps its
            // role.
            var copy = second.Clone();
            Assert.Equal(Guid.Empty, copy.RuleID);
            Assert.Null(copy.Role);
            copy.Formula = "Average60CPUTime > 90";
            Assert.Equal("Average60CPUTime > 70", second.Formula);
            second.Merge(copy);
            Assert.Equal("Average60CPUTime > 90", second.Formula);
            Assert.Same(role, second.Role);

            first.Sequence = 7;
            second.Sequence = 2.5;
            // ResequenceRules sorts by the current Sequence values and renumbers from 1: with 7
            // and 2.5, the second rule becomes 1 and the first becomes 2.
            role.ResequenceRules();
            Assert.Equal(1, second.Sequence);
            Assert.Equal(2, first.Sequence);
        }

        [Fact]
        public void MetricsAreEditedOnACopyAndMergedBack()
        {
            var role = NewRole();
            var metric = role.CreateManagedMetric();
            metric.Name = @"\Processor(_Total)\% Processor Time";
            // The working copy starts empty and is filled by Merge from the live metric; edits on
            // it leave the live metric unchanged until merged back. Setting the instance name
            // rewrites the counter path, so after merging Name has 0 where _Total was.
            var working = new ManagedMetric();
            working.Merge(metric);
            working.PerformanceCounterInstanceName = "0";
            working.SamplingFrequency = 30;
            Assert.Equal("_Total", metric.PerformanceCounterInstanceName);
            metric.Merge(working);
            Assert.Equal(@"\Processor(0)\% Processor Time", metric.Name);
            Assert.Equal(30, metric.SamplingFrequency);
            Assert.Same(role, metric.Role);

            var aggregate = role.CreateRoleMetric();
            aggregate.Name = "Avg";
            aggregate.ManagedMetric = metric;
            // A cloned aggregate is not added to RoleMetrics; merging copies name and calculation
            // type into the original and keeps its ManagedMetric link, so the role still holds one
            // aggregate.
            var copy = aggregate.Clone();
            copy.Name = "Max";
            copy.CalculationType = CalculationType.EnumCalculationType.Maximum;
            Assert.Equal("Avg", aggregate.Name);
            Assert.DoesNotContain(copy, role.RoleMetrics);
            aggregate.Merge(copy);
            Assert.Equal("Max", aggregate.Name);
            Assert.Equal(CalculationType.EnumCalculationType.Maximum, aggregate.CalculationType);
            Assert.Same(metric, aggregate.ManagedMetric);
            Assert.Single(role.RoleMetrics);
        }

        [Fact]
        public void ScheduleMatchUsesTheWindowInTheTimeZone()
        {
            var rule = new Rule();
            // A rule with no schedule matches at any time; enabling the schedule without start and
            // end times makes it match never and its ScheduleText reads Invalid.
            Assert.True(rule.ScheduleMatch(DateTime.UtcNow, "UTC"));
            rule.ScheduleEnabled = true;
            Assert.False(rule.ScheduleMatch(DateTime.UtcNow, "UTC"));
            Assert.Equal("Invalid", rule.ScheduleText);

            // Only the time of day counts, since the window's date differs from the checked
            // instant's. With 08:00 to 17:00 in UTC, 08:00 is inside, so the start is inclusive,
            // and 17:01 is outside; the instant is converted into the named zone before the
            // comparison.
            rule.TimeStart = new DateTime(2000, 1, 1, 8, 0, 0);
            rule.TimeEnd = new DateTime(2000, 1, 1, 17, 0, 0);
            Assert.True(rule.ScheduleMatch(new DateTime(2026, 6, 1, 8, 0, 0, DateTimeKind.Utc), "UTC"));
            Assert.False(rule.ScheduleMatch(new DateTime(2026, 6, 1, 17, 1, 0, DateTimeKind.Utc), "UTC"));
            // 07:00 UTC is 09:00 in Berlin in summer.
            Assert.True(rule.ScheduleMatch(new DateTime(2026, 6, 1, 7, 0, 0, DateTimeKind.Utc), "Europe/Berlin"));

            // A start later than the end makes the window wrap past midnight: 22:00 to 06:00 takes
            // in 23:00 and 05:00 but not 12:00.
            rule.TimeStart = new DateTime(2000, 1, 1, 22, 0, 0);
            rule.TimeEnd = new DateTime(2000, 1, 1, 6, 0, 0);
            Assert.True(rule.ScheduleMatch(new DateTime(2026, 6, 1, 23, 0, 0, DateTimeKind.Utc), "UTC"));
            Assert.True(rule.ScheduleMatch(new DateTime(2026, 6, 1, 5, 0, 0, DateTimeKind.Utc), "UTC"));
            Assert.False(rule.ScheduleMatch(new DateTime(2026, 6, 1, 12, 0, 0, DateTimeKind.Utc), "UTC"));
        }

        [Fact]
        public void ManagedMetricNameParsesAndBuildsCounterPaths()
        {
            // For a performance counter, Name is split as \Category(Instance)\Counter and rebuilt
            // from the three parts when read. A path without an instance is rebuilt without
            // parentheses, and a value that is not a path leaves the previous parts, so the
            // category stays Memory.
            var metric = new ManagedMetric { MetricType = ManagedMetric.EnumMetricType.PerformanceCounter };
            metric.Name = @"\Processor(_Total)\% Processor Time";
            Assert.Equal("Processor", metric.PerformanceCounterCategoryName);
            Assert.Equal("_Total", metric.PerformanceCounterInstanceName);
            Assert.Equal("% Processor Time", metric.PerformanceCounterName);
            Assert.Equal(@"\Processor(_Total)\% Processor Time", metric.Name);

            metric.Name = @"\Memory\Available MBytes";
            Assert.Equal(@"\Memory\Available MBytes", metric.Name);
            metric.Name = "no path";
            Assert.Equal("Memory", metric.PerformanceCounterCategoryName);

            // For a queue length metric, Name is built from the storage account and queue name
            // joined by a backslash.
            var queue = new ManagedMetric { MetricType = ManagedMetric.EnumMetricType.QueueLength, StorageAccount = "store", QueueName = "orders" };
            Assert.Equal(@"store\orders", queue.Name);
        }

        [Fact]
        public void CalculatedValueFollowsTheCalculationType()
        {
            // Average is TotalEntityValue over EntityCount, 30 / 3 = 10; Maximum and Last return
            // the stored values; Derivative gives 0 here, and an EntityCount of 0 gives 0 instead
            // of dividing by zero.
            var metric = new MetricSerializableCalculated { TotalEntityValue = 30, EntityCount = 3, MinimumEntityValue = 1, MaximumEntityValue = 20, LastEntityValue = 9 };
            metric.CalculationType = CalculationType.EnumCalculationType.Average;
            Assert.Equal(10, metric.CalculatedValue);
            metric.CalculationType = CalculationType.EnumCalculationType.Maximum;
            Assert.Equal(20, metric.CalculatedValue);
            metric.CalculationType = CalculationType.EnumCalculationType.Last;
            Assert.Equal(9, metric.CalculatedValue);
            metric.CalculationType = CalculationType.EnumCalculationType.Derivative;
            Assert.Equal(0, metric.CalculatedValue);
            metric.CalculationType = CalculationType.EnumCalculationType.Average;
            metric.EntityCount = 0;
            Assert.Equal(0, metric.CalculatedValue);
        }
    }
}
