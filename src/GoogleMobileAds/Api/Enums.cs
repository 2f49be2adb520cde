/*
 * NativeAdType has a single member, CustomTemplate, which is also its default.
 */
namespace GoogleMobileAds.Api
{
    public enum Gender
    {
        Unknown,
        Male,
        Female
    }

    public enum NativeAdType {
        CustomTemplate
    }
}
