/*
 * Tags a method, possibly more than once, with a name and version, and gives each tag its own key.
 */
using System;

namespace Ant.SOA.Interface.Attributes
{
    /// <summary>
    /// 方法标识
    /// </summary>
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = true, Inherited = false)]
    public sealed class SOAMethod : Attribute
    {
        public SOAMethod(string name = "", int version = 1)
        {
            this.Name = name;
            // Versions below 1, such as 0 or -3, are raised to 1.
            if (version < 1) version = 1;
            this.Version = version;
            // A new GUID is made each time an instance is constructed, so two tags with equal name
            // and version still differ in MethodKey.
            this.MethodKey = Guid.NewGuid();
        }

        #region 属性
        /// <summary>
        /// 方法名称
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// 方法的版本号
        /// </summary>
        public int Version { get; set; }
        /// <summary>
        /// 方法的唯一Key
        /// </summary>
        public Guid MethodKey { get; private set; }
        #endregion 属性
    }
}
