using UnityEngine;
using Xunit;

public class TrajectoryOldTests
{
    private static string Measurement(int key, float numeric, bool valid) =>
        $"{{\"key\":{key},\"value\":{{\"Name\":\"{key}\",\"Valid\":{valid.ToString().ToLower()},\"Numeric\":{numeric},\"Coefficient\":1,\"Digits\":1,\"Unit\":\"m\",\"Format\":\"\"}}}}";

    /// <summary>
    /// A drive of 70 m/s at 11° with 2700 rpm back spin carries about 230 m and rolls on for some
    /// metres; carry and run (201 first in the list, 202; not measured) are the simulated ones. Reset{Shot}
    /// clears them.
    /// </summary>
    [Fact]
    public void ShotFrameFliesTheBallAndShowsCarryAndRun()
    {
        Transform view = Projector.Object("Shot TrajectoryOld").transform, origin = view.Find("Origin");
        // An earlier shot's ball goes with the reset.
        Projector.Send("Reset", "{\"Standard\":false,\"Shot\":true}");
        Projector.Until(() => origin.childCount == 0);
        Projector.Send("Shot", "{\"Frames\":[],\"Trajectory\":{\"Balls\":[]},\"Measurements\":[" + string.Join(",",
            Measurement(201, 0, false), Measurement(1, 70, true), Measurement(2, 11, true), Measurement(3, 0, true), Measurement(4, 2700, true),
            Measurement(5, 0, true), Measurement(202, 0, false)) + "],\"Labels\":[{\"key\":1,\"value\":201},{\"key\":2,\"value\":202}]}");

        Projector.Until(() => origin.childCount == 1);
        for (int i = 0; i < 40 && !origin.GetChild(0).GetComponent<Rigidbody>().isKinematic; i++)
        {
            Player.Step(0.5f);
        }
        var trajectory = Trajectory.Manager.Instance;
        Assert.True(origin.GetChild(0).GetComponent<Rigidbody>().isKinematic);
        Assert.InRange(trajectory.Carry(), 210, 250);
        Assert.InRange(trajectory.Run(), 5, 50);
        Assert.Equal(trajectory.Carry().ToString("F1") + " m", view.Find("TrajectoryLeft/データ").GetComponent<TextMesh>().text);
        Assert.Equal(trajectory.Run().ToString("F1") + " m", view.Find("TrajectoryRight/データ").GetComponent<TextMesh>().text);
        Assert.True(view.Find("TrajectoryLeft").gameObject.activeSelf);

        Projector.Send("Reset", "{\"Standard\":false,\"Shot\":true}");
        Projector.Until(() => origin.childCount == 0 && !view.Find("TrajectoryLeft").gameObject.activeSelf);
        Assert.Equal(0, trajectory.Carry());
    }
}
