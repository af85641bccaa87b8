// Stand-in for the SimpleJSON parser, which can't be had here: it hands the parsing to Newtonsoft.Json.
using System.Collections;
using System.Globalization;
using Newtonsoft.Json.Linq;

namespace SimpleJSON
{
	public static class JSON
	{
		public static JSONNode Parse(string text) => new JSONNode(JToken.Parse(text));
	}

	public class JSONNode : IEnumerable
	{
		readonly JToken token;

		internal JSONNode(JToken token)
		{
			this.token = token;
		}

		// A missing key gives an empty node, never null.
		public JSONNode this[string key] => new JSONNode((token as JObject)?[key]);

		public string Value => (string)this ?? "";
		public bool AsBool => bool.TryParse(Value, out bool b) && b;
		public int AsInt => double.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out double d) ? (int)d : 0;

		public static implicit operator string(JSONNode node) =>
			node.token == null || node.token.Type == JTokenType.Null ? null
			: node.token is JValue v ? System.Convert.ToString(v.Value, CultureInfo.InvariantCulture) : node.token.ToString();

		public IEnumerator GetEnumerator()
		{
			foreach (JToken item in token as JArray ?? new JArray())
			{
				yield return new JSONNode(item);
			}
		}
	}
}
