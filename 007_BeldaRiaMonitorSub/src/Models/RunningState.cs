using System;
using System.Runtime.Serialization;
namespace BeldaRia.Monitor.Sub.Models
{
    using Model;
    using Model.Local;
    using Model.Metrics;

    /// <summary>
    /// Carries what one monitoring pass hands to the next; Start replaces the held state with the
    /// value it is given each pass. The monitor keeps it between passes as its data contract;
    /// LocalAccountInfo is read anew by each pass.
    /// </summary>
    [DataContract]
    public class RunningState
    {
        internal AccountEx LocalAccountInfo { get; set; }
        [DataMember]
        internal AccountUser CurrentAccountUser { get; set; }
        [DataMember]
        internal DateTime LastDateTimeProcessed { get; set; }
        [DataMember]
        internal DateTime LastDateTimeConfigurationChanged { get; set; }
    }
}
