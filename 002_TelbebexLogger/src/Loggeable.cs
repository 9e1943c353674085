/*
 * Lets payload objects render themselves to a writer or string builder.
 */
using System;

namespace Telbebex.Logger
{
    public interface Loggeable
    {
        void dump(System.IO.StreamWriter p, String indent);
        void dump(System.Text.StringBuilder builder, String indent, string tableName);
    }
}
