using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// ProjectorManager as the engine loads it: the StartUp asset enabled once on the player's
/// context, frames into Converter.Manager, the player loop stepped until the posted work ran.
/// </summary>
public static class Projector
{
    private static readonly Lazy<StartUp> _startUp = new Lazy<StartUp>(() =>
    {
        Player.Install();
        return ScriptableObject.CreateInstance<StartUp>();
    });

    public static void Start() => _ = _startUp.Value;

    public static byte[] Frame(string name, string json) =>
        new byte[] { 1 }.Concat(Encoding.UTF8.GetBytes(name)).Concat(new byte[] { 2 })
            .Concat(Encoding.UTF8.GetBytes(json)).Concat(new byte[] { 3 }).ToArray();

    public static void Send(params byte[][] datagrams)
    {
        Start();
        foreach (byte[] datagram in datagrams)
        {
            Converter.Manager.Instance.Enqueue(datagram);
        }
    }

    /// <summary>Steps the player until done holds, for up to five seconds.</summary>
    public static void Until(Func<bool> done)
    {
        for (int i = 0; i < 500 && !done(); i++)
        {
            Player.Step(0.02f);
            Thread.Sleep(10);
        }
        Assert.True(done());
    }
}

public class ProjectorFrameTests
{
    private static Setting.Manager.Configuration Configuration => Setting.Manager.Instance.GetConfiguration();

    [Fact]
    public void EquipmentFrameUpdatesTheSettingsAndWritesConfigurationJson()
    {
        bool left = !Configuration.Equipment.LeftOrigin;
        Projector.Send(Projector.Frame("Equipment", $"{{\"Data\":{{\"Language\":\"localizedText_en-US.json\",\"LeftOrigin\":{left.ToString().ToLower()},\"FlipSideUp\":false}}}}"));

        Projector.Until(() => Configuration.Equipment.LeftOrigin == left);
        Projector.Until(() => File.ReadAllText("configuration.json").Contains($"\"LeftOrigin\":{left.ToString().ToLower()}"));
    }

    [Fact]
    public void FrameSplitOverTwoDatagramsIsJoined()
    {
        int x = Configuration.Display.X + 7;
        byte[] frame = Projector.Frame("Display", $"{{\"Data\":{{\"Show\":true,\"X\":{x},\"Y\":0,\"Width\":1920,\"Height\":1080}}}}");
        Projector.Send(frame.Take(20).ToArray(), frame.Skip(20).ToArray());

        Projector.Until(() => Configuration.Display.X == x);
    }

    [Fact]
    public void UnknownNameChangesNothing()
    {
        Projector.Start();
        Projector.Until(() => Configuration.Display != null);
        string before = Serialized();
        Status.Manager.Instance.Preview = false;

        Projector.Send(Projector.Frame("Unknown", "{\"Data\":{\"X\":1}}") .Concat(Projector.Frame("Preview", "{\"Data\":{\"Show\":true}}")).ToArray());

        Projector.Until(() => Status.Manager.Instance.Preview);
        Assert.Equal(before, Serialized());
        Assert.Equal(Status.EnumCategory.Success, Status.Manager.Instance.Category);
    }

    private static string Serialized()
    {
        var stream = new MemoryStream();
        new System.Runtime.Serialization.Json.DataContractJsonSerializer(typeof(Setting.Manager.Configuration)).WriteObject(stream, Configuration);
        return Encoding.UTF8.GetString(stream.ToArray());
    }
}
