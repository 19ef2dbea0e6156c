using System.Collections.Generic;
using System.Net;
using System.Runtime.Serialization;
using Ant.SOA.Core.Entities;
using Ant.SOA.Core.Requesting;
using Ant.SOA.Core.SOAHttp;
using Ant.SOA.Core.Utility.Serialization;
using Ant.SOA.Interface.Demo.Entities;
using Xunit;

namespace Ant.SOA.Interface.Offline.Entities
{
    /// <summary>
    /// A request whose namespace is configured with a URL where nothing listens.
    /// </summary>
    [DataContract]
    public class PingRequest : BaseRequestEntity
    {
        /// <summary>
        /// Not sent: a back reference, as from a child entity to its parent.
        /// </summary>
        public PingRequest Parent { get; set; }
    }
}

namespace Ant.SOA.Tests
{
    /// <summary>
    /// The shared collection gives every test the one Joined fixture, so the library is configured
    /// once and both listeners are already up.
    /// </summary>
    [Collection("joined")]
    public class CallTests
    {
        private readonly Joined _joined;

        public CallTests(Joined joined)
        {
            _joined = joined;
        }

        /// <summary>
        /// Sends a parameter string to a Demo method through the IoC factory and returns the whole
        /// response.
        /// </summary>
        private static ISOAResponseEntity Call(string method, string param)
        {
            return SOAIoCFactory.GetInterface("Demo").GetMethod(method).GetRequester(param).GetResponse();
        }

        [Fact]
        public void IoCCallsReturnTheBusinessResultTypedAndDynamic()
        {
            // 1 + 2 gives Sum 3, read once as the typed body and once through the dynamic body.
            var byString = Call("Add", "a=1&b=2");
            Assert.True(byString.IsRequestSuccess);
            Assert.Equal(3, byString.GetBody<AddResponse>().Sum);
            Assert.Equal(3, ((dynamic)byString.GetDynamicBody()).Sum);

            var byDictionary = SOAIoCFactory.GetInterface("Demo").GetMethod("Greet")
                .GetRequester(new Dictionary<string, string> { { "Name", "蚂蚁" } }).GetResponse();
            // With no Lang, Greet falls to the default greeting.
            Assert.Equal("你好，蚂蚁！", byDictionary.GetBody<GreetResponse>().Message);
            Assert.Equal("你好，蚂蚁！", ((dynamic)byDictionary.GetSOADynamicBody()).Message);

            var byEntity = SOAIoCFactory.GetInterface("Demo").GetMethod("Add").GetRequester(new AddRequest { A = 2, B = 5 }).GetResponse();
            // The untyped GetBody still returns an AddResponse: 2 + 5 = 7.
            Assert.Equal(7, ((AddResponse)byEntity.GetBody()).Sum);
        }

        [Fact]
        public void DirectCallsReturnTheBusinessResultWithANullBase64FieldKeptNull()
        {
            var typed = SOAHttpHelper.GetResposne<GreetResponse>(new GreetRequest { Name = "Ant", Lang = "en" }, new RequestHeaderEntity("Greet"));
            Assert.Equal("0000", typed.Header.RspCode);
            Assert.Equal("Hello, Ant!", typed.Body.Message);
            // The provider leaves Remark null on the "en" path, and the Base64-flagged field must
            // stay null rather than become an empty string.
            Assert.Null(typed.Body.Remark);
            // The provider's monitor log is found by the request's ReqUID and must carry this
            // response's TransacationID.
            Assert.Contains(typed.TransacationID.ToString(), _joined.Esb.WaitFor("monitorlog", typed.Header.ReqUID.ToString()));

            var plain = SOAHttpHelper.GetResponse(new AddRequest { A = 4, B = 4 }, new RequestHeaderEntity("Add"));
            Assert.Equal(8, ((dynamic)plain.GetDynamicBody()).Sum);
            Assert.Equal(8, plain.GetBody<AddResponse>().Sum);
        }

