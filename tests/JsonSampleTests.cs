/*
 * Runs two JSON samples with Unity's log captured and checks what each one logs. The BSON sample's
 * first message is base64, and the test decodes it back into the model to prove the document
 * round-trips.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Bson;
using RenleRa.Json.Examples;
using UnityEngine;

public class JsonSampleTests
{
	[Fact]
	public void EachSampleLogsWhatItReadBack()
	{
		List<string> logs = new List<string>();
		Application.LogCallback capture = delegate(string message, string stackTrace, LogType type) { logs.Add(message); };
		Application.logMessageReceived += capture;
		try
		{
			new JNSimpleObjectSample().Sample();
			Assert.Equal(new[] { "4" }, logs);

			logs.Clear();
			new JNBsonSample().Sample();
			Assert.Equal(2, logs.Count);
			Assert.Equal("Simple Object", logs[1]);
			// The logged base64 is the BSON document: read back, its list still holds four values.
			using (BsonReader reader = new BsonReader(new MemoryStream(Convert.FromBase64String(logs[0]))))
			{
				JNSimpleObjectModel model = new JsonSerializer().Deserialize<JNSimpleObjectModel>(reader);
				Assert.Equal(new List<int> { 4, 7, 25, 34 }, model.IntList);
				Assert.Equal(4.98f, model.FloatValue);
			}
		}
		finally
		{
			// Unity's log event is static, so removing the handler in finally keeps a failed
			// assertion from leaving it collecting messages during later tests.
			Application.logMessageReceived -= capture;
		}
	}
}
