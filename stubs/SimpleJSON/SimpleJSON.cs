// Stand-in for the SimpleJSON library (no registry serves it): the members the game calls,
// parsing for real through System.Text.Json. A missing key or index gives a node that equals
// null, whose Value is "" and which can be indexed again.
using System.Text.Json.Nodes;

namespace SimpleJSON
{
	public static class JSON
	{
		public static JSONNode Parse(string aJSON)
		{
			return JSONNode.Parse(aJSON);
		}
	}

	public class JSONNode
	{
		private readonly JsonNode kNode;

		private JSONNode(JsonNode node)
		{
			kNode = node;
		}

		public static JSONNode Parse(string aJSON)
		{
			return new JSONNode(JsonNode.Parse(aJSON));
		}

		public JSONNode this[string aKey]
		{
			get { return new JSONNode(kNode is JsonObject obj && obj.TryGetPropertyValue(aKey, out JsonNode child) ? child : null); }
		}

		public JSONNode this[int aIndex]
		{
			get { return new JSONNode(kNode is JsonArray arr && aIndex >= 0 && aIndex < arr.Count ? arr[aIndex] : null); }
		}

		public string Value
		{
			get
			{
				if (kNode is JsonValue value)
				{
					return value.TryGetValue(out string str) ? str : value.ToJsonString();
				}
				return kNode == null ? string.Empty : kNode.ToJsonString();
			}
		}

		public int AsInt
		{
			get
			{
				int.TryParse(Value, out int result);
				return result;
			}
		}

		public static implicit operator string(JSONNode d)
		{
			return (object)d == null || d.kNode == null ? null : d.Value;
		}

		public static bool operator ==(JSONNode a, object b)
		{
			bool aNull = (object)a == null || a.kNode == null;
			if (b == null)
			{
				return aNull;
			}
			return !aNull && ReferenceEquals(a, b);
		}

		public static bool operator !=(JSONNode a, object b)
		{
			return !(a == b);
		}

		public override bool Equals(object obj)
		{
			return this == obj;
		}

		public override int GetHashCode()
		{
			return kNode == null ? 0 : kNode.GetHashCode();
		}
	}
}
