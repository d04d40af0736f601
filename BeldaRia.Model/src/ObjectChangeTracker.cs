/*
 * Records how an entity has changed since it was last accepted: its state, the first original
 * value of each changed property, and items added to or removed from its collection properties.
 * Tracking stays off until AcceptChanges runs, which clears the records, turns tracking on and
 * marks the object Unchanged; before that the State setter and the Record methods do nothing.
 * During data contract deserialization the State setter is accepted anyway, so a serialized state
 * is restored.
 */
namespace BeldaRia.Model {
	using System;
	using System.Collections.Generic;
	using System.Runtime.Serialization;
	
	[DataContract(IsReference = true)]
	public class ObjectChangeTracker {
		
		#region Public and Protected Members
		private bool _isDeserializing = false;
		private bool _changeTrackingEnabled = false;
		
		public event EventHandler<ObjectStateChangingEventArgs> ObjectStateChanging;
		protected virtual void OnObjectStateChanging(ObjectState newState) {
			if (ObjectStateChanging != null) {
				ObjectStateChanging(this, new ObjectStateChangingEventArgs { NewState = newState });
			}
		}
		#endregion
		
		#region Change Tracking Members
		
		/// <summary>
		/// New trackers start as Added, and RecordOriginalValue skips Added objects because they
		/// have no earlier values to keep.
		/// </summary>
		private ObjectState _objectState = ObjectState.Added;
		[DataMember]
		public ObjectState State {
			get { return _objectState; }
			set { 
				// Outside deserialization, an assignment made before tracking is enabled is
				// dropped silently and raises no event.
				if (_isDeserializing == false && _changeTrackingEnabled == false)
				   return; 
				OnObjectStateChanging(value);
				_objectState = value; 
			}
		}
		
		public bool ChangeTrackingEnabled {
			get { return _changeTrackingEnabled; }
			set { _changeTrackingEnabled = value; }
		}
		
		private ObjectsAddedToCollectionProperties _objectsAddedToCollections = new ObjectsAddedToCollectionProperties();
		private ObjectsRemovedFromCollectionProperties _objectsRemovedFromCollections = new ObjectsRemovedFromCollectionProperties();
		private OriginalValuesDictionary _originalValues;
		private ExtendedPropertiesDictionary _extendedProperties;
		
		/// <summary>
		/// Each getter recreates its collection when it is null, because data contract
		/// deserialization runs no field initializers or constructors.
		/// </summary>
		[DataMember]
		public ObjectsRemovedFromCollectionProperties ObjectsRemovedFromCollectionProperties {
			get {
				if (_objectsRemovedFromCollections == null) { _objectsRemovedFromCollections = new ObjectsRemovedFromCollectionProperties(); }
				return _objectsRemovedFromCollections;
			}
		}
		
		[DataMember]
		public OriginalValuesDictionary OriginalValues {
			get {
				if (_originalValues == null) { _originalValues = new OriginalValuesDictionary(); }
				return _originalValues;
			}
		}

		[DataMember]
		public ExtendedPropertiesDictionary ExtendedProperties {
			get {
				if (_extendedProperties == null) { _extendedProperties = new ExtendedPropertiesDictionary(); }
				return _extendedProperties;
			}
		}
		
		[DataMember]
		public ObjectsAddedToCollectionProperties ObjectsAddedToCollectionProperties {
			get {
				if (_objectsAddedToCollections == null) { _objectsAddedToCollections = new ObjectsAddedToCollectionProperties(); }
				return _objectsAddedToCollections;
			}
		}
		
		[OnDeserializing]
		public void OnDeserializingMethod(StreamingContext context) {
			_isDeserializing = true;
		}
		
		[OnDeserialized]
		public void OnDeserializedMethod(StreamingContext context) {
			_isDeserializing = false;
		}
		
		/// <summary>
		/// The event fires before the records are cleared. The state is written to the field
		/// directly, which bypasses the setter's tracking check.
		/// </summary>
		public void AcceptChanges() {
			OnObjectStateChanging(ObjectState.Unchanged);
			OriginalValues.Clear();
			this.ObjectsAddedToCollectionProperties.Clear();
			this.ObjectsRemovedFromCollectionProperties.Clear();
			ChangeTrackingEnabled = true;
			_objectState = ObjectState.Unchanged;
		}
		#endregion

		#region Internal Members
		
		internal void RecordOriginalValue(string propertyName, object value) {
			// Only the first value per property is kept, so after a property changes twice,
			// OriginalValues still holds its value from before the first change.
			if (_changeTrackingEnabled && _objectState != ObjectState.Added && !OriginalValues.ContainsKey(propertyName)){
				OriginalValues[propertyName] = value;
			}
		}
		
		internal void RecordAdditionToCollectionProperties(string propertyName, object value) {
			if (_changeTrackingEnabled) {
				// An addition cancels an earlier recorded removal of the same item, so removing X
				// and adding it back leaves nothing recorded. The property's entry is dropped once
				// its list is empty.
				if (this.ObjectsRemovedFromCollectionProperties.ContainsKey(propertyName) && this.ObjectsRemovedFromCollectionProperties[propertyName].Contains(value)) {
					this.ObjectsRemovedFromCollectionProperties[propertyName].Remove(value);
					if (this.ObjectsRemovedFromCollectionProperties[propertyName].Count == 0) {
						this.ObjectsRemovedFromCollectionProperties.Remove(propertyName);
					}
				} else if (!this.ObjectsAddedToCollectionProperties.ContainsKey(propertyName)) {
					this.ObjectsAddedToCollectionProperties[propertyName] = new ObjectList();
					this.ObjectsAddedToCollectionProperties[propertyName].Add(value);
				} else {
					this.ObjectsAddedToCollectionProperties[propertyName].Add(value);
				}
			}
		}
		
		internal void RecordRemovalFromCollectionProperties(string propertyName, object value) {
			if (_changeTrackingEnabled) {
				// Mirrors the addition logic: removing an item whose addition was recorded just
				// cancels that addition; otherwise the item enters the removed list once.
				if (this.ObjectsAddedToCollectionProperties.ContainsKey(propertyName) && this.ObjectsAddedToCollectionProperties[propertyName].Contains(value)) {
					this.ObjectsAddedToCollectionProperties[propertyName].Remove(value);
					if (this.ObjectsAddedToCollectionProperties[propertyName].Count == 0) {
						this.ObjectsAddedToCollectionProperties.Remove(propertyName);
					}
				} else if (!this.ObjectsRemovedFromCollectionProperties.ContainsKey(propertyName)) {
					this.ObjectsRemovedFromCollectionProperties[propertyName] = new ObjectList();
					this.ObjectsRemovedFromCollectionProperties[propertyName].Add(value);
				} else {
					if (!this.ObjectsRemovedFromCollectionProperties[propertyName].Contains(value)) {
						this.ObjectsRemovedFromCollectionProperties[propertyName].Add(value);
					}
				}
			}
		}
		#endregion
	}
	
	/// <summary>
	/// Serializes each element under the ObjectValue element name.
	/// </summary>
	[CollectionDataContract (ItemName = "ObjectValue")]
	public class ObjectList : List<object> {
	}
	
	public class ObjectStateChangingEventArgs : EventArgs {
		public ObjectState NewState { get; set; }
	}
}
