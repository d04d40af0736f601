/*
 * Configuration contract pairing a metric's name with its sampling interval.
 */
using System;

namespace BeldaRia.Model
{
	public interface IMetricConfiguration
	{
		TimeSpan SampleRate { get; set; }

		string MetricName { get; set; }
	}
}
