// Stand-in for JsonFx (JsonFx.Json): JsonReader/JsonWriter hand on to Newtonsoft.Json. As JsonFx does, it writes
// public fields and public get/set properties (not read-only ones, nor [XmlIgnore] ones) and enums as their names.
// Reading replaces members (a list is not added to). Obscured values are written as their plain value and
// ScottGarland.BigInteger as a string of digits.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Xml.Serialization;
using CodeStage.AntiCheat.ObscuredTypes;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Serialization;

namespace JsonFx.Json
{
	public class JsonReader
	{
		public static T Deserialize<T>(string value)
		{
			return JsonConvert.DeserializeObject<T>(value, JsonFxSettings.Settings);
		}
	}

	public class JsonWriter
	{
		public static string Serialize(object value)
		{
			return JsonConvert.SerializeObject(value, JsonFxSettings.Settings);
		}
	}

	static class JsonFxSettings
	{
		public static readonly JsonSerializerSettings Settings = new JsonSerializerSettings
		{
			ContractResolver = new Resolver(),
			Converters = { new StringEnumConverter(), new PlainValueConverter() },
			ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
			ObjectCreationHandling = ObjectCreationHandling.Replace,
		};

		sealed class Resolver : DefaultContractResolver
		{
			protected override List<MemberInfo> GetSerializableMembers(Type objectType)
			{
				return base.GetSerializableMembers(objectType).Where(m =>
				{
					if (m.IsDefined(typeof(XmlIgnoreAttribute), true)) return false;
					PropertyInfo p = m as PropertyInfo;
					return p == null || (p.GetGetMethod() != null && p.GetSetMethod() != null);
				}).ToList();
			}
		}

		sealed class PlainValueConverter : JsonConverter
		{
			static readonly Type[] types = { typeof(ObscuredInt), typeof(ObscuredLong), typeof(ObscuredFloat), typeof(ObscuredString), typeof(ScottGarland.BigInteger) };

			public override bool CanConvert(Type objectType) { return Array.IndexOf(types, objectType) >= 0; }

			public override void WriteJson(Newtonsoft.Json.JsonWriter writer, object value, JsonSerializer serializer)
			{
				if (value is ObscuredInt i) writer.WriteValue((int)i);
				else if (value is ObscuredLong l) writer.WriteValue((long)l);
				else if (value is ObscuredFloat f) writer.WriteValue((float)f);
				else writer.WriteValue(value == null ? null : value.ToString());
			}

			public override object ReadJson(Newtonsoft.Json.JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
			{
				if (reader.TokenType == JsonToken.Null) return objectType == typeof(ObscuredString) || objectType == typeof(ScottGarland.BigInteger) ? null : Activator.CreateInstance(objectType);
				if (objectType == typeof(ObscuredInt)) return (ObscuredInt)Convert.ToInt32(reader.Value, CultureInfo.InvariantCulture);
				if (objectType == typeof(ObscuredLong)) return (ObscuredLong)Convert.ToInt64(reader.Value, CultureInfo.InvariantCulture);
				if (objectType == typeof(ObscuredFloat)) return (ObscuredFloat)Convert.ToSingle(reader.Value, CultureInfo.InvariantCulture);
				if (objectType == typeof(ObscuredString)) return (ObscuredString)reader.Value.ToString();
				return new ScottGarland.BigInteger(reader.Value.ToString());
			}
		}
	}
}
