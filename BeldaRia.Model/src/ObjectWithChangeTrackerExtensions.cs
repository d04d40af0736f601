/*
 * Declares dictionary types whose serialized names are fixed by data-contract attributes, and
 * extension methods that change a self-tracking entity's state or copy its reference keys into the
 * entity's extended properties. The Mark methods return the item they were given. The key-copying
 * method reads the object context's state manager and writes into the entity's own tracker.
 */
namespace BeldaRia.Model {
	using System;
	using System.Collections.Generic;
	using System.Data;
	using System.Data.Objects;
	using System.Data.Objects.DataClasses;
	using System.Linq;
	using System.Runtime.Serialization;
	
	/// <summary>
	/// The attribute fixes the names of the collection, its items, keys and values when serialized,
	/// so they do not follow the .NET type names; keys are collection property names.
	/// </summary>
	[CollectionDataContract(Name = "ObjectsAddedToCollectionProperties", ItemName = "AddedObjectsForProperty", KeyName = "CollectionPropertyName", ValueName = "AddedObjects")]
	public class ObjectsAddedToCollectionProperties : Dictionary<string, ObjectList> {
	}
	
	[CollectionDataContract(Name = "ObjectsRemovedFromCollectionProperties", ItemName = "DeletedObjectsForProperty", KeyName = "CollectionPropertyName", ValueName = "DeletedObjects")]
	public class ObjectsRemovedFromCollectionProperties : Dictionary<string, ObjectList> {
	}
	
	/// <summary>
	/// Holds one original value per property name.
	/// </summary>
	[CollectionDataContract(Name = "OriginalValuesDictionary", ItemName = "OriginalValues", KeyName = "Name", ValueName = "OriginalValue")]
	public class OriginalValuesDictionary : Dictionary<string, Object> {
	}
	
	[CollectionDataContract(Name = "ExtendedPropertiesDictionary", ItemName = "ExtendedProperties", KeyName = "Name", ValueName = "ExtendedProperty")]
	public class ExtendedPropertiesDictionary : Dictionary<string, Object> {
	}
	
	/// <summary>
	/// State changes on a self-tracking entity; each switches tracking on first, because the
	/// tracker drops state writes while tracking is off.
	/// </summary>
	public static class ObjectWithChangeTrackerExtensions {
		/// <summary>
		/// Returns the same item typed as T, so a call such as entity.MarkAsDeleted() can sit
		/// inside an expression.
		/// </summary>
		public static T MarkAsDeleted<T>(this T trackingItem) where T : IObjectWithChangeTracker {
			trackingItem.ChangeTracker.ChangeTrackingEnabled = true;
			trackingItem.ChangeTracker.State = ObjectState.Deleted;
			return trackingItem;
		}
		
		public static T MarkAsUnchanged<T>(this T trackingItem) where T : IObjectWithChangeTracker {
			trackingItem.ChangeTracker.ChangeTrackingEnabled = true;
			trackingItem.ChangeTracker.State = ObjectState.Unchanged;
			return trackingItem;
		}
		
		public static void StartTracking(this IObjectWithChangeTracker trackingItem) {
			trackingItem.ChangeTracker.ChangeTrackingEnabled = true;
		}
		
		public static void AcceptChanges(this IObjectWithChangeTracker trackingItem) {
			trackingItem.ChangeTracker.AcceptChanges();
		}
		
		/// <summary>
		/// Keeps the key values of each reference the context knows, as "Role.Key" entries of the
		/// extended properties, so they travel with the entity when the related object is not loaded.
		/// </summary>
		public static void StoreReferenceKeyValues(this ObjectContext context, IObjectWithChangeTracker entity) {
			ObjectStateEntry entry;
			// An entity the context does not track has no entry, and nothing is stored.
			if (!context.ObjectStateManager.TryGetObjectStateEntry(entity, out entry)) {
				return;
			}
			foreach (EntityReference reference in entry.RelationshipManager.GetAllRelatedEnds().OfType<EntityReference>()) {
				// A reference with no key, or a key without values, is skipped.
				if (reference.EntityKey == null || reference.EntityKey.EntityKeyValues == null) {
					continue;
				}
				foreach (EntityKeyMember member in reference.EntityKey.EntityKeyValues) {
					// For role "Customer" and key member "Id" with value 5, this writes
					// "Customer.Id" = 5; the indexer replaces any earlier value under that name.
					entity.ChangeTracker.ExtendedProperties[reference.TargetRoleName + "." + member.Key] = member.Value;
				}
			}
		}
	}
}
