// Stand-in for the Unity engine's social platforms API (UnityEngine.SocialPlatforms, GameCenterModule): only the
// namespace, which a file names in a using directive and uses nothing from.
namespace UnityEngine.SocialPlatforms
{
}
