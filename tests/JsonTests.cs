/*
 * Tests write the WebSync Core public types with ToJson and read them back with FromJson,
 * comparing each value with the one written. They also check that an Extensible subclass still
 * works after a BinaryFormatter round trip, and pin which strings BaseSerializer.IsValidJson
 * accepts and which it rejects.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using VALMEBEX.WebSync.Core;
using Xunit;
using Record = VALMEBEX.WebSync.Core.Record;

namespace LobbyCentral.Tests
{
    public class JsonTests
    {
        [Fact]
        public void PublicTypesRoundTripThroughJson()
        {
            // DataJson holds raw JSON text and comes back as the same characters.
            Message message = Message.FromJson(Message.ToJson(new Message { Channel = "/a/b", DataJson = "{\"x\":[1,2]}"}));
            Assert.Equal("/a/b", message.Channel);
            Assert.Equal("{\"x\":[1,2]}", message.DataJson);
            // control characters are escaped
            string controlJson = Message.ToJson(new Message { Channel = "/v\u000b\u001b\0" });
            // the escaped output is valid JSON, and FromJson restores the raw characters, NUL
            // included.
            Assert.True(BaseSerializer.IsValidJson(controlJson), controlJson);
            Assert.Equal("/v\u000b\u001b\0", Message.FromJson(controlJson).Channel);

            // a non-ASCII character inside DataJson survives the round trip.
            Publication publication = Publication.FromJson(Publication.ToJson(new Publication { Channel = "/p", DataJson = "\"é\"" }));
            Assert.Equal("/p", publication.Channel);
            Assert.Equal("\"é\"", publication.DataJson);

            // the arguments are key, value JSON and the private flag.
            Record record = Record.FromJson(new Record("k", "true", true).ToJson());
            Assert.Equal("k", record.Key);
            Assert.Equal("true", record.ValueJson);
            Assert.True(record.Private);
            // two default Records compare equal by value, not by reference.
            Assert.Equal(new Record(), new Record());

            Extensions extensions = new Extensions();
            extensions.SetValueJson("e", "{\"n\":1}");
            Assert.Equal("{\"n\":1}", Extensions.FromJson(extensions.ToJson()).GetValueJson("e"));

            Assert.Equal("bad", Error.FromJson(new Error { Message = "bad" }.ToJson()).Message);

            BoundRecords records = new BoundRecords();
            records.Add("name", new Record("name", "\"ann\""));
            records.Add("secret", new Record("secret", "1", true));
            BoundRecords boundBack = BoundRecords.FromJson(records.ToJson());
            Assert.Equal("\"ann\"", boundBack.GetRecord("name").ValueJson);
            // a private record is left out of the JSON, so after the round trip GetRecord returns
            // null for it.
            Assert.Null(boundBack.GetRecord("secret"));
            // the collections are not read-only: generic collection code may change them
            ((ICollection<Record>)boundBack).Clear();
            Assert.Empty(boundBack);

            // records still holds the private secret; only name is read back here.
            SubscribedClient subscribed = SubscribedClient.FromJson(new SubscribedClient("s1", records).ToJson());
            Assert.Equal("s1", subscribed.Id);
            Assert.Equal("\"ann\"", subscribed.GetBoundValueJson("name"));

            PublishingClient publishing = PublishingClient.FromJson(new PublishingClient("p1", records).ToJson());
            Assert.Equal("p1", publishing.Id);
            Assert.Equal("\"ann\"", publishing.GetBoundValueJson("name"));

            SubscribedChannels channels = SubscribedChannels.FromJson(new SubscribedChannels(new[] { "/one", "/two" }).ToJson());
            Assert.Equal(new[] { "/one", "/two" }, channels.ToArray());
            Assert.False(((ICollection<string>)channels).IsReadOnly);
            // a comma inside a channel name survives, so the list is not joined on commas.
            Assert.Equal(new[] { "/a,b", "/c" }, SubscribedChannels.FromJson(new SubscribedChannels(new[] { "/a,b", "/c" }).ToJson()).ToArray());
        }

        /// <summary>
        /// BinaryFormatter needs Serializable on each class it writes, the subclass included.
        /// </summary>
        [Serializable]
        private class Tagged : Extensible { }

        [Fact]
        public void ExtensibleKeepsItsDynamicPropertiesAfterABinaryRoundTrip()
        {
            using (MemoryStream stream = new MemoryStream())
            {
                new BinaryFormatter().Serialize(stream, new Tagged());
                stream.Position = 0;
                Tagged tagged = (Tagged)new BinaryFormatter().Deserialize(stream);
                // a value set after deserializing must read back, so the deserialized object needs
                // a working property store.
                tagged.SetDynamicPropertyValue("n", 1);
                Assert.Equal(1, tagged.GetDynamicPropertyValue<int>("n"));
            }
        }

        [Fact]
        public void IsValidJsonAcceptsValidAndRejectsBrokenJson()
        {
            foreach (string valid in new[] { "{}", "[]", "0", "-1.5e3", "\"a\\u00e9\\n\"", "null", " {\"a\":[1,{\"b\":true},\"x\"],\"c\":{}} " })
            {
                Assert.True(BaseSerializer.IsValidJson(valid), valid);
            }
            // empty, unclosed, trailing commas, an unquoted key, a leading zero, a bad escape, a
            // second root value, a cut-off literal, a mismatched bracket and an open string.
            foreach (string broken in new[] { "", "{", "[1,]", "{\"a\"}", "{\"a\":1,}", "{a:1}", "01", "\"\\x\"", "[1] 2", "tru", "{\"a\":1]", "\"open" })
            {
                Assert.False(BaseSerializer.IsValidJson(broken), broken);
            }
        }
    }
}
