/*
 * Dumps the record file named by the first argument. For each record it peeks the type code and
 * picks the matching layout reader from the table. It then reads the record and prints the type
 * code, the layout's type name and every public field. The loop ends at end of file or at the
 * first code with no layout.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mitavel.Enos;

// The type codes are this example's own: the layouts numbered 1 to 6 in the order they are declared.
Dictionary<int, Func<BlockStructure, object>> layouts = new Dictionary<int, Func<BlockStructure, object>>
{
    [1] = reader => reader.Reading<AdmRec>(),
    [2] = reader => reader.Reading<EventRec>(),
    [3] = reader => reader.Reading<EventRecAddit>(),
    [4] = reader => reader.Reading<HopRec>(),
    [5] = reader => reader.Reading<MeaRec>(),
    [6] = reader => reader.Reading<TransRec>(),
};

using (BlockStructure reader = new BlockStructure(args[0]))
{
    int type;
    // FetchRecType only peeks, so the type byte is read again as part of the record by the Reading
    // call below; -1 means no record is left.
    while ((type = reader.FetchRecType()) != -1)
    {
        // An unknown code stops the dump instead of guessing a layout, so nothing after it is
        // printed.
        if (!layouts.TryGetValue(type, out Func<BlockStructure, object> read))
        {
            Console.WriteLine($"{type}: no layout for this type, dump ends here");
            break;
        }
        object rec = read(reader);
        // Reflection lists each public field of the record's layout with its current value, e.g.
        // "RecType=1".
        IEnumerable<string> fields = rec.GetType().GetFields().Select(f => f.Name + "=" + Show(f.GetValue(rec)));
        Console.WriteLine($"{type} {rec.GetType().Name} {string.Join(" ", fields)}");
    }
}

static string Show(object value)
{
    // Byte arrays such as the filler fields print as hex, e.g. bytes 0x30 0x31 as "3031"; any
    // other value uses its ToString.
    return value is byte[] bytes ? Convert.ToHexString(bytes) : value.ToString();
}
