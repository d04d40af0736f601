/*
 * Holds a role name and its instance list; the list is created on first read and has no setter, so
 * callers add to the returned list.
 */
using System.Collections.Generic;

namespace BeldaRia.Model.Unmanaged {
    public class UnmanagedRole {

        private List<UnmanagedInstance> _instances;

        public string Name { get; set; }
        
        public List<UnmanagedInstance> Instances{
            get {
                if(_instances == null){
                    _instances = new List<UnmanagedInstance>();
                }
                return _instances;
            }
        }
    }
}
