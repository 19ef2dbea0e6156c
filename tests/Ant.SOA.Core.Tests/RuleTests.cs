/*
 * xUnit tests pin down the behaviour of core helpers: query-string parsing into a dictionary, JSON
 * and XML serializer round trips, legacy XML mapping of a response entity, and the ordering of
 * sequential GUIDs. Each test builds its own data and shares no state with the others.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlTypes;
using System.Threading;
using System.Xml;
using Ant.SOA.Core.Entities;
using Ant.SOA.Core.Utility;
using Ant.SOA.Core.Utility.Serialization;
using Xunit;

namespace Ant.SOA.Tests
{
    public class RuleTests
    {
        [Fact]
        public void ParamDictionaryLowercasesKeysAndDropsEmptyValues()
        {
            // The empty value of b is dropped entirely, keys come back lowercased, and the value
            // with a space is kept as written.
            var param = "A=1&b=&Name=蚂 蚁".GetParamDictionary();
            Assert.Equal(new Dictionary<string, string> { { "a", "1" }, { "name", "蚂 蚁" } }, param);
            // Keys that differ only in case collide after lowercasing, and the later pair wins,
            // giving "2".
            Assert.Equal("2", "a=1&A=2".GetParamDictionary()["a"]);
        }

        [Fact]
        public void SerializerRoundTripsJsonAndXml()
        {
            var log = new LogServerDataEntity { ReqUID = Guid.NewGuid(), MethodName = "Add", Namespace = "Ant.SOA.Interface.Demo", LogPriority = 2 };
            foreach (var type in new[] { SerializerType.JSON, SerializerType.XML })
            {
                var back = log.ToSerialize(type).ToObject<LogServerDataEntity>(type);
                Assert.Equal(log.ReqUID, back.ReqUID);
                Assert.Equal(log.MethodName, back.MethodName);
                Assert.Equal(log.Namespace, back.Namespace);
                Assert.Equal(log.LogPriority, back.LogPriority);
            }
            // A null input yields an empty string rather than an exception.
            Assert.Equal("", SerializerFactory.ToSerialize(null));
        }

        public class Note : BaseResponseEntity
        {
            public string Text { get; set; }
            public string[] Names { get; set; }
            public List<string> Items { get; set; }
            public int Length { get { return Text.Length; } }
        }

        [Fact]
        public void LegacyXmlRoundTripsAResponseEntity()
        {
            // The text holds a CDATA terminator and a markup character to test escaping, and Items
            // ends with a null.
            var note = new Note { Text = "a]]>b<c", Names = new[] { "x", "y" }, Items = new List<string> { "p", null } };
            var xml = new XmlDocument();
#pragma warning disable 618
            xml.LoadXml(note.ToXml());
            var back = new Note();
            back.SetEntity(xml.DocumentElement);
#pragma warning restore 618
            Assert.Equal(note.Text, back.Text);
            Assert.Equal(note.Names, back.Names);
            // The null item is not restored, so only "p" comes back.
            Assert.Equal(new List<string> { "p" }, back.Items);
        }

        [Fact]
        public void SequentialGuidsSortInCreationOrder()
        {
            var first = IdentityGenerator.NewSequentialGuid();
            Thread.Sleep(5);
            var second = IdentityGenerator.NewSequentialGuid();
            // SqlGuid compares in SQL Server's byte order, so this checks that the GUIDs sort by
            // creation order the way the database sorts them.
            Assert.True(new SqlGuid(first).CompareTo(new SqlGuid(second)) < 0);
        }
    }
}
