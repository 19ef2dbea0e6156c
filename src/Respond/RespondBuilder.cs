/*
 * Assembles the response text: the header as JSON, then, if a body was appended, the split mark
 * and the body as JSON. Header and body are set through the chaining Append methods, in either
 * order, before GetContent is called. With a body the text is header JSON, split mark, body JSON;
 * without one it is only the header JSON.
 */
using Ant.SOA.Core.Attributes;
using Ant.SOA.Core.Entities;
using Ant.SOA.Core.Entities.Filters;
using Ant.SOA.Core.Utility;
using Ant.SOA.Core.Utility.Serialization;
using System.Text;

namespace Ant.SOA.Core.Respond
{
    class RespondBuilder : IRespondBuilder
    {
        private SOAFieldsFilter _filter;
        private ResponseHeaderEntity _header;
        private IResonseEntity _entity;
        public IRespondBuilder AppendHeader(ResponseHeaderEntity header)
        {
            _header = header;
            return this;
        }

        public IRespondBuilder AppendBody(IResonseEntity entity)
        {
            _entity = entity;
            return this;
        }

        public string GetContent()
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendFormat("{0}", SerializerFactory.ToSerialize(_header, SerializerType.JSON));
            if (_entity != null)
            {
                // Encoding runs before serialization, so the serialized body shows the encoded
                // field values.
                EncodeEntity();
                sb.AppendFormat("{0}{1}", SOAConst.SOA_SERIALIZE_SPLITMARK,SerializerFactory.ToSerialize(_entity, SerializerType.JSON));
            }
            return sb.ToString();
            
        }

        private void EncodeEntity()
        {
            var attr = HandlerUtility.GetCustomAttr<SOAEntity>(_entity.GetType());
            // Only body types whose SOAEntity attribute sets Encodable are encoded, and each call
            // builds a new filter over the body.
            if (attr != null && attr.Encodable)
            {
                _filter = new SOAFieldsFilter(_entity);
                _filter.Encode();
            }
        }
    }
}