        [Fact]
        public void CallerSideFailuresAnswerTheirCodes()
        {
            // An unknown namespace key gives the same 7004 as an unknown method.
            Assert.Equal("7004", SOAIoCFactory.GetInterface("Nope").GetMethod("Add").GetRequester("a=1").GetResponse().Header.RspCode);
            Assert.Equal("7004", Call("Sub", "a=1").Header.RspCode);

            var required = Call("Add", "b=3");
            Assert.Equal("1001", required.Header.RspCode);
            // The code is checked again after GetBody, so reading a failed body must leave the
            // header as it was.
            Assert.Null(required.GetBody<AddResponse>());
            Assert.Equal("1001", required.Header.RspCode);
            Assert.Equal("参数A不能为空", required.Header.RspDesc);

            // "abcdefghijk" has 11 letters, one over Name's MaxLength of 10.
            Assert.Equal("1001", Call("Greet", "name=abcdefghijk").Header.RspCode);
            // "x" does not convert to int, which gives 4000 rather than a rule code.
            Assert.Equal("4000", Call("Add", "a=x").Header.RspCode);

            var regex = Call("Greet", "name=ant&lang=EN");
            // "EN" breaks the lowercase pattern on Lang, so the call fails before sending.
            Assert.Equal("1003", regex.Header.RspCode);
            // Raised inside this library, which is flagged as the caller's assembly (3 = Caller).
            Assert.Contains("\"extp\":3", _joined.Esb.WaitFor("monitorlog", "\"rc\":\"1003\""));

            // The rules are checked once on an entity that refers back to itself.
            var ping = new Interface.Offline.Entities.PingRequest();
            ping.Parent = ping;
            // Validation ends despite the cycle, and the request then goes to DeadUrl, which gives
            // 3001.
            var offline = SOAHttpHelper.GetResponse(ping, new RequestHeaderEntity("Ping"));
            Assert.Equal("3001", offline.Header.RspCode);
        }

        [Fact]
        public void ProviderSideFailuresAnswerTheirCodes()
        {
            // A is -1, so DemoBusiness.Add sets the business error; its text arrives as RspDesc.
            var business = SOAIoCFactory.GetInterface("Demo").GetMethod("Add").GetRequester(new AddRequest { A = -1, B = 2 }).GetResponse();
            Assert.False(business.IsRequestSuccess);
            Assert.Equal("8000", business.Header.RspCode);
            Assert.Equal("A不能为负数", business.Header.RspDesc);

            // The provider has no method named "Nope", so it answers 6005.
            Assert.Equal("6005", SOAHttpHelper.GetResponse(new AddRequest { A = 1 }, new RequestHeaderEntity("Nope")).Header.RspCode);

            using (var client = new WebClient())
            {
                // The provider's raw body is the protocol version followed by the header JSON, the
                // type name, the assembly name and the body, separated by "#antsoa#". Here the
                // version is unknown and the header empty, which gives 7003.
                var reply = client.UploadString(_joined.DemoUrl, "999999999999{}#antsoa#x#antsoa#y#antsoa#{}");
                Assert.Equal("7003", reply.ToObject<ResponseHeaderEntity>(SerializerType.JSON).RspCode);

                // The provider takes request entities only from the contract assemblies.
                var type = typeof(Interface.Offline.Entities.PingRequest);
                // The version and header are valid, but the type lives in this test assembly, so
                // the provider fails to build the entity and answers with that description.
                reply = client.UploadString(_joined.DemoUrl, string.Format("201204261002{0}#antsoa#{1}#antsoa#{2}#antsoa#{{}}", new RequestHeaderEntity("Add").JSONSerialization, type.FullName, type.Assembly.FullName));
                Assert.Equal("初始化请求实体失败", reply.ToObject<ResponseHeaderEntity>(SerializerType.JSON).RspDesc);
            }
        }
    }
}
