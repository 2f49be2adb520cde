using MidaVel.Plugin;
using MidaVel.Plugin.Backend;
using Xunit;

namespace Game.Tests
{
    public class StartTests : GameTest
    {
        [Fact]
        public void A_returning_player_boots_through_device_login_to_the_world_map()
        {
            SaveReturningPlayer();
            BootToWorldMap();

            Assert.Equal("WorldMap", ActiveScene);
            Assert.False(string.IsNullOrEmpty(PVStorage.GetString("PVPlugin.AuthToken")));
            Assert.True(IdentityBackend.Instance.UserToken.IsValid());
            Assert.Empty(Errors);
        }
    }
}
