/*
 * Drives a generated inventory client through a transport stub that records the service, the
 * method and the marshalled body, then answers with a canned reply. The test checks the wire shape
 * of a grant request, where IDs are written as prefixed strings and the bucket name is
 * percent-escaped. It also checks that the reply is read back into a typed success case.
 */
using System;
using System.Collections.Generic;
using IRT.Marshaller.JsonDotNet;
using IRT.Transport.Client;
using Net.Sylerex.Services.Bookkeeper;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Game.Tests
{
    public class GeneratedClientTests
    {
        /// <summary>
        /// Keeps what the client handed over, marshals it as the HTTP transport would, and answers
        /// with the reply it was given.
        /// </summary>
        private class RecordingTransport : IClientTransport<IClientTransportContext>
        {
            private readonly JsonNetMarshaller marshaller = new JsonNetMarshaller();
            private readonly string reply;

            public RecordingTransport(string reply)
            {
                this.reply = reply;
            }

            public string Service { get; private set; }
            public string Method { get; private set; }
            public string Body { get; private set; }

            public void Send<I, O>(string service, string method, I payload, ClientTransportCallback<O> callback, IClientTransportContext ctx)
            {
                Service = service;
                Method = method;
                Body = marshaller.Marshal(payload);
                // The reply is unmarshalled to the output type the client asks for and handed back
                // before Send returns, so the test needs no waiting.
                callback.Success(marshaller.Unmarshal<O>(reply));
            }
        }

        [Fact]
        public void InventoryGrantSendsItemsAndBucketAndReadsTheNewVersion()
        {
            var app = Guid.NewGuid();
            var user = Guid.NewGuid();
            var item = Guid.NewGuid();
            var version = Guid.NewGuid();
            var bucket = new BucketID(app, user, "event:gems");
            // The reply is keyed by the success case name, and the bucket is embedded in
            // BucketID's string form, which the client has to parse back.
            var transport = new RecordingTransport("{\"InventoryTransactionSuccess\":{\"bucketId\":\"" + bucket + "\",\"bucketVersion\":\"" + version + "\"}}");
            InventoryService.OutGrant answer = null;

            // The error callback rethrows, so a failure reported by the client fails the test
            // instead of leaving answer null.
            new InventoryServiceClient(transport).Grant(new List<ItemUnit> { new ItemUnit(3, new ItemID(item, app)) }, bucket, result => answer = result, error => throw error);

            Assert.Equal("InventoryService", transport.Service);
            Assert.Equal("grant", transport.Method);
            // The colon inside the bucket name becomes %3A, which keeps the colons that separate
            // app, user and bucket unambiguous.
            var expected = new JObject
            {
                ["items"] = new JArray(new JObject { ["amount"] = 3, ["item"] = "ItemID#" + app + ":" + item }),
                ["bucket"] = "BucketID#" + app + ":" + user + ":event%3Agems"
            };
            // DeepEquals compares object properties by name regardless of order, and the body is
            // passed as the message so that a mismatch shows the actual JSON.
            Assert.True(JToken.DeepEquals(expected, JObject.Parse(transport.Body)), transport.Body);
            var success = Assert.IsType<InventoryService.OutGrant.InventoryTransactionSuccess>(answer).Value;
            Assert.Equal("event:gems", success.BucketId.Bucket);
            Assert.Equal(user, success.BucketId.User);
            Assert.Equal(version, success.BucketVersion);
        }
    }
}
