/*
 * Business methods the provider exposes under their SOAMethod names. Each one takes the request
 * entity and a response header, sets the outcome on the header and returns the body, or null when
 * there is none.
 */
using Ant.SOA.Core.Entities;
using Ant.SOA.Interface.Attributes;
using Ant.SOA.Interface.Demo.Entities;

namespace Ant.SOA.Interface.Demo
{
    public static class DemoBusiness
    {
        [SOAMethod("Add")]
        public static AddResponse Add(AddRequest request, ResponseHeaderEntity header)
        {
            // A negative A sets a business error and returns no body; the tests see this as code
            // 8000.
            if (request.A < 0)
            {
                header.InitBusinessError("A不能为负数");
                return null;
            }
            header.InitSuccess();
            return new AddResponse { Sum = request.A.Value + request.B };
        }

        [SOAMethod("Greet")]
        public static GreetResponse Greet(GreetRequest request, ResponseHeaderEntity header)
        {
            header.InitSuccess();
            // Only "en" exactly gives English; any other Lang, null included, gets the default
            // greeting and a Remark.
            if (request.Lang == "en")
            {
                return new GreetResponse { Message = string.Format("Hello, {0}!", request.Name) };
            }
            return new GreetResponse { Message = string.Format("你好，{0}！", request.Name), Remark = "未指定语言，默认中文" };
        }
    }
}
