/*
 * Carries state between monitoring passes: the locally loaded account, the fetched account user,
 * and the last processing and configuration-change times.
 */
using System;
namespace BeldaRia.Monitor.Sub.Models
{
    using Model;
    using Model.Local;
    using Model.Metrics;

    public class RunningState
    {
        internal AccountEx LocalAccountInfo { get; set; }
        internal AccountUser CurrentAccountUser { get; set; }
        internal DateTime LastDateTimeProcessed { get; set; }
        internal DateTime LastDateTimeConfigurationChanged { get; set; }
    }
}
