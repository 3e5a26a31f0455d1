// 003_PSGNUnityPlugin through the Android bridge and the PSGN Java side's stand-in; 001_part's GrFog.
using System.Collections.Generic;
using com.lordario.psgn.unity;
using PSGNUnityPlugin;
using UnityEngine;
using Xunit;

/// <summary>
/// Checks the PSGN shims and GrFog's swap of render settings.
/// </summary>
public class PluginTests : EngineTest
{
    /// <summary>
    /// Its methods are reached by name, through messages sent to the object named in the shim
    /// calls, so they can stay private.
    /// </summary>
    private class Receiver : MonoBehaviour
    {
        public List<string> mHeard = new List<string>();

        private void OnReady(string inText) { mHeard.Add("ready:" + inText); }
        private void OnLicenseOk(string inText) { mHeard.Add("ok:" + inText); }
        private void OnLicenseFail(string inText) { mHeard.Add("fail:" + inText); }
    }

    [Fact]
    public void AndroidShimReachesTheJavaSideAndAnswersByMessage()
    {
        Receiver receiver = new GameObject("PsgnListener").AddComponent<Receiver>();
        PSGNShimInterface shim = PSGNAndroidShim.getInstance();
        // getInstance hands back one shared shim.
        Assert.Same(shim, PSGNAndroidShim.getInstance());

        shim.init("PsgnListener", "OnReady");
        Assert.True(shim.isPSGNReady());
        shim.setProperty("level", "LearningHouse");
        shim.doAction("showLeaderboard", "{\"id\":\"1\"}");
        // Answers arrive as messages to the listener. init reaches OnReady with "ready", and the
        // license check reaches the fail method with "not licensed"; OnLicenseOk is not called.
        shim.checkLicense("PsgnListener", "OnLicenseOk", "OnLicenseFail");

        Assert.Equal("LearningHouse", PSGNUnity.Properties["level"]);
        // Each action is recorded as its name, a space and its JSON argument.
        Assert.Contains("showLeaderboard {\"id\":\"1\"}", PSGNUnity.Actions);
        Assert.Equal(new[] { "ready:ready", "fail:not licensed" }, receiver.mHeard);
    }

    [Fact]
    public void EditorShimIsReadyAndUtilWritesJson()
    {
        Assert.True(PSGNEditorShim.getInstance().isPSGNReady());
        string json = PSGNUtil.CreateValuesString(new Dictionary<string, object> { { "stars", 3 }, { "name", "Hat" } });
        // Every value is written as a JSON string, so the int 3 becomes "3". Keys keep the
        // dictionary's insertion order.
        Assert.Equal("{\"stars\":\"3\",\"name\":\"Hat\"}", json);
    }

    [Fact]
    public void FogActivatesAndRestoresRenderSettings()
    {
        RenderSettings.fog = false;
        RenderSettings.fogDensity = 0.01f;
        GrFog fog = new GameObject("Fog").AddComponent<GrFog>();
        fog._fogColor = Color.white;
        fog._fogDensity = 0.5f;
        fog._ambientLight = Color.grey;

        // Activate writes the component's fog flag, density and ambient light into RenderSettings.
        fog.Activate();
        Assert.True(RenderSettings.fog);
        Assert.Equal(0.5f, RenderSettings.fogDensity);
        Assert.Equal(Color.grey, RenderSettings.ambientLight);

        // Restore brings back the values that were in place before Activate.
        fog.Restore();
        Assert.False(RenderSettings.fog);
        Assert.Equal(0.01f, RenderSettings.fogDensity);
    }
}
