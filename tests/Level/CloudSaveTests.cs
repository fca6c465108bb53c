using System.Text;
using Assets.Scripts.Controllers;
using Tests.Support;
using Xunit;

namespace Tests.Level {
    /// <summary>The bundle that the cloud save commits to the saved-games slot and reads back.</summary>
    public class CloudSaveTests : EngineTest {
        [Fact]
        public void SaveBundleRoundTripsAndUnreadableBytesGiveNull() {
            string save = new string('s', 3252);
            byte[] bytes = SaveDataBundle.ToByteArray(new SaveDataBundle(save));
            Assert.Equal(save, SaveDataBundle.FromByteArray(bytes).SaveString);

            Assert.Null(SaveDataBundle.FromByteArray(new byte[0]));
            Assert.Null(SaveDataBundle.FromByteArray(Encoding.UTF8.GetBytes("not a save bundle")));
        }
    }
}
