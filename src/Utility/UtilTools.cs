using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace Ant.SOA.Core.Utility
{
    public static class UtilTools
    {
        /// <summary>
        /// Adds obj to a copy of the objects being walked. False when obj is already among them,
        /// reached again through a back reference, so it is not walked twice.
        /// </summary>
        internal static bool TryEnterWalk(ref List<object> walking, object obj)
        {
            if (walking != null && walking.Exists(o => ReferenceEquals(o, obj))) return false;
            walking = new List<object>(walking ?? new List<object>()) { obj };
            return true;
        }

        /// <summary>
        /// 该方法用于拆分http请求参数
        /// </summary>
        /// <param name="param"></param>
        /// <returns></returns>
        /// <example>
        /// 将类似：a=b&amp;b=c的请求转换为字典对象，其结果集为
        /// dic["a"]=b &amp; dic["b"]=c
        /// </example>
        public static Dictionary<string, string> GetParamDictionary(this string param)
        {
            // Keys are word characters only and empty values do not match. An input of
            // "a=1&b=&c=2" gives a and c only.
            Regex paramRegex = new Regex(@"(^|&)?(\w+)=([^&]+)(&|$)?", RegexOptions.Compiled);
            MatchCollection matches = paramRegex.Matches(param);
            // Keys are lowercased; of a key that appears twice, the last value is kept.
            return matches.Cast<Match>().GroupBy(m => m.Result("$2").ToLower()).ToDictionary(g => g.Key, g => g.Last().Result("$3"));
        }

        /// <summary>
        /// 加密字符串为Base64格式
        /// </summary>
        /// <param name="content"></param>
        /// <returns>加密失败不会抛出异常，只会返回原文本</returns>
        public static string Base64Encode(this string content)
        {
            try
            {
                // Blank input, including null, is returned unchanged.
                if (string.IsNullOrWhiteSpace(content)) return content;

                byte[] bytes = Encoding.UTF8.GetBytes(content);
                return Convert.ToBase64String(bytes);
            }
            catch (Exception)
            {
                return content;
            }
        }

        /// <summary>
        /// 解密Base64为字符串
        /// </summary>
        /// <param name="content"></param>
        /// <returns>解密失败不会抛出异常，只会返回源文本</returns>
        public static string Base64Decode(this string content)
        {
            try
            {
                if (string.IsNullOrWhiteSpace(content)) return content;

                byte[] bytes = Convert.FromBase64String(content);
                return Encoding.UTF8.GetString(bytes);
            }
            catch (Exception)
            {
                // Invalid Base64 returns the input unchanged, so the caller cannot tell a failed
                // decode from plain text.
                return content;
            }
        }
    }
}
