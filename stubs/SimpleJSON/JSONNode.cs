// Stand-in for the SimpleJSON library's SimpleJSON.JSONNode (not available), handed on to Newtonsoft.Json.
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace SimpleJSON
{
	public class JSONNode
	{
		readonly JToken token;

		JSONNode(JToken token)
		{
			this.token = token;
		}

		public static JSONNode Parse(string aJSON)
		{
			return new JSONNode(JToken.Parse(aJSON));
		}

		// A missing key gives an empty node, as SimpleJSON does, not null.
		public JSONNode this[string aKey]
		{
			get { return new JSONNode(token is JObject o ? o[aKey] : null); }
		}

		// Compact JSON text of the node (a string keeps its quotes); "" for a missing node.
		public override string ToString()
		{
			return token == null ? "" : token.ToString(Formatting.None);
		}
	}
}
