/*
 * Reports debug mode as the constant true, whatever the build configuration.
 */
namespace Login
{
    public static class DebugHelper
    {

        public static bool IsDebug => true;
    }
}
