/*
 * Obsolete configuration entry point that only forwards the optional file to
 * SOAConfigurator.Configurate.
 */
using System;
using System.IO;
using Ant.SOA.Core.Config;

namespace Ant.SOA.Interface.Config
{
    /// <summary>
    /// 配置加载
    /// </summary>
    [Obsolete("方法废弃请使用[SOAConfigurator]")]
    public static class InterfaceConfigurator
    {
        [Obsolete("方法废弃请使用[SOAConfigurator]")]
        public static void Configurate(FileInfo configFile = null)
        {
            SOAConfigurator.Configurate(configFile);
        }
    }
}
