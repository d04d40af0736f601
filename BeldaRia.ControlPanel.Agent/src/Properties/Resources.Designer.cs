namespace BeldaRia.ControlPanel.Agent.Properties {
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;

        internal Resources() {
        }
        
        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    resourceMan = new global::System.Resources.ResourceManager("BeldaRia.ControlPanel.Agent.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   The tray icon while the monitor service is stopped.
        /// </summary>
        internal static System.Drawing.Icon Stopped {
            get {
                return ((System.Drawing.Icon)(ResourceManager.GetObject("Stopped")));
            }
        }
        
        /// <summary>
        ///   The tray icon while the monitor service runs.
        /// </summary>
        internal static System.Drawing.Icon Running {
            get {
                return ((System.Drawing.Icon)(ResourceManager.GetObject("Running")));
            }
        }
        
        /// <summary>
        ///   The tray icon while the monitor service is paused or changing state.
        /// </summary>
        internal static System.Drawing.Icon Paused {
            get {
                return ((System.Drawing.Icon)(ResourceManager.GetObject("Paused")));
            }
        }
        
        /// <summary>
        ///   The tray icon while the monitor service's state cannot be read.
        /// </summary>
        internal static System.Drawing.Icon Unknown {
            get {
                return ((System.Drawing.Icon)(ResourceManager.GetObject("Unknown")));
            }
        }
    }
}
