/*
 * Round-trips a JNSimpleObjectModel through BSON with Json.NET. It serializes the object into a
 * memory stream and logs the bytes as Base64, then reads the same bytes back into a new object and
 * logs its StringValue.
 */
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Bson;
using UnityEngine;

namespace RenleRa.Json.Examples
{
    public class JNBsonSample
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

            var output = new byte[0];

            using (var ms = new MemoryStream())
            {
                using (var writer = new BsonWriter(ms))
                {
                    var serializer = new JsonSerializer();
                    serializer.Serialize(writer, example);
                }

                // Taken after the writer's using block has closed, so writing has finished before
                // the bytes are copied; this array is the only input for the read below.
                output = ms.ToArray();

                var base64String = System.Convert.ToBase64String(output);

                Debugger.Log(base64String);
            }

            JNSimpleObjectModel item;
            using (var ms = new MemoryStream(output))
            {
                using (var reader = new BsonReader(ms))
                {
                    var serializer = new JsonSerializer();
                    item = serializer.Deserialize<JNSimpleObjectModel>(reader);
                }
            }


            if (item != null)
                Debugger.Log(item.StringValue);
        }
    }
}
