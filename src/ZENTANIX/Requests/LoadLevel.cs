/*
 * Loads a Unity scene through SceneManager, by name when "name" is non-empty and otherwise by
 * build index from "index".
 */
using UnityEngine;
using UnityEngine.SceneManagement;

namespace ZENTANIX.Requests
{
    public class LoadLevel : JobRequest
    {
        public LoadLevel(ZENTANIX.SimpleJSON.JSONClass json) : base(json)
        {
        }

        public string Name
        {
            get
            {
                return (string)Data["name"];
            }
        }

        public string Index
        {
            get
            {
                return (string)Data["index"];
            }
        }

        public override JobResponse Process()
        {
            if (!string.IsNullOrEmpty(Name))
            {
                SceneManager.LoadScene(Name);
            }
            else
            {
                // The index arrives as a string and is parsed, so "2" loads build index 2. The
                // load itself completes on a later frame, after the response is built.
                SceneManager.LoadScene(int.Parse(Index));
            }

            return new ZENTANIX.Responses.StringResponse();
        }
    }
}
