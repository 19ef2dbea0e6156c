using Ant.SOA.Interface.Attributes;
using Ant.SOA.Interface.Handler;

namespace Ant.SOA.Interface.Demo
{
    /// <summary>
    /// The provider: web.config maps demo.ashx to this handler.
    /// </summary>
    [SOABusiness(ClassType = typeof(DemoBusiness))]
    public class DemoHandler : BaseHandler
    {
    }
}
