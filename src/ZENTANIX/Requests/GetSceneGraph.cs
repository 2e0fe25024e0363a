/*
 * Serializes the object returned by SeltaVex.SceneGraph.Get into single-line JSON and returns it
 * as a string response.
 */
using System.Text;
using JsonFx.Json;

namespace ZENTANIX.Requests
{
    public class GetSceneGraph : JobRequest
    {
        public GetSceneGraph(ZENTANIX.SimpleJSON.JSONClass json) : base(json)
        {
        }

        public override JobResponse Process()
        {
            SeltaVex.SceneGraph result = SeltaVex.SceneGraph.Get;
			
			var writerSetting = new JsonWriterSettings();
			writerSetting.PrettyPrint = false;

			var sb = new StringBuilder();

			using (var jw = new JsonWriter(sb, writerSetting))
			{
				// JsonFx walks the object's public members, so what reaches the reply depends on
				// how SceneGraph exposes its data.
				jw.Write(result);
			}
			
			return new ZENTANIX.Responses.StringResponse(sb.ToString());
        }
    }
}
