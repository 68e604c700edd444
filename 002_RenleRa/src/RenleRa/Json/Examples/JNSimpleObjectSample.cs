/*
 * Round-trips a JNSimpleObjectModel through JSON text with JsonConvert and logs the list count of
 * the copy, which is 4 for this sample.
 */
using RenleRa.Json.Examples;
using Newtonsoft.Json;
using System.Collections.Generic;
using UnityEngine;

namespace RenleRa.Json.Examples
{
    public class JNSimpleObjectSample
    {
        public void Sample()
        {
            var example = new JNSimpleObjectModel
            {
                IntValue = 5,
                FloatValue = 4.98f,
                StringValue = "Simple Object",
                IntList = new List<int>() { 4, 7, 25, 34 },
                ObjectType = JNObjectType.BaseClass
            };
            // Produces a JSON string keyed by property names; by default Json.NET writes the enum
            // as its number.
            var objectString = JsonConvert.SerializeObject(example);

            var output = JsonConvert.DeserializeObject<JNSimpleObjectModel>(objectString);
            Debugger.Log(output.IntList.Count);
        }
    }
}
