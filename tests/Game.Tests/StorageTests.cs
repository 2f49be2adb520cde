using MidaVel.Plugin.Backend;
using Xunit;

namespace Game.Tests
{
    public class StorageTests : EngineTest
    {
        [Fact]
        public void PVStorage_keeps_values_in_the_persistent_folder_until_deleted()
        {
            Assert.Equal(1, PVStorage.GetInt("FIRST_TIME_BOOT", 1));
            PVStorage.SetInt("FIRST_TIME_BOOT", 2);
            PVStorage.SetBool("music", false);
            Assert.Equal(2, PVStorage.GetInt("FIRST_TIME_BOOT", 1));
            Assert.False(PVStorage.GetBool("music", true));
            Assert.Contains("music", PVStorage.Keys());
            PVStorage.DeleteAll();
            Assert.False(PVStorage.HasKey("FIRST_TIME_BOOT"));
        }
    }
}
