/*
 * Has two environments; Sandbox is 0, so it is the default value.
 */
namespace com.adjust.sdk
{
    public enum AdjustEnvironment
    {
        Sandbox,
        Production
    }
}
