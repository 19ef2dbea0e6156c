/*
 * Public entry point that loads configuration by passing the optional file to
 * SOAConfig.InitSOAConfig.
 */
using System.IO;

namespace Ant.SOA.Core.Config
{
    /// <summary>
    /// 配置加载
    /// </summary>
    public static class SOAConfigurator
    {
        public static void Configurate(FileInfo configFile = null)
        {
            SOAConfig.InitSOAConfig(configFile);
        }
    }
}
