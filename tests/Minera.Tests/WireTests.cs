/*
 * Checks which address strings the endpoint parser accepts, and how line framing buffers bytes
 * across reads.
 */
using System;
using System.Net;
using System.Text;
using Akka.IO;
using Petabridge.Cmd.Client.Transport;
using Petabridge.Cmd.Util;
using Xunit;

namespace Minera.Tests
{
    public class WireTests
    {
        [Fact]
        public void Endpoint_parser_rules()
        {
            Assert.Equal(new IPEndPoint(IPAddress.Loopback, 9110), EndpointParser.Parse("127.0.0.1:9110"));
            Assert.Equal(new IPEndPoint(IPAddress.IPv6Loopback, 9110), EndpointParser.Parse("[::1]:9110"));
            Assert.Equal(new DnsEndPoint("localhost", 9110), EndpointParser.Parse("localhost:9110"));
            // "::1:9110" splits at its last colon into an unbracketed IPv6 host, which is
            // rejected; every error message must contain the input.
            foreach (var bad in new[] { "localhost", "localhost:0", "localhost:65536", "localhost:x", "::1:9110" })
                Assert.Contains(bad, Assert.Throws<ArgumentException>(() => EndpointParser.Parse(bad)).Message);
        }

        [Fact]
        public void Framing_joins_split_lines_and_splits_joined_ones()
        {
            var framing = new LineFraming();
            // A chunk with no newline yields nothing but is kept, so the next chunk completes it.
            Assert.Empty(framing.Decode(ByteString.FromString("[\"a\",", Encoding.UTF8)));
            Assert.Equal(new[] { "[\"a\",\"b\"]" }, framing.Decode(ByteString.FromString("\"b\"]\n", Encoding.UTF8)));
            // Two newlines in one chunk give two lines.
            Assert.Equal(new[] { "1", "2" }, framing.Decode(ByteString.FromString("1\n2\n", Encoding.UTF8)));
        }
    }
}
