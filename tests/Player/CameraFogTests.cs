using Assets.Scripts.Tools;
using Tests.Support;
using UnityEngine;
using Xunit;

namespace Tests.Player {
    public class CameraFogTests : EngineTest {
        // The player camera's fog layer swaps the global fog in for its own render and puts every
        // setting back after it, the fog mode included, so other cameras keep theirs.
        [Fact]
        public void FogLayerRestoresGlobalFogAfterItsCameraRenders() {
            RenderSettings.fogMode = FogMode.Exponential;
            RenderSettings.fogStartDistance = 5f;
            var camera = new GameObject("MainPlayerCamera");
            camera.AddComponent<Camera>();
            var fog = camera.AddComponent<CameraFogLayer>();
            fog.FogStartDistance = 40f;
            fog.FogEndDistance = 300f;

            camera.SendMessage("OnPreRender");
            Assert.Equal(FogMode.Linear, RenderSettings.fogMode);
            Assert.Equal(40f, RenderSettings.fogStartDistance);
            camera.SendMessage("OnPostRender");

            Assert.Equal(FogMode.Exponential, RenderSettings.fogMode);
            Assert.Equal(5f, RenderSettings.fogStartDistance);
        }
    }
}
