/*
 * Reports an element's width and height in screen space as JSON integers. Both come from the same
 * screen rectangle that element locations use.
 */
using UnityEngine;

namespace ZENTANIX.Requests
{
    /// <summary>
    /// Gets the size of the specific element.
    /// </summary>
    public class GetElementSize : JobRequest
    {
        public GetElementSize(ZENTANIX.SimpleJSON.JSONClass json) : base(json)
        {
        }

        public string Id
        {
            get
            {
                return (string)Data["elementId"];
            }
        }

        public override JobResponse Process()
        {
            Component hit = GetElementById(Id);

            Rect screenRect = Element.ConstructScreenRect(hit);
            Vector3 size = new Vector3
            {
                x = screenRect.width,
                y = screenRect.height,
                z = 0
            };

            // Values are truncated, not rounded: a width of 99.9 reports 99. z is always 0 because
            // no depth is measured.
            return Responses.JSONResponse.FromObject(new
            {
                width = (int)size.x,
                height = (int)size.y,
                z = (int)size.z
            });
        }
    }
}
