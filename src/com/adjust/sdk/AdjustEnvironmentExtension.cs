/*
 * Turns an AdjustEnvironment value into its lowercase name, mapping any other value to "unknown"
 * instead of throwing.
 */
namespace com.adjust.sdk
{
    public static class AdjustEnvironmentExtension
    {
        public static string ToLowercaseString(this AdjustEnvironment adjustEnvironment)
        {
            switch (adjustEnvironment)
            {
                case AdjustEnvironment.Sandbox: return "sandbox";
                case AdjustEnvironment.Production: return "production";
                default: return "unknown";
            }
        }
    }
}
