/*
 * Wraps an untyped SOAResponseEntity as a typed response by copying its header, URL, transaction
 * id, times and raw JSON, then deserializing Body as T when JSON is present.
 */
using Ant.SOA.Core.Exceptions;

namespace Ant.SOA.Core.Entities
{
    /// <summary>
    /// SOA响应实体
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public class SOAResponseEntity<T> : SOAResponseEntity where T : class, IResonseEntity
    {
        /// <summary>
        /// SOA响应实体
        /// </summary>
        /// <param name="baseEntity"></param>
        internal SOAResponseEntity(SOAResponseEntity baseEntity)
        {
            // A null source leaves every property at its default, giving an empty response instead
            // of throwing.
            if (baseEntity == null) return;
            Header = baseEntity.Header;
            RequestUrl = baseEntity.RequestUrl;
            TransacationID = baseEntity.TransacationID;
            RequestTime = baseEntity.RequestTime;
            ResponseTime = baseEntity.ResponseTime;
            BodyJson = baseEntity.BodyJson;
            if (!string.IsNullOrWhiteSpace(baseEntity.BodyJson))
            {
                Body = this.GetBody<T>();
            }
        }

        /// <summary>
        /// 获取响应实体内容
        /// </summary>
        public T Body
        {
            get; internal set;
        }
    }
}
