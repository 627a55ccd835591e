using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace RENRILIO.Model.Shared
{
    /// <summary>
    /// Collection for navigation properties. Clear removes the items one by one, so the fixup of
    /// the owning entity sees every removal; an item already in the list is not added twice.
    /// </summary>
    public class TrackableCollection<T> : ObservableCollection<T>
    {
        protected override void ClearItems()
        {
            new List<T>(this).ForEach(t => Remove(t));
        }

        protected override void InsertItem(int index, T item)
        {
            if (!this.Contains(item))
            {
                base.InsertItem(index, item);
            }
        }
    }
}
