/*
 * Declares plain data shapes: a static Sources list, null until assigned, of SourceFormat entries
 * that each pair a name with an array of Field descriptors.
 */
using System.Collections.Generic;
namespace DynDNSService.Library.Assistant {
    internal sealed class DynDNSIXDE {
        public static List<SourceFormat> Sources;

        public sealed class Field {
            public string name;
            public bool unique;
            public string format;
            public string[] values;
            public int count;
            public int max;
            public int min;
        }

        public sealed class SourceFormat {
            public string name;
            public Field[] format;
        }
    }
}
