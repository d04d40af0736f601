/*
 * Observable collection that ignores inserts of items already present and clears by removing items
 * one at a time, so each removal raises its own notification.
 */
namespace BeldaRia.Model {
	using System.Collections.Generic;
	using System.Collections.ObjectModel;
	
	public class TrackableCollection<T> : ObservableCollection<T> {
		protected override void ClearItems() {
			new List<T>(this).ForEach(t => base.Remove(t));
		}
		
		protected override void InsertItem(int index, T item) {
			if (!this.Contains(item)) {
				base.InsertItem(index, item);
			}
		}
	}
}
