// Stand-in for the SimpleJSON reader: JSON.Parse and JSONNode with string and int indexers, AsInt
// and the cast to string, handed to System.Text.Json. A missing member gives a node whose AsInt is
// 0 and whose string is null.
using System.Text.Json;

namespace SimpleJSON
{
	public class JSONNode
	{
		readonly JsonElement? element;
		internal JSONNode(JsonElement? element) { this.element = element; }

		public JSONNode this[string key] {
			get {
				JsonElement v;
				return new JSONNode(element.HasValue && element.Value.ValueKind == JsonValueKind.Object && element.Value.TryGetProperty(key, out v) ? v : (JsonElement?)null);
			}
		}

		public JSONNode this[int index] {
			get {
				bool ok = element.HasValue && element.Value.ValueKind == JsonValueKind.Array && index >= 0 && index < element.Value.GetArrayLength();
				return new JSONNode(ok ? element.Value[index] : (JsonElement?)null);
			}
		}

		public int AsInt {
			get {
				int v;
				if(!element.HasValue) return 0;
				if(element.Value.ValueKind == JsonValueKind.Number) return element.Value.TryGetInt32(out v) ? v : (int)element.Value.GetDouble();
				return element.Value.ValueKind == JsonValueKind.String && int.TryParse(element.Value.GetString(), out v) ? v : 0;
			}
		}

		public static explicit operator string(JSONNode node)
		{
			if(node == null || !node.element.HasValue || node.element.Value.ValueKind == JsonValueKind.Null) return null;
			return node.element.Value.ValueKind == JsonValueKind.String ? node.element.Value.GetString() : node.element.Value.GetRawText();
		}
	}

	public static class JSON
	{
		public static JSONNode Parse(string text) { return new JSONNode(JsonDocument.Parse(text).RootElement); }
	}
}
