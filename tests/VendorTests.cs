// Tests of the third-party stand-ins in stubs/ (HOTween, 2D Toolkit UI, JsonFx, Spine), each run
// through the engine stand-in's frames.
using System.Collections.Generic;
using Holoville.HOTween;
using JsonFx.Json;
using UnityEngine;
using Xunit;

public class VendorTests
{
    [Fact]
    public void TweenReachesItsEndAtItsDurationAndCompletesOnce()
    {
        EngineHost.Reset();
        var t = new GameObject("t").transform; int completed = 0;
        HOTween.To(t, 1f, new TweenParms().Prop("localPosition", new Vector3(10, 0, 0)).Ease(EaseType.Linear).OnComplete(() => completed++));
        EngineHost.RunFrames(30);
        Assert.InRange(t.localPosition.x, 4.8f, 5.2f);
        EngineHost.RunFrames(31);
        Assert.Equal(new Vector3(10, 0, 0), t.localPosition);
        EngineHost.RunFrames(10);
        Assert.Equal(1, completed);
    }

    [Fact]
    public void SequenceRunsItsPartsInOrder()
    {
        EngineHost.Reset();
        var t = new GameObject("t").transform; var log = new List<string>();
        var seq = new Sequence(new SequenceParms().OnComplete(() => log.Add("done " + t.localPosition)));
        seq.Append(HOTween.To(t, 0.5f, new TweenParms().Prop("localPosition", new Vector3(1, 0, 0))));
        seq.AppendCallback(() => log.Add("mid " + t.localPosition));
        seq.Append(HOTween.To(t, 0.5f, new TweenParms().Prop("localPosition", new Vector3(1, 1, 0))));
        seq.Play();
        EngineHost.RunFrames(70);
        Assert.Equal(new[] { "mid " + new Vector3(1, 0, 0), "done " + new Vector3(1, 1, 0) }, log);
    }

    class Receiver : MonoBehaviour
    {
        public List<tk2dUIItem> clicks = new List<tk2dUIItem>();
        void OnClick(tk2dUIItem item) => clicks.Add(item);
    }

    [Fact]
    public void ItemClickReachesThePrivateMethodOfItsTarget()
    {
        EngineHost.Reset();
        var cam = new GameObject("cam").AddComponent<Camera>();
        cam.transform.position = new Vector3(0, 0, -10);
        var receiver = new GameObject("handler").AddComponent<Receiver>();
        var button = new GameObject("button"); button.AddComponent<BoxCollider>();
        var item = button.AddComponent<tk2dUIItem>();
        item.sendMessageTarget = receiver.gameObject; item.SendMessageOnClickMethodName = "OnClick";
        tk2dUIManager.Instance.AddUICamera(cam);

        item.SimulateClick();
        EngineHost.Click(new Vector2(Screen.width / 2, Screen.height / 2));
        EngineHost.RunFrames(3);
        Assert.Equal(new[] { item, item }, receiver.clicks);

        var curtain = new GameObject("curtain"); curtain.AddComponent<BoxCollider>().size = new Vector3(100, 100, 1);
        curtain.transform.position = new Vector3(0, 0, -1);
        EngineHost.Click(new Vector2(Screen.width / 2, Screen.height / 2));
        EngineHost.RunFrames(3);
        Assert.Equal(2, receiver.clicks.Count);
    }

    public enum Kind { Plain, Special }
    public class Record { public int x; public string name; public Kind kind; public Record[] children; [JsonIgnore] public int secret; }

    [Fact]
    public void JsonFxRoundTripsPublicFields()
    {
        var json = JsonWriter.Serialize(new Record { x = 3, name = "a", kind = Kind.Special, children = new[] { new Record { x = 4 } }, secret = 9 });
        Assert.Contains("\"Special\"", json);
        Assert.DoesNotContain("secret", json);
        var back = JsonReader.Deserialize<Record>(json);
        Assert.Equal((3, "a", Kind.Special, 4, 0), (back.x, back.name, back.kind, back.children[0].x, back.secret));
    }

    [Fact]
    public void SpineRaisesCompleteAtTheEndOfAnAnimation()
    {
        EngineHost.Reset();
        var anim = new GameObject("bunny").AddComponent<Spine.Unity.SkeletonAnimation>();
        var events = new List<string>();
        anim.state.Complete += (state, track, loops) => events.Add(state + " " + track + " " + loops);
        anim.loop = false;
        anim.AnimationName = "happy";
        EngineHost.RunFrames(120);
        Assert.Equal(new[] { "happy 0 1" }, events);
    }
}
