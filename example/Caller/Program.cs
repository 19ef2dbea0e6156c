/*
 * Console caller that loads the config and then calls the Demo provider in five ways: a parameter
 * string, a dictionary, an entity, a direct SOAHttpHelper call and two calls that fail before
 * sending. It prints each code and description, and also the body when the call succeeded.
 * Afterwards it posts one data-tracker record, waits for its callback and prints the interface URL
 * cache file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using Ant.SOA.Core.Config;
using Ant.SOA.Core.DataTrack;
using Ant.SOA.Core.Entities;
using Ant.SOA.Core.Requesting;
using Ant.SOA.Core.SOAHttp;
using Ant.SOA.Core.Utility.Serialization;
using Ant.SOA.Interface.Demo.Entities;

namespace DemoCaller
{
    /// <summary>
    /// Calls the demo provider through SOAIoCFactory and SOAHttpHelper and prints each answer.
    /// </summary>
    public static class Program
    {
        public static void Main()
        {
            // The library finds entities among the loaded Ant.SOA.Interface.* assemblies, so the
            // contract assembly is loaded before the config.
            Console.WriteLine("contract {0}", typeof(AddRequest).Assembly.GetName().Name);
            SOAConfigurator.Configurate();

            // Lowercase keys fill A and B, as the tests also show, so both the typed and the
            // dynamic Sum print 3.
            Print("Add a=1&b=2 (parameter string)", SOAIoCFactory.GetInterface("Demo").GetMethod("Add").GetRequester("a=1&b=2").GetResponse(),
                r => string.Format("typed Sum={0}, dynamic Sum={1}", r.GetBody<AddResponse>().Sum, ((dynamic)r.GetDynamicBody()).Sum));
            Print("Greet Name=蚂蚁 (dictionary)", SOAIoCFactory.GetInterface("Demo").GetMethod("Greet").GetRequester(new Dictionary<string, string> { { "Name", "蚂蚁" } }).GetResponse(),
                r => string.Format("typed {0}, SOA dynamic Message={1}", r.GetBody<GreetResponse>().ToSerialize(), ((dynamic)r.GetSOADynamicBody()).Message));
            // A is -1, so the provider answers a business error; no body printer is passed, and
            // the failed call shows only its code.
            Print("Add A=-1 B=2 (entity)", SOAIoCFactory.GetInterface("Demo").GetMethod("Add").GetRequester(new AddRequest { A = -1, B = 2 }).GetResponse());

            // The header names the method. Lang "en" gives the English message, and Remark comes
            // back null, which is printed as "null".
            var direct = SOAHttpHelper.GetResposne<GreetResponse>(new GreetRequest { Name = "Ant", Lang = "en" }, new RequestHeaderEntity("Greet"));
            Print("Greet Name=Ant Lang=en (SOAHttpHelper.GetResposne<T>)", direct, r => string.Format("typed Message={0}, Remark={1}", direct.Body.Message, direct.Body.Remark ?? "null"));

            // Neither call reaches the provider: the missing A gives 1001, and a method absent
            // from the config gives 7004.
            Print("Add b=3 (breaks the required rule on A)", SOAIoCFactory.GetInterface("Demo").GetMethod("Add").GetRequester("b=3").GetResponse());
            Print("Sub (a method not configured)", SOAIoCFactory.GetInterface("Demo").GetMethod("Sub").GetRequester("a=1").GetResponse());

            // Record runs the callback once the tracker data is sent. WaitOne returns after 10
            // seconds even if the callback never fires.
            var sent = new ManualResetEvent(false);
            var tracker = new SOADataTracker("demo-caller");
            tracker.AddData("caller finished its calls");
            tracker.Record(json => { Console.WriteLine("data tracker sent {0}", json); sent.Set(); });
            sent.WaitOne(10000);

            var cache = AppDomain.CurrentDomain.BaseDirectory + @"App_Data\Config\SOAConfig\Ant.SOA.Interface.Url.Config";
            Console.WriteLine("URL cache {0}", File.Exists(cache) ? File.ReadAllText(cache) : "missing");
            // Monitor logs are posted in the background.
            Thread.Sleep(2000);
        }

        /// <summary>
        /// The body printer runs only for a successful response, so failed calls print just their
        /// code and description.
        /// </summary>
        private static void Print(string title, ISOAResponseEntity response, Func<ISOAResponseEntity, string> body = null)
        {
            Console.WriteLine("{0}\n  code {1}: {2}", title, response.Header.RspCode, response.Header.RspDesc);
            if (body != null && response.IsRequestSuccess) Console.WriteLine("  body {0}", body(response));
        }
    }
}
