// Stand-in for SimpleJSON, which no registry serves: the JSON nodes that the add-in builds,
// handed on to Newtonsoft.Json.
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace SimpleJSON
{
    public class JSONObject
    {
        internal readonly JObject Node = new JObject();

        public void Add(string aKey, JToken aItem) => Node.Add(aKey, aItem);

        public override string ToString() => Node.ToString(Formatting.None);
    }

    public class JSONArray
    {
        private readonly JArray Items = new JArray();

        public int Count => Items.Count;

        public void Add(JSONObject aItem) => Items.Add(aItem.Node);

        public override string ToString() => Items.ToString(Formatting.None);
    }
}
