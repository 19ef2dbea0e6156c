/*
 * Request entity with only a settable header and body, with no checks or defaults.
 */
namespace Ant.SOA.Core.Entities
{
    sealed class ExceptionSOARequestEntity: ISOARequestEntity
    {
        public RequestHeaderEntity Header
        {
            get;
            set;
        }

        public IRequestEntity Body
        {
            get;
            set;
        }
    }
}
