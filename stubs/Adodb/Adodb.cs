// Stand-in for ADO (ADODB over COM): there is no OLE DB provider (Jet or other) here, so opening a
// connection fails with that reason and no recordset can be read or written.
using System;
using System.Collections.Generic;

namespace ADODB
{
    public enum CursorTypeEnum
    {
        adOpenDynamic = 2
    }

    public enum LockTypeEnum
    {
        adLockOptimistic = 3
    }

    public class Connection
    {
        /// <summary>0 closed, 1 open; it never opens here.</summary>
        public int State { get; private set; }

        public void Open(string connectionString)
        {
            throw new InvalidOperationException("No OLE DB provider is available on this machine, so the database cannot be opened.");
        }
    }

    public class Field
    {
        public object Value { get; set; }
    }

    public class Fields
    {
        private readonly Dictionary<string, Field> fields = new Dictionary<string, Field>(StringComparer.OrdinalIgnoreCase);

        public Field this[string name]
        {
            get
            {
                Field field;
                if (!fields.TryGetValue(name, out field))
                    throw new IndexOutOfRangeException("No field named " + name + " is in the recordset.");
                return field;
            }
        }
    }

    public class Recordset
    {
        public Recordset()
        {
            Fields = new Fields();
        }

        /// <summary>0 closed, 1 open.</summary>
        public int State { get; private set; }

        public Fields Fields { get; private set; }

        public void Open(string source, Connection activeConnection, CursorTypeEnum cursorType, LockTypeEnum lockType)
        {
            if (activeConnection == null || activeConnection.State != 1)
                throw new InvalidOperationException("The connection is not open.");
            State = 1;
        }

        public void AddNew()
        {
            RequireOpen();
        }

        public void Update()
        {
            RequireOpen();
        }

        public void Close()
        {
            RequireOpen();
            State = 0;
        }

        private void RequireOpen()
        {
            if (State != 1)
                throw new InvalidOperationException("The recordset is not open.");
        }
    }
}
