using System;
using System.Collections.Generic;
using System.Linq;

namespace BellaVan.Core
{
    /// <summary>جدول‌هایی که در یک ذخیره تغییر کرده‌اند؛ همراه رویداد AppEvents.DataChanged</summary>
    public class DataChangedEventArgs : EventArgs
    {
        public DataChangedEventArgs(IEnumerable<Type> tables)
        {
            Tables = new HashSet<Type>(tables ?? Enumerable.Empty<Type>());
        }

        /// <summary>نوع‌های جدول تغییرکرده</summary>
        public ICollection<Type> Tables { get; private set; }

        /// <summary>آیا جدول داده‌شده در این تغییر بوده است</summary>
        public bool Affects(Type table)
        {
            return table != null && Tables.Contains(table);
        }
    }
}
