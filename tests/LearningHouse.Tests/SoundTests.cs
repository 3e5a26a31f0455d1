// The sound system: channel events to their targets, priorities, muting, idle voice-overs.
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>
/// Checks SnChannel's pools, end events, priorities and muting, and CoIdleManager's timer.
/// </summary>
public class SoundTests : EngineTest
{
    private class Listener : MonoBehaviour
    {
        public List<string> mHeard = new List<string>();

        private void OnSnEvent(SnEvent inEvent)
        {
            // Each event reaches the target object by message and is recorded as its type and clip
            // name.
            mHeard.Add(inEvent.mType + ":" + inEvent.mClip.name);
        }
    }

    private static Listener NewListener(string inName)
    {
        return new GameObject(inName).AddComponent<Listener>();
    }

    [Fact]
    public void ClipsAndQueuesTellTheirTargetsHowTheyEnd()
    {
        Listener a = NewListener("A");
        Listener b = NewListener("B");
        AudioClip hello = new AudioClip("Hello", 0.5f);
        AudioClip there = new AudioClip("There", 0.5f);

        // A 0.5 s clip ends within 1 s and sends END to a. The queue of two sends END to b for
        // each clip, then END_QUEUE after the last one.
        SnChannel.Play(hello, "VO_Pool", true, a.gameObject);
        Host.Run(1f);
        SnChannel.Play(new AudioClip[] { hello, there }, "VO_Pool", 0, true, b.gameObject);
        Host.Run(1.5f);
        Assert.Equal(new[] { "END:Hello" }, a.mHeard);
        Assert.Equal(new[] { "END:Hello", "END:There", "END_QUEUE:There" }, b.mHeard);

        SnChannel.Play(hello, "SFX_Pool", true, a.gameObject);
        // Stopping the SFX pool sends STOP to a for the clip it was playing.
        SnChannel.StopPool("SFX_Pool");
        SnChannel.Play(there, "VO_Pool", true, a.gameObject);
        // A forced play on the VO pool replaces a's There, which sends STOP to a; b's clip then
        // ends normally.
        SnChannel.Play(hello, "VO_Pool", true, b.gameObject);
        Host.Run(1f);
        Assert.Equal(new[] { "END:Hello", "STOP:Hello", "STOP:There" }, a.mHeard);
        Assert.Equal("END:Hello", b.mHeard[b.mHeard.Count - 1]);
    }

    [Fact]
    public void AnUnforcedPlayYieldsToAnEqualOrHigherPriorityAndMuteSilencesAll()
    {
        AudioClip help = new AudioClip("Help", 1f);
        AudioClip hat = new AudioClip("Hat", 1f);
        // An unforced play yields to an equal priority (5) and returns null, but it replaces a
        // lower one when its own is higher (6). A null clip returns null.
        Assert.NotNull(SnChannel.Play(help, "VO_Pool", 5, true, null));
        Assert.Null(SnChannel.Play(hat, "VO_Pool", 5, false, null));
        Assert.NotNull(SnChannel.Play(hat, "VO_Pool", 6, false, null));
        Assert.Same(hat, SnChannel.FindChannel("VO_Pool", "VOChannel").pAudioSource.clip);
        Assert.Null(SnChannel.Play(null, "VO_Pool", true, null));

        // MuteAll mutes channels that already exist as well as clips played while muted; unmuting
        // clears both.
        SnChannel.MuteAll(true);
        Assert.True(SnChannel.Play(help, "SFX_Pool", true).pAudioSource.mute);
        Assert.True(SnChannel.FindChannel("VO_Pool", "VOChannel").pAudioSource.mute);
        SnChannel.MuteAll(false);
        Assert.False(SnChannel.FindChannel("SFX_Pool", "SFXChannel").pAudioSource.mute);
    }

    [Fact]
    public void IdleVoiceOverComesAfterItsIntervalUnlessReset()
    {
        CoIdleManager idle = new GameObject("Game").AddComponent<CoIdleManager>();
        idle._VOs = new AudioClip[] { new AudioClip("Idle", 1f) };
        idle._Interval = 2f;
        idle.StartIdles();
        Host.Run(1.5f);
        // Resetting at 1.5 s restarts the 2 s interval. At 1.5 s after the reset nothing has
        // played; by 2.1 s the idle voice-over has.
        idle.ResetIdles();
        Host.Run(1.5f);
        Assert.DoesNotContain("[sound] Idle", Host.Log);
        Host.Run(0.6f);
        Assert.Contains("[sound] Idle", Host.Log);
    }
}
