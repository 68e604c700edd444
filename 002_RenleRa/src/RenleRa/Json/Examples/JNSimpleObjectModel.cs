/*
 * Plain property containers for the JSON examples; JNSubClassModel adds one string to the base
 * fields, and Json.NET writes each property under its own name.
 */
using System.Collections.Generic;

namespace RenleRa.Json.Examples
{
    public class JNSimpleObjectModel
    {
        public int IntValue{ get; set; }

        public float FloatValue { get; set; }

        public string StringValue { get; set; }

        public List<int> IntList { get; set; }

        public JNObjectType ObjectType { get; set; }
    }

    public class JNSubClassModel : JNSimpleObjectModel
    {
        public string SubClassStringValue { get; set; }
    }
}
