/*
 * Constant identifier, display name and version string of the plugin.
 */
namespace ObjectVolumeController
{
    public static class PluginInfo
    {
        public const string PLUGIN_GUID = "LantaLor.ObjectVolumeController";
        public const string PLUGIN_NAME = "ObjectVolumeController";
        public const string PLUGIN_VERSION = "1.1.0";

    }
}
